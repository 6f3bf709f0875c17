/*
 * Reports the end of a quest chapter and parses the result. SetParameter sends story, chapter,
 * finish flag, evolve count and deck number. It never assigns mode, so mode stays at the int
 * default of 0. Parse builds a new QuestFinishDetail with the raw response, the experience gained,
 * total experience, level, the updated user story list and achievement info when that is an
 * object.
 */
using LitJson;

namespace Wizard
{
    /// <summary>
    /// クエスト終了
    /// </summary>
    public class QuestFinishTask : BaseTask
    {
        public QuestFinishTask()
        {
            //Serverに送るtypeを選択する
            type = ApiType.Type.QuestFinish;
        }

        public void SetParameter(int story_id, int chapter_id, int is_finish, int evolve_count, int deck_no)
        {
            QuestFinishTaskParam param = new QuestFinishTaskParam();
            param.story_id = story_id;
            param.chapter_id = chapter_id;
            param.is_finish = is_finish;
            param.evolve_count = evolve_count;
            param.deck_no = deck_no;
            this.Params = param;
        }

        public class QuestFinishTaskParam : BaseParam
        {
            public int story_id;
            public int chapter_id;
            public int mode;
            public int is_finish;
            public int evolve_count;
            public int deck_no;
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != NetworkDefine.NORMAL_API_RESPONSE)
            {
                return ret;
            }

            Data.QuestFinish.data = new QuestFinishDetail();
            // The whole reply is kept alongside the parsed fields.
            Data.QuestFinish.data._responseData = ResponseData;
            // These zeros are overwritten by the reads just below.
            Data.QuestFinish.data.class_chara_experience = 0;
            Data.QuestFinish.data.class_chara_level = 0;
            Data.QuestFinish.data.user_quest_list = new System.Collections.Generic.List<UserQuest>();

            Data.QuestFinish.data.get_class_chara_experience = ResponseData["data"]["get_class_experience"].ToInt();
            Data.QuestFinish.data.class_chara_experience = ResponseData["data"]["class_experience"].ToInt();
            Data.QuestFinish.data.class_chara_level = ResponseData["data"]["class_level"].ToInt();

            JsonData jsonUserQuestList = this.ResponseData["data"]["user_story_list"];
            for (var i = 0; i < jsonUserQuestList.Count; ++i)
            {
                JsonData userQuest = jsonUserQuestList[i];
                UserQuest quest = new UserQuest();
                // The reply's story_id fills quest_id.
                quest.quest_id = (int) userQuest["story_id"];
                quest.chapter_id = (int) userQuest["chapter_id"];
                quest.is_finish = (int) userQuest["is_finish"];

                Data.QuestFinish.data.user_quest_list.Add(quest);
            }

            JsonData achievedInfo = this.ResponseData["data"]["achieved_info"];
            // AchievedInfo.Read runs only when achieved_info is a JSON object; null or other types
            // are skipped.
            if (achievedInfo.GetJsonType() == JsonType.Object)
                Data.QuestFinish.data.AchievedInfo.Read(achievedInfo);

            return ret;
        }
    }
}
