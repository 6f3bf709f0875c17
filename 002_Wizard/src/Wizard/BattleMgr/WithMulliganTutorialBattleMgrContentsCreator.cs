using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;

namespace Wizard.BattleMgr
{
	/// <summary>
	/// The parts of a tutorial battle that starts with the mulligan: the standard parts with the tutorial's phases.
	/// </summary>
	public class WithMulliganTutorialBattleMgrContentsCreator : StandardBattleMgrContentsCreator
	{
		public WithMulliganTutorialBattleMgrContentsCreator(IRecoveryRecordManager recoveryRecordManager)
			: base(recoveryRecordManager)
		{
		}

		public override IPhaseCreator CreatePhaseCreator(BattleMgrBase battleMgr)
		{
			return new WithMulliganTutorialPhaseCreator(battleMgr);
		}
	}
}
