/*
 * Spectator mulligan phase. The constructor creates a WatchMulliganMgr, passes it to the base
 * Initialize and to the manager's m_MulliganMgr, and subscribes three receive events. Each
 * mulligan handler first stores the received hand index list and then returns that side's card
 * change effect. EndMulligan clears the registered cards and returns the completion effect.
 * Teardown runs the base teardown before unsubscribing all three handlers.
 */
using System.Collections.Generic;
using Wizard.Battle.Mulligan;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
	/// <summary>
	/// 観戦バトル時のマリガンフェイズクラス.
	/// </summary>
	public class WatchMulliganPhase : MulliganPhaseBase
	{
		private WatchMulliganMgr _watchMulliganMgr = null;
		private NetworkWatchBattleMgr _networkBattleMgr;

		public WatchMulliganPhase(NetworkWatchBattleMgr battleMgr)
			: base(battleMgr)
		{
			_watchMulliganMgr = new WatchMulliganMgr();
			// Initialize receives the same instance that is then given to the battle manager, so
			// both share one mulligan state.
			Initialize(_watchMulliganMgr);

			_networkBattleMgr = battleMgr;
			_networkBattleMgr.m_MulliganMgr = _watchMulliganMgr;
			_networkBattleMgr.OperateReceive.OnEndMulligan += this.EndMulligan;
			_networkBattleMgr.OperateReceive.OnReceiveOpponentMulligan += this.ReceiveOpponentMulligan;
			_networkBattleMgr.OperateReceive.OnReceivePlayerMulligan += this.ReceivePlayerMulligan;
		}

		// 破棄の際にイベントを削除.
		public override VfxBase Teardown()
		{
			// The base teardown runs while the handlers are still subscribed; they are removed
			// afterwards.
			var vfx = base.Teardown();
			_networkBattleMgr.OperateReceive.OnEndMulligan -= this.EndMulligan;
			_networkBattleMgr.OperateReceive.OnReceiveOpponentMulligan -= this.ReceiveOpponentMulligan;
			_networkBattleMgr.OperateReceive.OnReceivePlayerMulligan -= this.ReceivePlayerMulligan;

			return vfx;
		}

		// 終了時の演出.
		private VfxBase EndMulligan()
		{
			var vfx = SequentialVfxPlayer.Create(new VfxBase[0]);
			// Runs at once when the event fires, before the completion effect is built.
			_networkBattleMgr.ClearRegisterCardList();

			vfx.Register(_watchMulliganMgr.CompleteMulligan(_networkBattleMgr));
			return vfx;
		}

		protected override MulliganOperateControl CreateMulliganOperateControl()
		{
			// Built from the base class's mulligan manager controls for both sides.
			return new WatchMulliganOperateControl(_mulliganMgr.PlayerMlgCtrl, _mulliganMgr.OpponentMlgCtrl);
		}

		protected override void ShowMulliganInfo()
		{
			// Shows the mulligan info in the Watch view type.
			_mulliganMgr.GetMulliganInfo().Show(MulliganInfoControl.ViewType.Watch);
		}

		// 相手のマリガン時.
		private VfxBase ReceiveOpponentMulligan(List<int> mulliganAfterCardIndexes)
		{
			// The index list is stored before the enemy change effect is built.
			_watchMulliganMgr.SetOpponentHandCardIndexList(mulliganAfterCardIndexes);
			var vfx = SequentialVfxPlayer.Create(new VfxBase[0]);
			vfx.Register(_watchMulliganMgr.EnemyChangeCardVfx(_networkBattleMgr));
			return vfx;
		}

		// 自分のマリガン時.
		private VfxBase ReceivePlayerMulligan(List<int> mulliganAfterCardIndexes)
		{
			// Same order for the player: store the indexes, then return the change effect directly
			// without wrapping it in a sequence.
			_watchMulliganMgr.SetPlayerHandCardIndexList(mulliganAfterCardIndexes);
			return _watchMulliganMgr.PlayerChangeCardVfx(_networkBattleMgr);
		}
	}
}
