/*
 * Friend response wrapper; Initialize replaces data with a fresh detail whose friend list starts
 * empty and whose counts start at zero.
 */
using System.Collections.Generic;

/// <summary>
/// フレンド情報データクラス
/// </summary>
public class FriendInfo : HeaderData
{
	public FriendInfoDetail data;

	public void Initialize()
	{
		data = new FriendInfoDetail();
	}

}

public class FriendInfoDetail
{
	/** 現在のフレンド数 */
	public int friendCount;
	/** 最大フレンド数 */
	public int friendMaxCount;
	/** フレンドリスト */
	public List<UserFriend> friendList = new List<UserFriend>();
}
