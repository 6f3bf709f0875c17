/// <summary>
/// Holds the single UserFriend found by a search, which stays null until assigned.
/// </summary>
public class SearchUserInfoDetail
{
    public UserFriend user;
}
