/*
 * Fetches the per-class win ranking for one period and one class id. The reply is parsed into the
 * same MonthlyRanking type as the master point and draft rankings but stored in its own slot,
 * Data.RankMatchClassWinInfo. That slot is set to null when the status is not normal or data is
 * null.
 */
using Wizard.Scripts.Network.Data.TaskData.Ranking;
using LitJson;

namespace Wizard.Scripts.Network.Task.Ranking
{
    /// <summary>
    /// クラスごとの勝利数ランキング情報を取得する
    /// </summary>
    public class RankMatchClassWinInfoTask : BaseTask
    {
        public RankMatchClassWinInfoTask()
        {
            //Serverに送るtypeを選択する
            this.type = ApiType.Type.RankMatchClassWinInfo;
        }
        
        /// <summary>
        /// Both ids go into a new param, which replaces any earlier Params.
        /// </summary>
        public void SetParameter(int periodId, int classId)
        {
            RankMatchClassWinInfoTaskParam param = new RankMatchClassWinInfoTaskParam();
            param.period_id = periodId;
            param.class_id = classId;
            this.Params = param;
        }

        protected override int Parse()
        {
            var result = base.Parse();
            var data = ResponseData["data"];
            // isValid needs both conditions; for example, a normal status with null data still
            // stores null.
            var isValid = result == NetworkDefine.NORMAL_API_RESPONSE && data != null;
            Wizard.Data.RankMatchClassWinInfo =
                isValid ? new MonthlyRanking(data) : null;
            return result;
        }

        public class RankMatchClassWinInfoTaskParam : BaseParam
        {
            public int period_id;
            public int class_id;
        }
    }
}
