using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
	/// <summary>
	/// The battle's loading: the sides' resources load, then the opening follows.
	/// </summary>
	public class LoadingPhase : IPhase
	{
		protected readonly BattleMgrBase _battleMgr;
		private bool _isLoaded;

		public LoadingPhase(BattleMgrBase battleMgr)
		{
			_battleMgr = battleMgr;
		}

		public virtual VfxBase Setup()
		{
			_isLoaded = false;
			return SequentialVfxPlayer.Create(
				ParallelVfxPlayer.Create(
					_battleMgr.BattlePlayer.LoadResources(_battleMgr.BattleResourceMgr),
					_battleMgr.BattleEnemy.LoadResources(_battleMgr.BattleResourceMgr)),
				InstantVfx.Create(() => _isLoaded = true));
		}

		public virtual VfxWith<IPhase> Update(float dt)
		{
			if (!_isLoaded || !_battleMgr.VfxMgr.IsEnd)
			{
				return new VfxWith<IPhase>(NullVfx.GetInstance(), null);
			}
			// The opening phase is set up (its vfx queued) before the opening starts, so what starts
			// with it waits for them.
			_battleMgr.VfxMgr.RegisterSequentialVfx(_battleMgr.ChangePhase(_battleMgr.PhaseCreator.CreateOpeningPhase()));
			_battleMgr.StartOpening(_battleMgr.m_FirstFlg ? 0 : 1);
			return new VfxWith<IPhase>(NullVfx.GetInstance(), null);
		}

		public virtual VfxBase Teardown()
		{
			return NullVfx.GetInstance();
		}

		public virtual void Pause()
		{
		}
	}
}
