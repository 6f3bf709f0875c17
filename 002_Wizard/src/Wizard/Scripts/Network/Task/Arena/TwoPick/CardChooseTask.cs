/*
 * Sends the id of the chosen card in a TwoPick draft. After a successful response it updates the
 * shared deck info, and it refreshes the candidate cards only while the deck is still incomplete.
 */
using LitJson;

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
    public class CardChooseTask : BaseTask
    {
        public class ArenaTwoPickCardChooseTaskParam : BaseParam
        {
            public int selected_id;
        }

        public CardChooseTask()
        {
            type = ApiType.Type.ArenaTwoPickCardChoose;
        }

        public void SetParameter(int selected_id)
        {
            var param = new ArenaTwoPickCardChooseTaskParam();

            param.selected_id = selected_id;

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

            // The deck info must be set first, because the check below reads isSelectCompleted
            // from the new deck info.
            Wizard.Data.TwoPickInfo.SetDeckInfo(response_data["deck_info"]);
            if (!Wizard.Data.TwoPickInfo.deckInfo.isSelectCompleted)
            {
                // Skipped once selection is complete, so the previous candidate list stays in
                // place.
                Wizard.Data.TwoPickInfo.SetCandidateCardList(response_data["candidate_card_list"]);
            }

            return result;
        }
    }
}
