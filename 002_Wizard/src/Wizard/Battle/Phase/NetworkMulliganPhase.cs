using System.Collections.Generic;
using Wizard.Battle.Mulligan;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
	/// <summary>
	/// The mulligan of a network battle: the player exchanges as usual; the opponent's exchange
	/// comes through OperateReceive; the turns begin once both are done.
	/// </summary>
	public class NetworkMulliganPhase : MulliganPhaseBase
	{
		protected readonly NetworkBattleManagerBase _networkBattleMgr;
		protected readonly NetworkMulliganMgr _networkMulliganMgr;

		public NetworkMulliganPhase(NetworkBattleManagerBase networkBattleMgr, NetworkBattleSender networkBattleSender)
			: base(networkBattleMgr)
		{
			_networkBattleMgr = networkBattleMgr;
			_networkMulliganMgr = new NetworkMulliganMgr(networkBattleMgr, networkBattleSender);
			Initialize(_networkMulliganMgr);
		}

		public override VfxBase Setup()
		{
			_networkBattleMgr.OperateReceive.OnReceiveOpponentMulligan += ReceiveOpponentMulligan;
			return base.Setup();
		}

		public override VfxBase Teardown()
		{
			_networkBattleMgr.OperateReceive.OnReceiveOpponentMulligan -= ReceiveOpponentMulligan;
			return base.Teardown();
		}

		protected override MulliganOperateControl CreateMulliganOperateControl()
		{
			return new MulliganOperateControl(_mulliganMgr.PlayerMlgCtrl);
		}

		protected override void ShowMulliganInfo()
		{
			_mulliganMgr.GetMulliganInfo().Show(MulliganInfoControl.ViewType.Normal);
		}

		private VfxBase ReceiveOpponentMulligan(List<int> afterHandIndexes)
		{
			return _networkMulliganMgr.ReceiveOpponentMulligan(afterHandIndexes);
		}

		/// <summary>The player's own exchange read back from the battle's log (a recovery).</summary>
		protected VfxBase ReceivePlayerMulligan(List<int> afterHandIndexes)
		{
			return _networkMulliganMgr.ReceivePlayerMulligan(afterHandIndexes);
		}
	}
}
