using LitJson;

/// <summary>
/// An achievement and the user's progress on it (achievement list, or one reached in a reply).
/// Reply keys: achievement_id, achieved_message, and where the list shows progress: progress,
/// goal, is_achieved, is_received.
/// </summary>
public class UserAchievement
{
	public int achievement_id;
	/// <summary>The achievement's text, shown in the list and when it is achieved.</summary>
	public string achieved_message;
	public int progress;
	public int goal;
	public bool is_achieved;
	/// <summary>Its reward has been received.</summary>
	public bool is_received;

	public UserAchievement(JsonData json)
	{
		achievement_id = json["achievement_id"].ToInt();
		achieved_message = json["achieved_message"].ToString();
		progress = json.Keys.Contains("progress") ? json["progress"].ToInt() : 0;
		goal = json.Keys.Contains("goal") ? json["goal"].ToInt() : 0;
		is_achieved = json.Keys.Contains("is_achieved") && json["is_achieved"].ToBoolean();
		is_received = json.Keys.Contains("is_received") && json["is_received"].ToBoolean();
	}
}
