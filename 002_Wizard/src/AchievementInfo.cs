/*
 * Response wrapper whose data field holds the user's achievement list.
 */
using System.Collections.Generic;

public class AchievementInfo : HeaderData
{
	public AchievementInfoDetail data;
}

public class AchievementInfoDetail
{
	/** ユーザー実績リスト */
	public List<UserAchievement> user_achievement_list;
}
