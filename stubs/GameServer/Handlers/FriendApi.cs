// Stands in for the game server's friends: the server holds one player, so the other players are
// records in the user state (other_users), or the players on this machine (read from their state
// files; the applications they sent the player are taken in as received ones, their approvals
// of the player's applications as friends, their rejections, cancels and removals). The player's
// friends, the applications sent and received, searching a player by viewer id, applying,
// approving, rejecting, cancelling, removing a friend, and the players met in battle (played
// together, each network battle's opponent).
using System;
using System.Linq;
using LitJson;

namespace GameServerHandlers
{
	public static class FriendApi
	{
		/// <summary>The state key of the applications other players sent the player.</summary>
		public const string RECEIVED_APPLY_KEY = "friend_apply_receive_list";

		private const string SENT_APPLY_KEY = "friend_apply_send_list";
		private const string REJECTED_APPLY_KEY = "friend_apply_reject_list";
		private const string FRIEND_KEY = "friend_list";
		private const string OTHER_USER_KEY = "other_users";
		private const string PLAYED_TOGETHER_KEY = "played_together_list";

		private const int FRIEND_MAX_COUNT = 30;
		private const int SEND_APPLY_MAX_COUNT = 10;

		/// <summary>The result code of a friend request the server refuses.</summary>
		private const int RC_FRIEND_ERROR = 1501;

		[GameApi("friend/info")]
		public static JsonData Info(GameApiRequest request)
		{
			JsonData state = request.State;
			TakeApproved(request);
			JsonData friends = GameJson.Array();
			JsonData ids = GameJson.List(state, FRIEND_KEY);
			for (int i = 0; i < ids.Count; i++)
			{
				JsonData user = User(state, GameJson.GetInt(ids[i], "viewer_id"));
				if (user != null)
				{
					friends.Add(user);
				}
			}
			JsonData data = GameJson.Object();
			data["friends"] = friends;
			data["friend_count"] = friends.Count;
			data["friend_max_count"] = FRIEND_MAX_COUNT;
			return data;
		}

		[GameApi("friend/send_apply_info")]
		public static JsonData SendApplyInfo(GameApiRequest request)
		{
			JsonData state = request.State;
			TakeApproved(request);
			JsonData data = GameJson.Object();
			data["send_applies"] = Applies(state, SENT_APPLY_KEY);
			data["remaining_apply_count"] = Math.Max(0, SEND_APPLY_MAX_COUNT - GameJson.List(state, SENT_APPLY_KEY).Count);
			data["send_apply_max_count"] = SEND_APPLY_MAX_COUNT;
			return data;
		}

		[GameApi("friend/receive_apply_info")]
		public static JsonData ReceiveApplyInfo(GameApiRequest request)
		{
			JsonData state = request.State;
			TakeApplies(request);
			JsonData data = GameJson.Object();
			data["receive_applies"] = Applies(state, RECEIVED_APPLY_KEY);
			data["approve_apply_count"] = Math.Max(0, FRIEND_MAX_COUNT - GameJson.List(state, FRIEND_KEY).Count);
			return data;
		}

		/// <summary>A player by viewer id (an empty user_info when there is none, or it is the player).</summary>
		[GameApi("friend/search_user")]
		public static JsonData SearchUser(GameApiRequest request)
		{
			JsonData user = User(request.State, request.GetInt("search_viewer_id"));
			JsonData data = GameJson.Object();
			data["user_info"] = user ?? GameJson.Object();
			return data;
		}

		/// <summary>Applies to be friends with friend_id (a friend's removal taken in first).</summary>
		[GameApi("friend/send_apply")]
		public static JsonData SendApply(GameApiRequest request)
		{
			JsonData state = request.State;
			TakeApproved(request);
			int viewerId = request.GetInt("friend_id");
			JsonData sent = GameJson.List(state, SENT_APPLY_KEY);
			if (User(state, viewerId) == null || IsFriend(state, viewerId) || UserRewards.Find(sent, "viewer_id", viewerId) != null || sent.Count >= SEND_APPLY_MAX_COUNT)
			{
				throw new GameApiException(RC_FRIEND_ERROR);
			}
			JsonData apply = GameJson.Object();
			apply["apply_id"] = NextApplyId(state);
			apply["viewer_id"] = viewerId;
			apply["apply_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			sent.Add(apply);
			request.Save();
			return GameJson.Object();
		}

		/// <summary>Approves a received application: its sender becomes a friend (and takes the player as one by it, see TakeApproved).</summary>
		[GameApi("friend/approve_apply")]
		public static JsonData ApproveApply(GameApiRequest request)
		{
			JsonData state = request.State;
			JsonData apply = Take(state, RECEIVED_APPLY_KEY, request.GetInt("apply_id"));
			if (GameJson.List(state, FRIEND_KEY).Count >= FRIEND_MAX_COUNT)
			{
				throw new GameApiException(RC_FRIEND_ERROR);
			}
			AddFriend(state, GameJson.GetInt(apply, "viewer_id"), GameJson.GetInt(apply, "send_apply_id"));
			request.Save();
			return GameJson.Object();
		}

		/// <summary>Rejects a received application: kept as rejected, so that it is not taken in again and its sender drops it (see TakeApproved).</summary>
		[GameApi("friend/reject_apply")]
		public static JsonData RejectApply(GameApiRequest request)
		{
			JsonData apply = Take(request.State, RECEIVED_APPLY_KEY, request.GetInt("apply_id"));
			GameJson.List(request.State, REJECTED_APPLY_KEY).Add(apply);
			request.Save();
			return GameJson.Object();
		}

		[GameApi("friend/reject_apply_all")]
		public static JsonData RejectApplyAll(GameApiRequest request)
		{
			request.State[RECEIVED_APPLY_KEY] = GameJson.Array();
			request.Save();
			return GameJson.Object();
		}

		[GameApi("friend/cancel_apply")]
		public static JsonData CancelApply(GameApiRequest request)
		{
			Take(request.State, SENT_APPLY_KEY, request.GetInt("apply_id"));
			request.Save();
			return GameJson.Object();
		}

		[GameApi("friend/cancel_apply_all")]
		public static JsonData CancelApplyAll(GameApiRequest request)
		{
			request.State[SENT_APPLY_KEY] = GameJson.Array();
			request.Save();
			return GameJson.Object();
		}

		/// <summary>Stops being friends with friend_id (who stops too, see TakeApproved).</summary>
		[GameApi("friend/reject_friend")]
		public static JsonData RejectFriend(GameApiRequest request)
		{
			JsonData state = request.State;
			int viewerId = request.GetInt("friend_id");
			if (!IsFriend(state, viewerId))
			{
				throw new GameApiException(RC_FRIEND_ERROR);
			}
			RemoveFriend(state, viewerId);
			request.Save();
			return GameJson.Object();
		}

		/// <summary>The players the player last met in battles, newest first.</summary>
		[GameApi("friend/played_together_info")]
		public static JsonData PlayedTogetherInfo(GameApiRequest request)
		{
			JsonData state = request.State;
			JsonData histories = GameJson.Array();
			JsonData played = GameJson.List(state, PLAYED_TOGETHER_KEY);
			for (int i = 0; i < played.Count; i++)
			{
				int viewerId = GameJson.GetInt(played[i], "viewer_id");
				JsonData user = User(state, viewerId);
				if (user == null)
				{
					continue;
				}
				user["is_friend"] = IsFriend(state, viewerId);
				user["battle_time"] = GameJson.GetString(played[i], "battle_time");
				histories.Add(user);
			}
			JsonData data = GameJson.Object();
			data["histories"] = histories;
			return data;
		}

		/// <summary>
		/// The applications the players on this machine sent the player, taken in as received ones
		/// (the Receive tab lists them, my page counts them), but for those rejected; a friend's removal
		/// is taken in first. One that its sender on this machine no longer holds (cancelled), or from a
		/// friend, ends.
		/// </summary>
		internal static void TakeApplies(GameApiRequest request)
		{
			JsonData state = request.State;
			TakeApproved(request);
			JsonData received = GameJson.List(state, RECEIVED_APPLY_KEY);
			for (int i = received.Count - 1; i >= 0; i--)
			{
				int viewerId = GameJson.GetInt(received[i], "viewer_id");
				int sendApplyId = GameJson.GetInt(received[i], "send_apply_id");
				JsonData[] players = AccountApi.PlayerStates().Where(p => GameJson.GetInt(p, "viewer_id") == viewerId).ToArray();
				if (IsFriend(state, viewerId) || players.Length > 0 && !players.Any(p => UserRewards.Find(GameJson.List(p, SENT_APPLY_KEY), "apply_id", sendApplyId) != null))
				{
					Take(state, RECEIVED_APPLY_KEY, GameJson.GetInt(received[i], "apply_id"));
				}
			}
			received = GameJson.List(state, RECEIVED_APPLY_KEY);
			foreach (JsonData player in AccountApi.PlayerStates())
			{
				int viewerId = GameJson.GetInt(player, "viewer_id");
				JsonData sent = UserRewards.Find(GameJson.List(player, SENT_APPLY_KEY), "viewer_id", GameJson.GetInt(state, "viewer_id"));
				if (sent != null && UserRewards.Find(received, "viewer_id", viewerId) == null && !IsFriend(state, viewerId) && !Rejected(state, viewerId, GameJson.GetInt(sent, "apply_id")))
				{
					JsonData apply = GameJson.Object();
					apply["apply_id"] = NextApplyId(state);
					apply["viewer_id"] = viewerId;
					apply["apply_time"] = GameJson.GetInt(sent, "apply_time");
					apply["send_apply_id"] = GameJson.GetInt(sent, "apply_id");
					received.Add(apply);
				}
			}
			request.Save();
		}

		/// <summary>
		/// The applications the player sent that their players on this machine approved (they list
		/// the player as a friend by that application): each ends, and its player becomes the
		/// player's friend too; those to a friend (crossed applications) and those rejected end too. A
		/// friend on this machine who no longer lists the player, and whose application the player
		/// approved is not pending, removed the player: no longer a friend.
		/// </summary>
		private static void TakeApproved(GameApiRequest request)
		{
			JsonData state = request.State;
			int self = GameJson.GetInt(state, "viewer_id");
			JsonData sent = GameJson.List(state, SENT_APPLY_KEY);
			for (int i = sent.Count - 1; i >= 0; i--)
			{
				int viewerId = GameJson.GetInt(sent[i], "viewer_id");
				int applyId = GameJson.GetInt(sent[i], "apply_id");
				if (AccountApi.PlayerStates().Any(p => GameJson.GetInt(p, "viewer_id") == viewerId && GameJson.GetInt(UserRewards.Find(GameJson.List(p, FRIEND_KEY), "viewer_id", self), "send_apply_id") == applyId))
				{
					AddFriend(state, viewerId, 0);
				}
				if (IsFriend(state, viewerId) || AccountApi.PlayerStates().Any(p => GameJson.GetInt(p, "viewer_id") == viewerId && Rejected(p, self, applyId)))
				{
					Take(state, SENT_APPLY_KEY, applyId);
					request.Save();
				}
			}
			JsonData friends = GameJson.List(state, FRIEND_KEY);
			for (int i = friends.Count - 1; i >= 0; i--)
			{
				int viewerId = GameJson.GetInt(friends[i], "viewer_id");
				int applyId = GameJson.GetInt(friends[i], "send_apply_id");
				JsonData[] players = AccountApi.PlayerStates().Where(p => GameJson.GetInt(p, "viewer_id") == viewerId).ToArray();
				if (players.Length > 0 && !players.Any(p => IsFriend(p, self) || UserRewards.Find(GameJson.List(p, SENT_APPLY_KEY), "apply_id", applyId) != null))
				{
					RemoveFriend(state, viewerId);
					request.Save();
				}
			}
		}

		/// <summary>Puts the battle's opponent (of the realtime server's log) first in the players met.</summary>
		internal static void AddPlayedTogether(JsonData state, JsonData players, int self)
		{
			for (int i = 0; players != null && i < players.Count; i++)
			{
				int viewerId = GameJson.GetInt(players[i], "viewerId");
				if (viewerId == self)
				{
					continue;
				}
				JsonData played = GameJson.Array();
				JsonData entry = GameJson.Object();
				entry["viewer_id"] = viewerId;
				entry["battle_time"] = UserRewards.Now();
				played.Add(entry);
				JsonData list = GameJson.List(state, PLAYED_TOGETHER_KEY);
				for (int j = 0; j < list.Count; j++)
				{
					if (GameJson.GetInt(list[j], "viewer_id") != viewerId)
					{
						played.Add(list[j]);
					}
				}
				state[PLAYED_TOGETHER_KEY] = played;
			}
		}

		/// <summary>Another player as the client reads one (a copy), or null.</summary>
		private static JsonData User(JsonData state, int viewerId)
		{
			JsonData user = UserRewards.Find(GameJson.List(state, OTHER_USER_KEY), "viewer_id", viewerId);
			if (user == null && viewerId != GameJson.GetInt(state, "viewer_id"))
			{
				JsonData player = AccountApi.PlayerStates().FirstOrDefault(p => GameJson.GetInt(p, "viewer_id") == viewerId);
				return player == null ? null : UserOf(player);
			}
			if (user == null || viewerId == GameJson.GetInt(state, "viewer_id"))
			{
				return null;
			}
			JsonData json = GameJson.Object();
			json["viewer_id"] = viewerId;
			json["name"] = GameJson.GetString(user, "name");
			json["emblem_id"] = GameJson.GetInt(user, "emblem_id");
			json["degree_id"] = GameJson.GetInt(user, "degree_id");
			json["country_code"] = GameJson.GetString(user, "country_code");
			json["rank"] = GameJson.GetInt(user, "rank", 1);
			json["is_master_rank"] = GameJson.GetInt(user, "is_master_rank") != 0;
			json["last_play_time"] = GameJson.GetInt(user, "last_play_time");
			json["is_online"] = GameJson.GetInt(user, "is_online") != 0;
			return json;
		}

		/// <summary>A player on this machine as another player reads it, from its state.</summary>
		internal static JsonData UserOf(JsonData player)
		{
			JsonData info = GameJson.Child(player, "user_info");
			JsonData rank = GameJson.Child(player, "user_rank");
			JsonData json = GameJson.Object();
			json["viewer_id"] = GameJson.GetInt(player, "viewer_id");
			json["name"] = GameJson.GetString(info, "name");
			json["emblem_id"] = GameJson.GetInt(info, "selected_emblem_id");
			json["degree_id"] = GameJson.GetInt(info, "selected_degree_id");
			json["country_code"] = GameJson.GetString(info, "country_code");
			json["rank"] = GameJson.GetInt(rank, "rank", 1);
			json["is_master_rank"] = GameJson.GetInt(rank, "is_master_rank") != 0;
			json["last_play_time"] = 0;
			json["is_online"] = true;
			return json;
		}

		internal static bool IsFriend(JsonData state, int viewerId)
		{
			return UserRewards.Find(GameJson.List(state, FRIEND_KEY), "viewer_id", viewerId) != null;
		}

		/// <summary>Whether the player of state rejected viewerId's application sendApplyId.</summary>
		private static bool Rejected(JsonData state, int viewerId, int sendApplyId)
		{
			return GameJson.List(state, REJECTED_APPLY_KEY).Cast<JsonData>().Any(r => GameJson.GetInt(r, "viewer_id") == viewerId && GameJson.GetInt(r, "send_apply_id") == sendApplyId);
		}

		/// <summary>Lists viewerId as a friend, by its application sendApplyId approved (0: the player's own).</summary>
		private static void AddFriend(JsonData state, int viewerId, int sendApplyId)
		{
			if (!IsFriend(state, viewerId))
			{
				JsonData friend = GameJson.Object();
				friend["viewer_id"] = viewerId;
				friend["send_apply_id"] = sendApplyId;
				GameJson.List(state, FRIEND_KEY).Add(friend);
			}
		}

		private static void RemoveFriend(JsonData state, int viewerId)
		{
			JsonData friends = GameJson.List(state, FRIEND_KEY);
			JsonData rest = GameJson.Array();
			for (int i = 0; i < friends.Count; i++)
			{
				if (GameJson.GetInt(friends[i], "viewer_id") != viewerId)
				{
					rest.Add(friends[i]);
				}
			}
			state[FRIEND_KEY] = rest;
		}

		private static JsonData Applies(JsonData state, string key)
		{
			JsonData list = GameJson.Array();
			JsonData applies = GameJson.List(state, key);
			for (int i = 0; i < applies.Count; i++)
			{
				JsonData user = User(state, GameJson.GetInt(applies[i], "viewer_id"));
				if (user == null)
				{
					continue;
				}
				JsonData apply = GameJson.Object();
				apply["apply_id"] = GameJson.GetInt(applies[i], "apply_id");
				apply["apply_time"] = GameJson.GetInt(applies[i], "apply_time");
				apply["user"] = user;
				list.Add(apply);
			}
			return list;
		}

		/// <summary>Removes and returns the application apply_id of a list; an unknown one is refused.</summary>
		private static JsonData Take(JsonData state, string key, int applyId)
		{
			JsonData applies = GameJson.List(state, key);
			JsonData found = null;
			JsonData rest = GameJson.Array();
			for (int i = 0; i < applies.Count; i++)
			{
				if (found == null && GameJson.GetInt(applies[i], "apply_id") == applyId)
				{
					found = applies[i];
				}
				else
				{
					rest.Add(applies[i]);
				}
			}
			if (found == null)
			{
				throw new GameApiException(RC_FRIEND_ERROR);
			}
			state[key] = rest;
			return found;
		}

		private static int NextApplyId(JsonData state)
		{
			int id = GameJson.GetInt(state, "next_apply_id", 1000);
			state["next_apply_id"] = id + 1;
			return id;
		}
	}
}
