using LitJson;

/// <summary>
/// A mission and the user's progress on it (mission list, or one reached in a reply). Reply
/// keys: mission_id, achieved_message, and where the list shows progress: progress, goal,
/// is_achieved, reward (reward_type, reward_detail_id, reward_count, item_type).
/// </summary>
public class UserMission
{
	public int mission_id;
	/// <summary>The mission's text, shown in the list and when it is achieved.</summary>
	public string achieved_message;
	public int progress;
	public int goal;
	public bool is_achieved;
	public ReceivedReward reward;

	public UserMission(JsonData json)
	{
		mission_id = json["mission_id"].ToInt();
		achieved_message = json["achieved_message"].ToString();
		progress = json.Keys.Contains("progress") ? json["progress"].ToInt() : 0;
		goal = json.Keys.Contains("goal") ? json["goal"].ToInt() : 0;
		is_achieved = json.Keys.Contains("is_achieved") && json["is_achieved"].ToBoolean();
		reward = json.Keys.Contains("reward") ? new ReceivedReward(json["reward"]) : null;
	}
}
