using System.Collections.Generic;
using LitJson;

/// <summary>
/// The player's missions and achievements as the server sends them ("data" of the mission info,
/// retire and reward answers): user_mission_list, user_achievement_list, each entry's progress
/// (GetMissionProgress, GetAchievementProgress), and how mission rewards are received
/// (mission_receive_type).
/// </summary>
public class MissionInfoDetail
{
	/// <summary>How rewards of achieved missions are received.</summary>
	public enum eMissionReceiveType
	{
		/// <summary>Into the present box.</summary>
		PresentBox = 0,
		/// <summary>Straight away, when achieved.</summary>
		Direct = 1
	}

	/// <summary>How far a mission or achievement got: progress of goal, achieved, reward received, its reward.</summary>
	public class Progress
	{
		public int progress;

		public int goal;

		public bool is_achieved;

		public bool is_received;

		/// <summary>Null when the entry names no reward.</summary>
		public Reward reward;

		public Progress(JsonData json)
		{
			progress = Read(json, "progress");
			goal = Read(json, "goal");
			is_achieved = json.Keys.Contains("is_achieved") && json["is_achieved"].ToBoolean();
			is_received = json.Keys.Contains("is_received") && json["is_received"].ToBoolean();
			if (json.Keys.Contains("reward") && json["reward"] != null && json["reward"].IsObject)
			{
				reward = new Reward(json["reward"]);
			}
		}

		private static int Read(JsonData json, string key)
		{
			return json.Keys.Contains(key) ? json[key].ToInt() : 0;
		}
	}

	public List<UserMission> user_mission_list = new List<UserMission>();

	public List<UserAchievement> user_achievement_list = new List<UserAchievement>();

	public eMissionReceiveType mission_receive_type;

	/// <summary>True when a mission may still be swapped for another today.</summary>
	public bool can_retire;

	private readonly Dictionary<int, Progress> _missionProgress = new Dictionary<int, Progress>();

	private readonly Dictionary<int, Progress> _achievementProgress = new Dictionary<int, Progress>();

	public MissionInfoDetail()
	{
	}

	/// <summary>A mission's progress (a blank one when the server sent none).</summary>
	public Progress GetMissionProgress(UserMission mission)
	{
		Progress progress;
		return _missionProgress.TryGetValue(mission.mission_id, out progress) ? progress : new Progress(new JsonData());
	}

	/// <summary>An achievement's progress (a blank one when the server sent none).</summary>
	public Progress GetAchievementProgress(UserAchievement achievement)
	{
		Progress progress;
		return _achievementProgress.TryGetValue(achievement.achievement_id, out progress) ? progress : new Progress(new JsonData());
	}

	public MissionInfoDetail(JsonData data)
	{
		if (data == null || !data.IsObject)
		{
			return;
		}
		if (data.Keys.Contains("user_mission_list") && data["user_mission_list"] != null)
		{
			for (int i = 0; i < data["user_mission_list"].Count; i++)
			{
				UserMission mission = new UserMission(data["user_mission_list"][i]);
				user_mission_list.Add(mission);
				_missionProgress[mission.mission_id] = new Progress(data["user_mission_list"][i]);
			}
		}
		if (data.Keys.Contains("user_achievement_list") && data["user_achievement_list"] != null)
		{
			for (int j = 0; j < data["user_achievement_list"].Count; j++)
			{
				UserAchievement achievement = new UserAchievement(data["user_achievement_list"][j]);
				user_achievement_list.Add(achievement);
				_achievementProgress[achievement.achievement_id] = new Progress(data["user_achievement_list"][j]);
			}
		}
		if (data.Keys.Contains("mission_receive_type"))
		{
			mission_receive_type = (eMissionReceiveType)data["mission_receive_type"].ToInt();
		}
		can_retire = data.Keys.Contains("can_retire") && data["can_retire"].ToBoolean();
	}
}
