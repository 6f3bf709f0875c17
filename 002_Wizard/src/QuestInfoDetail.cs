using System.Collections.Generic;

/// <summary>
/// クエストに関する情報
/// </summary>
public class QuestInfoDetail
{
    /// <summary>
    /// クエストデータ
    /// </summary>
    public List<QuestMaster> quest_master = null;

    /// <summary>
    /// 列挙されるユーザークエスト
    /// </summary>
    public List<UserQuest> user_quest_list = null;
}
