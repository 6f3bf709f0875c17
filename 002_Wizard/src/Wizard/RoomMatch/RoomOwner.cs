/*
 * Player whose IsOwner is always true; SelectDeck stores the deck, which Deck then returns, before
 * passing the call to the base class.
 */
namespace Wizard.RoomMatch
{
	public class RoomOwner : Player
	{
		public RoomOwner ()
		{
		}

		DeckData m_deck;

		#region implemented abstract members of Player

		public override bool IsOwner {
			get {
				return true;
			}
		}

		public override DeckData Deck {
			get {
				return m_deck;
			}
		}

		public override void SelectDeck (DeckData deck)
		{
			m_deck = deck;
			base.SelectDeck (deck);
		}

		#endregion

	}
}
