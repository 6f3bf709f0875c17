namespace Wizard
{
	/// <summary>
	/// Changes the sleeve of a saved deck; the reply's deck replaces the one kept.
	/// </summary>
	public class DeckUpdateSleeveTask : BaseTask
	{
		public DeckUpdateSleeveTask()
		{
			type = ApiType.Type.DeckUpdateSleeve;
		}

		public void SetParameter(int deck_no, int sleeve_id)
		{
			DeckUpdateSleeveTaskParam param = new DeckUpdateSleeveTaskParam();
			param.deck_no = deck_no;
			param.sleeve_id = sleeve_id;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ResultCode.SUCCESS)
			{
				return result;
			}

			GameMgr.GetIns().GetDataMgrIns().SetCustomDeck(ResponseData["data"]["user_deck"], false, false);

			return result;
		}

		public class DeckUpdateSleeveTaskParam : BaseParam
		{
			public int deck_no;
			public int sleeve_id;
		}
	}
}
