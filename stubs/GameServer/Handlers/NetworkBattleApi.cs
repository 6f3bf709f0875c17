// Stands in for the game server's network battle APIs: rank, free and two pick matching (asked of
// the realtime battle server stand-in, whose URL the process environment carries), the end of
// loading, the battle finish with its points and records, the battle a player can resume, and
// replays of finished battles.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using LitJson;

namespace GameServerHandlers
{
	public static class NetworkBattleApi
	{
		/// <summary>The environment variable the realtime server stand-in sets to its URL.</summary>
		private const string REALTIME_URL_VARIABLE = "WIZARD_REALTIME_SERVER_URL";

		private const int MATCHING_WAITING = 3003;
		private const int MATCHING_SUCCEEDED = 3004;
		private const int MATCHING_SUCCEEDED_OWNER = 3007;
		private const int MATCHING_TIMEOUT_PERIOD = 90;
		private const int MATCHING_RETRY_PERIOD = 1;

		private const int RC_NODE_SERVER_DOWN = 3001;

		private const int BATTLE_RESULT_WIN = 1;
		private const int BATTLE_RESULT_LOSE = 2;

		private const int RECOVERY_STATUS_NONE = 0;
		private const int RECOVERY_STATUS_RESUMABLE = 1;

		/// <summary>Default decks are asked for by class id plus this.</summary>
		private const int DEFAULT_DECK_OFFSET = 90;

		/// <summary>Replay list entries kept per player.</summary>
		private const int REPLAY_MAX = 20;

		/// <summary>A win's points: one rank's span in the rank data, so that a win climbs one rank.</summary>
		private const int WIN_BATTLE_POINT = 50;
		private const int LOSE_BATTLE_POINT = 50;
		internal const int WIN_CLASS_EXPERIENCE = 100;
		internal const int LOSE_CLASS_EXPERIENCE = 50;

		private static readonly HttpClient s_http = new HttpClient();

		/// <summary>The match types the replay list names (the client's "BattleName_" texts, Matching's two pick types).</summary>
		private static readonly Dictionary<string, int> MatchTypes = new Dictionary<string, int>
		{
			{ "rank", 1 }, { "free", 2 }, { "two_pick", 11 }, { "room", 10 }, { "room_two_pick", 13 },
		};

		#region realtime server

		internal static string NodeServerUrl
		{
			get
			{
				string url = Environment.GetEnvironmentVariable(REALTIME_URL_VARIABLE);
				if (string.IsNullOrEmpty(url))
				{
					throw new GameApiException(RC_NODE_SERVER_DOWN);
				}
				return url;
			}
		}

		/// <summary>The realtime server as the client's node server URL names it: host and port (the client puts the scheme before it).</summary>
		internal static string NodeServerAddress
		{
			get { return new Uri(NodeServerUrl).Authority + "/"; }
		}

		/// <summary>Asks the realtime server stand-in; the reply's JSON.</summary>
		internal static JsonData AskRealtime(string path, JsonData body)
		{
			var content = new StringContent(body.ToJson(), Encoding.UTF8, "application/json");
			HttpResponseMessage response = s_http.PostAsync(NodeServerUrl + path, content).GetAwaiter().GetResult();
			if (!response.IsSuccessStatusCode)
			{
				throw new GameApiException(RC_NODE_SERVER_DOWN);
			}
			return JsonMapper.ToObject(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
		}

		#endregion

		#region profile and decks

		/// <summary>
		/// The player as the realtime server passes them to the opponent (selfInfo / oppoInfo
		/// keys), with the deck's card ids under "deck".
		/// </summary>
		internal static JsonData Profile(GameApiRequest request, JsonData deck)
		{
			JsonData state = request.State;
			JsonData info = GameJson.Child(state, "user_info");
			JsonData rank = GameJson.Child(state, "user_rank");
			JsonData profile = GameJson.Object();
			profile["viewerId"] = GameJson.GetInt(state, "viewer_id");
			profile["userName"] = GameJson.GetString(info, "name");
			profile["emblemId"] = GameJson.GetInt(info, "selected_emblem_id");
			profile["degreeId"] = GameJson.GetInt(info, "selected_degree_id");
			profile["country_code"] = GameJson.GetString(info, "country_code");
			profile["isOfficial"] = GameJson.GetInt(info, "is_official");
			profile["rank"] = GameJson.GetInt(rank, "rank", 1);
			profile["battlePoint"] = GameJson.GetInt(rank, "battle_point");
			profile["masterPoint"] = GameJson.GetInt(rank, "master_point");
			profile["isMasterRank"] = GameJson.GetInt(rank, "is_master_rank");
			if (deck != null)
			{
				profile["classId"] = GameJson.GetInt(deck, "class_id");
				profile["charaId"] = GameJson.GetInt(deck, "leader_skin_id", GameJson.GetInt(deck, "class_id"));
				profile["sleeveId"] = GameJson.GetInt(deck, "sleeve_id", DefaultSleeveId(state));
				profile["deck"] = GameJson.Copy(deck["card_id_array"]);
			}
			return profile;
		}

		private static int DefaultSleeveId(JsonData state)
		{
			JsonData sleeves = GameJson.List(state, "user_sleeve_list");
			return sleeves.Count > 0 ? GameJson.GetInt(sleeves[0], "sleeve_id") : 0;
		}

		/// <summary>
		/// The deck a battle is fought with: a deck of the player's list by its number, or a
		/// class's default deck by class id plus 90. The result has class_id, leader_skin_id,
		/// sleeve_id and card_id_array.
		/// </summary>
		internal static JsonData FindDeck(JsonData state, int deckNo)
		{
			if (deckNo > DEFAULT_DECK_OFFSET && deckNo < DEFAULT_DECK_OFFSET + 10)
			{
				int classId = deckNo - DEFAULT_DECK_OFFSET;
				JsonData defaults = GameJson.List(state, "default_deck_list");
				for (int i = 0; i < defaults.Count; i++)
				{
					if (GameJson.GetInt(defaults[i], "class_id") == classId)
					{
						JsonData deck = GameJson.Copy(defaults[i]);
						deck["leader_skin_id"] = ClassSkinId(state, classId);
						deck["sleeve_id"] = DefaultSleeveId(state);
						return deck;
					}
				}
			}
			JsonData decks = GameJson.List(state, "user_deck_list");
			for (int i = 0; i < decks.Count; i++)
			{
				if (GameJson.GetInt(decks[i], "deck_no") == deckNo)
				{
					return GameJson.Copy(decks[i]);
				}
			}
			throw new GameApiException(MATCHING_ILLEGAL);
		}

		private const int MATCHING_ILLEGAL = 3001;

		private static int ClassSkinId(JsonData state, int classId)
		{
			JsonData classes = GameJson.List(state, "user_class_list");
			for (int i = 0; i < classes.Count; i++)
			{
				if (GameJson.GetInt(classes[i], "class_id") == classId)
				{
					return GameJson.GetInt(classes[i], "leader_skin_id", classId);
				}
			}
			return classId;
		}

		#endregion

		#region matching

		[GameApi("rank_battle/do_matching")]
		public static JsonData RankDoMatching(GameApiRequest request)
		{
			return DoMatching(request, "rank", FindDeck(request.State, request.GetInt("deck_no")));
		}

		[GameApi("free_battle/do_matching")]
		public static JsonData FreeDoMatching(GameApiRequest request)
		{
			return DoMatching(request, "free", FindDeck(request.State, request.GetInt("deck_no")));
		}

		[GameApi("arena_two_pick_battle/do_matching")]
		public static JsonData TwoPickDoMatching(GameApiRequest request)
		{
			return DoMatching(request, "two_pick", TwoPickApi.DraftDeck(request.State));
		}

		/// <summary>
		/// One matching request: the player is queued on the realtime server and learns the battle
		/// once a second player of the same kind has asked. The battle is remembered so the
		/// finish and a recovery can find it.
		/// </summary>
		private static JsonData DoMatching(GameApiRequest request, string kind, JsonData deck)
		{
			JsonData ask = GameJson.Object();
			ask["kind"] = kind;
			ask["player"] = Profile(request, deck);
			JsonData reply = AskRealtime("matching/entry", ask);

			JsonData data = GameJson.Object();
			data["timeout_period"] = MATCHING_TIMEOUT_PERIOD;
			data["retry_period"] = MATCHING_RETRY_PERIOD;
			data["node_server_url"] = NodeServerAddress;
			if (GameJson.GetString(reply, "state") == "matched")
			{
				string battleId = reply["battle_id"].ToString();
				data["matching_state"] = reply.Keys.Contains("owner") && (bool)reply["owner"] ? MATCHING_SUCCEEDED_OWNER : MATCHING_SUCCEEDED;
				data["battle_id"] = battleId;
				StartBattle(request, kind, battleId, deck);
			}
			else
			{
				data["matching_state"] = MATCHING_WAITING;
			}
			return data;
		}

		/// <summary>Remembers the battle the player is in (for the finish and for a recovery).</summary>
		internal static void StartBattle(GameApiRequest request, string kind, string battleId, JsonData deck)
		{
			JsonData battle = GameJson.Object();
			battle["kind"] = kind;
			battle["battle_id"] = battleId;
			battle["class_id"] = deck != null ? GameJson.GetInt(deck, "class_id") : 0;
			battle["is_finished"] = false;
			request.State["network_battle"] = battle;
			request.Save();
		}

		[GameApi("rank_battle/finish_load")]
		[GameApi("free_battle/finish_load")]
		[GameApi("arena_two_pick_battle/finish_load")]
		[GameApi("open_room_battle/finish_load")]
		[GameApi("open_room_two_pick_battle/finish_load")]
		[GameApi("open_room_two_pick_backdraft_battle/finish_load")]
		[GameApi("open_room_offline_event_battle/finish_load")]
		public static JsonData FinishLoad(GameApiRequest request)
		{
			// From here on the battle can be resumed after the application ends.
			if (request.State.ContainsKey("network_battle") && request.State["network_battle"] != null)
			{
				request.State["battle_recovery_status"] = RECOVERY_STATUS_RESUMABLE;
				request.Save();
			}
			JsonData data = GameJson.Object();
			data["matching_state"] = 0;
			return data;
		}

		#endregion

		#region finish

		[GameApi("rank_battle/finish")]
		public static JsonData RankFinish(GameApiRequest request)
		{
			return Finish(request, true);
		}

		[GameApi("free_battle/finish")]
		[GameApi("arena_two_pick_battle/finish")]
		[GameApi("open_room_battle/finish")]
		[GameApi("open_room_two_pick_battle/finish")]
		[GameApi("open_room_two_pick_backdraft_battle/finish")]
		[GameApi("open_room_offline_event_battle/finish")]
		public static JsonData Finish(GameApiRequest request)
		{
			return Finish(request, false);
		}

		[GameApi("rank_battle/force_finish")]
		[GameApi("free_battle/force_finish")]
		[GameApi("open_room_battle/force_finish")]
		public static JsonData ForceFinish(GameApiRequest request)
		{
			request.State["battle_recovery_status"] = RECOVERY_STATUS_NONE;
			request.State["network_battle"] = null;
			request.Save();
			return GameJson.Object();
		}

		/// <summary>
		/// The battle's end: its result as the realtime server recorded it, class experience (none
		/// for a room's battle), the rank's points and records for a rank match, the replay, the
		/// opponent among the players met, and no more recovery.
		/// </summary>
		private static JsonData Finish(GameApiRequest request, bool isRank)
		{
			JsonData state = request.State;
			JsonData battle = state.ContainsKey("network_battle") ? state["network_battle"] : null;
			if (battle == null)
			{
				return GameJson.Object();
			}
			int viewerId = GameJson.GetInt(state, "viewer_id");
			JsonData log = AskRealtime("battle/log", LogRequest(battle, viewerId));
			int result = BattleResult(log, viewerId);
			bool isWin = result == BATTLE_RESULT_WIN;
			int classId = request.GetInt("class_id", GameJson.GetInt(battle, "class_id"));

			JsonData data = GameJson.Object();
			data["battle_result"] = result;
			if (!GameJson.GetString(battle, "kind").StartsWith("room", StringComparison.Ordinal))
			{
				AddClassExperience(state, classId, isWin ? WIN_CLASS_EXPERIENCE : LOSE_CLASS_EXPERIENCE, data);
			}
			data["achieved_info"] = MissionApi.Count(state, MissionApi.BATTLE_WIN, isWin ? 1 : 0, classId);
			if (isRank)
			{
				AddRankResult(state, classId, isWin, data);
			}
			AddReplay(state, GameJson.GetString(battle, "kind"), log, viewerId, isWin);
			FriendApi.AddPlayedTogether(state, log.ContainsKey("players") ? log["players"] : null, viewerId);
			if (GameJson.GetString(battle, "kind") == "two_pick")
			{
				TwoPickApi.AddBattleResult(state, isWin);
			}

			state["battle_recovery_status"] = RECOVERY_STATUS_NONE;
			state["network_battle"] = null;
			request.Save();
			return data;
		}

		/// <summary>Names the battle to the realtime server: by its id, or by its room while a room battle's id is not known.</summary>
		private static JsonData LogRequest(JsonData battle, int viewerId)
		{
			JsonData ask = GameJson.Object();
			string battleId = GameJson.GetString(battle, "battle_id");
			if (battleId.Length > 0)
			{
				ask["battle_id"] = long.Parse(battleId);
			}
			else
			{
				ask["room_id"] = GameJson.GetInt(battle, "room_id");
			}
			ask["viewer_id"] = viewerId;
			return ask;
		}

		/// <summary>The viewer's result: theirs as recorded, else the opposite of the opponent's.</summary>
		private static int BattleResult(JsonData log, int viewerId)
		{
			JsonData results = log.ContainsKey("results") ? log["results"] : null;
			if (results == null || !results.IsObject)
			{
				return BATTLE_RESULT_LOSE;
			}
			foreach (string key in results.Keys)
			{
				int result = GameJson.GetInt(results, key);
				if (key == viewerId.ToString())
				{
					return result;
				}
			}
			foreach (string key in results.Keys)
			{
				int result = GameJson.GetInt(results, key);
				return result == BATTLE_RESULT_WIN ? BATTLE_RESULT_LOSE : result == BATTLE_RESULT_LOSE ? BATTLE_RESULT_WIN : result;
			}
			return BATTLE_RESULT_LOSE;
		}

		internal static void AddClassExperience(JsonData state, int classId, int experience, JsonData data)
		{
			JsonData classes = GameJson.List(state, "user_class_list");
			JsonData levels = GameJson.List(state, "class_exp");
			for (int i = 0; i < classes.Count; i++)
			{
				JsonData entry = classes[i];
				if (GameJson.GetInt(entry, "class_id") != classId)
				{
					continue;
				}
				int exp = GameJson.GetInt(entry, "exp") + experience;
				int level = GameJson.GetInt(entry, "level", 1);
				for (int j = 0; j < levels.Count; j++)
				{
					// A level's accumulate_exp is the experience that reaches the next level (the last one's
					// necessary_exp, -1, has none).
					if (GameJson.GetInt(levels[j], "necessary_exp") >= 0 && exp >= GameJson.GetInt(levels[j], "accumulate_exp"))
					{
						level = Math.Max(level, GameJson.GetInt(levels[j], "level") + 1);
					}
				}
				entry["exp"] = exp;
				entry["level"] = level;
				data["get_class_experience"] = experience;
				data["class_experience"] = exp;
				data["class_level"] = level;
			}
		}

		private static void AddRankResult(JsonData state, int classId, bool isWin, JsonData data)
		{
			JsonData rank = GameJson.Child(state, "user_rank");
			int point = Math.Max(0, GameJson.GetInt(rank, "battle_point") + (isWin ? WIN_BATTLE_POINT : -LOSE_BATTLE_POINT));
			int streak = isWin ? GameJson.GetInt(rank, "successive_win_number") + 1 : 0;
			rank["successive_win_number"] = streak;

			// The rank is the highest one reached (kept after a loss) or whose accumulated points are
			// reached; its name is that rank's.
			JsonData ranks = GameJson.List(state, "rank_info");
			int rankId = GameJson.GetInt(rank, "rank", 1);
			for (int i = 0; i < ranks.Count; i++)
			{
				if (point >= GameJson.GetInt(ranks[i], "accumulate_point") || GameJson.GetInt(ranks[i], "rank_id") <= rankId)
				{
					rankId = Math.Max(rankId, GameJson.GetInt(ranks[i], "rank_id"));
					rank["rank_name"] = GameJson.GetString(ranks[i], "rank_name");
				}
			}
			rank["rank"] = rankId;
			// A loss takes the points no lower than the kept rank's accumulated points.
			point = Math.Max(point, GameJson.GetInt(UserRewards.Find(ranks, "rank_id", rankId), "accumulate_point"));
			rank["battle_point"] = point;
			// The points to the next rank: its accumulated points less those held; the rank's span.
			JsonData next = UserRewards.Find(ranks, "rank_id", rankId + 1);
			if (next != null)
			{
				rank["until_next_rank_point"] = GameJson.GetInt(next, "accumulate_point") - point;
				rank["next_rank_necessary_point"] = GameJson.GetInt(UserRewards.Find(ranks, "rank_id", rankId), "necessary_point");
			}

			int total = GameJson.GetInt(state, "user_rank_match_total_count") + 1;
			int wins = GameJson.GetInt(state, "user_rank_match_total_win") + (isWin ? 1 : 0);
			state["user_rank_match_total_count"] = total;
			state["user_rank_match_total_win"] = wins;
			JsonData classRecords = GameJson.List(state, "user_rank_match_list");
			for (int i = 0; i < classRecords.Count; i++)
			{
				if (GameJson.GetInt(classRecords[i], "class_id") == classId)
				{
					classRecords[i]["battle_count"] = GameJson.GetInt(classRecords[i], "battle_count") + 1;
					classRecords[i]["win_count"] = GameJson.GetInt(classRecords[i], "win_count") + (isWin ? 1 : 0);
				}
			}

			data["battle_point"] = point;
			data["master_point"] = GameJson.GetInt(rank, "master_point");
			data["user_rank"] = rankId;
			data["successive_win_number"] = streak;
			data["successive_win_bonus"] = 0;
			data["user_rank_total_match_count"] = total;
			data["user_rank_total_win_count"] = wins;
		}

		#endregion

		#region recovery

		/// <summary>
		/// What the client needs to resume its battle, or to give it up (it reconnects and
		/// retires): both sides, its deck, who went first, the stage and seed, how far each side's
		/// messages went, and the battle's log. A battle the realtime server no longer has is gone:
		/// nothing to resume, and the recovery status is cleared.
		/// </summary>
		[GameApi("battle/get_recevery_params")]
		[GameApi("battle/abort_recovery")]
		public static JsonData RecoveryParams(GameApiRequest request)
		{
			JsonData state = request.State;
			JsonData battle = state.ContainsKey("network_battle") ? state["network_battle"] : null;
			int viewerId = GameJson.GetInt(state, "viewer_id");
			JsonData log = battle != null ? AskRealtime("battle/log", LogRequest(battle, viewerId)) : null;
			if (log == null || GameJson.GetInt(log, "result") != 1)
			{
				state["battle_recovery_status"] = RECOVERY_STATUS_NONE;
				state["network_battle"] = null;
				request.Save();
				return GameJson.Object();
			}
			JsonData self = null;
			JsonData opponent = null;
			JsonData players = log["players"];
			for (int i = 0; i < players.Count; i++)
			{
				if (GameJson.GetInt(players[i], "viewerId") == viewerId)
				{
					self = players[i];
				}
				else
				{
					opponent = players[i];
				}
			}
			if (self == null || opponent == null)
			{
				return GameJson.Object();
			}

			JsonData data = GameJson.Object();
			data["battle_id"] = log["battle_id"];
			data["node_server_url"] = NodeServerAddress;
			data["field_id"] = log["field_id"];
			data["seed"] = log["seed"];
			data["first_turn"] = log["first_viewer_id"];
			data["is_owner"] = GameJson.GetInt(players[0], "viewerId") == viewerId ? 1 : 0;
			data["is_mulligan_end"] = GameJson.GetInt(log, "is_mulligan_end");
			data["play_seq"] = GameJson.GetInt(log, "play_seq");
			data["pub_seq"] = GameJson.GetInt(log, "pub_seq");
			AddSide(data, string.Empty, self);
			AddSide(data, "opponent_", opponent);
			data["deck"] = DeckEntries(self);
			data["opponent_deck"] = DeckEntries(opponent);
			JsonData playList = GameJson.Object();
			playList["uri"] = "Watch";
			playList["playlist"] = GameJson.Copy(log["play_list"]);
			data["play_list"] = playList;
			return data;
		}

		/// <summary>
		/// My page's finish of a battle left unfinished (my page said one exists), as the realtime
		/// server has it: a battle still open is given up (the player's loss); its result, class
		/// experience, rank points and replay as at a battle's finish (check 1, is_win); a battle
		/// the server no longer has is not found (check 2). The recovery status is cleared.
		/// </summary>
		[GameApi("mypage/finish_battle")]
		public static JsonData MyPageFinishBattle(GameApiRequest request)
		{
			JsonData state = request.State;
			JsonData battle = state.ContainsKey("network_battle") ? state["network_battle"] : null;
			int viewerId = GameJson.GetInt(state, "viewer_id");
			JsonData log = battle != null ? AskRealtime("battle/log", LogRequest(battle, viewerId)) : null;
			JsonData data;
			if (log != null && GameJson.GetInt(log, "result") == 1)
			{
				if (!(bool)log["is_finished"])
				{
					JsonData retire = LogRequest(battle, viewerId);
					retire["is_win"] = BATTLE_RESULT_LOSE;
					AskRealtime("battle/finish", retire);
				}
				data = Finish(request, GameJson.GetString(battle, "kind") == "rank");
				data["check_unfinished_battle"] = CHECK_FINISH_BATTLE_WAITING;
				data["is_win"] = data["battle_result"];
			}
			else
			{
				data = GameJson.Object();
				data["check_unfinished_battle"] = CHECK_DATA_NOT_FOUND;
				state["battle_recovery_status"] = RECOVERY_STATUS_NONE;
				state["network_battle"] = null;
				request.Save();
			}
			foreach (string key in new[] { "user_class_list", "user_rank_match_list", "user_rank", "user_rank_match_total_count", "user_rank_match_total_win", "user_promotion_match" })
			{
				data[key] = GameJson.Copy(state[key]);
			}
			return data;
		}

		private const int CHECK_FINISH_BATTLE_WAITING = 1;
		private const int CHECK_DATA_NOT_FOUND = 2;

		private static void AddSide(JsonData data, string prefix, JsonData profile)
		{
			data[prefix + "viewer_id"] = GameJson.GetInt(profile, "viewerId");
			data[prefix + "name"] = GameJson.GetString(profile, "userName");
			data[prefix + "emblem_id"] = GameJson.GetInt(profile, "emblemId");
			data[prefix + "degree_id"] = GameJson.GetInt(profile, "degreeId");
			data[prefix + "country_code"] = GameJson.GetString(profile, "country_code");
			data[prefix + "rank"] = GameJson.GetInt(profile, "rank");
			data[prefix + "battle_point"] = GameJson.GetInt(profile, "battlePoint");
			data[prefix + "master_point"] = GameJson.GetInt(profile, "masterPoint");
			data["is_" + prefix + "master_rank"] = GameJson.GetInt(profile, "isMasterRank");
			data[prefix + "is_official"] = GameJson.GetInt(profile, "isOfficial");
			data[prefix + "class_id"] = GameJson.GetInt(profile, "classId");
			data[prefix + "chara_id"] = GameJson.GetInt(profile, "charaId");
			data[prefix + "sleeve_id"] = GameJson.GetInt(profile, "sleeveId");
		}

		/// <summary>A deck as the client reads it: {"idx": 1-based position, "cardId"}.</summary>
		private static JsonData DeckEntries(JsonData profile)
		{
			JsonData list = GameJson.Array();
			JsonData deck = profile.ContainsKey("deck") ? profile["deck"] : null;
			for (int i = 0; deck != null && i < deck.Count; i++)
			{
				JsonData entry = GameJson.Object();
				entry["idx"] = i + 1;
				entry["cardId"] = IntAt(deck, i);
				list.Add(entry);
			}
			return list;
		}

		private static int IntAt(JsonData list, int index)
		{
			JsonData value = list[index];
			return value.IsLong ? (int)(long)value : value.IsDouble ? (int)(double)value : (int)value;
		}

		#endregion

		#region replay

		/// <summary>Keeps the finished battle as a replay of the player's list.</summary>
		private static void AddReplay(JsonData state, string kind, JsonData log, int viewerId, bool isWin)
		{
			if (GameJson.GetInt(log, "result") != 1)
			{
				return;
			}
			JsonData self = null;
			JsonData opponent = null;
			JsonData players = log["players"];
			for (int i = 0; i < players.Count; i++)
			{
				if (GameJson.GetInt(players[i], "viewerId") == viewerId)
				{
					self = players[i];
				}
				else
				{
					opponent = players[i];
				}
			}
			if (self == null || opponent == null)
			{
				return;
			}
			JsonData replay = GameJson.Object();
			replay["battle_id"] = log["battle_id"];
			int battleType;
			replay["battle_type"] = MatchTypes.TryGetValue(kind, out battleType) ? battleType : 0;
			replay["battle_start_time"] = DateTimeOffset.FromUnixTimeMilliseconds((long)log["start_time"]).UtcDateTime.AddHours(9).ToString("yyyy/MM/dd HH:mm:ss");
			replay["is_win"] = isWin ? 1 : 0;
			replay["is_two_pick"] = kind.Contains("two_pick") ? 1 : 0;
			replay["field_id"] = log["field_id"];
			replay["seed"] = log["seed"];
			replay["first_turn"] = log["first_viewer_id"];
			AddSide(replay, string.Empty, self);
			AddSide(replay, "opponent_", opponent);
			replay["deck"] = DeckEntries(self);
			replay["opponent_deck"] = DeckEntries(opponent);
			JsonData playList = GameJson.Object();
			playList["uri"] = "Watch";
			playList["playlist"] = GameJson.Copy(log["play_list"]);
			replay["play_list"] = playList;

			JsonData replays = GameJson.List(state, "replay_list");
			replays.Add(replay);
			while (replays.Count > REPLAY_MAX)
			{
				JsonData kept = GameJson.Array();
				for (int i = 1; i < replays.Count; i++)
				{
					kept.Add(replays[i]);
				}
				state["replay_list"] = kept;
				replays = kept;
			}
		}

		/// <summary>The player's replays, newest first.</summary>
		[GameApi("replay/info")]
		public static JsonData ReplayInfo(GameApiRequest request)
		{
			JsonData replays = GameJson.List(request.State, "replay_list");
			JsonData list = GameJson.Array();
			for (int i = replays.Count - 1; i >= 0; i--)
			{
				JsonData replay = replays[i];
				JsonData item = GameJson.Object();
				item["battle_type"] = replay["battle_type"];
				item["battle_id"] = replay["battle_id"];
				item["opponent_name"] = replay["opponent_name"];
				item["class_id"] = replay["class_id"];
				item["opponent_class_id"] = replay["opponent_class_id"];
				item["opponent_country_code"] = replay["opponent_country_code"];
				item["opponent_emblem_id"] = replay["opponent_emblem_id"].ToString();
				item["opponent_degree_id"] = replay["opponent_degree_id"].ToString();
				item["is_win"] = replay["is_win"];
				item["battle_start_time"] = replay["battle_start_time"];
				list.Add(item);
			}
			return list;
		}

		/// <summary>One replay: both sides, decks and the battle's log.</summary>
		[GameApi("replay/detail")]
		public static JsonData ReplayDetail(GameApiRequest request)
		{
			string battleId = request.Params.ContainsKey("battle_id") ? request.Params["battle_id"].ToString() : string.Empty;
			JsonData replays = GameJson.List(request.State, "replay_list");
			for (int i = 0; i < replays.Count; i++)
			{
				if (replays[i]["battle_id"].ToString() == battleId)
				{
					return GameJson.Copy(replays[i]);
				}
			}
			throw new GameApiException(RC_REPLAY_NOT_FOUND);
		}

		private const int RC_REPLAY_NOT_FOUND = 3201;

		#endregion
	}
}
