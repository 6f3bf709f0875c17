/*
 * Fetches the player's own monthly ranking history. When the status is normal and data is
 * non-null, Data.MyMasterPointHistories gets a new MyMasterPointHistories. Otherwise it is set to
 * null, replacing any earlier history.
 */
using Wizard.Scripts.Network.Data.TaskData.Ranking;
using LitJson;

namespace Wizard.Scripts.Network.Task.Ranking
{
    /// <summary>
    /// 自分の月間ランキング推移情報を取得する
    /// </summary>
    public class MyMasterPointHistoriesTask : BaseTask
    {
        public MyMasterPointHistoriesTask()
        {
            //Serverに送るtypeを選択する
            this.type = ApiType.Type.MyMasterPointHistories;
        }
        
        public void SetParameter()
        {
            MyMasterPointHistoriesTaskParam param = new MyMasterPointHistoriesTaskParam();
            this.Params = param;
        }

        protected override int Parse()
        {
            var result = base.Parse();
            var data = ResponseData["data"];
            var isValid = result == NetworkDefine.NORMAL_API_RESPONSE && data != null;
            // Writing null on failure means callers must check for null instead of reading stale
            // history.
            Wizard.Data.MyMasterPointHistories =
                isValid ? new MyMasterPointHistories(data) : null;
            return result;
        }

        public class MyMasterPointHistoriesTaskParam : BaseParam
        {
        }
    }
}
