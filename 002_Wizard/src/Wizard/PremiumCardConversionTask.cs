/*
 * Converts one normal card into its premium version on the server and, on success, updates local
 * holdings to match: one orb spent, the normal card reduced and the foil card increased by one.
 */
using UnityEngine;

namespace Wizard
{
	public class PremiumCardConversionTask : BaseTask
	{
		private class PostParam : BaseParam
		{
			public int base_card_id;
			public int base_card_number;
			public int create_number;
		}

		/// <summary>
		/// Saved by SetParameter so Parse can find both the normal card and, through CardMaster,
		/// its FoilCardId.
		/// </summary>
		private int _normalCardId;

		public PremiumCardConversionTask ()
		{
			this.type = ApiType.Type.PremiumCardConversion;
		}

		public void SetParameter (int normalCardId, int normalCardNumber)
		{
			_normalCardId = normalCardId;
			PostParam param = new PostParam ();
			param.base_card_id = normalCardId;
			param.base_card_number = normalCardNumber;
			// Fixed at 1, which matches the single orb and single foil card Parse accounts for.
			param.create_number = 1;
			this.Params = param;
		}

		protected override int Parse ()
		{
			var result = base.Parse ();
			if (result != ResultCode.SUCCESS)
				return result;

			PlayerStaticData.UserOrbNum--;
			GameMgr.GetIns ().GetDataMgrIns ().ReduceUserOwnCardData (_normalCardId);
			GameMgr.GetIns ().GetDataMgrIns ().IncreseUserOwnCardData (CardMaster.GetInstance ().GetCardParameterFromId (_normalCardId).FoilCardId, 1);

			return result;
		}
	}
}
