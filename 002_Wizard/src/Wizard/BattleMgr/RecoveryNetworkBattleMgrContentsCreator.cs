using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;

namespace Wizard.BattleMgr
{
	/// <summary>
	/// The parts of a network battle resumed after the application ended: the battle's recorded
	/// seed, a recovery manager, and the phases that resume before or after the mulligan.
	/// </summary>
	public class RecoveryNetworkBattleMgrContentsCreator : NetworkBattleMgrContentsCreator
	{
		private readonly IRecoveryManager _recoveryManager = new NetworkBattleRecoveryManager();

		public RecoveryNetworkBattleMgrContentsCreator() : base(new NetworkBattleRecoveryRecordManager())
		{
		}

		public override int RandomSeed
		{
			get { return Data.BattleRecoveryInfo.seed; }
		}

		public override IRecoveryManager RecoveryManager
		{
			get { return _recoveryManager; }
		}

		public override IPhaseCreator CreatePhaseCreator(BattleMgrBase battleMgr)
		{
			var networkBattleMgr = (NetworkBattleManagerBase)battleMgr;
			if (Data.BattleRecoveryInfo.is_mulligan_end)
			{
				return new RecoveryNetworkBattleMainPhaseCreator(networkBattleMgr);
			}
			return new RecoveryNetworkBattleMulliganPhaseCreator(networkBattleMgr);
		}
	}
}
