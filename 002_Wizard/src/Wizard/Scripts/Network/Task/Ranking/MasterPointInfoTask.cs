/*
 * Fetches the monthly ranking for a period id. Parse sets Data.MasterPointInfo to a MonthlyRanking
 * built from data, but only when the status is normal and data is non-null. Otherwise it sets it
 * to null, so a failed call clears the earlier result. The status is returned unchanged.
 */
using Wizard.Scripts.Network.Data.TaskData.Ranking;
using LitJson;

namespace Wizard.Scripts.Network.Task.Ranking
{
    /// <summary>
    /// 月間ランキング情報を取得する
    /// </summary>
    public class MasterPointInfoTask : BaseTask
    {
        public MasterPointInfoTask()
        {
            //Serverに送るtypeを選択する
            this.type = ApiType.Type.MasterPointInfo;
        }
        
        public void SetParameter(int periodId)
        {
            MasterPointInfoTaskParam param = new MasterPointInfoTaskParam();
            param.period_id = periodId;
            this.Params = param;
        }

        protected override int Parse()
        {
            var result = base.Parse();
            var data = ResponseData["data"];
            var isValid = result == NetworkDefine.NORMAL_API_RESPONSE && data != null;
            // The Wizard prefix is needed because inside this namespace, Data would resolve to the
            // Wizard.Scripts.Network.Data namespace.
            Wizard.Data.MasterPointInfo =
                isValid ? new MonthlyRanking(data) : null;
            return result;
        }

        /// <summary>
        /// The param class is private, so only SetParameter builds it.
        /// </summary>
        private class MasterPointInfoTaskParam : BaseParam
        {
            public int period_id;
        }
    }
}
