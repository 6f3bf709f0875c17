using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Mulligan
{
	/// <summary>
	/// The player's hands on the mulligan: a card is picked up from its zone, dragged, and put
	/// down in the keep or the abandon zone; with the keyboard a card is chosen with the arrows and
	/// moved to the other zone with enter.
	/// </summary>
	public class MulliganOperateControl
	{
		/// <summary>Screen height fraction above which a dropped card goes to the abandon zone.</summary>
		protected const float ABANDON_ZONE_SCREEN_RATE = 0.6f;

		protected readonly PlayerMulliganCtrl _mulliganCtrl;
		protected readonly MulliganViewBase m_MulliganView;
		protected readonly InputMgr _inputMgr;

		private BattleCardBase _dragCard;
		private int _keyboardIndex;

		public MulliganOperateControl(PlayerMulliganCtrl mulliganCtrl)
		{
			_mulliganCtrl = mulliganCtrl;
			m_MulliganView = mulliganCtrl.MulliganView;
			_inputMgr = GameMgr.GetIns().GetInputMgrIns();
		}

		/// <summary>The player's opening cards.</summary>
		protected List<BattleCardBase> PlayerFirstDrawCards { get { return _mulliganCtrl.GetFirstDrawList(); } }

		/// <summary>The card the keyboard points at.</summary>
		public BattleCardBase KeyboardSelectCard
		{
			get { return PlayerFirstDrawCards.Count == 0 ? null : PlayerFirstDrawCards[Mathf.Clamp(_keyboardIndex, 0, PlayerFirstDrawCards.Count - 1)]; }
		}

		/// <summary>One frame of mulligan input; returns what it shows.</summary>
		public virtual VfxBase Update(float dt)
		{
			if (_inputMgr == null)
			{
				return NullVfx.GetInstance();
			}
			if (BattleMgrBase.UseKeyboard)
			{
				if (_inputMgr.IsKeyboardLeftArrow())
				{
					_keyboardIndex = Mathf.Max(0, _keyboardIndex - 1);
				}
				if (_inputMgr.IsKeyboardRightArrow())
				{
					_keyboardIndex = Mathf.Min(PlayerFirstDrawCards.Count - 1, _keyboardIndex + 1);
				}
				if (_inputMgr.IsKeyboardEnter() && KeyboardSelectCard != null && IsCardDraggable(KeyboardSelectCard))
				{
					_dragCard = KeyboardSelectCard;
					return ChangeCardSide(true);
				}
			}
			if (_dragCard != null && CanMoveCard())
			{
				if (_inputMgr.IsPress())
				{
					MoveMulliganCard(_inputMgr.GetPos());
				}
				else if (_inputMgr.IsUp() || _inputMgr.IsNone())
				{
					return PutDownCard();
				}
			}
			return NullVfx.GetInstance();
		}

		/// <summary>Picks the card up, when it may be dragged.</summary>
		public bool PickUpCard(BattleCardBase card)
		{
			if (card == null || !IsCardDraggable(card))
			{
				return false;
			}
			_dragCard = card;
			SetCardDragable();
			return true;
		}

		/// <summary>Whether the screen point lies over the abandon zone.</summary>
		protected bool IsTouchingAbandonZone(Vector3 mousePosition, bool isKeyboard)
		{
			if (isKeyboard)
			{
				return _dragCard != null && !_mulliganCtrl.IsAbandonCard(_dragCard);
			}
			return Screen.height > 0 && mousePosition.y > Screen.height * ABANDON_ZONE_SCREEN_RATE;
		}

		/// <summary>The picked card follows the pointer.</summary>
		protected virtual void MoveMulliganCard(Vector3 mousePosition)
		{
		}

		/// <summary>Puts the picked card down in the zone under the pointer.</summary>
		protected virtual VfxBase PutDownCard()
		{
			if (_dragCard == null)
			{
				return NullVfx.GetInstance();
			}
			var card = _dragCard;
			_dragCard = null;
			if (IsTouchingAbandonZone(_inputMgr.GetPos(), false))
			{
				_mulliganCtrl.RegisterAbandonCard(card);
			}
			else
			{
				_mulliganCtrl.UnregisterAbandonCard(card);
			}
			m_MulliganView.NotifyDragSuccess();
			return MoveToItsZone(card);
		}

		protected virtual bool IsCardDraggable(BattleCardBase hitCard)
		{
			return PlayerFirstDrawCards.Contains(hitCard);
		}

		protected virtual bool CanMoveCard()
		{
			return true;
		}

		/// <summary>Moves the picked card to the other zone.</summary>
		protected virtual VfxBase ChangeCardSide(bool isKeyboard = false)
		{
			if (_dragCard == null)
			{
				return NullVfx.GetInstance();
			}
			var card = _dragCard;
			_dragCard = null;
			if (_mulliganCtrl.IsAbandonCard(card))
			{
				_mulliganCtrl.UnregisterAbandonCard(card);
			}
			else
			{
				_mulliganCtrl.RegisterAbandonCard(card);
			}
			m_MulliganView.NotifyDragSuccess();
			return MoveToItsZone(card);
		}

		/// <summary>Lets the picked card leave its zone.</summary>
		protected virtual void SetCardDragable()
		{
			if (_dragCard != null && _dragCard.BattleCardView.GameObject != null)
			{
				iTween.Stop(_dragCard.BattleCardView.GameObject);
			}
		}

		private VfxBase MoveToItsZone(BattleCardBase card)
		{
			return _mulliganCtrl.MoveCardToStaticPosition(card, PlayerFirstDrawCards.IndexOf(card), _mulliganCtrl.IsAbandonCard(card));
		}
	}
}
