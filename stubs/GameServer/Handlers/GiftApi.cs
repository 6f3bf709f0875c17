// Stands in for the game server's present box (the mail screen): the unreceived presents a page
// at a time with the received ones' history, receiving or deleting presents (a received present's
// reward goes into the user state), and the item acquire history.
using System.Collections.Generic;
using LitJson;

namespace GameServerHandlers
{
	public static class GiftApi
	{
		/// <summary>The state key of the unreceived presents.</summary>
		public const string PRESENT_KEY = "user_present_list";

		/// <summary>The state key of the received presents, newest first.</summary>
		public const string HISTORY_KEY = "user_present_history_list";

		/// <summary>Presents on one page of the box.</summary>
		private const int PAGE_PRESENT_NUM = 50;

		/// <summary>Received presents the box lists.</summary>
		private const int HISTORY_NUM = 50;

		private const int STATE_RECEIVE = 1;

		/// <summary>Unreceived presents.</summary>
		public static int CountUnreceived(JsonData state)
		{
			return GameJson.List(state, PRESENT_KEY).Count;
		}

		/// <summary>Puts a reward (reward_type, reward_detail_id, reward_count, item_type) into the present box with message.</summary>
		public static void Add(JsonData state, JsonData reward, string message)
		{
			int id = 0;
			foreach (string key in new[] { PRESENT_KEY, HISTORY_KEY })
			{
				JsonData list = GameJson.List(state, key);
				for (int i = 0; i < list.Count; i++)
				{
					id = System.Math.Max(id, GameJson.GetInt(list[i], "present_id"));
				}
			}
			JsonData present = GameJson.Copy(reward);
			present["present_id"] = id + 1;
			present["message"] = message;
			present["create_time"] = UserRewards.Now();
			GameJson.List(state, PRESENT_KEY).Add(present);
		}

		/// <summary>A page of unreceived presents (page from 1) and the received ones.</summary>
		[GameApi("gift/top")]
		public static JsonData Top(GameApiRequest request)
		{
			return Box(request.State, request.GetInt("page", 1));
		}

		/// <summary>
		/// Receives (state 1) or deletes (state 3) the presents of present_id_array: a received
		/// present's reward goes to the player and it moves to the history. Answers what was
		/// received, per reward, and the box's first page.
		/// </summary>
		[GameApi("gift/receive_gift")]
		public static JsonData Receive(GameApiRequest request)
		{
			JsonData state = request.State;
			int action = request.GetInt("state", STATE_RECEIVE);
			HashSet<int> ids = new HashSet<int>();
			JsonData idArray = request.Params.ContainsKey("present_id_array") ? request.Params["present_id_array"] : null;
			for (int i = 0; idArray != null && idArray.IsArray && i < idArray.Count; i++)
			{
				int id;
				if (int.TryParse(idArray[i].ToString(), out id))
				{
					ids.Add(id);
				}
			}
			JsonData presents = GameJson.List(state, PRESENT_KEY);
			JsonData rest = GameJson.Array();
			JsonData history = GameJson.List(state, HISTORY_KEY);
			JsonData received = GameJson.Array();
			Dictionary<string, JsonData> totals = new Dictionary<string, JsonData>();
			JsonData total = GameJson.Array();
			for (int i = 0; i < presents.Count; i++)
			{
				JsonData present = presents[i];
				if (!ids.Contains(GameJson.GetInt(present, "present_id")))
				{
					rest.Add(present);
					continue;
				}
				if (action != STATE_RECEIVE)
				{
					continue;
				}
				int type = GameJson.GetInt(present, "reward_type");
				int detailId = GameJson.GetInt(present, "reward_detail_id");
				int count = GameJson.GetInt(present, "reward_count");
				UserRewards.Give(state, type, detailId, count, GameJson.GetInt(present, "item_type"), GameJson.GetString(present, "message"));
				received.Add(present);
				string key = type + ":" + detailId;
				JsonData sum;
				if (!totals.TryGetValue(key, out sum))
				{
					sum = GameJson.Object();
					sum["reward_type"] = type;
					sum["reward_detail_id"] = detailId;
					sum["reward_count"] = 0;
					sum["item_type"] = GameJson.GetInt(present, "item_type");
					totals.Add(key, sum);
					total.Add(sum);
				}
				sum["reward_count"] = GameJson.GetInt(sum, "reward_count") + count;
			}
			state[PRESENT_KEY] = rest;
			JsonData newHistory = GameJson.Array();
			for (int i = received.Count - 1; i >= 0; i--)
			{
				newHistory.Add(received[i]);
			}
			for (int i = 0; i < history.Count && newHistory.Count < HISTORY_NUM; i++)
			{
				newHistory.Add(history[i]);
			}
			state[HISTORY_KEY] = newHistory;
			request.Save();

			JsonData data = Box(state, 1);
			data["total_receive_count_list"] = total;
			data["user_crystal_count"] = GameJson.Copy(GameJson.Child(state, "user_crystal_count"));
			data["is_unreceived_present"] = rest.Count > 0;
			return data;
		}

		/// <summary>What the player got, newest first.</summary>
		[GameApi("item_acquire_history/info")]
		public static JsonData ItemAcquireHistory(GameApiRequest request)
		{
			JsonData data = GameJson.Object();
			data["histories"] = GameJson.Copy(GameJson.List(request.State, UserRewards.HISTORY_KEY));
			return data;
		}

		private static JsonData Box(JsonData state, int page)
		{
			JsonData presents = GameJson.List(state, PRESENT_KEY);
			JsonData list = GameJson.Array();
			for (int i = (page - 1) * PAGE_PRESENT_NUM; i >= 0 && i < presents.Count && i < page * PAGE_PRESENT_NUM; i++)
			{
				list.Add(Present(presents[i]));
			}
			JsonData history = GameJson.List(state, HISTORY_KEY);
			JsonData historyList = GameJson.Array();
			for (int i = 0; page == 1 && i < history.Count; i++)
			{
				historyList.Add(Present(history[i]));
			}
			JsonData data = GameJson.Object();
			data["present_list"] = list;
			data["present_history_list"] = historyList;
			return data;
		}

		/// <summary>A present as the client reads it (every key present, ids as numbers).</summary>
		private static JsonData Present(JsonData present)
		{
			JsonData json = GameJson.Object();
			json["present_id"] = GameJson.GetInt(present, "present_id");
			json["message"] = GameJson.GetString(present, "message");
			json["reward_type"] = GameJson.GetInt(present, "reward_type");
			json["reward_detail_id"] = GameJson.GetInt(present, "reward_detail_id");
			json["reward_count"] = GameJson.GetInt(present, "reward_count");
			json["item_type"] = GameJson.GetInt(present, "item_type");
			json["create_time"] = GameJson.GetString(present, "create_time", UserRewards.Now());
			json["present_limit_type"] = GameJson.GetInt(present, "present_limit_type");
			json["reward_limit_time"] = GameJson.GetInt(present, "reward_limit_time");
			return json;
		}
	}
}
