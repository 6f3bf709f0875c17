/*
 * Fetches quest master rows and the player's progress, and on a normal status rebuilds
 * Data.QuestInfo.data. story_master_list becomes QuestMaster entries: story_* keys fill quest_*
 * fields, int flags become bools, two optional text fields default to empty, and a reward array is
 * sized from story_reward. user_story_list becomes UserQuest entries with finish state, play
 * count, wins and losses.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// クエスト情報取得
    /// </summary>
    public class QuestInfoTask : BaseTask
    {
        public QuestInfoTask()
        {
            type = ApiType.Type.QuestInfo;
        }

        public void SetParameter()
        {
            QuestInfoTaskParam param = new QuestInfoTaskParam();
            this.Params = param;
        }

        public class QuestInfoTaskParam : BaseParam
        {
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != NetworkDefine.NORMAL_API_RESPONSE)
            {
                return ret;
            }

            // A new detail with empty lists means an empty reply gives empty lists rather than old
            // data.
            Data.QuestInfo.data = new QuestInfoDetail();

            Data.QuestInfo.data.quest_master = new List<QuestMaster>();
            Data.QuestInfo.data.user_quest_list = new List<UserQuest>();

            //クエストマスター
            JsonData jsonQuestMasterList = this.ResponseData["data"]["story_master_list"];
            for (int i = 0; i < jsonQuestMasterList.Count; ++i)
            {
                JsonData questMaster = jsonQuestMasterList[i];
                QuestMaster quest = new QuestMaster();
                // Master rows use ToInt(), while progress rows below use explicit (int) casts.
                quest.quest_id = questMaster["story_id"].ToInt();
                quest.chapter_id = questMaster["chapter_id"].ToInt();
                quest.next_chapter_id = questMaster["next_chapter_id"].ToInt();
                quest.x_coordinate = questMaster["x_coordinate"].ToString();
                quest.y_coordinate = questMaster["y_coordinate"].ToString();
                // Any nonzero battle_exists means a battle exists; only 0 gives false.
                quest._isExistBattle = questMaster["battle_exists"].ToInt() == 0 ? false : true;
                quest.enemy_class_id = questMaster["enemy_class_id"].ToInt();
                quest.enemy_ai_logic_level = questMaster["enemy_ai_logic_level"].ToInt();
                quest.enemy_ai_deck_level = questMaster["enemy_ai_deck_level"].ToInt();
                quest.enemy_ai_max_life = questMaster["enemy_ai_max_life"].ToInt();
                quest.bg_file_name = questMaster["bg_file_name"].ToString();
                quest.battle3dfield_id = questMaster["battle3dfield_id"].ToInt();
                quest.skin_id_override = questMaster["skin_id_override"].ToInt();
                quest.player_emotion_override = questMaster["player_emotion_override"].ToInt();
                quest.enemy_emotion_override = questMaster["enemy_emotion_override"].ToInt();
                
                quest.is_available_deck = questMaster["is_available_deck"].ToInt() == 0 ? false : true;
                // Both optional keys fall back to string.Empty when missing.
                quest.chapter_effect_path = questMaster.Keys.Contains("chapter_effect_path") ? questMaster["chapter_effect_path"].ToString() : string.Empty;
                quest.chapter_clear_text_id = questMaster.Keys.Contains("chapter_clear_text_id") ? questMaster["chapter_clear_text_id"].ToString() : string.Empty;

                // The array length equals the story_reward count; for example, three entries give
                // reward[0] to reward[2].
                quest.reward = new QuestMaster.QuestReward[questMaster["story_reward"].Count];
                for (int j = 0; j < quest.reward.Length; j++)
                {
                    JsonData reward = questMaster["story_reward"][j];
                    quest.reward[j] = new QuestMaster.QuestReward();
                    quest.reward[j].reward_type = reward["reward_type"].ToInt();
                    // reward_detail_id is stored in reward_id.
                    quest.reward[j].reward_id = reward["reward_detail_id"].ToInt();
                    quest.reward[j].reward_number = reward["reward_number"].ToInt();
                }

                Data.QuestInfo.data.quest_master.Add(quest);
            }

            //プレイヤーの進行状況
            JsonData jsonUserQuestList = this.ResponseData["data"]["user_story_list"];
            for (var i = 0; i < jsonUserQuestList.Count; ++i)
            {
                JsonData userQuest = jsonUserQuestList[i];
                UserQuest quest = new UserQuest();
                quest.quest_id = (int) userQuest["story_id"];
                quest.chapter_id = (int) userQuest["chapter_id"];
                quest.is_finish = (int) userQuest["is_finish"];
                // play_count, win and lose are filled here but not by QuestFinishTask.
                quest.play_count = (int) userQuest["play_count"];
                quest.win = (int) userQuest["win"];
                quest.lose = (int) userQuest["lose"];

                Data.QuestInfo.data.user_quest_list.Add(quest);
            }

            return ret;
        }
    }
}
