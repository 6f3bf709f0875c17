using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
	/// <summary>
	/// One card pair offered at a two pick turn. Reply keys: card_set_id, turn, card_id_1,
	/// card_id_2. Sent on to watchers as it is (turn, cardId1, cardId2).
	/// </summary>
	public class CandidateCard
	{
		/// <summary>The id the pick of this pair is sent with.</summary>
		public int cardSetId;
		/// <summary>The pick turn, from 1.</summary>
		public int turn;
		public int cardId1;
		public int cardId2;

		public CandidateCard()
		{
		}

		public CandidateCard(JsonData data)
		{
			cardSetId = data["card_set_id"].ToInt();
			turn = data["turn"].ToInt();
			cardId1 = data["card_id_1"].ToInt();
			cardId2 = data["card_id_2"].ToInt();
		}
	}
}
