using UnityEngine;

namespace Wizard.RoomMatch
{
	/// <summary>A room side's deck as the room shows it: its name and class, and a button to see it.</summary>
	public class RoomDeckDisplay : MonoBehaviour
	{
		[SerializeField] private UILabel _deckNameLabel;
		[SerializeField] private UISprite _classIcon;
		[SerializeField] private UIButton _deckViewButton;

		private RoomSingleDeckUI _room;
		private DeckData _deck;

		/// <summary>The room this display belongs to and its place (0: the single deck).</summary>
		public int Index { get; private set; }

		public void Initialize(RoomSingleDeckUI room, int index)
		{
			_room = room;
			Index = index;
			_deckViewButton.onClick.Clear();
			_deckViewButton.onClick.Add(new EventDelegate(OnClickDeckView));
		}

		/// <summary>Shows a deck; isSelectable: it may be changed here; isOwn: it is the player's own.</summary>
		public void Setup(DeckData deck, bool isSelectable, bool isOwn)
		{
			_deck = deck;
			_deckNameLabel.text = deck != null ? deck.GetDeckName() : string.Empty;
			_classIcon.spriteName = deck != null ? "class_icon_" + deck.GetDeckClassID().ToString("00") : string.Empty;
			_deckViewButton.isEnabled = isOwn && deck != null;
		}

		private void OnClickDeckView()
		{
			if (_room == null || _deck == null)
			{
				return;
			}
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			_room.UiCardList.RemoveData();
			foreach (int cardId in _deck.GetCardIdList())
			{
				_room.UiCardList.addScrollItem(cardId);
			}
			_room.UiCardList.SetActive(true);
		}
	}
}
