using LitJson;

/// <summary>
/// A player the user has battled: their profile parts, whether they are already a friend, and
/// the server time of the last battle.
/// </summary>
public class PlayedTogetherHistory
{
	public long viewer_id;

	public string name = string.Empty;

	public int rank;

	public int emblem_id;

	public int degree_id;

	public string country_code = string.Empty;

	public bool is_friend;

	public string battle_time = string.Empty;

	public PlayedTogetherHistory(JsonData data)
	{
		viewer_id = data["viewer_id"].ToLong();
		name = data["name"].ToString();
		rank = data["rank"].ToInt();
		emblem_id = data["emblem_id"].ToInt();
		degree_id = data["degree_id"].ToInt();
		country_code = (data.Keys.Contains("country_code") && data["country_code"] != null) ? data["country_code"].ToString() : string.Empty;
		is_friend = data.Keys.Contains("is_friend") && data["is_friend"].ToBoolean();
		battle_time = data["battle_time"].ToString();
	}
}
