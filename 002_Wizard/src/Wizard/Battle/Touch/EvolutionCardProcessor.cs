/*
 * Runs an evolution without waiting for any input. Start and Update produce no effects and
 * CheckIsEnd reports done at once, so all the work happens in End. End raises OnEnd, which clears
 * the player view's evolution-skill-select flag, then returns the evolution operation's effects
 * followed by the after-drag callback's effects. It hands off to no further processor.
 */
using UnityEngine;
using System;
using Wizard.Battle.View.Vfx;
using System.Collections.Generic;
using Wizard.Battle.Resource;

namespace Wizard.Battle.Touch
{
	public class EvolutionCardProcessor : ITouchProcessor
	{
		public event Func<BattleCardBase, BattleCardBase, VfxBase> OnFocusTarget;
		public event Func<VfxBase> OnUnfocusTarget;
		public event Action OnEnd;
		
		protected BattleCardBase _selectedCard;
		protected InputMgr _inputMgr;
		
		private readonly OperateMgr _operateMgr;
		private readonly BattleCardBase _actCard;
		private List<BattleCardBase> _selectedCards;
		
		private Func<VfxBase> OnAfterEvolveDragSelect;
		public EvolutionCardProcessor(BattleMgrBase battleMgr, BattleCardBase actCard, InputMgr inputMgr,
			List<SkillBase> selectSkills, List<BattleCardBase> selectCards = null, Func<VfxBase> onAfterEvolveDragSelect = null)
		{
			_operateMgr = battleMgr.OperateMgr;
			_actCard = actCard;
			_inputMgr = inputMgr;
			this._selectedCards = selectCards;
			// Subscribed here, so every End clears the flag that EvolutionSimpleProcessor.Start
			// sets, before any handler added later runs.
			this.OnEnd += () => battleMgr.BattlePlayer.PlayerBattleView._isEvolutionSkillSelect = false;
			this.OnAfterEvolveDragSelect = onAfterEvolveDragSelect;
		}

		public VfxBase Start()
		{
			return NullVfx.GetInstance();
		}
		
		public VfxBase Update(float dt, Camera camera)
		{
			return NullVfx.GetInstance();
		}
		
		public VfxWith<ITouchProcessor> End()
		{
			if (this.OnEnd != null) this.OnEnd();
			// The operation's result is listed before the callback's results, so the evolution
			// effects come first in the sequence.
			SequentialVfxPlayer seqVfx = SequentialVfxPlayer.Create(
				_operateMgr.EvolutionCard(_actCard, true, _selectedCards),
				OnAfterEvolveDragSelect.GetAllFuncVfxResults()
			);
			
			// A null next processor ends the touch chain here.
			return new VfxWith<ITouchProcessor>(seqVfx, null);
		}
		
		public virtual bool CheckIsEnd()
		{
			return true;
		}
	}
}
