using LitJson;

/// <summary>
/// Another user as the friend replies show them (friends, search results, invitations).
/// Reply keys: viewer_id, name, emblem_id, degree_id, country_code, rank, is_master_rank,
/// last_play_time (Unix time), is_online.
/// </summary>
public class UserFriend
{
	public int viewer_id;
	public string name = string.Empty;
	public int emblem_id;
	public int degree_id;
	public string country_code = string.Empty;
	public int rank;
	public bool is_master_rank;
	/// <summary>Unix time the user last played.</summary>
	public long last_play_time;
	public bool is_online;

	public UserFriend()
	{
	}

	public UserFriend(JsonData json)
	{
		viewer_id = json["viewer_id"].ToInt();
		name = json["name"].ToString();
		emblem_id = json["emblem_id"].ToInt();
		degree_id = json["degree_id"].ToInt();
		country_code = json["country_code"].ToString();
		rank = json["rank"].ToInt();
		is_master_rank = json["is_master_rank"].ToBoolean();
		last_play_time = json["last_play_time"].ToLong();
		is_online = json["is_online"].ToBoolean();
	}
}
