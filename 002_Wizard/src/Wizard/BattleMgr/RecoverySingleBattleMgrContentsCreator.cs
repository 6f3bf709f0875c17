using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;

namespace Wizard.BattleMgr
{
	/// <summary>
	/// The parts of a battle against the enemy AI resumed from its record (recovery_single.json):
	/// the recorded seed, a recovery manager replaying the record, the phases that resume before
	/// or after the mulligan, and a new record.
	/// </summary>
	public class RecoverySingleBattleMgrContentsCreator : IBattleMgrContentsCreator
	{
		private readonly SingleBattleRecoveryManager _recoveryManager;
		private readonly IRecoveryRecordManager _recoveryRecordManager = new SingleBattleRecoveryRecordManager();

		public RecoverySingleBattleMgrContentsCreator()
		{
			_recoveryManager = new SingleBattleRecoveryManager(OperationRecorderBase.RecordDirectoryPath + RecoveryRecordManagerBase.SINGLE_RECORD_FILE);
		}

		public int RandomSeed
		{
			get { return _recoveryManager.RandomSeed; }
		}

		public IRecoveryManager RecoveryManager
		{
			get { return _recoveryManager; }
		}

		public IRecoveryRecordManager RecoveryRecordManager
		{
			get { return _recoveryRecordManager; }
		}

		public IBattleResourceMgr CreateResourceMgr()
		{
			return new BattleResourceMgr();
		}

		public VfxMgr CreateVfxMgr()
		{
			return new RecoveryVfxMgr();
		}

		public IPhaseCreator CreatePhaseCreator(BattleMgrBase battleMgr)
		{
			if (_recoveryManager.HasMulliganInfo)
			{
				return new RecoverySingleBattleMainPhaseCreator(battleMgr, _recoveryManager);
			}
			return new RecoverySingleBattleMulliganPhaseCreator(battleMgr, _recoveryManager);
		}
	}
}
