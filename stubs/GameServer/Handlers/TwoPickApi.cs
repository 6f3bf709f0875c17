// Stands in for the game server's arena two pick APIs: the entry (paid in rupies, crystals or two pick tickets),
// the class choice, the card pair picks up to a 30 card deck, the entry's battle results, and its
// end with rewards.
using System;
using LitJson;

namespace GameServerHandlers
{
	public static class TwoPickApi
	{
		/// <summary>The client's pay types (TwoPickUI.eARENA_PAY).</summary>
		private const int CONSUME_CRYSTAL = 1;
		private const int CONSUME_TICKET = 3;
		private const int CONSUME_RUPY = 4;
		private const int ENTRY_RUPY = 150;
		private const int ENTRY_CRYSTAL = 150;
		private const int ENTRY_TICKET = 1;
		/// <summary>The two pick ticket's item id in user_item_list (Item.TicketType.TwoPickTicket, shop.json's exchange).</summary>
		private const int ITEM_TWO_PICK_TICKET = 2;
		private const int MAX_BATTLE_COUNT = 5;
		private const int DRAFT_TURNS = 15;
		private const int CANDIDATE_CLASS_COUNT = 3;
		private const int REWARD_RUPY_PER_WIN = 50;
		/// <summary>The reward type of rupies (the client's Item.Id.Rupy).</summary>
		private const int REWARD_TYPE_RUPY = 2;

		private const int RC_NOT_ENOUGH = 1401;
		private const int RC_NO_ENTRY = 1402;

		private static readonly Random s_random = new Random();

		private static JsonData Arena(JsonData state)
		{
			return GameJson.Child(state, "arena_two_pick");
		}

		private static bool HasEntry(JsonData arena)
		{
			return GameJson.GetInt(arena, "is_entry") == 1;
		}

		/// <summary>The entry as the client reads it (entry_info, class_info, deck_info, candidate_card_list, battle_result).</summary>
		private static JsonData EntryData(JsonData arena)
		{
			JsonData data = GameJson.Object();
			if (!HasEntry(arena))
			{
				return data;
			}
			JsonData entryInfo = GameJson.Object();
			entryInfo["max_battle_count"] = MAX_BATTLE_COUNT;
			entryInfo["is_retire"] = GameJson.GetInt(arena, "is_retire");
			data["entry_info"] = entryInfo;
			data["class_info"] = GameJson.Copy(GameJson.Child(arena, "class_info"));
			JsonData draft = GameJson.Child(arena, "draft");
			bool completed = GameJson.GetInt(draft, "turn") > DRAFT_TURNS;
			data["deck_info"] = DraftPool.DeckInfo(draft, completed);
			if (!completed && GameJson.GetInt(draft, "class_id") != 0)
			{
				data["candidate_card_list"] = GameJson.Copy(GameJson.List(draft, "candidate_card_list"));
			}
			data["battle_result"] = GameJson.Copy(BattleResult(arena));
			data["rewards"] = GameJson.Array();
			return data;
		}

		private static JsonData BattleResult(JsonData arena)
		{
			JsonData result = GameJson.Child(arena, "battle_result");
			GameJson.List(result, "result_list");
			if (!result.ContainsKey("win_count"))
			{
				result["win_count"] = 0;
			}
			return result;
		}

		/// <summary>The arenas my page lists: the two pick, whether an entry runs, its prices and the tickets held.</summary>
		internal static JsonData ArenaInfo(JsonData state)
		{
			JsonData twoPick = GameJson.Object();
			twoPick["is_join"] = HasEntry(Arena(state));
			twoPick["cost"] = ENTRY_CRYSTAL;
			twoPick["rupy_cost"] = ENTRY_RUPY;
			twoPick["ticket_cost"] = ENTRY_TICKET;
			twoPick["ticket_number"] = GameJson.GetInt(Tickets(state), "number");
			JsonData list = GameJson.Array();
			list.Add(twoPick);
			return list;
		}

		private static JsonData Tickets(JsonData state)
		{
			return UserRewards.Find(GameJson.List(state, "user_item_list"), "item_id", ITEM_TWO_PICK_TICKET);
		}

		[GameApi("arena_two_pick/top")]
		public static JsonData Top(GameApiRequest request)
		{
			return EntryData(Arena(request.State));
		}

		/// <summary>A new entry, paid for: three candidate classes are drawn.</summary>
		[GameApi("arena_two_pick/entry")]
		public static JsonData Entry(GameApiRequest request)
		{
			JsonData counts = GameJson.Child(request.State, "user_crystal_count");
			int consume = request.GetInt("consume_item_type", CONSUME_RUPY);
			JsonData held = consume == CONSUME_TICKET ? Tickets(request.State) : counts;
			string key = consume == CONSUME_CRYSTAL ? "total_crystal" : consume == CONSUME_TICKET ? "number" : "rupy";
			int price = consume == CONSUME_CRYSTAL ? ENTRY_CRYSTAL : consume == CONSUME_TICKET ? ENTRY_TICKET : ENTRY_RUPY;
			if (GameJson.GetInt(held, key) < price)
			{
				throw new GameApiException(RC_NOT_ENOUGH);
			}
			held[key] = GameJson.GetInt(held, key) - price;
			if (consume == CONSUME_CRYSTAL)
			{
				// Free crystals first, then bought ones.
				int fromFree = Math.Min(GameJson.GetInt(counts, "free_crystal"), price);
				counts["free_crystal"] = GameJson.GetInt(counts, "free_crystal") - fromFree;
				counts["crystal"] = GameJson.GetInt(counts, "crystal") - (price - fromFree);
			}

			JsonData arena = GameJson.Object();
			arena["is_entry"] = 1;
			arena["is_retire"] = 0;
			arena["entry_id"] = GameJson.GetInt(Arena(request.State), "entry_id") + 1;
			JsonData classInfo = GameJson.Object();
			JsonData candidates = GameJson.Array();
			int n = 1;
			foreach (int classId in DraftPool.CandidateClasses(request.State, CANDIDATE_CLASS_COUNT, s_random))
			{
				classInfo["class_id_" + n] = classId;
				classInfo["chara_id_" + n] = classId;
				candidates.Add(classId);
				n++;
			}
			classInfo["selected_class_id"] = 0;
			classInfo["selected_chara_id"] = 0;
			arena["class_info"] = classInfo;
			JsonData draft = GameJson.Object();
			draft["entry_id"] = arena["entry_id"];
			draft["card_ids"] = GameJson.Array();
			arena["draft"] = draft;
			request.State["arena_two_pick"] = arena;
			request.Save();

			JsonData data = EntryData(arena);
			data["candidate_class_ids"] = candidates;
			data["user_crystal_count"] = GameJson.Copy(counts);
			return data;
		}

		[GameApi("arena_two_pick/class_choose")]
		public static JsonData ClassChoose(GameApiRequest request)
		{
			JsonData arena = Arena(request.State);
			if (!HasEntry(arena))
			{
				throw new GameApiException(RC_NO_ENTRY);
			}
			int classId = request.GetInt("class_id");
			JsonData classInfo = GameJson.Child(arena, "class_info");
			classInfo["selected_class_id"] = classId;
			classInfo["selected_chara_id"] = classId;
			JsonData draft = GameJson.Child(arena, "draft");
			draft["class_id"] = classId;
			draft["turn"] = 1;
			draft["candidate_card_list"] = DraftPool.CandidatePairs(request.State, classId, 1, s_random);
			request.Save();
			return EntryData(arena);
		}

		[GameApi("arena_two_pick/card_choose")]
		public static JsonData CardChoose(GameApiRequest request)
		{
			JsonData arena = Arena(request.State);
			if (!HasEntry(arena))
			{
				throw new GameApiException(RC_NO_ENTRY);
			}
			JsonData draft = GameJson.Child(arena, "draft");
			DraftPool.Pick(draft, request.GetInt("selected_id"));
			int turn = GameJson.GetInt(draft, "turn");
			if (turn <= DRAFT_TURNS)
			{
				draft["candidate_card_list"] = DraftPool.CandidatePairs(request.State, GameJson.GetInt(draft, "class_id"), turn, s_random);
			}
			request.Save();
			return EntryData(arena);
		}

		/// <summary>A battle of the entry ended (called by the battle finish).</summary>
		internal static void AddBattleResult(JsonData state, bool isWin)
		{
			JsonData result = BattleResult(Arena(state));
			result["result_list"].Add(isWin);
			if (isWin)
			{
				result["win_count"] = GameJson.GetInt(result, "win_count") + 1;
			}
		}

		[GameApi("arena_two_pick/finish")]
		public static JsonData Finish(GameApiRequest request)
		{
			return EndEntry(request, false);
		}

		[GameApi("arena_two_pick/retire")]
		public static JsonData Retire(GameApiRequest request)
		{
			return EndEntry(request, true);
		}

		/// <summary>The entry ends: rupies for its wins, and no entry any more.</summary>
		private static JsonData EndEntry(GameApiRequest request, bool isRetire)
		{
			JsonData arena = Arena(request.State);
			if (!HasEntry(arena))
			{
				throw new GameApiException(RC_NO_ENTRY);
			}
			int wins = GameJson.GetInt(BattleResult(arena), "win_count");
			JsonData counts = GameJson.Child(request.State, "user_crystal_count");
			int rupy = wins * REWARD_RUPY_PER_WIN;
			counts["rupy"] = GameJson.GetInt(counts, "rupy") + rupy;
			arena["is_entry"] = 0;
			arena["is_retire"] = isRetire ? 1 : 0;
			request.Save();

			JsonData data = GameJson.Object();
			JsonData rewards = GameJson.Array();
			if (rupy > 0)
			{
				JsonData reward = GameJson.Object();
				reward["reward_type"] = REWARD_TYPE_RUPY;
				reward["reward_detail_id"] = 0;
				reward["reward_count"] = rupy;
				reward["item_type"] = 0;
				rewards.Add(reward);
			}
			data["rewards"] = rewards;
			data["user_crystal_count"] = GameJson.Copy(counts);
			return data;
		}

		/// <summary>
		/// The drafted deck as the matching takes it (class_id, leader_skin_id, sleeve_id,
		/// card_id_array).
		/// </summary>
		internal static JsonData DraftDeck(JsonData state)
		{
			JsonData draft = GameJson.Child(Arena(state), "draft");
			JsonData deck = GameJson.Object();
			deck["class_id"] = GameJson.GetInt(draft, "class_id");
			deck["leader_skin_id"] = GameJson.GetInt(draft, "class_id");
			JsonData sleeves = GameJson.List(state, "user_sleeve_list");
			deck["sleeve_id"] = sleeves.Count > 0 ? GameJson.GetInt(sleeves[0], "sleeve_id") : 0;
			deck["card_id_array"] = GameJson.Copy(GameJson.List(draft, "card_ids"));
			return deck;
		}
	}
}
