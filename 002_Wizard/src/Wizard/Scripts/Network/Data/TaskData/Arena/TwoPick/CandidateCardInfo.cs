/*
 * Builds candidateCards by passing each element of a JSON array to CandidateCard, in order; an
 * empty array gives an empty list.
 */
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick
{
	/// <summary>
	/// カード候補
	/// </summary>
	public class CandidateCardInfo
	{
		/// <summary> 候補カード </summary>
		public List<CandidateCard> candidateCards;

		/// <summary>
		/// The parameterless constructor leaves candidateCards null.
		/// </summary>
		public CandidateCardInfo()
		{
		}

		public CandidateCardInfo(JsonData data)
		{
			candidateCards = new List<CandidateCard>();
			for (int i = 0; i < data.Count; i++)
			{
				JsonData jsonCandidateCard = data[i];
				CandidateCard candidateCard = new CandidateCard(jsonCandidateCard);
				candidateCards.Add(candidateCard);
			}
		}
	}
}
