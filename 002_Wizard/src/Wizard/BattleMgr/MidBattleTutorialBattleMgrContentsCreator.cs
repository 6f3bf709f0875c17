using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;

namespace Wizard.BattleMgr
{
	/// <summary>
	/// The parts of a tutorial battle that starts on a board already set: the standard parts with the tutorial's phases.
	/// </summary>
	public class MidBattleTutorialBattleMgrContentsCreator : StandardBattleMgrContentsCreator
	{
		public MidBattleTutorialBattleMgrContentsCreator(IRecoveryRecordManager recoveryRecordManager)
			: base(recoveryRecordManager)
		{
		}

		public override IPhaseCreator CreatePhaseCreator(BattleMgrBase battleMgr)
		{
			return new MidBattleTutorialPhaseCreator(battleMgr);
		}
	}
}
