/*
 * A room player that is never the owner, has no deck, and ignores room creation and closing.
 */
namespace Wizard.RoomMatch
{
	public class RoomVisitor : Player
	{
		public override bool IsOwner { get { return false; } }

		public override DeckData Deck
		{
			get { return null; }
		}

		public override void CreateRoom()
		{	
			
		}

		public override void CloseRoom()
		{
		}
	}
}
