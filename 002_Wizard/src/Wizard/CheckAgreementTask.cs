/*
 * Fetches the current agreement states and ids, and stores them in shared static state for
 * AcceptAgreementTask and the rest of the game.
 */
using LitJson;

namespace Wizard
{
    public class CheckAgreementTask : BaseTask
    {
        /// <summary>
        /// Filled in by Parse and read by AcceptAgreementTask when it builds its request; both stay
        /// 0 until a check succeeds.
        /// </summary>
        public static int _tosId;
        public static int _privacyPolicyId;
        
        public CheckAgreementTask()
        {
            type = ApiType.Type.CheckAgreement;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != NetworkDefine.RC_OK) 
            {
                return result;
            }

            var data = ResponseData["data"];

            PlayerStaticData._tosAgreementState = (PlayerStaticData.AgreementState)data["tos_state"].ToInt();
            PlayerStaticData._privacyPolicyAgreementState = (PlayerStaticData.AgreementState)data["policy_state"].ToInt();
            _tosId = data["tos_id"].ToInt();
            _privacyPolicyId = data["policy_id"].ToInt();

            return result;
        }
    }
}
