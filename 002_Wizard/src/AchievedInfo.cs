using System.Collections.Generic;
using LitJson;

/// <summary>
/// What a reply reports the user achieved: achievements, missions and the rewards they gave.
/// Reply keys (object "achieved_info"): achievement_list, mission_list, reward_list.
/// </summary>
public class AchievedInfo
{
	public List<UserAchievement> _achievements = new List<UserAchievement>();
	public List<UserMission> _missions = new List<UserMission>();
	public List<ReceivedReward> _rewards = new List<ReceivedReward>();

	public AchievedInfo()
	{
	}

	public AchievedInfo(JsonData json)
	{
		Read(json);
	}

	/// <summary>
	/// Replaces the lists with those of an achieved_info object; a missing list reads as empty.
	/// </summary>
	public void Read(JsonData json)
	{
		_achievements = new List<UserAchievement>();
		_missions = new List<UserMission>();
		_rewards = new List<ReceivedReward>();
		if (json == null || !json.IsObject)
		{
			return;
		}
		foreach (JsonData item in Items(json, "achievement_list"))
		{
			_achievements.Add(new UserAchievement(item));
		}
		foreach (JsonData item in Items(json, "mission_list"))
		{
			_missions.Add(new UserMission(item));
		}
		foreach (JsonData item in Items(json, "reward_list"))
		{
			_rewards.Add(new ReceivedReward(item));
		}
	}

	private static IEnumerable<JsonData> Items(JsonData json, string key)
	{
		if (!json.ContainsKey(key) || json[key] == null || !json[key].IsArray)
		{
			yield break;
		}
		for (int i = 0; i < json[key].Count; i++)
		{
			yield return json[key][i];
		}
	}
}
