using Wizard.Battle.UI;

namespace Wizard.Battle.Phase
{
	/// <summary>
	/// Makes the phases of a standard battle: loading, opening, mulligan, the turns and the result.
	/// Battles of other kinds replace the phases that differ.
	/// </summary>
	public class PhaseCreatorBase : IPhaseCreator
	{
		protected readonly BattleMgrBase _battleMgr;

		public PhaseCreatorBase(BattleMgrBase battleMgr)
		{
			_battleMgr = battleMgr;
		}

		public virtual IPhase CreateFirstPhase()
		{
			return new LoadingPhase(_battleMgr);
		}

		public virtual IPhase CreateOpeningPhase()
		{
			CreateBattleLogManager();
			return new OpeningPhase(_battleMgr);
		}

		public virtual IPhase CreateMulliganPhase()
		{
			return new MulliganPhase(_battleMgr);
		}

		public virtual IPhase CreateMainPhase()
		{
			return new MainPhase(_battleMgr, BattleLogManager.GetInstance());
		}

		public virtual IResultPhase CreateResultPhase(bool winnerIsPlayer)
		{
			return new ResultPhase(_battleMgr, winnerIsPlayer);
		}

		/// <summary>
		/// Sets the battle log up under the battle's UI container.
		/// </summary>
		protected BattleLogManager CreateBattleLogManager()
		{
			var manager = BattleLogManager.GetInstance();
			if (!_battleMgr.IsHeadless && _battleMgr.m_BtlUIContainer != null)
			{
				manager.SetUp(_battleMgr.m_BtlUIContainer.transform, _battleMgr, _battleMgr.OperateMgr, _battleMgr.BattlePlayer);
			}
			return manager;
		}
	}
}
