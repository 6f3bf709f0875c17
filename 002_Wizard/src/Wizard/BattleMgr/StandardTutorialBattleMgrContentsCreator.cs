using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;

namespace Wizard.BattleMgr
{
	/// <summary>
	/// The parts of a tutorial battle from its first turn (no mulligan): the standard parts with the tutorial's phases.
	/// </summary>
	public class StandardTutorialBattleMgrContentsCreator : StandardBattleMgrContentsCreator
	{
		public StandardTutorialBattleMgrContentsCreator(IRecoveryRecordManager recoveryRecordManager)
			: base(recoveryRecordManager)
		{
		}

		public override IPhaseCreator CreatePhaseCreator(BattleMgrBase battleMgr)
		{
			return new StandardTutorialPhaseCreator(battleMgr);
		}
	}
}
