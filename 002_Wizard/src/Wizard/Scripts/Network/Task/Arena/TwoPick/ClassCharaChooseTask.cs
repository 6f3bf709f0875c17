/*
 * Sends the chosen class id for a TwoPick run. A successful response refreshes the shared class
 * info, deck info and first candidate card list, in that order.
 */
using LitJson;

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
    public class ClassCharaChooseTask : BaseTask
    {
        public class ArenaTwoPickClassCharaChooseTaskParam : BaseParam
        {
            public int class_id;
        }

        public ClassCharaChooseTask()
        {
            type = ApiType.Type.ArenaTwoPickClassCharaChoose;
        }

        public void SetParameter(int class_id)
        {
            var param = new ArenaTwoPickClassCharaChooseTaskParam();

            param.class_id = class_id;

            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != NetworkDefine.RC_OK)
            {
                return result;
            }

            JsonData response_data = ResponseData["data"];

            // Updates the existing Data.TwoPickInfo object, so it must already have been created
            // by the entry or top task.
            Wizard.Data.TwoPickInfo.SetClassInfo(response_data["class_info"]);
            Wizard.Data.TwoPickInfo.SetDeckInfo(response_data["deck_info"]);
            Wizard.Data.TwoPickInfo.SetCandidateCardList(response_data["candidate_card_list"]);

            return result;
        }
    }
}
