/*
 * Starts TwoPick matchmaking with a deck number and an init flag. On success it leaves the
 * response to the shared matching logic of its base class.
 */
namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
    public class DoMatchingTask : DoMatchingBase
    {
        public class DoMatchingTaskParam : BaseParam
        {
            public int deck_no;
            public int need_init;
        }

        public DoMatchingTask()
        {
            type = ApiType.Type.ArenaTwoPickDoMatching;
        }

        public void SetParameter(int deck_no, int need_init)
        {
            DoMatchingTaskParam param = new DoMatchingTaskParam();

            param.deck_no = deck_no;
            // need_init is sent as an int, not as a bool.
            param.need_init = need_init;

            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != NetworkDefine.RC_OK)
            {
                return result;
            }

            // Called only after a successful base parse, so failed responses never reach the
            // shared matching data.
            SettingDoMatchingData();

            return result;
        }
    }
}
