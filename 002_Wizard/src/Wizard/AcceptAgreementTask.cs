/*
 * Sends the player's acceptance of one agreement, either the terms of service or the privacy
 * policy. SetParameter records which one was accepted and builds the request from the ids cached
 * by CheckAgreementTask. After a successful response, Parse marks that agreement as agreed in
 * PlayerStaticData, so the check task must have run first.
 */
namespace Wizard
{
    public class AcceptAgreementTask : BaseTask
    {
        public enum Type{
            TOS = 1,
            PrivacyPolicy = 2
        }

        private Type _agreedType;

        public AcceptAgreementTask()
        {
            type = ApiType.Type.AcceptAgreement;
        }

        public void SetParameter(Type agreedType)
        {
            _agreedType = agreedType;

            var param = new Param();
            param.agreement_type = (int)agreedType;
            // The ids come from CheckAgreementTask's static fields, so they are only meaningful
            // after that task has parsed a response; before that they are still 0.
            param.agreement_id = agreedType == Type.TOS ? CheckAgreementTask._tosId : CheckAgreementTask._privacyPolicyId;
            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != NetworkDefine.RC_OK)
            {
                return result;
            }

            // The type stored by SetParameter picks which state to update, so SetParameter must be
            // called before the response is parsed.
            switch (_agreedType)
            {
                case Type.TOS:
                    PlayerStaticData._tosAgreementState = PlayerStaticData.AgreementState.Agreed;
                    break;
                case Type.PrivacyPolicy:
                    PlayerStaticData._privacyPolicyAgreementState = PlayerStaticData.AgreementState.Agreed;
                    break;
                default:
                    break;
            }

            return result;
        }

        private class Param : BaseParam
        {
            public int agreement_type;
            public int agreement_id;
        }
    }
}
