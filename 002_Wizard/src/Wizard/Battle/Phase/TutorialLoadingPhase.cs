using Wizard.Battle.Tutorial;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
	/// <summary>
	/// The loading of a tutorial battle: its player turns are led by the tutorial's steps.
	/// </summary>
	public class TutorialLoadingPhase : LoadingPhase
	{
		public TutorialLoadingPhase(TutorialBattleMgrBase tutorialBattleMgr)
			: base(tutorialBattleMgr)
		{
			tutorialBattleMgr.HookPlayerTurnStarts();
		}
	}
}
