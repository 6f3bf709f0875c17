using LitJson;

/// <summary>
/// An achievement the user reached. Reply keys: achievement_id, achieved_message.
/// </summary>
public class UserAchievement
{
	public int achievement_id;
	/// <summary>The text shown when it is achieved.</summary>
	public string achieved_message;

	public UserAchievement(JsonData json)
	{
		achievement_id = json["achievement_id"].ToInt();
		achieved_message = json["achieved_message"].ToString();
	}
}
