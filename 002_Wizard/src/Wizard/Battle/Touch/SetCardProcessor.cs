/*
 * Handles the moment a card is set ready for play and decides what follows. Start stops at once if
 * the menu is open, a forced turn end is pending, or it is not the player's turn. Otherwise it
 * calls OperateMgr.InitSetCard and tells it whether target selection will follow. End re-checks
 * the same three conditions. When none holds, it hands over to a skill-target processor from the
 * injected factory if skills remain, or else to a PlayCardProcessor. When one holds, it cancels
 * the pending selection and hides the hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
	/// <summary>
	/// カードセット用
	/// </summary>
	public class SetCardProcessor : ITouchProcessor
	{
		protected InputMgr _inputMgr;

		private readonly VfxMgr _predictionVfxMgr;
		private readonly OperateMgr _operateMgr;
		private readonly BattleMgrBase _battleManager;
		private readonly BattlePlayer _battlePlayer;
		private readonly BattleCardBase _actCard;
		/// <summary>
		/// The factory receives the acting card, the already-selected cards, the skill list and an
		/// evolve flag, and returns the processor for the next step.
		/// </summary>
		private readonly Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> _getSkillTargetSelectTouchProcessorFunc;

		private SkillBase _selectSkill;
		private List<SkillBase> _selectSkills;

		private bool _stopSelectFlag;

		// イベント
		public event Func<BattleCardBase, BattleCardBase, VfxBase> OnFocusTarget;
		public event Func<VfxBase> OnUnfocusTarget;

		public SetCardProcessor(BattleMgrBase battleMgr, BattleCardBase actCard, InputMgr inputMgr,
			List<SkillBase> selectSkills, VfxMgr predictionVfxMgr,
			Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor>
				getSkillTargetSelectTouchProcessorFunc
		)
		{
			_battleManager = battleMgr;
			_battlePlayer = battleMgr.BattlePlayer;
			_operateMgr = battleMgr.OperateMgr;
			_actCard = actCard;
			_inputMgr = inputMgr;
			_predictionVfxMgr = predictionVfxMgr;
			_selectSkills = selectSkills;
			_getSkillTargetSelectTouchProcessorFunc = getSkillTargetSelectTouchProcessorFunc;
		}

		#region ITouchProcessor メソッド

		public VfxBase Start()
		{
			// Any one of these conditions stops the set. Start then returns an empty effect
			// without calling InitSetCard.
			_stopSelectFlag = _battlePlayer.PlayerBattleView.IsMenuOpen || _battleManager.TouchControl.IsForceTurnEnd || !_battleManager.BattlePlayer.IsSelfTurn;

			if (_stopSelectFlag)
				return NullVfx.GetInstance();

			var shouldTransitionIntoTargetSelect = ShouldTransitionIntoTargetSelect();

			return _operateMgr.InitSetCard(_actCard, _battlePlayer.IsSelfTurn, shouldTransitionIntoTargetSelect);
		}

		public VfxBase Update(float dt, Camera camera)
		{
			// Only the menu state is tracked between frames; End recomputes the full condition
			// itself.
			_stopSelectFlag = _battlePlayer.PlayerBattleView.IsMenuOpen == true;

			return NullVfx.GetInstance();
		}

		public VfxWith<ITouchProcessor> End()
		{
			ITouchProcessor touchProcessor = null;
			_stopSelectFlag = _battlePlayer.PlayerBattleView.IsMenuOpen || _battleManager.TouchControl.IsForceTurnEnd || !_battleManager.BattlePlayer.IsSelfTurn;
			if (_stopSelectFlag == false) {
				_predictionVfxMgr.RegisterSequentialVfx(OnUnfocusTarget.GetAllFuncVfxResults());

				if (ShouldTransitionIntoTargetSelect())
				{

					// Passing null as the selected list makes the new processor clear both
					// players' LastTarget and start an empty list; false marks this as a play
					// rather than an evolution.
					touchProcessor = _getSkillTargetSelectTouchProcessorFunc(_actCard, null, _selectSkills, false);
				}
				else
				{
					// No card list is passed, so PlayCard later receives null for the selected
					// cards.
					touchProcessor = new PlayCardProcessor(_battleManager, _actCard, _inputMgr, _selectSkills, _predictionVfxMgr);
				}
			} else {
				// SelectCancel runs only when skills exist, matching the flag that Start passed to
				// InitSetCard.
				if (ShouldTransitionIntoTargetSelect())
					_operateMgr.SelectCancel(_actCard, false);
				_battleManager.VfxMgr.RegisterImmediateVfx(_battlePlayer.BattleView.HideHand());
			}
			// The returned effect is always empty, and the next processor is null whenever the set
			// was stopped.
			return new VfxWith<ITouchProcessor>(NullVfx.GetInstance(), touchProcessor );
		}

		private bool ShouldTransitionIntoTargetSelect()
		{
			// A null list and an empty list both mean that no target selection follows.
			return _selectSkills != null && _selectSkills.Any();
		}

		#endregion

		public virtual bool CheckIsEnd()
		{
			return true;
		}
	}
}
