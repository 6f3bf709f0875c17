using LitJson;

/// <summary>
/// A friend request sent or received. Reply keys: apply_id, apply_time (Unix time) and the
/// other user (as UserFriend reads it) in "user".
/// </summary>
public class FriendApply
{
	public int apply_id;
	public long apply_time;
	public UserFriend user;

	public FriendApply(JsonData json)
	{
		apply_id = json["apply_id"].ToInt();
		apply_time = json["apply_time"].ToLong();
		user = new UserFriend(json["user"]);
	}
}
