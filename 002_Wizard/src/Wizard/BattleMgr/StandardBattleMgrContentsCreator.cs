using System;
using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;

namespace Wizard.BattleMgr
{
	/// <summary>
	/// The parts of a battle against the enemy AI: a fresh random seed, the battle's resources and
	/// vfx manager, the standard phases, and the record kept for resuming it.
	/// </summary>
	public class StandardBattleMgrContentsCreator : IBattleMgrContentsCreator
	{
		private readonly IRecoveryRecordManager _recoveryRecordManager;

		public StandardBattleMgrContentsCreator()
			: this(null)
		{
		}

		public StandardBattleMgrContentsCreator(IRecoveryRecordManager recoveryRecordManager)
		{
			_recoveryRecordManager = recoveryRecordManager;
			// Drawn from the engine's generator, which the engine seeds as it starts.
			RandomSeed = UnityEngine.Random.Range(0, int.MaxValue);
		}

		public int RandomSeed { get; set; }

		/// <summary>
		/// A battle started afresh resumes nothing.
		/// </summary>
		public IRecoveryManager RecoveryManager { get { return null; } }

		public IRecoveryRecordManager RecoveryRecordManager { get { return _recoveryRecordManager; } }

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
			return new SingleBattlePhaseCreator(battleMgr);
		}
	}
}
