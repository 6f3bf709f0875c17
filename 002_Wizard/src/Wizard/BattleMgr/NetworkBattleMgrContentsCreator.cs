using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;

namespace Wizard.BattleMgr
{
	/// <summary>
	/// The parts of a network battle: the random seed both clients share, the battle's resources
	/// and vfx manager, the network (or watching) phases, and the record kept for resuming it.
	/// </summary>
	public class NetworkBattleMgrContentsCreator : IBattleMgrContentsCreator
	{
		private readonly IRecoveryRecordManager _recoveryRecordManager;

		public NetworkBattleMgrContentsCreator(IRecoveryRecordManager recoveryRecordManager)
		{
			_recoveryRecordManager = recoveryRecordManager;
		}

		public virtual int RandomSeed
		{
			get { return GameMgr.GetIns().GetNetworkUserInfoData().GetRandomSeed(); }
		}

		public virtual IRecoveryManager RecoveryManager
		{
			get { return null; }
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
			return new VfxMgr();
		}

		public virtual IPhaseCreator CreatePhaseCreator(BattleMgrBase battleMgr)
		{
			var watchBattleMgr = battleMgr as NetworkWatchBattleMgr;
			if (watchBattleMgr != null)
			{
				return new NetworkWatchBattlePhaseCreator(watchBattleMgr);
			}
			return new NetworkBattlePhaseCreator((NetworkBattleManagerBase)battleMgr);
		}
	}
}
