/*
 * Drives one seat's panel in a two-pick draft room. It switches the class-select and re-create
 * buttons, the card-count readout and the deck preview on and off. RoomTwoPickDraftUI passes the
 * room and itself to Initialize, then forwards opponent arrival, departure and received decks
 * here. The deck preview and the card-count root take turns: SetDeck shows the deck and hides the
 * count, and SetDeckViewDisable does the reverse. A class-select click hands off to RoomTwoPickUI
 * and switches the button off through the draft UI.
 */
using UnityEngine;
using Tellalin.Extensions;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// One side of a draft room; IsEnemy decides which. Start hides everything but the player-side
	/// active root, and presence and draft events show it again.
	/// </summary>
	public class RoomTwoPickDraftPlayerDisplay : RoomPlayerDisplayBase
	{
		[SerializeField] private GameObject _emptyRoot;
		[SerializeField] private GameObject _activeRoot;
		[SerializeField] private UIButton _deckSelectButton; //2pickのクラス選択ボタン
		[SerializeField] private GameObject _cardCountRoot;
		[SerializeField] private GameObject _cardCountGreyRoot;
		[SerializeField] private UILabel _cardCountLabel;
		[SerializeField] private RoomDeckDisplay _deckView;

		// 招待用
		[SerializeField] private GameObject _readyLabelPositionNormal;
		[SerializeField] private GameObject _readyLabelPositionInviting;

		[SerializeField] private UIButton _deckReCreateButton;

		private RoomTwoPickDraftUI _twoPickDraftUI;
		private RoomSingleDeckUI _roomUI;

		/// <summary>
		/// Moves the ready label to the world position of one of two anchor objects. If either
		/// anchor is unassigned, the label stays where it is.
		/// </summary>
		protected override void SetInvitingDisplay(bool inviting)
		{
			if (_readyLabelPositionNormal == null || _readyLabelPositionInviting == null)
			{
				return;
			}

			if (inviting)
			{
				SetReadyLabelPosition(_readyLabelPositionInviting.transform.position);
			}
			else
			{
				SetReadyLabelPosition(_readyLabelPositionNormal.transform.position);
			}
		}

		public RoomTwoPickDraftPlayerDisplay()
		{
		}

		void Awake()
		{
		}

		void Start ()
		{
			_activeRoot.SetActive(!IsEnemy);
			SetEnableDeckSelectButton(false);
			SetStageSettingButtonVisible(false);
			SetEnableDeckReCreateButton (false);
			// SetDeckViewDisable also turns the card-count root back on, so each seat starts with
			// the count showing and the deck preview hidden.
			SetDeckViewDisable();

			if(_deckSelectButton != null)
			{
				// Listeners are added in Start. The handlers use _roomUI and _twoPickDraftUI, so
				// Initialize must have run before a click arrives.
				_deckSelectButton.onClick.Add (new EventDelegate (() => {
					OnClickDeckCreateStartButton();
				}));
			}

			if (_deckReCreateButton != null) 
			{
				_deckReCreateButton.onClick.Add (new EventDelegate (() => {
					OnClickDeckReCreateButton ();
				}));
			}
		}

		void OnClickDeckReCreateButton() 
		{
			GameMgr.GetIns ().GetSoundMgrIns ().PlaySe (Se.TYPE.SYS_BTN_DECIDE);
			// Re-create goes through the room's confirmation dialog instead of starting deck
			// creation directly.
			_roomUI.DeckCreateCheckDialog ();
		}

		public void SetEnableDeckReCreateButton(bool enable) 
		{
			if (_deckReCreateButton != null) 
			{
				_deckReCreateButton.gameObject.SetActive (enable);
			}
		}
		public void SetEnableDeckSelectButton(bool enable)
		{
			if (_deckSelectButton != null)
			{
				_deckSelectButton.gameObject.SetActive (enable);
			}
		}

		public void SetTwoPickDeckReCreateButtonToGrey(bool grey){
			if (_deckReCreateButton != null) {
				UIManager.SetObjectToGrey (_deckReCreateButton.gameObject, grey);
			}
		}

		public void SetCardCountVisible(bool visible)
		{
			_cardCountRoot.SetActive(visible);
		}

		public void SetCardCount(int count)
		{
			_cardCountLabel.text = count.ToString();

			// Greys out exactly at 30, the same figure RoomTwoPickUI passes to SetMaxCardNum. For
			// example, 29 stays normal and 30 turns grey.
			bool grey = (count == 30);
			UIManager.SetObjectToGrey(_cardCountGreyRoot, grey);
		}

		public void Initialize(RoomSingleDeckUI room, RoomTwoPickDraftUI draft)
		{
			_roomUI = room;
			InitializeBase (room);
			_twoPickDraftUI = draft;
			if(_deckView != null)
			{
				_deckView.Initialize (room, 0);
			}
		}

		/// <summary>
		/// Order matters here. SetDeckViewDisable turns the count root on, and the final
		/// SetCardCountVisible(false) hides it again.
		/// </summary>
		public void OnLeaveOpponent()
		{
			SetDeckViewDisable ();
			SetStageSettingButtonVisible (false);
			SetEnableDeckReCreateButton (false);
			SetCardCount (0);
			SetCardCountVisible (false);
		}

		public override void SetExistEnemy(bool exist)
		{
			base.SetExistEnemy (exist);
			// Only the enemy seat swaps its empty and active roots; the player seat gets the base
			// behaviour alone.
			if (!IsEnemy)
			{
				return;
			}
			_emptyRoot.SetActive(!exist);
			_activeRoot.SetActive(exist);

			if(!exist)
			{
				SetDeckViewDisable();
			}
			// Runs on both arrival and departure. The draft UI turns the button back on later
			// through SetTwoPickDeckReCreateButtonVisible.
			SetEnableDeckReCreateButton(false);
		}

		public void SetDeck(DeckData deck)
		{
			// Showing the deck preview hides the card count; SetDeckViewDisable undoes both.
			this._deckView.gameObject.SetActive (true);
			this._deckView.Setup (deck, false, !IsEnemy);
			if(_cardCountRoot != null)
			{
				_cardCountRoot.gameObject.SetActive (false);
			}
		}

		public void SetDeckViewDisable()
		{
			if (_deckView != null) 
			{
				this._deckView.gameObject.SetActive (false);
			}

			if(_cardCountRoot != null)
			{
				_cardCountRoot.gameObject.SetActive (true);
			}
		}

		public void OnEnterOpponent() {
			SetEnableDeckSelectButton (true);
			SetCardCount (0);
		}

		void OnClickDeckCreateStartButton()
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// RoomTwoPickUI fades the room panel and starts its init coroutine. The button is then
			// switched off through the draft UI, which forwards the call to its player seat.
			_roomUI.RoomTwoPickUI.MoveFromRoomToClassSelect(); //クラス選択UIを表示
			_twoPickDraftUI.SetEnableDeckSelectButton(false);
		}
	}
}
