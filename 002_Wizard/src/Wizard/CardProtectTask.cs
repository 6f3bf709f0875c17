/*
 * Sets or clears a card's protected flag on the server and, once the call succeeds, mirrors the
 * change in the local favorite card list.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
	public class CardProtectTask : BaseTask
	{
		public class CardProtectTaskParam : BaseParam
		{
			public int card_id;
			public bool is_protected;
		}

		/// <summary>
		/// Kept so Parse knows which card and which direction to apply; SetParameter must run
		/// before Parse.
		/// </summary>
		private CardProtectTaskParam _param;

		public CardProtectTask ()
		{
			this.type = ApiType.Type.CardProtect;
		}

		public void SetParameter (int card_id, bool is_protected)
		{
			_param = new CardProtectTaskParam ();
			_param.card_id = card_id;
			_param.is_protected = is_protected;
			this.Params = _param;
		}

		protected override int Parse ()
		{
			var result = base.Parse ();

			if (result != ResultCode.SUCCESS)
				return result;

			List<int> favoriteCardList = GameMgr.GetIns ().GetDataMgrIns ().FavoriteCardList;
			// Protecting appends the id to the list; unprotecting removes its first occurrence.
			if (_param.is_protected) {
				favoriteCardList.Add (_param.card_id);
			} else {
				favoriteCardList.Remove (_param.card_id);
			}

			return result;
		}
	}
}
