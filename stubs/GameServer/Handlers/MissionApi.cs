// Stands in for the game server's missions and achievements: the lists with their progress,
// swapping a mission for another once a day, where mission rewards go (present box or straight
// to the player), and receiving an achieved achievement's reward.
using LitJson;

namespace GameServerHandlers
{
	public static class MissionApi
	{
		private const string MISSION_KEY = "user_mission_list";
		private const string ACHIEVEMENT_KEY = "user_achievement_list";
		/// <summary>Missions a retired one may be swapped for, in order.</summary>
		private const string MISSION_POOL_KEY = "mission_pool";

		/// <summary>The result code of a mission or achievement that can't do what was asked.</summary>
		private const int RC_MISSION_ERROR = 2301;

		/// <summary>Achieved missions and achievements whose reward was not received yet.</summary>
		public static int CountUnreceived(JsonData state)
		{
			int count = 0;
			foreach (string key in new[] { MISSION_KEY, ACHIEVEMENT_KEY })
			{
				JsonData list = GameJson.List(state, key);
				for (int i = 0; i < list.Count; i++)
				{
					if (GameJson.GetInt(list[i], "is_achieved") != 0 && GameJson.GetInt(list[i], "is_received") == 0)
					{
						count++;
					}
				}
			}
			return count;
		}

		[GameApi("mission/info")]
		public static JsonData Info(GameApiRequest request)
		{
			return MissionInfo(request.State);
		}

		/// <summary>Swaps mission id for the next one of the pool; allowed once until the day's reset.</summary>
		[GameApi("mission/retire")]
		public static JsonData Retire(GameApiRequest request)
		{
			JsonData state = request.State;
			JsonData missions = GameJson.List(state, MISSION_KEY);
			JsonData pool = GameJson.List(state, MISSION_POOL_KEY);
			int id = request.GetInt("id");
			JsonData mission = UserRewards.Find(missions, "mission_id", id);
			if (mission == null || GameJson.GetInt(mission, "is_achieved") != 0 || !CanRetire(state) || pool.Count == 0)
			{
				throw new GameApiException(RC_MISSION_ERROR);
			}
			JsonData next = pool[0];
			JsonData rest = GameJson.Array();
			for (int i = 1; i < pool.Count; i++)
			{
				rest.Add(pool[i]);
			}
			state[MISSION_POOL_KEY] = rest;
			JsonData list = GameJson.Array();
			for (int i = 0; i < missions.Count; i++)
			{
				list.Add(missions[i] == mission ? next : missions[i]);
			}
			state[MISSION_KEY] = list;
			state["mission_retired_date"] = System.DateTime.Now.ToString("yyyy-MM-dd");
			request.Save();
			return MissionInfo(state);
		}

		/// <summary>0: achieved missions' rewards go to the present box, 1: straight to the player.</summary>
		[GameApi("mission/change_receive_setting")]
		public static JsonData ChangeReceiveSetting(GameApiRequest request)
		{
			request.State["mission_receive_type"] = request.GetInt("mission_receive_type");
			request.Save();
			return GameJson.Object();
		}

		/// <summary>Gives the reward of an achieved achievement (achievement_type names it) once.</summary>
		[GameApi("achievement/receive_reward")]
		public static JsonData ReceiveAchievementReward(GameApiRequest request)
		{
			JsonData state = request.State;
			JsonData achievement = UserRewards.Find(GameJson.List(state, ACHIEVEMENT_KEY), "achievement_id", request.GetInt("achievement_type"));
			if (achievement == null || GameJson.GetInt(achievement, "is_achieved") == 0 || GameJson.GetInt(achievement, "is_received") != 0)
			{
				throw new GameApiException(RC_MISSION_ERROR);
			}
			JsonData reward = GameJson.Child(achievement, "reward");
			UserRewards.Give(state, GameJson.GetInt(reward, "reward_type"), GameJson.GetInt(reward, "reward_detail_id"), GameJson.GetInt(reward, "reward_count"), GameJson.GetString(achievement, "achieved_message"));
			achievement["is_received"] = true;
			request.Save();
			JsonData data = MissionInfo(state);
			data["user_crystal_count"] = GameJson.Copy(GameJson.Child(state, "user_crystal_count"));
			return data;
		}

		private static bool CanRetire(JsonData state)
		{
			return GameJson.GetString(state, "mission_retired_date") != System.DateTime.Now.ToString("yyyy-MM-dd");
		}

		private static JsonData MissionInfo(JsonData state)
		{
			JsonData data = GameJson.Object();
			data["user_mission_list"] = GameJson.Copy(GameJson.List(state, MISSION_KEY));
			data["user_achievement_list"] = GameJson.Copy(GameJson.List(state, ACHIEVEMENT_KEY));
			data["mission_receive_type"] = GameJson.GetInt(state, "mission_receive_type");
			data["can_retire"] = CanRetire(state) && GameJson.List(state, MISSION_POOL_KEY).Count > 0;
			return data;
		}
	}
}
