// The daily login bonus of the game server stand-in: on the first load of a day past the
// tutorial the player gets the next day's reward of a seven-day campaign (into the user state),
// and that load's answer carries the campaign (daily_login_bonus) for the login bonus screen;
// later loads that day carry none.
using System;
using LitJson;

namespace GameServerHandlers
{
	public static class LoginBonusApi
	{
		private const int CAMPAIGN_ID = 1;
		private const string CAMPAIGN_NAME = "Daily Login Bonus";

		/// <summary>The campaign's rewards by day: reward type, detail id, count.</summary>
		private static readonly int[][] Rewards =
		{
			new[] { UserRewards.RUPY, 0, 50 },
			new[] { UserRewards.TICKET, 1, 1 },
			new[] { UserRewards.RUPY, 0, 100 },
			new[] { UserRewards.RED_ETHER, 0, 50 },
			new[] { UserRewards.RUPY, 0, 150 },
			new[] { UserRewards.TICKET, 1, 1 },
			new[] { UserRewards.CRYSTAL_FREE, 0, 50 },
		};

		/// <summary>
		/// Gives today's reward once a day, from the first load after the tutorial (step 100), and
		/// puts the campaign into state["daily_login_bonus"] for load/index to hand on (null before
		/// that and once it was given today).
		/// </summary>
		public static void Update(JsonData state)
		{
			JsonData bonus = GameJson.Child(state, "login_bonus");
			string today = DateTime.Now.ToString("yyyy-MM-dd");
			if (GameJson.GetString(bonus, "last_date") == today || GameJson.GetInt(GameJson.Child(state, "user_tutorial"), "tutorial_step") != 100)
			{
				state["daily_login_bonus"] = null;
				return;
			}
			int count = GameJson.GetInt(bonus, "count") % Rewards.Length + 1;
			bonus["count"] = count;
			bonus["last_date"] = today;
			int[] reward = Rewards[count - 1];
			UserRewards.Give(state, reward[0], reward[1], reward[2], reward[0] == UserRewards.TICKET ? 2 : 0, CAMPAIGN_NAME);

			JsonData rewards = GameJson.Array();
			foreach (int[] day in Rewards)
			{
				JsonData json = GameJson.Object();
				json["reward_type"] = day[0];
				json["reward_detail_id"] = day[1];
				json["reward_count"] = day[2];
				json["item_type"] = day[0] == UserRewards.TICKET ? 2 : 0;
				rewards.Add(json);
			}
			JsonData normal = GameJson.Object();
			normal["campaign_id"] = CAMPAIGN_ID;
			normal["name"] = CAMPAIGN_NAME;
			normal["now_count"] = count;
			normal["is_next_reward"] = count < Rewards.Length;
			normal["reward"] = rewards;
			JsonData info = GameJson.Object();
			info["normal"] = normal;
			state["daily_login_bonus"] = info;
		}
	}
}
