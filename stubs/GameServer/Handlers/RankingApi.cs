// Stands in for the game server's rankings: one period (the current month) per ranking, and the
// month's rankings of master points, rank match wins per class and arena two pick wins, made of
// the player and the other players the state holds (other_users), highest score first; the
// player's master points when a new month starts; and the player's master point seasons.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServerHandlers
{
	public static class RankingApi
	{
		private const int PERIOD_MASTER_POINT = 1;
		private const int PERIOD_RANK_MATCH_CLASS_WIN = 2;
		private const int PERIOD_TWO_PICK_WIN = 3;

		[GameApi("ranking/get_viewable_ranking_period_list")]
		public static JsonData PeriodList(GameApiRequest request)
		{
			JsonData data = GameJson.Object();
			data["master_point"] = OnePeriod(PERIOD_MASTER_POINT);
			data["rank_match_class_win"] = OnePeriod(PERIOD_RANK_MATCH_CLASS_WIN);
			data["two_pick_win"] = OnePeriod(PERIOD_TWO_PICK_WIN);
			return data;
		}

		[GameApi("ranking/master_point_info")]
		public static JsonData MasterPoint(GameApiRequest request)
		{
			JsonData state = request.State;
			return Ranking(state, PERIOD_MASTER_POINT, GameJson.GetInt(GameJson.Child(state, "user_rank"), "master_point"), user => GameJson.GetInt(user, "master_point"));
		}

		/// <summary>Wins of rank matches with class class_id.</summary>
		[GameApi("ranking/rank_match_class_win_info")]
		public static JsonData RankMatchClassWin(GameApiRequest request)
		{
			JsonData state = request.State;
			int classId = request.GetInt("class_id");
			int wins = GameJson.GetInt(UserRewards.Find(GameJson.List(state, "user_rank_match_list"), "class_id", classId), "win_count");
			return Ranking(state, PERIOD_RANK_MATCH_CLASS_WIN, wins, user => GameJson.GetInt(GameJson.Child(user, "class_win"), classId.ToString()));
		}

		[GameApi("ranking/two_pick_win_info")]
		public static JsonData TwoPickWin(GameApiRequest request)
		{
			JsonData state = request.State;
			int wins = GameJson.GetInt(GameJson.Child(state, "ranking_score"), "two_pick_win");
			return Ranking(state, PERIOD_TWO_PICK_WIN, wins, user => GameJson.GetInt(user, "two_pick_win"));
		}

		/// <summary>The player's master points as they stand in the new month.</summary>
		[GameApi("rank_battle/get_latest_master_point")]
		public static JsonData LatestMasterPoint(GameApiRequest request)
		{
			JsonData data = GameJson.Object();
			data["master_point"] = GameJson.GetInt(GameJson.Child(request.State, "user_rank"), "master_point");
			return data;
		}

		/// <summary>The player's master point seasons: the current one as the master point ranking has it (its
		/// period, the player's points and place), then the past ones the state holds (master_point_histories).</summary>
		[GameApi("ranking/my_master_point_histories")]
		public static JsonData MyMasterPointHistories(GameApiRequest request)
		{
			JsonData ranking = MasterPoint(request);
			JsonData player = UserRewards.Find(ranking["ranking"], "viewer_id", GameJson.GetInt(request.State, "viewer_id"));
			JsonData current = GameJson.Object();
			current["period_id"] = ranking["period"]["id"];
			current["begin_time"] = ranking["period"]["begin_time"];
			current["end_time"] = ranking["period"]["end_time"];
			current["is_calculated"] = true;
			current["rank"] = player["ranking_rank"];
			current["score"] = player["score"];
			JsonData histories = GameJson.Array();
			histories.Add(current);
			JsonData past = GameJson.List(request.State, "master_point_histories");
			for (int i = 0; i < past.Count; i++)
			{
				histories.Add(past[i]);
			}
			JsonData data = GameJson.Object();
			data["histories"] = histories;
			return data;
		}

		private static JsonData OnePeriod(int id)
		{
			JsonData list = GameJson.Array();
			list.Add(Period(id));
			return list;
		}

		/// <summary>The current month.</summary>
		private static JsonData Period(int id)
		{
			DateTime now = UserRewards.ServerTime;
			DateTime begin = new DateTime(now.Year, now.Month, 1);
			JsonData period = GameJson.Object();
			period["id"] = id;
			period["begin_time"] = begin.ToString("yyyy-MM-dd HH:mm:ss");
			period["end_time"] = begin.AddMonths(1).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss");
			period["has_history"] = false;
			return period;
		}

		private static JsonData Ranking(JsonData state, int periodId, int playerScore, Func<JsonData, int> score)
		{
			List<JsonData> users = new List<JsonData>();
			JsonData info = GameJson.Child(state, "user_info");
			users.Add(User(GameJson.GetInt(state, "viewer_id"), GameJson.GetString(info, "name"), playerScore, GameJson.GetInt(GameJson.Child(state, "user_rank"), "rank", 1),
				GameJson.GetInt(info, "selected_emblem_id"), GameJson.GetInt(info, "selected_degree_id"), GameJson.GetString(info, "country_code")));
			JsonData others = GameJson.List(state, "other_users");
			for (int i = 0; i < others.Count; i++)
			{
				JsonData other = others[i];
				users.Add(User(GameJson.GetInt(other, "viewer_id"), GameJson.GetString(other, "name"), score(other), GameJson.GetInt(other, "rank", 1),
					GameJson.GetInt(other, "emblem_id"), GameJson.GetInt(other, "degree_id"), GameJson.GetString(other, "country_code")));
			}
			users.Sort((a, b) => GameJson.GetInt(b, "score").CompareTo(GameJson.GetInt(a, "score")));
			JsonData ranking = GameJson.Array();
			for (int i = 0; i < users.Count; i++)
			{
				users[i]["ranking_rank"] = (i > 0 && GameJson.GetInt(users[i], "score") == GameJson.GetInt(users[i - 1], "score")) ? GameJson.GetInt(users[i - 1], "ranking_rank") : i + 1;
				ranking.Add(users[i]);
			}
			JsonData data = GameJson.Object();
			data["ranking"] = ranking;
			data["period"] = Period(periodId);
			return data;
		}

		private static JsonData User(int viewerId, string name, int score, int rank, int emblemId, int degreeId, string countryCode)
		{
			JsonData user = GameJson.Object();
			user["viewer_id"] = viewerId;
			user["name"] = name;
			user["score"] = score;
			user["rank"] = rank;
			user["emblem_id"] = emblemId;
			user["degree_id"] = degreeId;
			user["country_code"] = countryCode;
			return user;
		}
	}
}
