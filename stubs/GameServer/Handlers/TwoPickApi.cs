// Stands in for the game server's arena two pick APIs: the draft the player builds and the deck
// its battles are fought with.
using LitJson;

namespace GameServerHandlers
{
	public static class TwoPickApi
	{
		/// <summary>
		/// The drafted deck as the matching takes it (class_id, leader_skin_id, sleeve_id,
		/// card_id_array), from the two pick state's deck_info.
		/// </summary>
		internal static JsonData DraftDeck(JsonData state)
		{
			JsonData arena = GameJson.Child(state, "arena_two_pick");
			JsonData info = GameJson.Child(arena, "deck_info");
			JsonData deck = GameJson.Object();
			deck["class_id"] = GameJson.GetInt(info, "class_id");
			deck["leader_skin_id"] = GameJson.GetInt(info, "leader_skin_id", GameJson.GetInt(info, "class_id"));
			JsonData sleeves = GameJson.List(state, "user_sleeve_list");
			deck["sleeve_id"] = sleeves.Count > 0 ? GameJson.GetInt(sleeves[0], "sleeve_id") : 0;
			deck["card_id_array"] = GameJson.Copy(GameJson.List(info, "card_ids"));
			return deck;
		}
	}
}
