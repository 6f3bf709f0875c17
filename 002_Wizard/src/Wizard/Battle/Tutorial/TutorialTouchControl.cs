/*
 * Touch control for tutorial battles that swaps in tutorial-specific processors. Target selection
 * checks the current tutorial action, evolution suppresses its message, and emotes use
 * NullEmotionTouchProcessor. Whether evolving is possible depends only on the tutorial's current
 * action.
 */
using System.Collections.Generic;
using Wizard.Battle.Touch;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Tutorial
{
	public class TutorialTouchControl : OldTouchControl
	{
		private readonly TutorialBattleMgrBase _tutorialBattleMgr;

		public TutorialTouchControl(TutorialBattleMgrBase tutorialBattleMgr, BattleCamera battleCamera, BackGroundBase backGround)
			: base(tutorialBattleMgr, battleCamera, backGround)
		{
			_tutorialBattleMgr = tutorialBattleMgr;
		}

		protected override SkillTargetSelectTouchProcessor CreateSkillTargetSelectTouchProcessor(BattleCardBase actingCard, InputMgr inputMgr, VfxMgr predictionVfxMgr, List<SkillBase> skillList, List<BattleCardBase> selectedCardList, bool isEvolve)
		{
			return new TutorialSkillTargetSelectTouchProcessor(_tutorialBattleMgr, actingCard, inputMgr, skillList, predictionVfxMgr, selectedCardList, isEvolve);
		}

		protected override EvolutionTouchProcessor CreateEvolutionTouchProcessor(InputMgr inputMgr, bool isDetailPanelEvolution = false)
		{
			// The evolution processor receives a factory for the target selection of its evolve
			// skills.
			var getSkillTargetSelectTouchProcessorFunc = CreateSkillTargetSelectTouchProcessorFunc(inputMgr, _predictionVfxMgr);
			return new TutorialEvolutionTouchProcessor(_tutorialBattleMgr, inputMgr, _tutorialBattleMgr.BattleResourceMgr, isDetailPanelEvolution, getSkillTargetSelectTouchProcessorFunc);
		}

		protected override EmotionTouchProcessor CreateEmotionTouchProcessor(BattleMgrBase battleMgr, InputMgr inputMgr, VfxMgr emotionVfxMgr)
		{
			// Emote touches always go to NullEmotionTouchProcessor in the tutorial.
			return new NullEmotionTouchProcessor(BattlePlayer.PlayerEmotion, battleMgr.BattleResourceMgr, battleMgr.TouchControl, inputMgr, emotionVfxMgr);
		}

		protected override bool IsFeasibleEvol()
		{
			// This replaces the base check entirely: evolving is allowed only while the
			// EVOLVE_DRAG action is executable.
			return this._tutorialBattleMgr.IsActionTypeExecutable(TutorialAction.ActionType.EVOLVE_DRAG);
		}
	}
}
