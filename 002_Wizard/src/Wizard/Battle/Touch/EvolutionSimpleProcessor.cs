/*
 * A one-step processor that only prepares the evolution check for a card and passes it on. Start
 * refuses when the card cannot evolve or is not on the field. Otherwise Start raises the player
 * view's evolution-skill-select flag, which EvolutionCardProcessor clears when it ends, and builds
 * a CheckEvolutionCardProcessor. CheckIsEnd is always true, so End immediately returns that
 * processor as the next step. End returns a null next step if Start refused or never ran.
 */
using UnityEngine;
using System;
using Wizard.Battle.View.Vfx;
using System.Collections.Generic;
using Wizard.Battle.Resource;

namespace Wizard.Battle.Touch
{
	public class EvolutionSimpleProcessor : ITouchProcessor
	{
		private BattleMgrBase _battleMgr;
		private BattleCardBase _card;
		private InputMgr _inputMgr;
		private List<SkillBase> _selectSkills;
		private CheckEvolutionCardProcessor _nextProcessor;
		
		private readonly Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> _getSkillTargetSelectTouchProcessorFunc;
		private readonly Func<VfxBase> OnStartEvolveSkillTargetSelect;
		
		public EvolutionSimpleProcessor(BattleMgrBase battleMgr, BattleCardBase card, InputMgr inputMgr, List<SkillBase> selectSkills,
			Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> getSkillTargetSelectTouchProcessorFunc = null, Func<VfxBase> onStartEvolveSkillTargetSelect = null)
		{
			_battleMgr = battleMgr;
			_card = card;
			_inputMgr = inputMgr;
			_selectSkills = selectSkills;
			this._getSkillTargetSelectTouchProcessorFunc = getSkillTargetSelectTouchProcessorFunc;
			this.OnStartEvolveSkillTargetSelect = onStartEvolveSkillTargetSelect;
		}

		public VfxBase Start()
		{
			// On refusal _nextProcessor stays null and the flag stays untouched, so the chain
			// simply stops at End.
			if (!_card.SelfBattlePlayer.CanEvolution(_card, false) || !_card.IsOnField)
			{
				return NullVfx.GetInstance();
			}
			
			BattlePlayer player = _battleMgr.BattlePlayer;
			player.PlayerBattleView._isEvolutionSkillSelect = true;
			
			// Passes the start-select callback in the slot where EvolutionDecideTouchProcessor
			// passes null, and null where that class passes its after-drag callback.
			_nextProcessor = new CheckEvolutionCardProcessor(_battleMgr, _card, _inputMgr, _selectSkills,
				_getSkillTargetSelectTouchProcessorFunc, OnStartEvolveSkillTargetSelect, null);
					
			return NullVfx.GetInstance();
		}
		
		public VfxBase Update(float dt, Camera camera)
		{
			return NullVfx.GetInstance();
		}
		
		public VfxWith<ITouchProcessor> End()
		{
			// Hands off only the processor built in Start, with no effect of its own.
			return new VfxWith<ITouchProcessor>(NullVfx.GetInstance(), _nextProcessor);
		}
		
		public virtual bool CheckIsEnd()
		{
			return true;
		}
	}
}
