/*
 * Base opening phase: Setup plays the default opening effect over the battle background. The first
 * Update call then hands over, with no effect, to the mulligan phase built by the battle manager's
 * phase creator. Teardown and Pause do nothing.
 */
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
	/// <summary>
	/// オープニングフェイズ
	/// </summary>
	/// <remarks>
	/// バトル開始時点のフェイズです(Roomの接続はLoading)
	/// </remarks>
	public class OpeningPhase : IPhase
	{
		protected readonly BattleMgrBase _battleMgr;

		public OpeningPhase(BattleMgrBase battleMgr)
		{
			_battleMgr = battleMgr;
		}

		public virtual VfxBase Setup()
		{
			//オープニング演出再生
			return new DefaultOpeningVfx(_battleMgr.BackGround);
		}

		public virtual VfxWith<IPhase> Update(float dt)
		{
			//オープニング演出が終わったらマリガンフェイズをセットする
			return new VfxWith<IPhase>(NullVfx.GetInstance(), _battleMgr.PhaseCreator.CreateMulliganPhase());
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
