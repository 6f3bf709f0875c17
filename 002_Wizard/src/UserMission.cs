using LitJson;

/// <summary>
/// A mission the user reached. Reply keys: mission_id, achieved_message.
/// </summary>
public class UserMission
{
	public int mission_id;
	/// <summary>The text shown when it is achieved.</summary>
	public string achieved_message;

	public UserMission(JsonData json)
	{
		mission_id = json["mission_id"].ToInt();
		achieved_message = json["achieved_message"].ToString();
	}
}
