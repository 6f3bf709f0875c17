using Wizard.Battle.Mulligan;
using Wizard.Battle.Tutorial;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
	/// <summary>
	/// The mulligan of a tutorial battle: only the cards the current step names may be dragged
	/// away.
	/// </summary>
	public class TutorialMulliganPhase : MulliganPhaseBase
	{
		private readonly TutorialBattleMgrBase _tutorialBattleMgr;

		public TutorialMulliganPhase(TutorialBattleMgrBase tutorialBattleMgr)
			: base(tutorialBattleMgr)
		{
			_tutorialBattleMgr = tutorialBattleMgr;
			Initialize(new SingleMulliganMgr());
		}

		protected override MulliganOperateControl CreateMulliganOperateControl()
		{
			return new TutorialMulliganOperateControl(_mulliganMgr.PlayerMlgCtrl, _tutorialBattleMgr);
		}

		protected override void ShowMulliganInfo()
		{
			_mulliganMgr.GetMulliganInfo().Show(MulliganInfoControl.ViewType.Normal);
		}
	}
}
