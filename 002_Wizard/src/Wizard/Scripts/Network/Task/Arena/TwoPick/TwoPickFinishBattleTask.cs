/*
 * Parses the result of a finished TwoPick battle. When result data is present, it creates a new
 * shared Finish object and fills its data through the common battle-finish response processing.
 */
using Wizard.Scripts.Network.Data.TaskData.Arena;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
    public class TwoPickFinishBattleTask : FinishTaskBase
    {
        public TwoPickFinishBattleTask()
        {
            type = ApiType.Type.ArenaTwoPickFinishBattle;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != NetworkDefine.RC_OK)
            {
                return result;
            }

            // リザルトデータがないとき
            if (!IsResponseDataExist(ResponseData))
            {
                // Returns success without touching Data.TwoPickFinish, so a previous result stays
                // in place.
                return result;
            }

            // A new object is created before processing, so the processor writes into a fresh data
            // container.
            Wizard.Data.TwoPickFinish = new Finish();
            new BattleFinishResponsProcessing().Processing(ResponseData, Wizard.Data.TwoPickFinish.data);

            return result;
        }
    }
}
