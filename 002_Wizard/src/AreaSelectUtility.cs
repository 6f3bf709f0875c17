/*
 * Answers chapter-progress questions by scanning the shared user quest list in
 * Wizard.Data.QuestInfo.data. A record with a matching quest_id and chapter_id means the chapter
 * is open, and a nonzero is_finish on that record means it is cleared. Every method is static and
 * only reads the lists, so each result reflects whatever the lists hold at call time.
 * IsAllChapterCleared also compares against the quest master list.
 */
using System.Collections.Generic;

public class AreaSelectUtility
{
    /// <summary>
    /// 指定のチャプターのクリア状況をチェック
    /// </summary>
    public static void CheckChapterCleared(int classID, int chapterID, ref bool retIsOpened, ref bool retIsCleared)
    {
        var userQuestList = Wizard.Data.QuestInfo.data.user_quest_list;
        // Find returns only the first match, so if several records share the same class and
        // chapter, the later ones are ignored.
        UserQuest quest = userQuestList.Find((UserQuest qst) => { return qst.quest_id == classID && qst.chapter_id == chapterID; });
        retIsOpened = (quest != null) ? true : false;  // クエストが存在していたら開放されている
        // Cleared needs an existing record with a nonzero is_finish; a missing record yields false
        // for both outputs.
        retIsCleared = (quest != null && quest.is_finish != 0) ? true : false;
    }

    /// <summary>
    /// 未クリアのチャプターを取得
    /// </summary>
    public static int GetChapterNotCleared(int classID)
    {
        var userQuestList = Wizard.Data.QuestInfo.data.user_quest_list;
        List<UserQuest> userQuest = userQuestList.FindAll((UserQuest qst) => { return qst.quest_id == classID; });

        // Stays 0 when the class has no records and also when every record is finished, so the
        // return value alone does not tell those two cases apart.
        int chapterID = 0;
        for (int i = 0; i < userQuest.Count; i++)
        {
            if (userQuest[i].is_finish == 0)
            {
                // 未クリアのチャプター発見
                chapterID = userQuest[i].chapter_id;
                // Stops at the first unfinished record in list order, not at the lowest
                // chapter_id; e.g. unfinished records for chapters 3 then 1 return 3.
                break;
            }
        }

        return chapterID;
    }

    /// <summary>
    /// 指定のクラス以外に未クリアのチャプターがあるかチェック
    /// </summary>
    public static bool CheckChapterNotCleared(int exceptClassID)
    {
        var userQuestList = Wizard.Data.QuestInfo.data.user_quest_list;

        // Returns true as soon as any record of another class has is_finish == 0; an empty list or
        // one where all are finished gives false.
        for (var i = 0; i < userQuestList.Count; i++)
        {
            if (userQuestList[i].quest_id == exceptClassID)
            {
                continue;
            }

            if (userQuestList[i].is_finish != 0)
            {
                continue;
            }

            return true;
        }
        return false;
    }

	/// <summary>
	/// 全クエストをクリアしているかどうかを返す
	/// </summary>
	/// <returns><c>true</c>, if all chapter was allCleared, <c>false</c> otherwise.</returns>
    public static bool IsAllChapterCleared(int classId)
    {
        List<UserQuest> userQuestList =
            (Wizard.Data.QuestInfo.data.user_quest_list.FindAll((UserQuest qst) => { return qst.quest_id == classId; }));


        if (userQuestList.Count > 0)
        {
            // ユーザクエストと マスタ上のクエストの数は同じか？
            List<QuestMaster> questMasterlist =
                (Wizard.Data.QuestInfo.data.quest_master.FindAll((QuestMaster qst) => { return qst.quest_id == classId; }));

            // Only counts are compared, not chapter ids: with 5 master chapters and 4 finished
            // records the result is false, and with 5 records all finished it is true.
            if (userQuestList.Count == questMasterlist.Count)
            {
                // ユーザのクエストが全てクリア済みか？
                if (userQuestList.FindAll((UserQuest qst) => { return qst.is_finish == 0; }).Count == 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

	/// <summary>
	/// 指定されたチャプターをクリアしているかどうか
	/// </summary>
	/// <returns><c>true</c>, if chapter was cleared, <c>false</c> otherwise.</returns>
	public static bool IsChapterCleared(int classId, int chapterId)
	{
		var tmp	= (Wizard.Data.QuestInfo.data.user_quest_list.FindAll((UserQuest quest) => { return quest.quest_id == classId; }));
		// A chapter with no record counts as not cleared: Find returns null for it.
		UserQuest found = tmp.Find((UserQuest quest) => { return quest.chapter_id == chapterId;});
		return found != null && found.is_finish != 0;
	}
}
