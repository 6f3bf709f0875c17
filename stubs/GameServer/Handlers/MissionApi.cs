// Stands in for the game server's missions and achievements: the lists with their progress,
// counting what the player does towards the missions of that type (battles won, card packs
// opened, cards crafted) and giving an achieved mission's reward, swapping a mission for another
// once a day, where mission rewards go (present box or straight to the player), and receiving an
// achieved achievement's reward.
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

		// What a mission asks (its mission_type).
		public const string BATTLE_WIN = "battle_win";
		public const string PACK_OPEN = "pack_open";
		public const string CARD_CRAFT = "card_craft";

		/// <summary>mission_receive_type: achieved missions' rewards go straight to the player.</summary>
		private const int RECEIVE_DIRECT = 1;

		/// <summary>
		/// Counts number towards the player's missions of that type (one with a class_id only for
		/// that class); one that reaches its goal is achieved and its reward goes to the present box
		/// or straight to the player, as mission_receive_type says. Returns the reply's achieved_info.
		/// </summary>
		public static JsonData Count(JsonData state, string type, int number, int classId = 0)
		{
			JsonData achieved = GameJson.Object();
			JsonData achievedMissions = GameJson.List(achieved, "mission_list");
			JsonData rewards = GameJson.List(achieved, "reward_list");
			GameJson.List(achieved, "achievement_list");
			JsonData missions = GameJson.List(state, MISSION_KEY);
			for (int i = 0; i < missions.Count; i++)
			{
				JsonData mission = missions[i];
				int missionClass = GameJson.GetInt(mission, "class_id");
				if (GameJson.GetString(mission, "mission_type") != type || GameJson.GetInt(mission, "is_achieved") != 0 || (missionClass != 0 && missionClass != classId))
				{
					continue;
				}
				int goal = GameJson.GetInt(mission, "goal");
				mission["progress"] = System.Math.Min(goal, GameJson.GetInt(mission, "progress") + number);
				if (GameJson.GetInt(mission, "progress") < goal)
				{
					continue;
				}
				mission["is_achieved"] = true;
				mission["is_received"] = true;
				JsonData reward = GameJson.Child(mission, "reward");
				string message = GameJson.GetString(mission, "achieved_message");
				if (GameJson.GetInt(state, "mission_receive_type") == RECEIVE_DIRECT)
				{
					UserRewards.Give(state, GameJson.GetInt(reward, "reward_type"), GameJson.GetInt(reward, "reward_detail_id"), GameJson.GetInt(reward, "reward_count"), GameJson.GetInt(reward, "item_type"), message);
					rewards.Add(GameJson.Copy(reward));
				}
				else
				{
					GiftApi.Add(state, reward, message);
				}
				achievedMissions.Add(GameJson.Copy(mission));
			}
			return achieved;
		}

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
			UserRewards.Give(state, GameJson.GetInt(reward, "reward_type"), GameJson.GetInt(reward, "reward_detail_id"), GameJson.GetInt(reward, "reward_count"), GameJson.GetInt(reward, "item_type"), GameJson.GetString(achievement, "achieved_message"));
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
