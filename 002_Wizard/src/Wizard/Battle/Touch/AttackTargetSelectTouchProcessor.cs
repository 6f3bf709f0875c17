/*
 * Runs attack-target selection after the player picks up one of their own in-play cards, by mouse
 * or touch drag or by keyboard. Update checks each frame whether to abort (menu open, lost focus,
 * quit dialog, turn over), handles double-click shortcuts for evolution or the detail panel, runs
 * keyboard input, and redraws the attack arrow before deferring to the base class. Handlers
 * registered in SetupTouchProcessorEvents react to focus, unfocus and release.
 * AttackTargetSelectable judges legality and raises alerts, and DragToAttack commits the attack
 * through OperateMgr. CheckIsEnd decides when selection finishes, and End can hand off to
 * EvolutionProcessor.
 */
using System;
using System.Linq;
using UnityEngine;
using Wizard.Dialog.Setting;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
	public class AttackTargetSelectTouchProcessor : CardTouchProcessorBase
	{
		/// <summary>
		/// Index in the enemy's ClassAndInPlayCardList that keyboard navigation treats as the
		/// class; units are stepped through from index 1 upward.
		/// </summary>
		const int KEYBOARD_CLASS_NUMBER = 0;
		/// <summary>
		/// Mouse travel, in Input.mousePosition units, needed in keyboard mode before hovering may
		/// replace the keyboard focus; a 3-unit move is ignored.
		/// </summary>
		const float KEYBOARD_MOUSE_MOVE = 5.0f;
		/// <summary>
		/// Leaves Idle on the first cursor move away from the start position: MoveHold if the
		/// button is held then, so release ends selection, otherwise MoveFree, so a click ends it.
		/// </summary>
		enum MouseState
		{
			Idle,
			MoveHold,
			MoveFree,
		};

	    /// <summary>
	    /// Returned by End as the next processor when the evolution shortcut set the evolve flag.
	    /// </summary>
	    public EvolutionSimpleProcessor EvolutionProcessor { get; set; }

		private readonly AttackSelectControl _attackSelectControl;
		private readonly BattlePlayerView _battlePlayerView;
		private readonly VfxMgr _predictionVfxMgr;
		private readonly Func<BattleCardBase, BattleCardBase, VfxBase> _onFocusAttackTarget;
		private readonly Func<VfxBase> _onUnfocusAttackTarget;

		/// <summary>
		/// Set by every abort path; CheckIsEnd ends on it and OnSelectTarget then ignores the
		/// release.
		/// </summary>
		public bool stopAttack = false;
		/// <summary>
		/// Set only together with stopAttack, by the evolution double-click shortcut.
		/// </summary>
		private bool evolve = false;
		private MouseState _mouseState;
		private Vector2 _positionStart;

		private bool _isKeyboard = false;
		private bool _keyboardAlert = false;
		/// <summary>
		/// True once Enter or a click committed an attack in keyboard mode, which ends the
		/// processor.
		/// </summary>
		private bool _keyboardAttack = false;
		private bool _isKeyboardTargetClass = true;
		/// <summary>
		/// -1 means no keyboard target chosen yet; the navigation methods start the drag arrow in
		/// that case.
		/// </summary>
		private int _selectKeyboardTarget = -1;
		private Vector3 _keyboardLastMousePosition = Vector3.zero;
		/// <summary>
		/// Card the arrow points at and that Enter attacks; the mouse-focus field below holds the
		/// card under the cursor, which a click attacks.
		/// </summary>
		private BattleCardBase _keyboardFocusCard = null;
		private BattleCardBase _keyboardMouseFocusCard = null;

		/// <summary>
		/// Disables KeyboardEnableControlSpace for the whole selection; End turns it back on.
		/// </summary>
		public AttackTargetSelectTouchProcessor(BattleMgrBase battleMgr, BattleCardBase touchCard, InputMgr inputMgr, VfxMgr predictionVfxMgr, Func<BattleCardBase, BattleCardBase, VfxBase> onFocusAttackTarget, Func<VfxBase> onUnfocusAttackTarget, bool isKeyboard = false) : base(battleMgr, touchCard, inputMgr)
		{
			// Candidate targets are the enemy class followed by the enemy's in-play cards.
			_targetCards = battleMgr.BattleEnemy.ClassAndInPlayCardList;
			_battlePlayerView = _battlePlayer.PlayerBattleView;
			_predictionVfxMgr = predictionVfxMgr;
			_onFocusAttackTarget = onFocusAttackTarget;
			_onUnfocusAttackTarget = onUnfocusAttackTarget;
			_attackSelectControl = _battlePlayerView.AttackSelectControl;
			_mouseState = MouseState.Idle;
			_positionStart = inputMgr.GetPos();

			_isKeyboard = isKeyboard;
			inputMgr.KeyboardEnableControlSpace = false;
			_battlePlayerView._keyboardAttackCard = null;

			if(!_isKeyboard)
				OldTouchControl.ResetKeyboardSelectCard();
		}

		/// <summary>
		/// Returns NullVfx on every abort path so nothing is queued for that frame.
		/// </summary>
		public override VfxBase Update(float dt, Camera camera)
		{
			if(BattleMgrBase.UseMouseControl)
			{
				if(_battlePlayerView.IsMenuOpen ||
				   !UIManager.GetInstance().ApplicationHasFocus ||
				   UIManager.GetInstance().IsQuitDialog())
				{
					_lastFocusedObject = null;
					stopAttack = true;
					return NullVfx.GetInstance();
				}

				// Shortcuts are checked only while Idle; once the cursor has moved the state never
				// returns to Idle.
				if(_mouseState == MouseState.Idle)
				{
					if(_inputMgr.GetPos() != _positionStart)
					{
						_mouseState = _inputMgr.IsPress() ? MouseState.MoveHold : MouseState.MoveFree;
					}
					else
					{
						if(UseEvolutionShortcut())
						{
							stopAttack = true;
							evolve = true;
							return NullVfx.GetInstance();
						}
						else if(UseDetailShortcut())
						{
							stopAttack = true;
							evolve = false;
							_battlePlayerView.ShowDetailPanel(_battleMgr, _battleMgr.OperateMgr, _firstTouchCard, DetailPanelControl.ShowRequest.NORMAL);
							return NullVfx.GetInstance();
						}
					}
				}
			}

			// Checked in every control mode, so an attack cannot continue past the player's turn.
			if (!_battlePlayer.IsSelfTurn || _battleMgr.TouchControl.IsForceTurnEnd)
			{
				_lastFocusedObject = null;
				stopAttack = true;
				return NullVfx.GetInstance();
			}

			if(BattleMgrBase.UseKeyboard)
			{
				// A false result means the keyboard attack was cancelled, so arrow drawing and the
				// base update are skipped.
				if(!KeyboardUpdate(camera))
					return NullVfx.GetInstance();
			}

			_battlePlayer.BattleView.AttackSelectControl.Update();

			// The arrow is redrawn only while the picked card can still legally attack.
			if(_battleMgr.BattlePlayer.IsSelfTurn &&
			   _firstTouchCard.IsOnField && 
			   _firstTouchCard.Attackable &&  
			   _firstTouchCard.IsPlayer && 
			   _firstTouchCard.AreCanAttackConditionsFulfilled 
			  )
			{
				var mousePosition = Input.mousePosition;
				// z = 2 is the distance from the camera that ScreenToWorldPoint uses, so the arrow
				// tip lies on a plane 2 units in front of the camera.
				var inputScreenPosition = new Vector3(mousePosition.x, mousePosition.y, 2);

				if(_isKeyboard &&
				   _keyboardFocusCard != null)
				{
					// In keyboard mode the arrow follows the focused card instead of the mouse.
					inputScreenPosition = camera.WorldToScreenPoint(_keyboardFocusCard.transform.position);
					inputScreenPosition.z = 2;
				}

				var endPos = camera.ScreenToWorldPoint(inputScreenPosition);
				_battlePlayer.PlayerBattleView.DragArrow(_battleMgr, _battleMgr._attackArrowHead, endPos);
			}

			return base.Update(dt, camera);
		}

		/// <summary>
		/// True only when the attacker has the restriction, the target is a unit and that unit
		/// lacks Guard; e.g. a restricted attacker against the class gives false.
		/// </summary>
		public static bool CheckAttackToUnitNotHasGuardError(BattleCardBase attackCard, BattleCardBase targetCard)
		{
			if(!attackCard.IsSkillCantAtkUnitNotHasGuard)
				return false;

			if(!targetCard.IsUnit)
				return false;

			if(targetCard.IsGuard)
				return false;

			return true;
		}

		/// <summary>
		/// Returns true only when no alert type was chosen; otherwise it may show the alert,
		/// depending on IsShowAlert. Field, focus and guard-restriction checks come first, and the
		/// first match wins.
		/// </summary>
		private bool AttackTargetSelectable(BattleCardBase attackCard, BattleCardBase targetCard)
		{
			var result = false;
			var isTargetClass = false;
			var alertType = PanelMgr.BattleAlertType.None;

			if(!targetCard.AreCanBeAttackedConditionsFulfilled)
				return false;

			if (targetCard.IsOnField)
			{
				if (targetCard.IsField)
				{
					alertType = PanelMgr.BattleAlertType.CannotAttackAmulet;
				}
				else if(targetCard.CantBeFocusedAttack(attackCard))
				{
					alertType = PanelMgr.BattleAlertType.CannotAttackTarget;
				}
				else if(CheckAttackToUnitNotHasGuardError(attackCard, targetCard))
				{
					alertType = PanelMgr.BattleAlertType.CannotAttackNotHasGuard;
				}
				else
				{
					isTargetClass = targetCard.IsClass;

					var hasGuardEnemy = HasGuardEnemy(attackCard, _battleMgr.BattleEnemy);
					// True if any enemy unit could be focused by this attacker at all; used below
					// for the forced-unit rule.
					var hasAttackableUnit = _battleMgr.BattleEnemy.InPlayCards.Any(c => 
						c.IsUnit && 
						!c.CantBeFocusedAttack(attackCard) && 
						!CheckAttackToUnitNotHasGuardError(attackCard, c));

					// While a focusable Guard exists, only a Guard unit is allowed; the class and
					// non-Guard units raise GuardExisted.
					if(hasGuardEnemy)
					{
						if(isTargetClass || !targetCard.IsGuard)
							alertType = PanelMgr.BattleAlertType.GuardExisted;
					}
					else if (isTargetClass)
					{
						// For the class, IsCantAttackClass wins, Quick clears the alert, otherwise
						// a first-turn card gets EvoButDrunk; then IsForceAttackUnit overrides all
						// of these whenever an attackable unit exists, e.g. a Quick forced
						// attacker facing a unit gets CannotAttackClass.
						if(attackCard.IsCantAttackClass)
							alertType = PanelMgr.BattleAlertType.CannotAttackClass;
						else if(attackCard.IsQuick)
							alertType = PanelMgr.BattleAlertType.None;
						else if(attackCard.IsFirstTurn)
							alertType = PanelMgr.BattleAlertType.EvoButDrunk;

						if(hasAttackableUnit && attackCard.IsForceAttackUnit)
							alertType = PanelMgr.BattleAlertType.CannotAttackClass;
					}
				}

				if (alertType == PanelMgr.BattleAlertType.None)
				{	
					result = true;
				} 
				else
				{
					result = false;

					// Remembers the rejected card in KeepAlertCard before showing the alert.
					if (IsShowAlert())
					{
						OldTouchControl.KeepAlertCard = targetCard;
						_battlePlayerView.ShowAlert(alertType, isTargetClass);
					}
				}
			}
			else
			{
				result = false;
			}

			return result;
		}

		private bool HasGuardEnemy(BattleCardBase attackCard, BattlePlayerBase battleEnemy)
		{
			if(attackCard.IsIgnoreGuard)
				return false;

			foreach (var aBattleCard in battleEnemy.InPlayCards)
			{
				if (aBattleCard.IsGuard && !aBattleCard.CantBeFocusedAttack(attackCard))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns true only when an attack was issued. A null target cancels the selection, and a
		/// card of the player's own resets the attacker's rotation and returns false.
		/// </summary>
		private bool DragToAttack (BattleCardBase targetCard)
		{
			if(targetCard == null)
			{
				_attackSelectControl.CancelAttackSelect(false, _battleMgr.BattleEnemy);
				return false;
			}

			var inPlay = false;
			var targetCardInfo = targetCard.BattleCardView.CardInfo;
			if (!targetCardInfo.IsPlayer)
			{
				if(!AttackTargetSelectable(_firstTouchCard, targetCard))
				{	
					inPlay = false;
				}
				else if(!_battleMgr.IsBattleEnd && !_battleMgr.IsStopOperate)
				{
					// Unfocus effects are queued before the attack result so the prediction
					// display clears before the attack plays.
					_battleMgr.VfxMgr.RegisterSequentialVfx(_onUnfocusAttackTarget.GetAllFuncVfxResults());

					_attackSelectControl.CancelAttackSelect(true, _battleMgr.BattleEnemy);

					var attackResult = _battleMgr.OperateMgr.Attack(_firstTouchCard, targetCard, true);
					_battleMgr.VfxMgr.RegisterSequentialVfx(attackResult);

					// _keyboardAttackCard is set only when this queued step runs, after the attack
					// effects.
					_battleMgr.VfxMgr.RegisterSequentialVfx(InstantVfx.Create(() => 
					{
						_battlePlayerView._keyboardAttackCard = _firstTouchCard;
					}));

					_battlePlayerView.ReleaseLockOnTarget();
					inPlay = true;
				}
				else
				{
					inPlay = false;
				}
			}
			else
			{
				_firstTouchCard.BattleCardView.Transform.localRotation = Quaternion.Euler(0f ,0f, 0f);
			}

			// In keyboard mode a failed attempt keeps the selection open so another target can be
			// chosen.
			if(!inPlay && !_isKeyboard)
			{
				_attackSelectControl.CancelAttackSelect(false, _battleMgr.BattleEnemy);
			}
			return inPlay;

		}

		/// <summary>
		/// Setup turn event of touch processor.
		/// </summary>
		protected override void SetupTouchProcessorEvents ()
		{
			// The mouse path starts the arrow at once; the keyboard path first picks an initial
			// target, and StartKeyboardTarget starts the arrow when no index exists yet.
			OnTouchStart += () => 
			{
				if(!_isKeyboard)
				{
					_battlePlayerView.DragArrowStart(_battleMgr, _firstTouchCard, _battleMgr._attackArrowHead);
					_attackSelectControl.RegisterAttackInitiator(_firstTouchCard, _battleMgr.BattleEnemy);
				}
				else
				{
					_attackSelectControl.RegisterAttackInitiator(_firstTouchCard, _battleMgr.BattleEnemy);
					StartKeyboardTarget();
					_battlePlayerView.LockOnAttackTarget(_firstTouchCard, _keyboardFocusCard);
					_keyboardLastMousePosition = Input.mousePosition;
				}
			};

			OnFocusTarget += (BattleCardBase targetCard) => 
			{
				if (targetCard != null)
				{
					var distance = Input.mousePosition - _keyboardLastMousePosition;
					if(_isKeyboard)
					{
						if(distance.magnitude > KEYBOARD_MOUSE_MOVE)
						{
							_keyboardFocusCard = targetCard;
							_keyboardMouseFocusCard = targetCard;
							_selectKeyboardTarget = _battleMgr.BattleEnemy.ClassAndInPlayCardList.IndexOf(_keyboardFocusCard);
							_isKeyboardTargetClass = _keyboardFocusCard.IsClass;
							_keyboardLastMousePosition = Input.mousePosition;
						}
						else
						{
							// Small mouse drift is ignored so hovering does not steal focus chosen
							// with the arrow keys.
							return NullVfx.GetInstance();
						}
					}

					// Clears the previous lock-on before judging the new target, so a rejected
					// target leaves no stale lock.
					_battlePlayerView.ReleaseLockOnTarget();
					if(AttackTargetSelectable(_firstTouchCard, targetCard))
					{
						_battlePlayerView.LockOnAttackTarget(_firstTouchCard, targetCard);
						_attackSelectControl.RegisterAttackTarget(targetCard.BattleCardView);
						_predictionVfxMgr.RegisterSequentialVfx(_onFocusAttackTarget.GetAllFuncVfxResults(_firstTouchCard, targetCard));
					}
					else
					{
						_attackSelectControl.RegisterAttackTarget(null);
					}
				}
				else
				{
					_battlePlayerView.ReleaseLockOnTarget();
					_battlePlayerView.HideAlertDialogue();
					_keyboardFocusCard = null;
					_keyboardMouseFocusCard = null;
					_predictionVfxMgr.RegisterSequentialVfx(_onUnfocusAttackTarget.GetAllFuncVfxResults());
				}
				return NullVfx.GetInstance();
			};

			OnUnfocusTarget += (BattleCardBase targetCard) => 
			{
				_keyboardMouseFocusCard = null;
				// Clears the highlight only when no keyboard focus remains, so keyboard selection
				// survives the cursor leaving a card.
				if(_keyboardFocusCard == null)
				{
					_battlePlayerView.ReleaseLockOnTarget();
					_battlePlayerView.HideAlertDialogue();
					_attackSelectControl.RegisterAttackTarget(null);
					_battleMgr.VfxMgr.RegisterSequentialVfx(_onUnfocusAttackTarget.GetAllFuncVfxResults());
				}
				return NullVfx.GetInstance();
			};

			// A tap on the card itself without dragging, outside mouse-control mode, opens its
			// detail panel.
			OnNotSelectTarget += (BattleCardBase lastFocusedCard) => 
			{
				if(
					!BattleMgrBase.UseMouseControl && 
					lastFocusedCard == _firstTouchCard &&
					!OldTouchControl.IsOverDragDistanceInPlay(_inputMgr)
				)
					_battlePlayerView.ShowDetailPanel(_battleMgr, _battleMgr.OperateMgr, lastFocusedCard, DetailPanelControl.ShowRequest.NORMAL);

				_battlePlayerView.DragArrowStop(_battleMgr);
				_attackSelectControl.CancelAttackSelect(false, _battleMgr.BattleEnemy);
			};

			OnSelectTarget += (BattleCardBase targetCard) => 
			{
				// Keyboard attacks are committed in KeyboardUpdate, so a release does nothing
				// here.
				if(stopAttack || _isKeyboard)
					return NullVfx.GetInstance();

				if(OldTouchControl.CanInPlayCardBeDragged(_firstTouchCard, _battleMgr.BattlePlayer))
				{
					DragToAttack(targetCard);
					_battlePlayerView.DragArrowStop(_battleMgr);
				}
				else
				{
					_battlePlayerView.DragArrowStop(_battleMgr);
					_attackSelectControl.CancelAttackSelect(false, _battleMgr.BattleEnemy);
				}

				return NullVfx.GetInstance();
			};
		}

		/// <summary>
		/// The keyboard ends on a committed or stopped attack; mouse MoveFree ends on a click;
		/// otherwise selection ends when the press is released.
		/// </summary>
		public override bool CheckIsEnd()
		{
			const bool result = true;

			if(_isKeyboard)
			{
				if(stopAttack)
					_battlePlayerView._keyboardAttackCard = _firstTouchCard;
				
				// stopAttack == result reads the same as stopAttack, since result is the constant
				// true.
				return (_keyboardAttack || stopAttack == result);
			}
			else if(BattleMgrBase.UseMouseControl && _mouseState != MouseState.MoveHold)
			{
				return _inputMgr.IsClick() || stopAttack;
			}
			else
			{
				return _inputMgr.IsPress() == false || stopAttack;
			}
		}

		/// <summary>
		/// Uses the same mode branches as CheckIsEnd, so alerts appear only while input is still
		/// active.
		/// </summary>
		private bool IsShowAlert()
		{
			if(_isKeyboard)
			{
				return _keyboardAlert;
			}
			else if(BattleMgrBase.UseMouseControl && _mouseState != MouseState.MoveHold)
			{
				return !_inputMgr.IsNone();
			}
			else
			{
				return _inputMgr.IsPress();
			}
		}

		public override VfxWith<ITouchProcessor> End()
		{
			_inputMgr.KeyboardEnableControlSpace = true;
			// Control space is restored before base End runs, on both the normal and the evolution
			// path.
			var result = base.End();
			if (evolve && EvolutionProcessor != null)
			{
				return new VfxWith<ITouchProcessor>(result.Vfx, EvolutionProcessor);
			} 
			return result;
		}

		bool UseEvolutionShortcut()
		{
			if(SettingBase.ShortcutEvolution == SettingBase.Shortcut.DoubleClick)
				return _inputMgr.IsDoubleClick();
			
			return false;
		}

		bool UseDetailShortcut()
		{
			if(SettingBase.ShortcutDetailPanel == SettingBase.ShortcutDetail.DoubleClick)
				return _inputMgr.IsDoubleClick();
			
			return false;
		}

		/// <summary>
		/// Returns false when the attack was cancelled. Arrows, cancel, Enter and click are handled
		/// in that order, so several keys in one frame all take effect.
		/// </summary>
		bool KeyboardUpdate(Camera camera)
		{
			if(!_isKeyboard)
				return true;

			if(_battlePlayerView.IsMenuOpen ||
				!UIManager.GetInstance().ApplicationHasFocus)
			{
				CancelKeyboardAttak();
				return false;
			}

			if(_inputMgr.IsKeyboardRightArrow())
			{
				KeyboardTargetSelect(camera, true);
				EffectSelectKeyboardTarget(camera);
			}

			if(_inputMgr.IsKeyboardLeftArrow())
			{
				KeyboardTargetSelect(camera, false);
				EffectSelectKeyboardTarget(camera);
			}

			if(_inputMgr.IsKeyboardUpArrow())
			{
				ChangeKeyboardAreaTarget(true, false);
				EffectSelectKeyboardTarget(camera);
			}
			
			if(_inputMgr.IsKeyboardDownArrow())
			{
				ChangeKeyboardAreaTarget(false, false);
				EffectSelectKeyboardTarget(camera);
			}

			if(_inputMgr.IsKeyboardCancel())
			{
				CancelKeyboardAttak();
				return false;
			}

			if(_inputMgr.IsKeyboardEnter())
			{
				if(_keyboardFocusCard != null)
				{
					_keyboardAttack = DragToAttack(_keyboardFocusCard);
					if(_keyboardAttack)
						_battlePlayerView.DragArrowStop(_battleMgr);
				}
				else
				{
					CancelKeyboardAttak();
				}
			}

			// Which click counts depends on mouse-control mode: InputMgr's down state or raw left
			// button.
			if(
				(BattleMgrBase.UseMouseControl && _inputMgr.IsDown()) ||
				(!BattleMgrBase.UseMouseControl && Input.GetMouseButtonDown(0))
			)
			{
				if(_keyboardMouseFocusCard != null)
				{
					_keyboardAttack = DragToAttack(_keyboardMouseFocusCard);
					if(_keyboardAttack)
						_battlePlayerView.DragArrowStop(_battleMgr);
				}
				else
				{
					CancelKeyboardAttak();
					_isKeyboard = false; // mouse button cancels the attack
				}
			}

			return true;
		}

		/// <summary>
		/// Clears lock-on, alert and arrow, drops the selection and sets stopAttack so CheckIsEnd
		/// ends the processor.
		/// </summary>
		void CancelKeyboardAttak()
		{
			CancelKeyboardEffect();
			_battlePlayerView.DragArrowStop(_battleMgr);
			_attackSelectControl.CancelAttackSelect(false, _battleMgr.BattleEnemy);
			stopAttack = true;
		}

		/// <summary>
		/// Right (isNext) lowers the index and left raises it, wrapping over units 1 to Count-1.
		/// With the class plus 3 units, right from 1 gives 0, which wraps to 3; left from 3 gives
		/// 4, which wraps to 1. Nothing moves while the class is selected.
		/// </summary>
		public void KeyboardTargetSelect(Camera camera, bool isNext)
		{
			if(_selectKeyboardTarget == -1)
			{
				ChangeKeyboardAreaTarget(true, true);
				return;
			}

			if(_isKeyboardTargetClass)
				return;

			var targetList = _battleMgr.BattleEnemy.ClassAndInPlayCardList;
			_selectKeyboardTarget += (isNext) ? -1 : 1;

			if(_selectKeyboardTarget <= KEYBOARD_CLASS_NUMBER)
			{ 
				_selectKeyboardTarget = targetList.Count - 1;
			}
			else if(_selectKeyboardTarget >= targetList.Count)
			{
				_selectKeyboardTarget = KEYBOARD_CLASS_NUMBER + 1;
			}

			var newCard = targetList[_selectKeyboardTarget];
			_keyboardFocusCard = newCard;
		}

		/// <summary>
		/// Scans from the last card down to the class and picks the first legal target.
		/// _keyboardAlert is still false during the scan, so IsShowAlert hides the alerts it would
		/// raise. With only the class present, the class is taken unchecked.
		/// </summary>
		public void StartKeyboardTarget()
		{
			if(_selectKeyboardTarget == -1)
			{
				_battlePlayerView.DragArrowStart(_battleMgr, _firstTouchCard, _battleMgr._attackArrowHead);
			}

			var targetList = _battleMgr.BattleEnemy.ClassAndInPlayCardList;

			if(targetList.Count <= 1)
			{
				_isKeyboardTargetClass = true;
				_selectKeyboardTarget = KEYBOARD_CLASS_NUMBER;
			}
			else
			{
				_isKeyboardTargetClass = false;
				for(var i = targetList.Count - 1; i >= KEYBOARD_CLASS_NUMBER; --i)
				{
					if(targetList[i] != null && AttackTargetSelectable(_firstTouchCard, targetList[i]))
					{
						_selectKeyboardTarget = i;
						if(i == KEYBOARD_CLASS_NUMBER)
							_isKeyboardTargetClass = true;

						break;
					}
				}
			}

			// An index left at -1 means no legal target, so the attack stops.
			if(_selectKeyboardTarget < 0 || _selectKeyboardTarget > (targetList.Count - 1) || targetList[_selectKeyboardTarget] == null)
			{
				stopAttack = true; 
				return;
			}

			_keyboardAlert = true;
			_keyboardFocusCard = targetList[_selectKeyboardTarget];

			_attackSelectControl.RegisterAttackTarget(_keyboardFocusCard.BattleCardView);
		}

		/// <summary>
		/// Toggles between the class (index 0) and the last unit (Count-1); with no units it always
		/// lands on the class.
		/// </summary>
		public void ChangeKeyboardAreaTarget(bool isUp, bool isLeft)
		{
			const bool CHANGE_CHECK = true;

			if(_selectKeyboardTarget == -1)
			{
				_battlePlayerView.DragArrowStart(_battleMgr, _firstTouchCard, _battleMgr._attackArrowHead);
			}

			var targetList = _battleMgr.BattleEnemy.ClassAndInPlayCardList;
			if(targetList.Count <= 1)
			{
				_isKeyboardTargetClass = true;
				_selectKeyboardTarget = KEYBOARD_CLASS_NUMBER;
			}
			else
			{
				// XOR with true flips the flag between the class and the unit row.
				_isKeyboardTargetClass ^= CHANGE_CHECK;
				_selectKeyboardTarget = (_isKeyboardTargetClass) ? KEYBOARD_CLASS_NUMBER : targetList.Count - 1;
			}

			_keyboardFocusCard = targetList[_selectKeyboardTarget];
		}

		/// <summary>
		/// Clears the old lock-on and queues unfocus effects before the new focus prediction, so
		/// only one prediction shows.
		/// </summary>
		public void EffectSelectKeyboardTarget(Camera camera)
		{
			CancelKeyboardEffect();
			_battleMgr.VfxMgr.RegisterSequentialVfx(_onUnfocusAttackTarget.GetAllFuncVfxResults());
			if(_keyboardFocusCard != null)
			{
				_battlePlayerView.LockOnAttackTarget(_firstTouchCard, _keyboardFocusCard);
				_attackSelectControl.RegisterAttackTarget(_keyboardFocusCard.BattleCardView);
				_predictionVfxMgr.RegisterSequentialVfx(_onFocusAttackTarget.GetAllFuncVfxResults(_firstTouchCard, _keyboardFocusCard));
			}
		}

		public void CancelKeyboardEffect()
		{
			_battlePlayerView.ReleaseLockOnTarget();
			_battlePlayerView.HideAlertDialogue();
			_attackSelectControl.RegisterAttackTarget(null);
		}
	}
}
