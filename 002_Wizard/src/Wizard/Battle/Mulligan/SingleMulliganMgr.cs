using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Mulligan
{
	/// <summary>
	/// The exchange of a battle against the enemy AI.
	/// </summary>
	public class SingleMulliganMgr : MulliganMgrBase
	{
		public override VfxBase InitMulligan(MulliganInfoControl mulliganInfo, BattlePlayerView view)
		{
			base.InitMulligan(mulliganInfo, view);
			var battleMgr = BattleMgrBase.GetIns();
			if (mulliganInfo != null && view != null)
			{
				PlayerMlgCtrl = new PlayerMulliganCtrl(battleMgr.BattlePlayer, mulliganInfo, view);
				m_OpponentMlgCtrl = new OpponentMulliganCtrl(battleMgr.BattleEnemy, mulliganInfo, false);
			}
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// The player submits: both sides exchange, then the first turn starts.
		/// </summary>
		public override VfxBase Submit(BattleMgrBase battleMgr)
		{
			var seq = SequentialVfxPlayer.Create();
			seq.Register(base.Submit(battleMgr));
			seq.Register(EnemyChangeCardVfx(battleMgr));
			seq.Register(CompleteMulligan(battleMgr));
			seq.Register(battleMgr.StartBattle());
			return seq;
		}
	}
}
