// Stands in for the game server's deck APIs: the player's custom decks (all of them, as the
// client resets its list from each answer), saving or deleting a deck, renaming it, its sleeve,
// the first free deck number, the decks' order, and the deck last chosen for a battle.
using System.Collections.Generic;
using LitJson;

namespace GameServerHandlers
{
	public static class DeckApi
	{
		private const string DECK_KEY = "user_deck_list";

		/// <summary>Deck numbers run from 1 to this.</summary>
		private const int DECK_NO_MAX = 40;

		private const int DECK_CARD_NUM = 40;
		private const int SAME_CARD_MAX = 3;

		/// <summary>The result code of a deck that can't be saved.</summary>
		private const int RC_DECK_ERROR = 1401;

		[GameApi("deck/info")]
		public static JsonData Info(GameApiRequest request)
		{
			JsonData data = Decks(request.State);
			data["maintenance_card_list"] = GameJson.Array();
			return data;
		}

		/// <summary>Saves deck deck_no (class, skin, sleeve, name, cards), or deletes it with is_delete 1.</summary>
		[GameApi("deck/update")]
		public static JsonData Update(GameApiRequest request)
		{
			JsonData state = request.State;
			int deckNo = request.GetInt("deck_no");
			if (deckNo < 1 || deckNo > DECK_NO_MAX)
			{
				throw new GameApiException(RC_DECK_ERROR);
			}
			JsonData decks = GameJson.List(state, DECK_KEY);
			JsonData rest = GameJson.Array();
			for (int i = 0; i < decks.Count; i++)
			{
				if (GameJson.GetInt(decks[i], "deck_no") != deckNo)
				{
					rest.Add(decks[i]);
				}
			}
			if (request.GetInt("is_delete") == 0)
			{
				JsonData cards = GameJson.Array();
				JsonData given = request.Params.ContainsKey("card_id_array") ? request.Params["card_id_array"] : null;
				for (int i = 0; given != null && given.IsArray && i < given.Count; i++)
				{
					cards.Add(int.Parse(given[i].ToString()));
				}
				JsonData deck = GameJson.Object();
				deck["deck_no"] = deckNo;
				deck["deck_name"] = request.GetString("deck_name");
				deck["class_id"] = request.GetInt("class_id");
				deck["leader_skin_id"] = request.GetInt("leader_skin_id");
				deck["sleeve_id"] = request.GetInt("sleeve_id");
				deck["card_id_array"] = cards;
				Judge(state, deck);
				rest.Add(deck);
			}
			state[DECK_KEY] = Sorted(rest);
			request.Save();
			JsonData data = Decks(state);
			data["achieved_info"] = GameJson.Object();
			return data;
		}

		[GameApi("deck/update_name")]
		public static JsonData UpdateName(GameApiRequest request)
		{
			Find(request.State, request.GetInt("deck_no"))["deck_name"] = request.GetString("deck_name");
			request.Save();
			return Decks(request.State);
		}

		[GameApi("deck/update_sleeve")]
		public static JsonData UpdateSleeve(GameApiRequest request)
		{
			Find(request.State, request.GetInt("deck_no"))["sleeve_id"] = request.GetInt("sleeve_id");
			request.Save();
			return Decks(request.State);
		}

		[GameApi("deck/update_leader_skin")]
		public static JsonData UpdateLeaderSkin(GameApiRequest request)
		{
			Find(request.State, request.GetInt("deck_no"))["leader_skin_id"] = request.GetInt("leader_skin_id");
			request.Save();
			return Decks(request.State);
		}

		/// <summary>The smallest deck number no deck uses (0 when all are used).</summary>
		[GameApi("deck/get_empty_deck_number")]
		public static JsonData EmptyDeckNumber(GameApiRequest request)
		{
			int empty = 0;
			for (int no = 1; no <= DECK_NO_MAX && empty == 0; no++)
			{
				if (UserRewards.Find(GameJson.List(request.State, DECK_KEY), "deck_no", no) == null)
				{
					empty = no;
				}
			}
			JsonData data = GameJson.Object();
			data["empty_deck_num"] = empty;
			return data;
		}

		/// <summary>Renumbers the decks in the order of deck_order (deck numbers).</summary>
		[GameApi("deck/update_order")]
		public static JsonData UpdateOrder(GameApiRequest request)
		{
			JsonData state = request.State;
			JsonData order = request.Params.ContainsKey("deck_order") ? request.Params["deck_order"] : null;
			JsonData decks = GameJson.List(state, DECK_KEY);
			JsonData renumbered = GameJson.Array();
			for (int i = 0; order != null && order.IsArray && i < order.Count; i++)
			{
				JsonData deck = UserRewards.Find(decks, "deck_no", int.Parse(order[i].ToString()));
				if (deck != null)
				{
					renumbered.Add(deck);
				}
			}
			if (renumbered.Count != decks.Count)
			{
				throw new GameApiException(RC_DECK_ERROR);
			}
			for (int i = 0; i < renumbered.Count; i++)
			{
				renumbered[i]["deck_no"] = i + 1;
			}
			state[DECK_KEY] = renumbered;
			request.Save();
			return Decks(state);
		}

		/// <summary>Remembers the deck chosen for the next battle.</summary>
		[GameApi("deck/set_deck_redis")]
		public static JsonData SetDeck(GameApiRequest request)
		{
			JsonData selected = GameJson.Child(request.State, "selected_deck");
			selected["deck_no"] = request.GetInt("deck_no");
			selected["class_id"] = request.GetInt("class_id");
			request.Save();
			return GameJson.Object();
		}

		/// <summary>is_complete_deck: 40 cards, at most 3 of each; is_available_deck: the player owns them all.</summary>
		private static void Judge(JsonData state, JsonData deck)
		{
			JsonData cards = deck["card_id_array"];
			Dictionary<int, int> counts = new Dictionary<int, int>();
			for (int i = 0; i < cards.Count; i++)
			{
				int id = (int)cards[i];
				counts[id] = (counts.ContainsKey(id) ? counts[id] : 0) + 1;
			}
			bool complete = cards.Count == DECK_CARD_NUM;
			bool available = true;
			foreach (KeyValuePair<int, int> count in counts)
			{
				complete = complete && count.Value <= SAME_CARD_MAX;
				available = available && UserRewards.CardNumber(state, count.Key) >= count.Value;
			}
			deck["is_complete_deck"] = complete ? 1 : 0;
			deck["is_available_deck"] = available ? 1 : 0;
		}

		private static JsonData Find(JsonData state, int deckNo)
		{
			JsonData deck = UserRewards.Find(GameJson.List(state, DECK_KEY), "deck_no", deckNo);
			if (deck == null)
			{
				throw new GameApiException(RC_DECK_ERROR);
			}
			return deck;
		}

		private static JsonData Sorted(JsonData decks)
		{
			List<JsonData> list = new List<JsonData>();
			for (int i = 0; i < decks.Count; i++)
			{
				list.Add(decks[i]);
			}
			list.Sort((a, b) => GameJson.GetInt(a, "deck_no").CompareTo(GameJson.GetInt(b, "deck_no")));
			JsonData sorted = GameJson.Array();
			foreach (JsonData deck in list)
			{
				sorted.Add(deck);
			}
			return sorted;
		}

		/// <summary>{"user_deck": every custom deck}.</summary>
		private static JsonData Decks(JsonData state)
		{
			JsonData data = GameJson.Object();
			data["user_deck"] = GameJson.Copy(GameJson.List(state, DECK_KEY));
			return data;
		}
	}
}
