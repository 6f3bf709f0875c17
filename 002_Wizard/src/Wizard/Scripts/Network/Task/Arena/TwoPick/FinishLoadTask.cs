/*
 * Reports to the server that TwoPick battle loading has finished, with no parameters. On success
 * it runs the base's shared finish-load handling.
 */
namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
    public class FinishLoadTask : FinishLoadTaskBase
    {
        public class FinishLoadTaskParam : BaseParam
        {
        }

        public FinishLoadTask()
        {
            type = ApiType.Type.ArenaTwoPickFinishLoad;
        }

        public void SetParameter()
        {
            FinishLoadTaskParam param = new FinishLoadTaskParam();

            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != NetworkDefine.RC_OK)
            {
                return result;
            }

            SettingFinishLoadData();

            return result;
        }
    }
}
