using System.Collections.Generic;
using LitJson;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// One side of a recorded board: its deck in order, each card by its card id.
	/// </summary>
	public class BattleConditionPlayerInfo
	{
		/// <summary>One recorded card; the id is missing when the record has none.</summary>
		public class CardInfo
		{
			public CardInfo(JsonData jsonData)
			{
				CardId = jsonData != null && jsonData.Keys.Contains("card_id") ? (int?)(int)jsonData["card_id"] : null;
			}

			public int? CardId { get; private set; }
		}

		public BattleConditionPlayerInfo(JsonData jsonData, bool useDefaultInPlayCardValue)
		{
			UseDefaultInPlayCardValue = useDefaultInPlayCardValue;
			DeckCardInfos = new List<CardInfo>();
			if (jsonData == null || !jsonData.IsObject || !jsonData.Keys.Contains("deck"))
			{
				return;
			}
			CharaId = jsonData.Keys.Contains("chara") ? (int)jsonData["chara"] : 0;
			var deck = jsonData["deck"];
			for (int i = 0; i < deck.Count; i++)
			{
				DeckCardInfos.Add(new CardInfo(deck[i]));
			}
		}

		/// <summary>Whether cards in play keep their default attack and life.</summary>
		public bool UseDefaultInPlayCardValue { get; private set; }

		public List<CardInfo> DeckCardInfos { get; private set; }

		/// <summary>The side's leader character.</summary>
		public int CharaId { get; private set; }
	}
}
