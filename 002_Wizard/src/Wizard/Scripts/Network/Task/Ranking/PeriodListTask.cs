/*
 * Fetches the list of ranking periods. Parse sets Data.RankingPeriodList to a new
 * RankingPeriodList when the status is normal and data is non-null, and to null otherwise. The
 * base status is always returned as is.
 */
using Wizard.Scripts.Network.Data.TableData.Ranking;
using LitJson;

namespace Wizard.Scripts.Network.Task.Ranking
{
    /// <summary>
    /// 期間リスト情報を取得する
    /// </summary>
    public class PeriodListTask : BaseTask
    {
        public PeriodListTask()
        {
            //Serverに送るtypeを選択する
            this.type = ApiType.Type.RankingPeriodList;
        }
        
        public void SetParameter()
        {
            PeriodListTaskParam param = new PeriodListTaskParam();
            this.Params = param;
        }

        protected override int Parse()
        {
            var result = base.Parse();
            var data = ResponseData["data"];
            var isValid = result == NetworkDefine.NORMAL_API_RESPONSE && data != null;
            // As in the other ranking tasks, the Wizard prefix picks the Data class over the
            // Network.Data namespace.
            Wizard.Data.RankingPeriodList =
                isValid ? new RankingPeriodList(data) : null;
            return result;
        }

        private class PeriodListTaskParam : BaseParam
        {
        }
    }
}
