/// <summary>My page's menu tabs, by the index the page's menu takes (MyPageMenuIndex).</summary>
public static class UIMyPage
{
	public enum TAB
	{
		/// <summary>The player's list with the replays.</summary>
		REPLAY = 6,
	}
}
