/*
 * Sets up the quest start request: the constructor picks the QuestStart API, and SetParameter
 * fills story, chapter and deck number. mode is never assigned, so it stays at 0.
 */
namespace Wizard
{
    /// <summary>
    /// クエスト開始
    /// </summary>
    public class QuestStartTask : BaseTask
    {
        public QuestStartTask()
        {
            //Serverに送るtypeを選択する
            type = ApiType.Type.QuestStart;
        }

        public void SetParameter(int story_id, int chapter_id, int deck_no)
        {
            QuestStartTaskParam param = new QuestStartTaskParam();
            param.story_id = story_id;
            param.chapter_id = chapter_id;
            param.deck_no = deck_no;
            this.Params = param;
        }

        public class QuestStartTaskParam : BaseParam
        {
            public int story_id;
            public int chapter_id;
            public int mode;
            public int deck_no;
        }
    }
}
