/*
 * Tutorial evolution processor that passes everything to EvolutionTouchProcessor. It changes only
 * the evolution message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.Resource;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
	public class TutorialEvolutionTouchProcessor : EvolutionTouchProcessor
	{
		public TutorialEvolutionTouchProcessor(Wizard.Battle.Tutorial.TutorialBattleMgrBase tutorialBattleMgr, InputMgr inputMgr, IBattleResourceMgr resourceMgr, bool isDetailPanelEvolution, Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> getSkillTargetSelectTouchProcessorFunc) : base(tutorialBattleMgr, inputMgr, resourceMgr, isDetailPanelEvolution, getSkillTargetSelectTouchProcessorFunc)
		{
		}

		/// <summary>
		/// Returns an empty effect, so no evolution message is shown in the tutorial.
		/// </summary>
		public override VfxBase ShowEvolutionMessage()
		{
			return NullVfx.GetInstance();
		}
	}
}
