using Wizard.Battle.Tutorial;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
	/// <summary>
	/// The turns of a tutorial battle: the user acts only as the current step allows (the tutorial
	/// touch control checks it), the enemy plays its script.
	/// </summary>
	public class TutorialMainPhase : MainPhase
	{
		public TutorialMainPhase(BattleMgrBase battleMgr, BattleLogManager battleLogManager)
			: base(battleMgr, battleLogManager)
		{
		}

		public override VfxBase Setup()
		{
			var tutorialBattleMgr = _battleMgr as TutorialBattleMgrBase;
			if (tutorialBattleMgr != null)
			{
				tutorialBattleMgr.HookPlayerTurnStarts();
			}
			return base.Setup();
		}
	}
}
