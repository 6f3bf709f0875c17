// Stands in for the game server's practice battle end: a battle against the enemy AI gives the
// played deck's class its experience (more for a win).
using LitJson;

namespace GameServerHandlers
{
	public static class PracticeApi
	{
		/// <summary>A default deck is sent as its class id plus this.</summary>
		private const int DEFAULT_DECK_OFFSET = 90;

		private const int BATTLE_RESULT_WIN = 1;
		private const int BATTLE_RESULT_LOSE = 2;

		[GameApi("practice/finish")]
		public static JsonData Finish(GameApiRequest request)
		{
			JsonData state = request.State;
			bool isWin = request.GetInt("is_win") == 1;
			int classId = DeckClass(state, request.GetInt("deck_no"));

			JsonData data = GameJson.Object();
			data["battle_result"] = isWin ? BATTLE_RESULT_WIN : BATTLE_RESULT_LOSE;
			NetworkBattleApi.AddClassExperience(state, classId,
				isWin ? NetworkBattleApi.WIN_CLASS_EXPERIENCE : NetworkBattleApi.LOSE_CLASS_EXPERIENCE, data);
			data["achieved_info"] = MissionApi.Count(state, MissionApi.BATTLE_WIN, isWin ? 1 : 0, classId);
			request.Save();
			return data;
		}

		/// <summary>The class of the deck played: a default deck's from its number, else the user's deck's.</summary>
		private static int DeckClass(JsonData state, int deckNo)
		{
			if (deckNo > DEFAULT_DECK_OFFSET)
			{
				return deckNo - DEFAULT_DECK_OFFSET;
			}
			JsonData decks = GameJson.List(state, "user_deck_list");
			for (int i = 0; i < decks.Count; i++)
			{
				if (GameJson.GetInt(decks[i], "deck_no") == deckNo)
				{
					return GameJson.GetInt(decks[i], "class_id");
				}
			}
			return 0;
		}
	}
}
