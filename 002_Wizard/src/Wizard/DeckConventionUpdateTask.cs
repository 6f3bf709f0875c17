/*
 * Builds a request to save or delete one deck slot of the active free convention. When the server
 * answers with success, it passes the reply to the data manager's convention-deck store with the
 * flag true. Any other result code is returned as it is and nothing is stored.
 */
namespace Wizard
{
	/// <summary>
	/// Saves or deletes a deck of the current convention (offline tournament); the reply's deck
	/// list replaces the convention decks kept.
	/// </summary>
	public class DeckConventionUpdateTask : BaseTask
	{
		private const int IS_DECK_DELETE_OFF = 0;
		private const int IS_DECK_DELETE_ON = 1;

		public DeckConventionUpdateTask()
		{
			type = ApiType.Type.DeckUpdateConvention;
		}

		public void SetParameter(int deck_no, int class_id, int leader_skin_id, int sleeve_id, string deck_name, bool is_delete, int[] card_id_array)
		{
			DeckConventionUpdateTaskParam param = new DeckConventionUpdateTaskParam();
			param.tournament_id = Data.ArenaActiveList.FreeConvention.Id;
			param.deck_no = deck_no;
			param.class_id = class_id;
			param.leader_skin_id = leader_skin_id;
			param.sleeve_id = sleeve_id;
			param.deck_name = deck_name;
			// The server takes the delete switch as a number: true is sent as 1, false as 0.
			param.is_delete = is_delete ? IS_DECK_DELETE_ON : IS_DECK_DELETE_OFF;
			param.card_id_array = card_id_array;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			// A failed call stops here, so the convention decks kept stay as they were.
			if (result != ResultCode.SUCCESS)
			{
				return result;
			}

			GameMgr.GetIns().GetDataMgrIns().SetConventionDeck(ResponseData, true);

			return result;
		}

		public class DeckConventionUpdateTaskParam : BaseParam
		{
			public int tournament_id;
			public int deck_no;
			public int class_id;
			public int leader_skin_id;
			public int sleeve_id;
			public string deck_name;
			public int is_delete;
			public int[] card_id_array;
		}
	}
}
