using System.Collections.Generic;
using LitJson;

/// <summary>
/// The player's missions and achievements as the server sends them ("data" of the mission info,
/// retire and reward answers): user_mission_list, user_achievement_list, and how mission rewards
/// are received (mission_receive_type).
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

	public List<UserMission> user_mission_list = new List<UserMission>();

	public List<UserAchievement> user_achievement_list = new List<UserAchievement>();

	public eMissionReceiveType mission_receive_type;

	/// <summary>True when a mission may still be swapped for another today.</summary>
	public bool can_retire;

	public MissionInfoDetail()
	{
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
				user_mission_list.Add(new UserMission(data["user_mission_list"][i]));
			}
		}
		if (data.Keys.Contains("user_achievement_list") && data["user_achievement_list"] != null)
		{
			for (int j = 0; j < data["user_achievement_list"].Count; j++)
			{
				user_achievement_list.Add(new UserAchievement(data["user_achievement_list"][j]));
			}
		}
		if (data.Keys.Contains("mission_receive_type"))
		{
			mission_receive_type = (eMissionReceiveType)data["mission_receive_type"].ToInt();
		}
		can_retire = data.Keys.Contains("can_retire") && data["can_retire"].ToBoolean();
	}
}
