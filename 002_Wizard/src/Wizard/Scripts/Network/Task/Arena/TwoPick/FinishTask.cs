/*
 * Closes a finished TwoPick run. It stores the returned entry reward list and overwrites the
 * user's crystal, red ether and rupy counts in the loaded user data.
 */
namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
    public class FinishTask : BaseTask
    {
        public class FinishTaskParam : BaseParam
        {
        }
        public FinishTask()
        {
            type = ApiType.Type.ArenaTwoPickFinish;
        }

        public void SetParameter()
        {
            FinishTaskParam param = new FinishTaskParam();

            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != NetworkDefine.RC_OK)
            {
                return result;
            }

            var data = ResponseData["data"];

            // Requires Data.TwoPickInfo to already exist, because it is updated in place.
            Wizard.Data.TwoPickInfo.SetEntryRewardList(data["rewards"]);

            // The same node as data["user_crystal_count"]. The three fields are copied one by one,
            // not through SetUserCrystalCount.
            var crystalData = ResponseData["data"]["user_crystal_count"];

            // クリスタル
            Wizard.Data.Load.data.user_crystal_count.total_crystal = crystalData["total_crystal"].ToInt();
            Wizard.Data.Load.data.user_crystal_count.red_ether = crystalData["red_ether"].ToInt();
            Wizard.Data.Load.data.user_crystal_count.rupy = crystalData["rupy"].ToInt();
            
            return result;
        }
    }
}
