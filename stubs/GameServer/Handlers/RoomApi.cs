// Stands in for the game server's room match APIs: creating, entering, watching, leaving and
// closing a room (kept by the realtime battle server stand-in), the deck a room player fights with,
// the room's matching, and a room two pick draft (class candidates, card pairs, the deck).
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServerHandlers
{
	public static class RoomApi
	{
		private const int MATCHING_STATE_OWNER = 1;
		private const int MATCHING_STATE_SUCCESS = 2;
		private const int LEAVE_CLOSED_ROOM = 9;

		/// <summary>A two pick draft: this many picks of one of two card pairs make a 30 card deck.</summary>
		private const int DRAFT_TURNS = 15;
		private const int CANDIDATE_CLASS_COUNT = 3;

		private static readonly Random s_random = new Random();

		private static JsonData Room(GameApiRequest request)
		{
			return GameJson.Child(request.State, "room");
		}

		private static int RoomId(GameApiRequest request)
		{
			int roomId = request.GetInt("room_id");
			return roomId != 0 ? roomId : GameJson.GetInt(Room(request), "room_id");
		}

		/// <summary>Answers the realtime server's result as a result code when it is not a success.</summary>
		internal static JsonData Check(JsonData reply)
		{
			int result = GameJson.GetInt(reply, "result");
			if (result != 0)
			{
				throw new GameApiException(result);
			}
			return reply;
		}

		[GameApi("open_room/create_room")]
		[GameApi("open_room_offline_event/create_room")]
		public static JsonData CreateRoom(GameApiRequest request)
		{
			JsonData ask = GameJson.Object();
			ask["rule"] = request.GetInt("room_type", 1);
			ask["permit_watch"] = request.GetInt("can_friend_watch");
			ask["player"] = NetworkBattleApi.Profile(request, null);
			JsonData reply = Check(NetworkBattleApi.AskRealtime("room/create", ask));

			JsonData room = GameJson.Object();
			room["room_id"] = reply["room_id"];
			room["is_owner"] = 1;
			room["rule"] = ask["rule"];
			request.State["room"] = room;
			request.Save();

			JsonData data = GameJson.Object();
			data["room_id"] = reply["room_id"];
			data["display_room_id"] = reply["room_id"];
			data["node_server_url"] = NetworkBattleApi.NodeServerAddress;
			return data;
		}

		[GameApi("open_room/enter_room")]
		[GameApi("open_room_offline_event/enter_room")]
		public static JsonData EnterRoom(GameApiRequest request)
		{
			JsonData ask = GameJson.Object();
			ask["room_id"] = RoomId(request);
			ask["player"] = NetworkBattleApi.Profile(request, null);
			JsonData reply = Check(NetworkBattleApi.AskRealtime("room/enter", ask));
			JsonData owner = reply["owner"];

			JsonData room = GameJson.Object();
			room["room_id"] = ask["room_id"];
			room["is_owner"] = 0;
			room["rule"] = reply["rule"];
			request.State["room"] = room;
			request.Save();

			JsonData oppo = GameJson.Object();
			oppo["oppoId"] = GameJson.GetInt(owner, "viewerId");
			oppo["userName"] = GameJson.GetString(owner, "userName");
			oppo["battlePoint"] = GameJson.GetInt(owner, "battlePoint");
			oppo["degreeId"] = GameJson.GetInt(owner, "degreeId");
			oppo["emblemId"] = GameJson.GetInt(owner, "emblemId");
			oppo["country_code"] = GameJson.GetString(owner, "country_code");
			oppo["rank"] = GameJson.GetInt(owner, "rank");
			oppo["isOfficial"] = GameJson.GetInt(owner, "isOfficial");

			JsonData data = GameJson.Object();
			data["result_reason"] = 0;
			data["is_friend"] = 0;
			data["oppo_info"] = oppo;
			data["room_id"] = ask["room_id"];
			data["display_room_id"] = ask["room_id"];
			data["room_type"] = reply["rule"];
			data["node_server_url"] = NetworkBattleApi.NodeServerAddress;
			return data;
		}

		[GameApi("open_room/watch_room")]
		public static JsonData WatchRoom(GameApiRequest request)
		{
			JsonData ask = GameJson.Object();
			ask["room_id"] = request.GetInt("room_id");
			JsonData reply = Check(NetworkBattleApi.AskRealtime("room/watch", ask));

			JsonData data = GameJson.Object();
			data["result_reason"] = 0;
			data["owner_info"] = WatchUserInfo(reply["owner"]);
			if (reply.ContainsKey("guest"))
			{
				data["visitor_info"] = WatchUserInfo(reply["guest"]);
			}
			data["room_type"] = reply["rule"];
			data["node_server_url"] = NetworkBattleApi.NodeServerAddress;
			data["is_admin"] = 0;
			return data;
		}

		private static JsonData WatchUserInfo(JsonData profile)
		{
			JsonData info = GameJson.Object();
			info["viewer_id"] = GameJson.GetInt(profile, "viewerId");
			info["userName"] = GameJson.GetString(profile, "userName");
			info["battlePoint"] = GameJson.GetInt(profile, "battlePoint");
			info["degreeId"] = GameJson.GetInt(profile, "degreeId");
			info["emblemId"] = GameJson.GetInt(profile, "emblemId");
			info["country_code"] = GameJson.GetString(profile, "country_code");
			info["rank"] = GameJson.GetInt(profile, "rank");
			info["isOfficial"] = GameJson.GetInt(profile, "isOfficial");
			return info;
		}

		[GameApi("open_room/leave_room")]
		[GameApi("open_room_offline_event/leave_room")]
		public static JsonData LeaveRoom(GameApiRequest request)
		{
			JsonData ask = GameJson.Object();
			ask["room_id"] = RoomId(request);
			ask["viewer_id"] = GameJson.GetInt(request.State, "viewer_id");
			JsonData reply = NetworkBattleApi.AskRealtime("room/leave", ask);
			request.State["room"] = null;
			request.Save();
			JsonData data = GameJson.Object();
			data["result_reason"] = GameJson.GetInt(reply, "closed") == 1 ? LEAVE_CLOSED_ROOM : 0;
			return data;
		}

		[GameApi("open_room/close_room")]
		[GameApi("open_room_offline_event/close_room")]
		public static JsonData CloseRoom(GameApiRequest request)
		{
			JsonData ask = GameJson.Object();
			ask["room_id"] = RoomId(request);
			NetworkBattleApi.AskRealtime("room/close", ask);
			request.State["room"] = null;
			request.Save();
			return GameJson.Object();
		}

		/// <summary>The guest is told by the owner's "Kick" message; the server has nothing to keep.</summary>
		[GameApi("open_room/kick_room")]
		[GameApi("open_room_offline_event/kick_room")]
		public static JsonData KickRoom(GameApiRequest request)
		{
			return GameJson.Object();
		}

		/// <summary>The series results so far (none are kept between rooms).</summary>
		[GameApi("open_room/initialize_room_battle")]
		[GameApi("open_room_offline_event/initialize_room_battle")]
		[GameApi("open_room/initialize_room_battle_history")]
		[GameApi("open_room_offline_event/initialize_room_battle_history")]
		[GameApi("open_room/get_score")]
		public static JsonData InitializeRoomBattle(GameApiRequest request)
		{
			JsonData data = GameJson.Object();
			data["my_battle_result"] = GameJson.Object();
			data["opponent_battle_result"] = GameJson.Object();
			return data;
		}

		[GameApi("open_room_battle/set_deck")]
		[GameApi("open_room_offline_event_battle/set_deck")]
		public static JsonData SetDeck(GameApiRequest request)
		{
			NetworkBattleApi.FindDeck(request.State, request.GetInt("deck_no"));
			Room(request)["deck_no"] = request.GetInt("deck_no");
			request.Save();
			return GameJson.Object();
		}

		/// <summary>The decks of a multi-deck rule, as a comma separated list of deck numbers.</summary>
		[GameApi("deck/deck_entry")]
		[GameApi("offline_event/deck_entry")]
		public static JsonData DeckEntry(GameApiRequest request)
		{
			Room(request)["deck_no_list"] = request.GetString("deck_no_list");
			request.Save();
			JsonData data = GameJson.Object();
			data["result_reason"] = 0;
			return data;
		}

		[GameApi("open_room_battle/do_matching")]
		[GameApi("open_room_offline_event_battle/do_matching")]
		public static JsonData DoMatching(GameApiRequest request)
		{
			int deckNo = request.GetInt("deck_no", GameJson.GetInt(Room(request), "deck_no"));
			return RoomMatching(request, "room", NetworkBattleApi.FindDeck(request.State, deckNo));
		}

		[GameApi("open_room_two_pick_battle/do_matching")]
		[GameApi("open_room_two_pick_backdraft_battle/do_matching")]
		public static JsonData TwoPickDoMatching(GameApiRequest request)
		{
			return RoomMatching(request, "room_two_pick", DraftDeck(request.State));
		}

		/// <summary>
		/// The room player asks for the room's next battle with its deck; the realtime server
		/// makes the battle once both have. The owner is the matching owner.
		/// </summary>
		private static JsonData RoomMatching(GameApiRequest request, string kind, JsonData deck)
		{
			JsonData ask = GameJson.Object();
			ask["room_id"] = RoomId(request);
			ask["player"] = NetworkBattleApi.Profile(request, deck);
			JsonData reply = Check(NetworkBattleApi.AskRealtime("room/matching", ask));

			NetworkBattleApi.StartBattle(request, kind, reply.ContainsKey("battle_id") ? reply["battle_id"].ToString() : string.Empty, deck);
			request.State["network_battle"]["room_id"] = ask["room_id"];

			JsonData data = GameJson.Object();
			data["battle_state"] = GameJson.GetInt(reply, "battle_state");
			data["matching_state"] = GameJson.GetInt(reply, "matching_state") == 1 ? MATCHING_STATE_OWNER : MATCHING_STATE_SUCCESS;
			data["node_server_url"] = NetworkBattleApi.NodeServerAddress;
			return data;
		}

		#region two pick draft

		private static JsonData Draft(JsonData state)
		{
			return GameJson.Child(GameJson.Child(state, "room"), "draft");
		}

		/// <summary>The room draft's deck in the form the matching takes.</summary>
		private static JsonData DraftDeck(JsonData state)
		{
			JsonData draft = Draft(state);
			JsonData deck = GameJson.Object();
			deck["class_id"] = GameJson.GetInt(draft, "class_id");
			deck["leader_skin_id"] = GameJson.GetInt(draft, "class_id");
			JsonData sleeves = GameJson.List(state, "user_sleeve_list");
			deck["sleeve_id"] = sleeves.Count > 0 ? GameJson.GetInt(sleeves[0], "sleeve_id") : 0;
			deck["card_id_array"] = GameJson.Copy(GameJson.List(draft, "card_ids"));
			return deck;
		}

		[GameApi("open_room_two_pick_battle/begin_create_deck")]
		[GameApi("open_room_two_pick_backdraft_battle/begin_create_deck")]
		public static JsonData BeginCreateDeck(GameApiRequest request)
		{
			JsonData draft = GameJson.Object();
			JsonData candidates = GameJson.Array();
			foreach (int classId in DraftPool.CandidateClasses(request.State, CANDIDATE_CLASS_COUNT, s_random))
			{
				candidates.Add(classId);
			}
			draft["candidate_class_ids"] = candidates;
			draft["card_ids"] = GameJson.Array();
			Room(request)["draft"] = draft;
			request.Save();

			JsonData data = GameJson.Object();
			data["candidate_class_ids"] = GameJson.Copy(candidates);
			return data;
		}

		[GameApi("open_room_two_pick_battle/select_class")]
		[GameApi("open_room_two_pick_backdraft_battle/select_class")]
		public static JsonData SelectClass(GameApiRequest request)
		{
			JsonData draft = Draft(request.State);
			draft["class_id"] = request.GetInt("class_id");
			draft["card_ids"] = GameJson.Array();
			draft["turn"] = 1;
			draft["candidate_card_list"] = DraftPool.CandidatePairs(request.State, request.GetInt("class_id"), 1, s_random);
			request.Save();

			JsonData data = GameJson.Object();
			data["candidate_card_list"] = GameJson.Copy(draft["candidate_card_list"]);
			return data;
		}

		[GameApi("open_room_two_pick_battle/select_card_set")]
		[GameApi("open_room_two_pick_backdraft_battle/select_card_set")]
		public static JsonData SelectCardSet(GameApiRequest request)
		{
			JsonData draft = Draft(request.State);
			DraftPool.Pick(draft, request.GetInt("card_set_id"));
			int turn = GameJson.GetInt(draft, "turn");
			bool completed = turn > DRAFT_TURNS;
			if (!completed)
			{
				draft["candidate_card_list"] = DraftPool.CandidatePairs(request.State, GameJson.GetInt(draft, "class_id"), turn, s_random);
			}
			request.Save();

			JsonData data = GameJson.Object();
			data["deck_info"] = DraftPool.DeckInfo(draft, completed);
			if (!completed)
			{
				data["candidate_card_list"] = GameJson.Copy(draft["candidate_card_list"]);
			}
			return data;
		}

		[GameApi("open_room_two_pick_battle/reset_deck")]
		[GameApi("open_room_two_pick_backdraft_battle/reset_deck")]
		public static JsonData ResetDeck(GameApiRequest request)
		{
			Room(request)["draft"] = GameJson.Object();
			request.Save();
			return GameJson.Object();
		}

		#endregion
	}

	/// <summary>
	/// Two pick drafting shared by the arena and rooms: class candidates, pairs of cards from a
	/// class's pool (its default deck's cards), and the picks made so far.
	/// </summary>
	internal static class DraftPool
	{
		private const int PAIRS_PER_TURN = 2;

		public static List<int> CandidateClasses(JsonData state, int count, Random random)
		{
			var classes = new List<int>();
			JsonData defaults = GameJson.List(state, "default_deck_list");
			for (int i = 0; i < defaults.Count; i++)
			{
				classes.Add(GameJson.GetInt(defaults[i], "class_id"));
			}
			var chosen = new List<int>();
			while (chosen.Count < count && classes.Count > 0)
			{
				int index = random.Next(classes.Count);
				chosen.Add(classes[index]);
				classes.RemoveAt(index);
			}
			return chosen;
		}

		private static List<int> Pool(JsonData state, int classId)
		{
			var pool = new List<int>();
			JsonData defaults = GameJson.List(state, "default_deck_list");
			for (int i = 0; i < defaults.Count; i++)
			{
				if (GameJson.GetInt(defaults[i], "class_id") != classId)
				{
					continue;
				}
				JsonData cards = defaults[i]["card_id_array"];
				for (int j = 0; j < cards.Count; j++)
				{
					int id = cards[j].IsLong ? (int)(long)cards[j] : (int)cards[j];
					if (!pool.Contains(id))
					{
						pool.Add(id);
					}
				}
			}
			return pool;
		}

		/// <summary>The turn's two card pairs: {card_set_id, turn, card_id_1, card_id_2}.</summary>
		public static JsonData CandidatePairs(JsonData state, int classId, int turn, Random random)
		{
			List<int> pool = Pool(state, classId);
			JsonData list = GameJson.Array();
			for (int i = 0; i < PAIRS_PER_TURN && pool.Count > 0; i++)
			{
				JsonData pair = GameJson.Object();
				pair["card_set_id"] = turn * 10 + i + 1;
				pair["turn"] = turn;
				pair["card_id_1"] = pool[random.Next(pool.Count)];
				pair["card_id_2"] = pool[random.Next(pool.Count)];
				list.Add(pair);
			}
			return list;
		}

		/// <summary>Adds the chosen pair's cards to the deck and moves to the next turn.</summary>
		public static void Pick(JsonData draft, int cardSetId)
		{
			JsonData candidates = GameJson.List(draft, "candidate_card_list");
			for (int i = 0; i < candidates.Count; i++)
			{
				if (GameJson.GetInt(candidates[i], "card_set_id") != cardSetId)
				{
					continue;
				}
				JsonData cards = GameJson.List(draft, "card_ids");
				cards.Add(GameJson.GetInt(candidates[i], "card_id_1"));
				cards.Add(GameJson.GetInt(candidates[i], "card_id_2"));
				draft["turn"] = GameJson.GetInt(draft, "turn") + 1;
				draft["candidate_card_list"] = GameJson.Array();
				return;
			}
			throw new GameApiException(RC_ILLEGAL_CARD_SET);
		}

		private const int RC_ILLEGAL_CARD_SET = 1757;

		/// <summary>The draft's deck as the client reads it (entry_id, class_id, leader_skin_id, card_ids, is_select_completed).</summary>
		public static JsonData DeckInfo(JsonData draft, bool completed)
		{
			JsonData deck = GameJson.Object();
			deck["entry_id"] = GameJson.GetInt(draft, "entry_id");
			deck["class_id"] = GameJson.GetInt(draft, "class_id");
			deck["leader_skin_id"] = GameJson.GetInt(draft, "class_id");
			deck["card_ids"] = GameJson.Copy(GameJson.List(draft, "card_ids"));
			deck["is_select_completed"] = completed;
			return deck;
		}
	}
}
