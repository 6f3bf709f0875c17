/*
 * Fetches the TwoPick top-screen state and replaces the shared TwoPickInfo with a new object built
 * from the response data.
 */
using Wizard.Scripts.Network.Data.TaskData;
using Wizard.Scripts.Network.Data.TaskData.Arena;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
    public class TopTask : ArenaTopTaskBase
    {
        public class ArenaTwoPickTopTaskParam : BaseParam
        {
            public int mode;
        }

        public TopTask()
        {
            type = ApiType.Type.ArenaTwoPickTop;
        }

        public override void SetParameter()
        {
            // The mode field is never assigned, so the request sends its default value of 0.
            ArenaTwoPickTopTaskParam param = new ArenaTwoPickTopTaskParam();

            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != NetworkDefine.RC_OK)
            {
                return result;
            }

            // Replaces the whole object, so references to the previous TwoPickInfo no longer see
            // updates.
            Wizard.Data.TwoPickInfo = new Data.TaskData.Arena.TwoPickInfo(ResponseData["data"]);
            
            return result;
        }
    }
}
