/*
 * Waits for the player to release a touch, then decides whether that release confirms an
 * evolution. Each Update records whether the touch is over the evolution-target panel's collider,
 * the only entry in _targetObjects. Update also forces an end when it is no longer the player's
 * turn or a quit dialog is open. End picks one of three outcomes from that state. Every outcome
 * raises OnEnd, fades the background shader colour and hides the no-target alert.
 */
using System;
using UnityEngine;
using Wizard.Battle.View.Vfx;
using System.Linq;
using System.Collections.Generic;
using Wizard.Battle.Resource;

namespace Wizard.Battle.Touch
{
	public class EvolutionDecideTouchProcessor : ITouchProcessor
	{
		private BattleMgrBase _battleMgr;
		private readonly BattlePlayer _battlePlayer;
		private readonly BattleCardBase _targetCard;
		private readonly GameObject[] _targetObjects;
		private readonly SetShaderGlobalColorBG _shaderColor;
		/// <summary>
		/// Null whenever the last Update found the view untouchable or a quit dialog open, so a
		/// release in that state never confirms.
		/// </summary>
		private GameObject _lastTouchedObject;
		private InputMgr _inputMgr;
		private IBattleResourceMgr _resourceMgr;
		private bool isForceEnd;
		/// <summary>
		/// Set by the first touchable Update and never cleared, so a release that happens before
		/// any such Update does not end this step.
		/// </summary>
		private bool IsPassingUpdate;
		
		private readonly Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> _getSkillTargetSelectTouchProcessorFunc;
		private Func<VfxBase> OnAfterEvolveDragSelect;
		
		public EvolutionDecideTouchProcessor(BattleMgrBase battleMgr, BattlePlayer battlePlayer, OperateMgr operateMgr, BattleCardBase targetCard,
			SetShaderGlobalColorBG shaderColor, InputMgr inputMgr, IBattleResourceMgr resourceMgr,
			Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> getSkillTargetSelectTouchProcessorFunc,
			Func<VfxBase> onAfterEvolveDragSelect)
		{
			this._battleMgr = battleMgr;
			this._battlePlayer = battlePlayer;
			this._targetCard = targetCard;
			this._shaderColor = shaderColor;
			_targetObjects = new GameObject[1]
			{
				battleMgr.m_DetailMgr.m_DetailPanelControl.EvoTargetPanel.GetComponent<Collider>().gameObject
			};
			this._inputMgr = inputMgr;
			this._resourceMgr = resourceMgr;
			IsPassingUpdate = false;
			isForceEnd = false;
			this._getSkillTargetSelectTouchProcessorFunc = getSkillTargetSelectTouchProcessorFunc;
			this.OnAfterEvolveDragSelect = onAfterEvolveDragSelect;
		}
		
		public event Func<BattleCardBase, VfxBase> OnEnd;

		public VfxBase Start()
		{
			return NullVfx.GetInstance();
		}
		
		public VfxBase Update(float dt, Camera camera)
		{
			// Recomputed every frame, so a forced end only sticks if the turn has passed or a quit
			// dialog is open at the moment CheckIsEnd is asked.
			isForceEnd = !_battlePlayer.IsSelfTurn;
			bool isQuitDialog = UIManager.GetInstance().IsQuitDialog();
			
			if (!_battlePlayer.PlayerBattleView.IsTouchable() || isQuitDialog)
			{
				isForceEnd |= isQuitDialog;
				_lastTouchedObject = null;
				return NullVfx.GetInstance();
			}
			
			_lastTouchedObject = OldTouchControl.FindTouchPositionObject(_targetObjects, camera);
			IsPassingUpdate = true;
			return NullVfx.GetInstance();
		}
		
		public VfxWith<ITouchProcessor> End()
		{
			SequentialVfxPlayer seqVfx = SequentialVfxPlayer.Create();
			_battlePlayer.PlayerBattleView.IsEvolutionStart = false;
			
			_shaderColor.ChangeGlobalShaderColorFadeOut();
			
			ITouchProcessor nextProcess = null;
			// Example: the finger lifts over the panel on the player's own turn, so this branch
			// builds the next processor from the card's select-type skills. A release elsewhere on
			// the player's turn takes the second branch and shows the turn-end button again. A
			// forced end takes the third branch and hides the button.
			if (_lastTouchedObject != null)
			{
				// These OnEnd effects go to the manager's immediate queue, not into the returned
				// effect, so they do not wait for seqVfx.
				_battleMgr.VfxMgr.RegisterImmediateVfx(
					OnEnd.GetAllFuncVfxResults(_targetCard)
				);
				
				var availableSkills = OperateMgr.GetSelectTypeSkill(_targetCard, true).ToList();
				nextProcess = new CheckEvolutionCardProcessor(
					_battleMgr, _targetCard, _inputMgr, availableSkills,
					_getSkillTargetSelectTouchProcessorFunc, null, OnAfterEvolveDragSelect);
			}
			else if (!this.isForceEnd)
			{
				_battleMgr.VfxMgr.RegisterImmediateVfx(
					OnEnd.GetAllFuncVfxResults(_targetCard)
				);
				_battleMgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI.ShowBtn(
					_battleMgr.BattlePlayer.PlayerBattleView.CanPlayerEndTurnImmediately);
			}
			else
			{
				_battleMgr.VfxMgr.RegisterImmediateVfx(
					OnEnd.GetAllFuncVfxResults(_targetCard)
				);
				_battleMgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI.HideBtn();
			}
			
			seqVfx.Register(InstantVfx.Create(
				() =>
				{
					// Copied to a list first, so every card on the field has its attack-finished
					// marker cleared, including units EvolutionShowMessageVfx marked.
					var cards = _battleMgr.BattlePlayer.InPlayCards.ToList();
					for (int i = 0; i < cards.Count(); i++)
					{
						cards[i].BattleCardView.HideAttackFinished();
					}
				}));			
			
			// The detail panel is hidden only when the confirm-evolve preference is on.
			if (PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.CONFIRM_EVOLVE))
			{
				_battleMgr.m_DetailMgr.m_DetailPanelControl.Hide();
			}
			
			return new VfxWith<ITouchProcessor>(
				ParallelVfxPlayer.Create(
					seqVfx, new EvolutionHideMessageVfx(_battleMgr, _resourceMgr)
				), nextProcess);
		}
		
		public bool CheckIsEnd()
		{
			// Ends on a release after at least one touchable Update, or on a forced end regardless
			// of input.
			return (_inputMgr.IsUp() && IsPassingUpdate) || isForceEnd;
		}
	}
}
