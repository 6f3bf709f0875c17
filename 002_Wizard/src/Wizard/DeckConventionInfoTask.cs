/*
 * Fetches one deck for the currently active free convention and hands the whole response to the
 * data manager.
 */
using System;

namespace Wizard
{
	public class DeckConventionInfoTask : BaseTask
	{
		public class DeckConventionInfoTaskParam : BaseParam
		{
			public int tournament_id;
			public int deck_no;
		}

		public DeckConventionInfoTask ()
		{
			this.type = ApiType.Type.DeckInfoConvention;
		}

		public void SetParameter (int deck_no)
		{
			var param = new DeckConventionInfoTaskParam ();
			// The tournament id is read when SetParameter is called, so it reflects whichever free
			// convention is active at that moment.
			param.tournament_id = Wizard.Data.ArenaActiveList.FreeConvention.Id;
			param.deck_no = deck_no;
			this.Params = param;
		}

		protected override int Parse ()
		{
			var result = base.Parse ();
			if (result != ResultCode.SUCCESS)
				return result;

			GameMgr.GetIns ().GetDataMgrIns ().SetConventionDeck (this.ResponseData, true);

			return result;
		}
	}
}
