/*
 * Fetches the monthly draft win ranking for a period id. On a normal status with non-null data it
 * stores a MonthlyRanking in Data.TwoPickWinInfo; otherwise it stores null. The status is returned
 * unchanged either way.
 */
using Wizard.Scripts.Network.Data.TaskData.Ranking;
using LitJson;

namespace Wizard.Scripts.Network.Task.Ranking
{
    /// <summary>
    /// ドラフトの自月間勝利数ランキング情報を取得する
    /// </summary>
    public class TwoPickWinInfoTask : BaseTask
    {
        public TwoPickWinInfoTask()
        {
            //Serverに送るtypeを選択する
            this.type = ApiType.Type.TwoPickWinInfo;
        }
        
        public void SetParameter(int periodId)
        {
            TwoPickWinInfoTaskParam param = new TwoPickWinInfoTaskParam();
            param.period_id = periodId;
            this.Params = param;
        }

        protected override int Parse()
        {
            var result = base.Parse();
            var data = ResponseData["data"];
            var isValid = result == NetworkDefine.NORMAL_API_RESPONSE && data != null;
            // The slot is overwritten on every call, so a failed request removes an earlier
            // ranking.
            Wizard.Data.TwoPickWinInfo =
                isValid ? new MonthlyRanking(data) : null;
            return result;
        }

        private class TwoPickWinInfoTaskParam : BaseParam
        {
            public int period_id;
        }
    }
}
