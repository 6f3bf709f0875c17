/*
 * Runs room battles through the shared Matching flow. The room rule picks between the normal room
 * API and the two-pick API for matching, load reporting and battle finish. After matching, the
 * battle state decides whether an error dialog is shown or the client connects, and the matching
 * state decides ownership. A separate alive layer uses three coroutines on BattleCoroutine and two
 * tick stamps. One coroutine emits Alive every 5 seconds, and two watch how old the opponent and
 * self stamps are. They raise display callbacks after 16 seconds and final disconnect callbacks
 * after 40. OnAlive and acks refresh the stamps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;

/// <summary>
/// Matching_Roomクラス
/// </summary>
public class Matching_Room : Matching
{
	/// <summary>
	/// ゲーム内通信切断時間
	/// </summary>
	private const int OFFLINE_TIME = 16;

	/// <summary>
	/// When a stamp reaches this many seconds old, its check coroutine ends and raises its final
	/// disconnect callback; OFFLINE_TIME (16) only turns on the display flag.
	/// </summary>
	private const int DISCONNECT_TIME = 40;

	/// <summary>
	/// 切断表示と終了処理
	/// </summary>
	public Action OnOpponentDispDisconnect;
	/// <summary>
	/// Raised once, when CheckOpponentDisconnect's loop ends.
	/// </summary>
	public Action OnOpponentDisconnect;

	public Action OnOpponentDispDisconnectErase;

	/// <summary>
	/// Self counterparts: the IsSelfOpponentDisconnect setter raises the display and erase
	/// callbacks, and CheckSelfDisconnect raises OnSelfDisconnect at 40 seconds.
	/// </summary>
	public Action OnSelfDispDisconnect;
	public Action OnSelfDispDisconnectErase;
	public Action OnSelfDisconnect;

	/// <summary>
	/// Raised from OnAlive each time an alive message arrives while the Room view is current.
	/// </summary>
	public Action OnReceiveAliveRoom;

	private bool isDispOpponentDisconnet;

	private bool _isConvention;

	#region ゲーム内通信残り時間

	/// <summary>
	/// 相手からの受信の残り時間
	/// </summary>
	private long _receivedOpponentAliveTimer;

	/// <summary>
	/// 自分から送信の残り時間
	/// </summary>
	private long emitSelfAliveTimer;

	/// <summary>
	/// 相手から送信チェック用のコルーチン
	/// </summary>
	private Coroutine aliveOpponentCheckCoroutine;

	/// <summary>
	/// 自分から送信チェック用のコルーチン
	/// </summary>
	private Coroutine aliveSelfCheckCoroutine;

	/// <summary>
	/// ゲーム内通信送信コルーチン
	/// </summary>
	private Coroutine aliveSendCoroutine;
	#endregion

	/// <summary>
	/// Set true in SettingOwnerToMatchingState and reset by FirstSetting; ChangeScene uses it to
	/// choose between the Room and MyPage views.
	/// </summary>
	private bool _isInitRoomBattle;
	private bool isSelfOpponentDisconnect;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="isConvention">OM・大会分類</param>
	/// <param name="obj">MonoBehaviourクラス、コルーチン用</param>
	public Matching_Room(bool isConvention, MonoBehaviour obj) : base(null)
	{
		baseObj					= obj;
		_isConvention			= isConvention;
		ErrorDialogReturnText	= Data.SystemText.Get("Battle_0434");
		isCancelButtonDisp		= false;
		IsStopChangeScene		= false;
	}

	/// <summary>
	/// ルール
	/// </summary>
	public Wizard.RoomMatch.RoomConnectController.eRule Rule
	{
		// Readable only inside the class. DoMatching, SendFinshBattleLoad and GetBattleFinishTask
		// all branch on it, so it must be set (directly or through SetRoomRule) before they run.
		private get;
		set;
	}

	/// <summary>
	/// シーン遷移処理停止フラグ
	/// </summary>
	public bool IsStopChangeScene
	{
		get;
		set;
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
		_isInitRoomBattle = false;
		// The return-button text changes with the phase: this key holds until
		// SettingOwnerToMatchingState switches back to the constructor's key.
		ErrorDialogReturnText = Data.SystemText.Get("Battle_0202");
		base.FirstSetting(classId, selDeck, def, isRecovery);
	}

	/// <summary>
	/// ルールを設定
	/// </summary>
	/// <param name="rule">ルール</param>
	public void SetRoomRule(Wizard.RoomMatch.RoomConnectController.eRule rule)
	{
		Rule = rule;
	}

	/// <summary>
	/// 相手の切断情報フラグ
	/// </summary>
	public bool IsDispOpponentDisconnect
	{
		get
		{
			return isDispOpponentDisconnet;
		}
		// Each assignment fires a callback, even if the value is unchanged.
		// CheckOpponentDisconnect assigns true on every frame past 16 seconds, so
		// OnOpponentDispDisconnect is raised repeatedly.
		set
		{
			isDispOpponentDisconnet = value;

			if (value)
			{
				OnOpponentDispDisconnect.Call();
			}
			else
			{
				OnOpponentDispDisconnectErase.Call();
			}
		}
	}

	/// <summary>
	/// 自身の切断情報フラグ
	/// </summary>
	public bool IsSelfOpponentDisconnect
	{
		get
		{
			return isSelfOpponentDisconnect;
		}
		// Same pattern for the self flag: true raises OnSelfDispDisconnect and false raises
		// OnSelfDispDisconnectErase, on every assignment.
		set
		{
			isSelfOpponentDisconnect = value;

			if (value)
			{
				OnSelfDispDisconnect.Call();
			}
			else
			{
				OnSelfDispDisconnectErase.Call();
			}
		}
	}

	/// <summary>
	/// init計測後のend_initまでの処理
	/// </summary>
	/// <param name="onFinished">終了時に実行する処理</param>
	/// <param name="init">未使用</param>
	protected override void DoMatching(Action onFinished,int init)
	{
		// The init argument is not forwarded; the base always receives 0.
		base.DoMatching(onFinished, 0);
		RoomBattleDoMatchingTask matchingTask;
		// The normal rule uses the regular room task with the convention flag. Any other rule uses
		// the two-pick task, which derives from the room task and is told whether the rule is a
		// draft one.
		if(Wizard.RoomMatch.RoomConnectController.IsNormalMatchingAPI(Rule))
		{
			matchingTask = new RoomBattleDoMatchingTask(_isConvention);
		}
		else
		{
			matchingTask = new RoomBattle2PickDoMatchingTask(Wizard.RoomMatch.RoomConnectController.IsTwoPickDraftMatchingAPI(Rule));
		}
		// Same deck encoding as the other variants: a default deck sends the class ID plus 90.
		matchingTask.SetParameter( isDefaultDeck? SelectClassId + 90:SelectDeckID );
		ConnectAPI(matchingTask, delegate(NetworkTask.ResultCode error)
		{
			// Stock receive is initialized before the battle and matching states are copied from
			// the room matching response; OnFinishedDoMatching and SettingOwnerToMatchingState
			// read those states.
			ToolboxGame.RealTimeNetworkBattle.InitStockReceive();
			battleState			= (eBATTLE_STATE)Data.RoomBattleMatching.data.battle_state;
			matchingState		= (eMATCHING_STATE)Data.RoomBattleMatching.data.matching_state;

			// IsMatchingFinish is raised only after onFinished returns; ChangeScene clears it
			// again.
			onFinished.Call();

			// マッチング完了フラグを上げる
			Wizard.RoomMatch.RoomBase.IsMatchingFinish = true;
		});
	}

	/// <summary>
	/// マッチング完了後の処理
	/// </summary>
	protected override void OnFinishedDoMatching()
	{
		// Without the real-time agent, nothing happens: no dialog and no client connection.
		if(ToolboxGame.RealTimeNetworkBattle == null)
		{
			return;
		}
		// A battle already in the loading, battle or result state ends in an error dialog whose
		// button calls ReturnScene; any other state goes on to ConnectClient.
		switch (battleState)
		{
			case Matching.eBATTLE_STATE.LOADING:
				ErrorDialogWithReturn(Wizard.Data.SystemText.Get("Battle_0401"), Wizard.Data.SystemText.Get("Battle_0411"));
				return;
			case Matching.eBATTLE_STATE.BATTLE:
				ErrorDialogWithReturn(Wizard.Data.SystemText.Get("Battle_0402"), Wizard.Data.SystemText.Get("Battle_0411"));
				return;
			case Matching.eBATTLE_STATE.RESULT:
				ErrorDialogWithReturn(Wizard.Data.SystemText.Get("Battle_0403"), Wizard.Data.SystemText.Get("Battle_0411"));
				return;
		}
		ConnectClient();


	}

	/// <summary>
	/// キャラクター設定
	/// </summary>
	protected override void SettingOwnerToMatchingState()
	{
		// Marks that room init was reached, so a later ChangeScene goes back to the Room view
		// instead of MyPage.
		_isInitRoomBattle = true;
		ErrorDialogReturnText = Data.SystemText.Get("Battle_0434");
		base.SettingOwnerToMatchingState();

		// OWNER makes this side the owner and SUCCESS makes it the joiner; any other state shows
		// an error dialog and leaves isOwner as it was.
		switch (matchingState)
		{
			case Matching.eMATCHING_STATE.OWNER:
				isOwner = true;
				break;
			case Matching.eMATCHING_STATE.SUCCESS:
				isOwner = false;
				break;
			default:
				ErrorDialogWithReturn(Wizard.Data.SystemText.Get("Battle_0404"), Wizard.Data.SystemText.Get("Error_0002"));
				break;
			}
	}

	/// <summary>
	/// サーバに送る情報におけるProcedureのURIを取得
	/// </summary>
	protected override RealTimeNetworkBattleAgent.NetworkDataURI GetInitBattleUri()
	{
		return RealTimeNetworkBattleAgent.NetworkDataURI.InitRoomBattle;
	}

	/// <summary>
	/// 戦闘ロード完了を通知する
	/// </summary>
	protected override void SendFinshBattleLoad()
	{
		base.SendFinshBattleLoad();
		RoomBattleFinishLoadTask finishLoadTask;
		// Same rule branch as DoMatching, so the load report goes to the same API family that did
		// the matching.
		if(Wizard.RoomMatch.RoomConnectController.IsNormalMatchingAPI(Rule))
		{
			finishLoadTask = new RoomBattleFinishLoadTask(_isConvention);
		}
		else
		{
			finishLoadTask = new RoomBattle2PickFinishLoadTask(Wizard.RoomMatch.RoomConnectController.IsTwoPickDraftMatchingAPI(Rule));
		}
		ConnectAPI(finishLoadTask, delegate(NetworkTask.ResultCode error)
		{
			//受信したローディング結果保存
			battleFinishLoadResultCode = (BattleFinishLoadResultCode)Data.DoMatchingDetail.data.finishLoadTask_MatchingState;
			OnFinishedLoadedTask(error);

			// After the load result is handled, the room controller's isStartBeforeBattle flag is
			// set, but only when a controller exists.
			if (Wizard.RoomMatch.RoomBase.ConnectController != null)
			{
				Wizard.RoomMatch.RoomBase.ConnectController.isStartBeforeBattle = true;
			}
		});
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
		// マッチングが終了したので、フラグを戻す
		Wizard.RoomMatch.RoomBase.IsMatchingFinish = false;

		// When IsStopChangeScene is set, no view change happens, although IsMatchingFinish has
		// already been cleared above.
		if( !IsStopChangeScene )
		{
			UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
			param.OnChange = (() =>
			{
				// ローディング終了
				UIManager.GetInstance().closeInSceneLoadingBattle();
			});
			// If room init was reached, the view returns to Room and battle loading closes on
			// change. Otherwise it goes to MyPage with card motion cut, and both matching and
			// battle loading close after the view change finishes.
			if (_isInitRoomBattle)
			{
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Room , param);
			}
			else
			{
				param.IsCutCardMotion = true;
				param.OnFinishChangeView = (() =>
				{
					// ローディング終了
					UIManager.GetInstance().closeInSceneLoadingMatching();
					UIManager.GetInstance().closeInSceneLoadingBattle();
				});
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
			}
		}
	}

	/// <summary>
	///戦闘終了APIタスクClass取得
	/// </summary>
	/// <returns>戦闘終了APIタスクClass</returns>
	protected override FinishTaskBase GetBattleFinishTask()
	{
		if ( Wizard.RoomMatch.RoomConnectController.IsNormalMatchingAPI(Rule) )
		{
			return new RoomBattleFinishTask(_isConvention);
		}
		else
		{
			return new RoomBattle2PickFinishTask(Wizard.RoomMatch.RoomConnectController.IsTwoPickDraftMatchingAPI(Rule));
		}
	}

	/// <summary>
	/// ネットワーク切断系のダイアログ
	/// </summary>
	/// <param name="text">テキスト</param>
	/// <param name="title">タイトル</param>
	protected override void ErrorDialog(string text, string title)
	{
		var dialog = CreateDialogBase();
		dialog.SetTitleLabel(title);
		dialog.SetText(text, false);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dialog.SetButtonText(ErrorDialogReturnText, null, null);
		dialog.SetFadeButtonEnabled(false);
		// Uses a fixed panel depth of 5400 with the fade button off; the single OK button shows
		// ErrorDialogReturnText and calls ReturnScene.
		dialog.SetPanelDepth(5400);
		dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;

		var btn = new EventDelegate(ReturnScene);
		dialog.SetButtonDelegate(btn, null, null, null);
	}

	/// <summary>
	/// timeoutノーティス付きエラーメッセージ
	/// </summary>
	protected override void TimeOutMessage()
	{
		ErrorDialogWithRetry(Wizard.Data.SystemText.Get("Error_0006"), Wizard.Data.SystemText.Get("ErrorHeader_0006"));
	}

	/// <summary>
	/// ルームAlive開始
	/// </summary>
	public void RoomStartAliveCheck()
	{
		// Stopping first means a restart does not leave old coroutines running or add
		// OnAckReceived a second time.
		RoomStopAliveCheck();

		var absoluteTime			= TimeUtil.GetAbsoluteTime();

		// Both stamps start at the same moment, so each check begins with a full 40-second window.
		_receivedOpponentAliveTimer	= absoluteTime.Ticks;
		emitSelfAliveTimer			= absoluteTime.Ticks;

		aliveSendCoroutine			= BattleCoroutine.GetInstance().StartCoroutine(RoomAliveStart());

		// Each ack refreshes the self stamp through OnAckReceived and UpdateOppoentAliveTimer.
		ToolboxGame.RealTimeNetworkBattle.OnAck += OnAckReceived;

		aliveOpponentCheckCoroutine = BattleCoroutine.GetInstance().StartCoroutine(CheckOpponentDisconnect());
		aliveSelfCheckCoroutine		= BattleCoroutine.GetInstance().StartCoroutine(CheckSelfDisconnect());

		// Clearing both flags raises both erase callbacks, hiding any disconnect display left from
		// an earlier run.
		IsDispOpponentDisconnect	= false;
		IsSelfOpponentDisconnect	= false;

		SettingAliveEvent();
	}

	/// <summary>
	/// ルームAlive終了
	/// </summary>
	public void RoomStopAliveCheck()
	{
		if(aliveOpponentCheckCoroutine != null)
		{
			BattleCoroutine.GetInstance().StopCoroutine(aliveOpponentCheckCoroutine);
			aliveOpponentCheckCoroutine = null;
		}
		if(aliveSelfCheckCoroutine != null)
		{
			BattleCoroutine.GetInstance().StopCoroutine(aliveSelfCheckCoroutine);
			aliveSelfCheckCoroutine = null;
		}
		// OnAck is removed only in this branch, which pairs with the subscription that
		// RoomStartAliveCheck makes right after starting this coroutine.
		if(aliveSendCoroutine != null)
		{
			BattleCoroutine.GetInstance().StopCoroutine(aliveSendCoroutine);
			aliveSendCoroutine = null;

			ToolboxGame.RealTimeNetworkBattle.OnAck -= OnAckReceived;
		}
	}

	/// <summary>
	/// アリーブを受信
	/// </summary>
	protected override void OnAlive()
	{
		// Only in the Room view does an alive message refresh the opponent stamp and clear its
		// display; in any other view the base class handles it.
		if(UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Room)
		{
			UpdateReceiveAliveTimer();

			IsDispOpponentDisconnect = false;
			OnReceiveAliveRoom.Call();
		}
		else
		{
			base.OnAlive();
		}
	}

	/// <summary>
	/// 受信確認を受け取った時の処理
	/// </summary>
	/// <param name="data">受信データ</param>
	private void OnAckReceived(Dictionary<string, object> data)
	{
		UpdateOppoentAliveTimer();
	}

	/// <summary>
	/// 相手の送信情報の受け取り
	/// </summary>
	private void UpdateOppoentAliveTimer()
	{
		// Refreshes emitSelfAliveTimer, the stamp that CheckSelfDisconnect measures, and clears
		// the self disconnect flag.
		IsSelfOpponentDisconnect	= false;

		var absoluteTime			= TimeUtil.GetAbsoluteTime();
		emitSelfAliveTimer			= absoluteTime.Ticks;
	}

	/// <summary>
	/// 送信（5秒に一回）
	/// </summary>
	/// <returns>コルーチン</returns>
	private IEnumerator RoomAliveStart()
	{
		var nowTimer			= TimeUtil.GetAbsoluteTime();
		var aliveSendTimer		= nowTimer.Ticks;

		while (true)
		{
			// Checked every frame. The first Alive goes out 5 seconds after start, then every 5
			// seconds after that, e.g. at 5, 10 and 15 seconds.
			if (NetworkUtility.GetTimeSpanSecond(aliveSendTimer) >= 5)
			{
				nowTimer		= TimeUtil.GetAbsoluteTime();
				aliveSendTimer	= nowTimer.Ticks;

				ToolboxGame.RealTimeNetworkBattle.EmitMsgPack(
					RealTimeNetworkBattleAgent.NetworkDataURI.Alive.ToString(),
					RealTimeNetworkAgent.EmitCategory.room
				);
			}
			yield return null;
		}
	}

	/// <summary>
	/// 相手の生存チェック
	/// </summary>
	/// <returns>コルーチン</returns>
	private IEnumerator CheckOpponentDisconnect()
	{
		// ネットワーク接続生存チェック
		while (DISCONNECT_TIME - NetworkUtility.GetTimeSpanSecond(_receivedOpponentAliveTimer) > 0)
		{
			// Trace: once the stamp is 17 seconds old, the display flag is set on every frame. At
			// 40 seconds the loop exits, OnOpponentDisconnect fires once and the coroutine ends.
			// Any OnAlive in the Room view resets the stamp.
			if (NetworkUtility.GetTimeSpanSecond(_receivedOpponentAliveTimer) > OFFLINE_TIME) // サーバへの送受信、アライブ受信失敗チェック
			{
				IsDispOpponentDisconnect = true;
			}
			yield return null;
		}

		OnOpponentDisconnect.Call();
	}

	/// <summary>
	/// 自身の生存チェック
	/// </summary>
	/// <returns>コルーチン</returns>
	private IEnumerator CheckSelfDisconnect()
	{
		// ネットワーク接続生存チェック
		while (DISCONNECT_TIME - NetworkUtility.GetTimeSpanSecond(emitSelfAliveTimer) > 0)
		{
			// While the self stamp is past 16 seconds, the opponent stamp is reset on every frame.
			// During that time the opponent check cannot reach 16 or 40 seconds.
			if (NetworkUtility.GetTimeSpanSecond(emitSelfAliveTimer) > OFFLINE_TIME) // サーバへの送受信、アライブ受信失敗チェック
			{
				IsSelfOpponentDisconnect = true;
				UpdateReceiveAliveTimer();
			}
			yield return null;
		}
		// Reached after 40 seconds without an ack; this coroutine then ends, and only
		// RoomStartAliveCheck starts a new one.
		OnSelfDisconnect.Call();
	}
	/// <summary>
	/// Shared by OnAlive and CheckSelfDisconnect to restart the opponent window from the current
	/// absolute time.
	/// </summary>
	private void UpdateReceiveAliveTimer()
	{
		var absoluteTime			= TimeUtil.GetAbsoluteTime();
 		_receivedOpponentAliveTimer	= absoluteTime.Ticks;
	}
}
