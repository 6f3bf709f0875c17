/*
 * Handles the response of the request that abandons a pending battle recovery. When the parse
 * succeeds and the returned data object is not empty, it rebuilds the shared BattleRecoveryInfo
 * from that data.
 */
namespace Wizard
{
    public class AbortRecoveryTask : BaseTask
    {
        public class AbortRecoveryTaskParam : BaseParam
        {

        }
        
        public AbortRecoveryTask()
        {
            type = ApiType.Type.AbortRecovery;
        }
        
        public void SetParameter()
        {
            AbortRecoveryTaskParam param = new AbortRecoveryTaskParam();

            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != NetworkDefine.RC_OK)
            {
                return result;
            }

            // An empty data object leaves any existing Data.BattleRecoveryInfo untouched instead
            // of replacing it with an empty one.
            var data = ResponseData["data"];

            // 復帰データ
            if (data.Count != 0)
                Data.BattleRecoveryInfo = new BattleRecoveryInfo(data);
            
            return result;
        }
    }
}
