using System.Collections.Generic;
using LitJson;

/// <summary>
/// クエストに関する情報
/// </summary>
public class QuestFinishDetail
{
	public JsonData _responseData;

	/// <summary>
	/// Built here because the three list properties read through AchievedInfo; without it every one
	/// of them would throw.
	/// </summary>
	public QuestFinishDetail()
    {
        AchievedInfo = new AchievedInfo();
	}

    /// <summary>
    /// 達成したミッションリスト
    /// </summary>
    public List<UserMission> achieved_mission_list { get { return AchievedInfo._missions; } }

    /// <summary>
    /// 達成した実績リスト
    /// </summary>
    public List<UserAchievement> achieved_achievement_list { get { return AchievedInfo._achievements; } }

    /// <summary>
    /// キャラ+経験値
    /// </summary>
    public int get_class_chara_experience = 0;

    /// <summary>
    /// キャラ経験値
    /// </summary>
    public int class_chara_experience = 0;

    /// <summary>
    /// キャラレベル
    /// </summary>
    public int class_chara_level = 0;

    /// <summary>
    /// 報酬
    /// </summary>
    public List<ReceivedReward> Rewards { get { return AchievedInfo._rewards; } }

    /// <summary>
    /// 列挙されるユーザークエスト
    /// </summary>
    public List<UserQuest> user_quest_list = null;

    /// <summary>
    /// Private set and assigned only in the constructor, so the mission, achievement and reward
    /// lists always come from this one object.
    /// </summary>
    public AchievedInfo AchievedInfo { get; private set; }
}
