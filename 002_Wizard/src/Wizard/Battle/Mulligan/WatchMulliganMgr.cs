/*
 * Runs the mulligan phase when spectating a match. It builds a watch-mode controller for the
 * viewed player and one for the opponent, then replays each side's card exchange as queued visual
 * effects. InitMulligan must run first, because every other method goes through PlayerMlgCtrl and
 * m_OpponentMlgCtrl, which it creates. The two change-card methods read the discarded cards from a
 * controller, record the mulligan, and move each card to the abandon spot with a sound. They then
 * wait one second and play the controller's submit effect. CompleteMulligan chains the base
 * completion with the start of the battle and switches the realtime matching status to Play.
 */
using System.Collections.Generic;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Mulligan
{
	/// <summary>
	/// マリガン関連の機能を管理するクラス
	/// </summary>
	public class WatchMulliganMgr : MulliganMgrBase
	{
		/// <summary>
		/// 通信でやり取りろするクラスのインスタンス
		/// 相手依存のクラスのインスタンスは全てここで持つ
		/// </summary>
		protected readonly NetworkBattleSender _networkBattleSender;

		/// <summary>
		/// 観戦プレイヤー用マリガン管理クラスインスタンス生成
		/// </summary>
		public WatchMulliganMgr() : base()
		{
		}

		/// <summary>
		/// マリガンの初期化を行います。(アニメーションあり)
		/// </summary>
		/// <returns></returns>
		public override VfxBase InitMulligan(MulliganInfoControl mulliganInfo, Wizard.Battle.View.BattlePlayerView view)
		{
			// The base setup runs before the controllers are replaced, and its returned effect is
			// not used.
			base.InitMulligan(mulliganInfo, view);
			PlayerMlgCtrl = new WatchPlayerMulliganCtrl(BattleMgrBase.GetIns().BattlePlayer, mulliganInfo, view);
			// The opponent controller is built with isUseExchangeMark set to true, while the
			// player controller takes the view instead.
			m_OpponentMlgCtrl = new WatchOpponentMulliganCtrl(BattleMgrBase.GetIns().BattleEnemy, mulliganInfo, true);
			// This method adds no animation of its own; callers get the shared empty effect.
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// マリガンを提出するボタン押したら呼ばれるメソッド
		/// </summary>
		/// <param name="btlMgrIns"></param>
		/// <returns></returns>
		public override VfxBase Submit(BattleMgrBase btlMgrIns)
		{
			// Wrapping the base submit in a sequence lets callers register it as a single
			// sequential step.
			SequentialVfxPlayer seq = SequentialVfxPlayer.Create();
			seq.Register(base.Submit(btlMgrIns));
			return seq;
		}

		/// <summary>
		/// マリガンを完了する処理
		/// </summary>
		/// <returns></returns>
		public override VfxBase CompleteMulligan(BattleMgrBase battleMgr)
		{
			// The base completion effect is captured first so that it plays before the battle
			// start effect in the sequence below.
			VfxBase baseVfx = base.CompleteMulligan(battleMgr);
			// EnemyChangeCardVfx()でマリガンしたカードの名前が表示されているのでリセットする必要がある
			battleMgr.TouchControl.ResetDetail();
			SequentialVfxPlayer seq = SequentialVfxPlayer.Create();
			seq.Register(baseVfx);
			seq.Register(battleMgr.StartBattle());
			// The status changes as soon as the sequence is built, before any of its effects have
			// played.
			ToolboxGame.RealTimeNetworkBattle.CurrentMatchingStatus = RealTimeNetworkBattleAgent.MatchingStatus.Play;
			return seq;
		}

		/// <summary>
		/// マリガン チェンジしたカードにエフェクトを表示する(プレイヤーのみ)
		/// </summary>
		/// <param name="btlMgrIns">チェンジした対象のプレイヤー</param>
		public override Wizard.Battle.View.Vfx.VfxBase PlayerChangeCardVfx(BattleMgrBase btlMgrIns)
		{
			List<BattleCardBase> changeCardList = null;
			List<int> changeCardIndex = null;
			// Both lists are filled through ref, and changeCardIndex[i] is the hand slot of
			// changeCardList[i]; the loop below indexes both with the same i.
			PlayerMlgCtrl.GetAbandonCardList(btlMgrIns, ref changeCardList, ref changeCardIndex);
			// The player's record gets an empty after-swap index array, unlike the opponent path,
			// which passes the controller's after-swap order.
			btlMgrIns.BattlePlayer.CallRecordingMulligan(changeCardList, new int[0]);
			SequentialVfxPlayer seq = SequentialVfxPlayer.Create();
			for (int i = 0; i < changeCardList.Count; i++) {
				seq.Register(MovePlayerCardToAbandon(changeCardList[i], changeCardIndex[i]));
				// Each sound follows its card's move, so with three discarded cards the order is
				// move, sound three times, then the one-second wait.
				seq.Register(InstantVfx.Create(() => {
					GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_1);
				}));
			}
			seq.Register(WaitVfx.Create(1f));
			seq.Register(PlayerMlgCtrl.SubmitMulliganVfx(changeCardList));
			return seq;
		}

		/// <summary>
		/// マリガン チェンジしたカードにエフェクトを表示する(観戦者モードでは、エネミーのみ利用する)
		/// </summary>
		/// <param name="btlMgrIns">チェンジした対照のプレイヤー</param>
		public override Wizard.Battle.View.Vfx.VfxBase EnemyChangeCardVfx(BattleMgrBase btlMgrIns)
		{
			List<BattleCardBase> changeCardList = null;
			List<int> changeCardIndex = null;
			m_OpponentMlgCtrl.GetAbandonCardList(btlMgrIns, ref changeCardList, ref changeCardIndex);
			// The replacement draw happens right away, before recording and before any queued
			// effect plays.
			m_OpponentMlgCtrl.DrawFirstMulliganCard();
			//マリガン記録
			btlMgrIns.BattleEnemy.CallRecordingMulligan(changeCardList, m_OpponentMlgCtrl.GetMulliganAfterCardIndexList());
			SequentialVfxPlayer seq = SequentialVfxPlayer.Create();
			// The move-then-sound pattern matches the player path, using the opponent controller's
			// positions.
			for (int i = 0; i < changeCardList.Count; i++) {
				seq.Register(MoveOpponentCardToAbandon(changeCardList[i], changeCardIndex[i]));
				seq.Register(InstantVfx.Create(() => {
					GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_1);
				}));
			}
			seq.Register(WaitVfx.Create(1f));
			seq.Register(m_OpponentMlgCtrl.SubmitMulliganVfx(changeCardList));
			return seq;
		}

		/// <summary>
		/// マリガン後の手札の順番をセットする
		/// </summary>
		/// <param name="list"></param>
		public void SetPlayerHandCardIndexList(List<int> list)
		{
			// This only forwards to the controller, so InitMulligan must already have run.
			PlayerMlgCtrl.SetMulliganAfterCardIndexList(list);
		}

		/// <summary>
		/// マリガン後の手札の順番をセットする
		/// </summary>
		/// <param name="list"></param>
		public void SetOpponentHandCardIndexList(List<int> list)
		{
			m_OpponentMlgCtrl.SetMulliganAfterCardIndexList(list);
		}

		/// <summary>
		/// プレイヤーの手札のカードを、残す場所に移動する
		/// </summary>
		public VfxBase MovePlayerCardToKeep(BattleCardBase card, int index)
		{
			// Keep and abandon moves differ only by the last flag passed to
			// MoveCardToStaticPosition.
			return PlayerMlgCtrl.MoveCardToStaticPosition(card, index, false);
		}

		/// <summary>
		/// プレイヤーの手札から破棄するカードを、捨てる場所に移動する
		/// </summary>
		public VfxBase MovePlayerCardToAbandon(BattleCardBase card, int index)
		{
			return PlayerMlgCtrl.MoveCardToStaticPosition(card, index, true);
		}

		/// <summary>
		/// 相手の手札のカードを、残す場所に移動する
		/// </summary>
		public VfxBase MoveOpponentCardToKeep(BattleCardBase card, int index)
		{
			return m_OpponentMlgCtrl.MoveCardToStaticPosition(card, index, false);
		}

		/// <summary>
		/// 相手の手札から破棄するカードを、捨てる場所に移動する
		/// </summary>
		public VfxBase MoveOpponentCardToAbandon(BattleCardBase card, int index)
		{
			return m_OpponentMlgCtrl.MoveCardToStaticPosition(card, index, true);
		}
	}
}
