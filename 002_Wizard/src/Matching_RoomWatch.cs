/*
 * Runs a spectator session through the Matching flow. Setup marks the game as a watched battle and
 * readies matching data at once. It also stops the timeout and alive checks, so no matching
 * request is sent from here. GotoBattle waits for the battle load before leaving the matching
 * views. Load completion is never reported, no battle-finish task exists, and leaving returns to
 * the Room view.
 */
using System;
using Cute;
using System.Collections;
using Wizard;

/// <summary>
/// Matching_RoomWatchクラス
/// </summary>
public class Matching_RoomWatch : Matching
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="obj">MonoBehaviourクラス、コルーチン用</param>
	public Matching_RoomWatch(UnityEngine.MonoBehaviour obj = null) : base(null)
	{
		baseObj					= obj;
		ErrorDialogReturnText	= Wizard.Data.SystemText.Get("Battle_0434");
		isCancelButtonDisp		= false;
	}

	/// <summary>
	/// init計測前の処理
	/// </summary>
	/// <param name="classId">クラスID</param>
	/// <param name="selDeck">デッキID(ドラフトデッキは200番以降)</param>
	/// <param name="def">デフォルトデッキ利用可能フラグ</param>
	/// <param name="isRecovery">サーバに登録してあるマッチング情報回復処理かどうか</param>
	public override void FirstSetting(int classId, int selDeck, bool def, bool isRecovery = false)
	{
		// Recovery is always turned off for watching, whatever isRecovery the caller passes.
		base.FirstSetting(classId, selDeck, def, isRecovery:false);

		GameMgr.GetIns().IsWatchBattle = true;
		MatchingDataReady();

		StopTimeOut();
		StopAlive_EmitAndReceiveCheck();
	}

	/// <summary>
	/// 戦闘へ遷移する
	/// </summary>
	public override void GotoBattle()
	{
		// 戦闘ロードが終わるまでは待つ.
		baseObj.StartCoroutine(GotoBattleAfterLoad());
	}
	/// <summary>
	/// Polls once per frame until the battle manager exists, its load object exists and isLoadEnd
	/// is true. baseObj must be set, because GotoBattle starts this coroutine on it and the
	/// constructor allows null.
	/// </summary>
	private IEnumerator GotoBattleAfterLoad()
	{
		while (BattleMgrBase.GetIns() == null ||
			BattleMgrBase.GetIns().m_SBattleLoad == null ||
			!BattleMgrBase.GetIns().m_SBattleLoad.isLoadEnd)
		{
			yield return null;
		}
		// Sets the agent to Prepared only when the agent is present; the view cleanup and loading
		// close run either way.
		if(ToolboxGame.RealTimeNetworkBattle)
		{
			ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Prepared);
		}

		// 戦闘へシーン破棄
		UIManager.GetInstance().OffViewAllOutside(UIManager.ViewScene.Battle);
		// ローディング終了
		ToolboxGame.UIManager.closeInSceneLoadingBattle();
	}

	/// <summary>
	/// 戦闘ロード完了を通知する
	/// </summary>
	protected override void SendFinshBattleLoad()
	{
	}

	/// <summary>
	/// 切断処理
	/// </summary>
	///  <param name="onDisconnected">切断後の処理</param>
	protected override void DisConnect(Action onDisconnected)
	{
		base.DisConnect(onDisconnected);
		onDisconnected.Call();
	}

	/// <summary>
	/// 遷移処理
	/// </summary>
	protected override void ChangeScene()
	{
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Room , null);
	}

	/// <summary>
	/// 戦闘終了APIタスクClass取得
	/// </summary>
	/// <returns>戦闘終了APIタスクClass</returns>
	protected override FinishTaskBase GetBattleFinishTask()
	{
		return null;
	}
}
