/*
 * Sends a rename for one deck of the active free convention. On success it passes the reply to the
 * data manager's convention-deck store with the flag false, where the full deck update passes
 * true.
 */
namespace Wizard
{
	/// <summary>
	/// Renames a deck of the current convention; the reply's deck replaces the one kept.
	/// </summary>
	public class DeckConventionNameUpdateTask : BaseTask
	{
		public DeckConventionNameUpdateTask()
		{
			type = ApiType.Type.DeckNameUpdateConvention;
		}

		public void SetParameter(int deck_no, string deck_name)
		{
			DeckConventionNameUpdateTaskParam param = new DeckConventionNameUpdateTaskParam();
			// The tournament id is read when the parameter is set, so the active convention must
			// already be loaded.
			param.tournament_id = Data.ArenaActiveList.FreeConvention.Id;
			param.deck_no = deck_no;
			param.deck_name = deck_name;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ResultCode.SUCCESS)
			{
				return result;
			}

			GameMgr.GetIns().GetDataMgrIns().SetConventionDeck(ResponseData, false);

			return result;
		}

		public class DeckConventionNameUpdateTaskParam : BaseParam
		{
			public int tournament_id;
			public int deck_no;
			public string deck_name;
		}
	}
}
