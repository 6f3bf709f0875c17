/*
 * Drives a network battle from the matchmaking request to the start of battle. First it sends
 * DoMatching requests until the server returns a battle id. It then connects the real-time battle
 * agent, exchanges Matched messages, loads both players' battle data and hands off to the battle.
 * Most coroutines run on baseObj, and a single shared timeout slot is restarted at each stage, so
 * a stage that stalls ends in TimeOutMessage. While battle data loads, Alive messages are sent and
 * checked on timers, and errors or timeouts go through DisConnect and a cached error dialog.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using Extensions;
using Wizard;

public class Matching
{
	public bool isCancelButtonDisp = true;//cancelボタンオンオフ
	/// <summary>
	/// When false, ReturnScene skips OffViewAll even if battle data was never readied.
	/// </summary>
	public bool IsOffViewAllEnable = true;//OffViewAll実行時にOnになるbool

	/// <summary>
	/// Cast directly from the server's matchingState in DoMatchingResultSetting, so each value must
	/// equal the server code; a value not listed here matches no case in OnFinishedDoMatching and
	/// nothing happens.
	/// </summary>
	public enum DoMatchingResult : int//MatchingLogicResultCode
	{
		NONE = 0,
		RC_BATTLE_MATCHING_ILLEGAL = 3001,
		RC_BATTLE_MATCHING_RETRY = 3002,
		RC_BATTLE_MATCHING_WAITING = 3003,
		RC_BATTLE_MATCHING_SUCCEEDED = 3004,
		RC_BATTLE_MATCHING_RETRY_PERIOD_ERROR = 3005,
		RC_BATTLE_MATCHING_INIT = 3006,
		RC_BATTLE_MATCHING_SUCCEEDED_OWNERT = 3007,		//ルームマッチで部屋に入ったとき
	}
	public enum eBATTLE_STATE
	{
		WAIT,
		LOADING,
		BATTLE,
		RESULT,
	}
	public enum eMATCHING_STATE
	{
		RETRY,	// マッチング情報要求リトライ中
		OWNER,	// マッチングオーナー
		SUCCESS, // マッチング成功
	};

	/// <summary>
	/// Read by OnFinishedLoadedTask; NONE and any unlisted value let the battle start.
	/// </summary>
	public enum BattleFinishLoadResultCode : int
	{
		NONE = 0,
		RC_BATTLE_LOAD_ILLEGAL = 3101, 			//バトル情報ロードにて、2人以上のロード完了
		RC_BATTLE_LOAD_CONFLICT = 3102, 			//プレイヤー以外（観覧）などで参加している

	} ;

	/// <summary>
	/// Seconds; used while waiting for the first DoMatching reply, after the socket opens, for the
	/// owner's wait for Matched, and after both sides load.
	/// </summary>
	protected const int MATCHID_RECEIVE_WAIT_TIMER = 30;
	/// <summary>
	/// Seconds allowed for loading, started in MatchingDataReady and replaced once both loads
	/// arrive.
	/// </summary>
	private const int LOADING_TIMER = 90;
	private const int GAMESTART_MATCHING = 30;//出会ってからロードまでの見越し時間
	/// <summary>
	/// Number of Connect failure callbacks at which CheckNetworkStatus stops waiting and times out.
	/// </summary>
	public const int CONNECT_TRY_COUNT = 4;//爆破を考え待つ回数
	/// <summary>
	/// Seconds between Alive sends and between Matched resends.
	/// </summary>
	protected const int ALIVE_INTERVAL = 5;		//アニメが終わった時間から送信。5秒ごとに送信
	/// <summary>
	/// Seconds without a received Alive before CheckAliveReceiveTimeOver acts.
	/// </summary>
	private const int ALIVE_TIME = 20;
	/// <summary>
	/// Seconds since the last Alive ack after which the check times out directly instead of probing
	/// with CancelMatching.
	/// </summary>
	private const int LAST_ALIVE_PROCEED_TIME = 20;//最後に生存確認して指定時間があれば
	private const int WAIT_CANCEL_MATCHING = 10;//receive来なかったらキャンセル。その指定時間


	/// <summary>
	/// Set once MatchingDataReady has loaded battle data; it blocks a second load and tells
	/// ReturnScene and ErrorDialog whether a battle must be ended first.
	/// </summary>
	protected bool goMatchingDataReady = false;
	public int SelectDeckID;
	public int SelectClassId;
	public bool isDefaultDeck;//構築デッキ

	/// <summary>
	/// Handles kept so each repeating coroutine can be stopped on its own.
	/// </summary>
	Coroutine sendMatched;
	Coroutine timeOutCoroutine;
	Coroutine aliveCheckCoroutine;
	Coroutine aliveEmitCoroutine;
	Coroutine doMatchingIntervalSend;
	Coroutine cancelMatchingWaitCoroutine;
	/// <summary>
	/// True only while a BattleMgrBase instance exists and reports IsRecovery; it skips the
	/// heartbeat and the loading-screen close in GotoBattle and delays the first Alive send by a
	/// frame.
	/// </summary>
	protected bool _isRecovery 
	{ 
		get 
		{ 
			if(BattleMgrBase.GetIns() != null && BattleMgrBase.GetIns().IsRecovery == true)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Ticks of the last received Alive; FirstSetting zeroes it and AliveReceiveCheckCoroutine
	/// seeds it with the current time.
	/// </summary>
	long receivedAliveTimer;
	/// <summary>
	/// Incremented by the failure callback passed to Connect; reset before each connection attempt.
	/// </summary>
	int connectFailCount = 0;

	/// <summary>
	/// Set by DisConnect so a DoMatching reply arriving afterwards is ignored; FirstSetting clears
	/// it.
	/// </summary>
	bool _isStopDoMatching = false;

	/// <summary>
	/// Created on the first SendBattleFinishTask and reused, keeping the manager passed on that
	/// first call.
	/// </summary>
	BattleFinishSendBase _battleFinishSendBase;

	/// <summary>
	/// Cached by CreateDialogBase, so every error dialog from this instance is the same object.
	/// </summary>
	DialogBase _errorDialog;
	/// <summary>
	/// False after ErrorDialogWithReturn and true after ErrorDialogWithRetry; ChangeScene opens the
	/// deck dialog only when true.
	/// </summary>
	bool _isShowSelectDeck = true;
	/// <summary>
	/// A field initializer, so the text is looked up when the instance is constructed; it labels
	/// ErrorDialog's second button.
	/// </summary>
	protected string ErrorDialogReturnText = Wizard.Data.SystemText.Get("Battle_0414");


	/// <summary>
	/// Count of OnLoaded events since MatchingDataReady; two means both players have loaded.
	/// </summary>
	int loadeadNum = 0;

	/// <summary>
	/// Most coroutines here run on baseObj, so it must be non-null before FirstSetting, since a
	/// normal start immediately starts a timeout coroutine on it.
	/// </summary>
	public Matching(MonoBehaviour obj = null)
	{
		baseObj = obj;
	}

	/// <summary>
	/// True for exactly the three values in MatchingTypeValue (11, 13, 14); any other int is false.
	/// </summary>
	public static bool IsMatchingTypeTwoPick(int type)
	{
		return type == (int)MatchingTypeValue.TWO_PICK_ARENA 
			|| type == (int)MatchingTypeValue.TWO_PICK_ROOM || type == (int)MatchingTypeValue.TWO_PICK_DRAFT_ROOM;
	}
	
	private enum MatchingTypeValue : int
	{
		TWO_PICK_ARENA = 11,
		TWO_PICK_ROOM = 13,
		TWO_PICK_DRAFT_ROOM = 14,
	};

	/// <summary>
	/// Recovery skips matchmaking: it stores the deck, loads battle data at once, then cancels the
	/// loading timeout and Alive checks that MatchingDataReady just started. A normal start resets
	/// matching state, sends DoMatching with need_init 1, and arms the initial receive timeout.
	/// </summary>
	public virtual void FirstSetting(int classId, int selDeck, bool def, bool isRecovery = false)//初回設定
	{
		if(isRecovery)
		{
			isDefaultDeck = def;
			SelectDeckID = selDeck;
			SelectClassId = classId;
			MatchingDataReady();
			StopTimeOut();
			StopAlive_EmitAndReceiveCheck();
		}
		else
		{
			doMatching_BattleId = string.Empty;
			goMatchingDataReady = false;
			isDefaultDeck = def;
			SelectDeckID = selDeck;
			SelectClassId = classId;
			isOwner = false;
			isDomatchingFirstFlag = true;
			_isStopDoMatching = false;
			DoMatching(OnFinishedDoMatching, 1);
			StartTimeOut(MATCHID_RECEIVE_WAIT_TIMER);
			receivedAliveTimer = 0;
		}
	}

	/// <summary>
	/// Empty in this class; an override decides how the request is sent and when the callback runs.
	/// </summary>
	protected virtual void DoMatching(System.Action onFinished, int need_init) { }

	protected DoMatchingResult doMatching_Result;
	protected BattleFinishLoadResultCode battleFinishLoadResultCode;
    /// <summary>
    /// True until the first DoMatching reply is handled.
    /// </summary>
    private bool isDomatchingFirstFlag;
	protected int doMatching_TimeoutPeriod;
	protected int doMatching_RetryPeriod;
	protected string doMatching_BattleId;
	public MonoBehaviour baseObj;
	protected bool isOwner; // マッチングオーナーかどうか

	/// <summary>
	/// Copies the latest DoMatching reply into the fields OnFinishedDoMatching and the retry
	/// coroutine read, and sets the node server URL from the reply; it has to run before
	/// OnFinishedDoMatching for each reply.
	/// </summary>
	protected void DoMatchingResultSetting()
	{
		this.doMatching_Result = (DoMatchingResult)Wizard.Data.DoMatchingDetail.data.matchingState;
		this.doMatching_TimeoutPeriod = Wizard.Data.DoMatchingDetail.data.timeoutPeriod;
		this.doMatching_RetryPeriod = Wizard.Data.DoMatchingDetail.data.retryPeriod;
		Cute.CustomPreference.SetNodeServerURL(Wizard.Data.DoMatchingDetail.data.nodeServerUrl);
	}

	protected virtual void OnFinishedDoMatching()
	{
		if(_isStopDoMatching == true)
		{
			return;
		}

		// Only the first reply replaces the fixed initial timer with the server's timeoutPeriod,
		// so later retries do not extend it.
		if(isDomatchingFirstFlag)
		{
			StartTimeOut(this.doMatching_TimeoutPeriod);
			isDomatchingFirstFlag = false;
		}
			
		// Cancels any pending retry, so a new retry below never runs alongside an old one.
		StopDomatchingSend();

		switch(doMatching_Result)
		{
			case DoMatchingResult.RC_BATTLE_MATCHING_ILLEGAL://NG:3001 入力値チェックエラー/対戦情報不足
				ErrorDialogWithReturn(Wizard.Data.SystemText.Get("Error_3001"), Wizard.Data.SystemText.Get("ErrorHeader_3001"));
				break;
			// Retry and waiting resend without re-init after retryPeriod; code 3006 below resends
			// with need_init 1.
			case DoMatchingResult.RC_BATTLE_MATCHING_RETRY:	//OK:3002 リトライ依頼
			case DoMatchingResult.RC_BATTLE_MATCHING_WAITING://OK:3003 情報要求中
				doMatchingIntervalSend = baseObj.StartCoroutine(RetryDoMatchingCoroutine(0));
				break;
			case DoMatchingResult.RC_BATTLE_MATCHING_SUCCEEDED://OK:3004 グループ情報成功
				// Both success codes store the battle id used by Connect and start the connection;
				// they differ only in isOwner, which the reply handler in ConnectClient reads
				// later.
				doMatching_BattleId = Wizard.Data.DoMatchingDetail.data.battleId;
				//開始のpush
				baseObj.StartCoroutine(CheckGameMgr());
				isOwner = false;
				break;
			case DoMatchingResult.RC_BATTLE_MATCHING_RETRY_PERIOD_ERROR://NG:3005 リトライ時間違反
				ErrorDialogWithReturn(Wizard.Data.SystemText.Get("Error_3005"), Wizard.Data.SystemText.Get("ErrorHeader_3005"));
				break;
			case DoMatchingResult.RC_BATTLE_MATCHING_INIT://OK:3006 マッチング再取得中
				doMatchingIntervalSend = baseObj.StartCoroutine(RetryDoMatchingCoroutine(1));
				break;
			case DoMatchingResult.RC_BATTLE_MATCHING_SUCCEEDED_OWNERT://OK:3007 オーナー成功
				doMatching_BattleId = Wizard.Data.DoMatchingDetail.data.battleId;
				//開始のpush
				baseObj.StartCoroutine(CheckGameMgr());
				isOwner = true;
				break;
		}
	}

	void StopDomatchingSend()
	{
		if(doMatchingIntervalSend != null)
		{
			baseObj.StopCoroutine(doMatchingIntervalSend);
			doMatchingIntervalSend = null;
		}
	}

	/// <summary>
	/// Fires DoMatching once, after doMatching_RetryPeriod seconds, then ends; for example a period
	/// of 3 polls every frame for about 3 s. A period of zero or less fires on the first check.
	/// </summary>
	IEnumerator RetryDoMatchingCoroutine(int need_Init)
	{
		var nowTimer = Cute.TimeUtil.GetAbsoluteTime();
		long oldTimer = nowTimer.Ticks;

		while(true)
		{
			if(NetworkUtility.GetTimeSpanSecond(oldTimer) >= doMatching_RetryPeriod)
			{
				DoMatching (OnFinishedDoMatching, need_Init);
				break ;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Waits until loading is done and any previous battle agent is gone, creates a fresh agent,
	/// connects with the battle id, then hands off to CheckNetworkStatus.
	/// </summary>
	IEnumerator CheckGameMgr()
	{
		//モンキー回避のため、GameMgr待ち
		while(Global.IS_LOAD_ALLDONE == false) yield return null;

		while(Wizard.ToolboxGame.RealTimeNetworkBattle != null)
			yield return null;

		if(Wizard.ToolboxGame.RealTimeNetworkBattle == null)
		{
			yield return Wizard.ToolboxGame.CreateRealtTimeNetworkBattleAgent();

			connectFailCount = 0;
			Wizard.ToolboxGame.RealTimeNetworkBattle.Connect(
				PlayerStaticData.UserViewerID, doMatching_BattleId, 
				()=>{connectFailCount++;}
			);
		}

		baseObj.StartCoroutine(CheckNetworkStatus());
	}

	//接続成功するまで待つ
	protected IEnumerator CheckNetworkStatus()
	{
		// isOpen is checked first, so three failures followed by an open socket still proceed; a
		// fourth failure before opening ends in TimeOutMessage.
		while(Wizard.ToolboxGame.RealTimeNetworkBattle.isOpen() == false)
		{
			if(connectFailCount >= CONNECT_TRY_COUNT)
			{
				TimeOutMessage();
				yield break;
			}
			yield return null;
		}

		UIManager.GetInstance().closeInSceneLoading(true);

		// The timeout restarted here covers the wait for the InitBattle reply.
		ConnectClient();
		StartTimeOut(Matching.MATCHID_RECEIVE_WAIT_TIMER);
	}

	/// <summary>
	/// Registers this instance on the agent and sends the init message. On the reply a subclass
	/// hook runs, then a non-owner keeps resending Matched while the owner only restarts the
	/// timeout; both subscribe MatchedEvent for the peer's Matched.
	/// </summary>
	protected void ConnectClient()
	{
		Wizard.ToolboxGame.RealTimeNetworkBattle.returnMatching = this;//ここでmatchingを保持
		Wizard.ToolboxGame.RealTimeNetworkBattle.EmitMsgPack(GetInitBattleUri(), null, delegate
		{ 
			SettingOwnerToMatchingState();

			if(!isOwner)
			{
				if(sendMatched != null)
				{
					// Stops an earlier resend loop, so only one runs at a time.
					baseObj.StopCoroutine(sendMatched);
				}
				sendMatched = baseObj.StartCoroutine(KeepOnDoing_SendMatched());
			}else{
				StartTimeOut(MATCHID_RECEIVE_WAIT_TIMER);
			}
			Wizard.ToolboxGame.RealTimeNetworkBattle.OnMatched += MatchedEvent;;
		});
	}

	/// <summary>
	/// Runs on OnMatched: the non-owner stops its resend loop and the owner answers with one
	/// Matched(true). Either side then loads battle data, and the handler unsubscribes itself so it
	/// fires once per subscription.
	/// </summary>
	void MatchedEvent()
	{
		if(!isOwner)
		{
			baseObj.StopCoroutine(sendMatched);
			sendMatched = null;
		}else{
			Matched(true);
		}
		MatchingDataReady();
		Wizard.ToolboxGame.RealTimeNetworkBattle.OnMatched -= MatchedEvent;;
	}

	protected virtual RealTimeNetworkBattleAgent.NetworkDataURI GetInitBattleUri()
	{
		return RealTimeNetworkBattleAgent.NetworkDataURI.InitBattle;
	}

	/// <summary>
	/// Empty hook that runs before isOwner is read in ConnectClient's reply handler, so a change
	/// made here decides that branch.
	/// </summary>
	protected virtual void SettingOwnerToMatchingState()
	{

	}

	/// <summary>
	/// Sends Matched(false) at once, then every ALIVE_INTERVAL seconds; unless MatchedEvent stops
	/// it, the sixth resend (seven sends, about 30 s) is followed by TimeOutMessage.
	/// </summary>
	IEnumerator KeepOnDoing_SendMatched()
	{
		var nowTimer = Cute.TimeUtil.GetAbsoluteTime();
		long matchedTimer = nowTimer.Ticks;
		int matchedSendNum = 0;
		Matched(false);

		while(true)
		{
			if(NetworkUtility.GetTimeSpanSecond(matchedTimer) >= Matching.ALIVE_INTERVAL)
			{
				nowTimer = Cute.TimeUtil.GetAbsoluteTime();
				matchedTimer = nowTimer.Ticks;
				Matched(false);		//ここは3回送らないと書き込まれない
				matchedSendNum++;
				if(matchedSendNum >= 6)
				{
					TimeOutMessage();
					break;
				}
			}

			yield return null;
		};
	}


	/// <summary>
	/// isOwner goes out as 1 or 0, and each send also sets the agent's status to Entry.
	/// </summary>
	protected void Matched(bool isOwner)
	{
		var	data = new Dictionary<string, object>();
			data.Add("isOwner", isOwner?1:0);
		Wizard.ToolboxGame.RealTimeNetworkBattle.EmitMsgPack(RealTimeNetworkBattleAgent.NetworkDataURI.Matched,data,null);
		Wizard.ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Entry);
	}

	//ロード画面
	protected void MatchingDataReady()
	{
		// The loading-screen swap and the Alive check restart happen on every call; only the work
		// after the guard is limited to once.
		Wizard.ToolboxGame.UIManager.closeInSceneLoadingMatching();
		Wizard.ToolboxGame.UIManager.createInSceneLoadingBattle(false, false);

		StartAliveCheck();

		// Everything below runs once until a normal FirstSetting clears the flag.
		if(goMatchingDataReady) return ;
		var	mgr		= GameMgr.GetIns().GetDataMgrIns();
		goMatchingDataReady = true;

		GameMgr.GetIns().IsNetworkBattle = true;
		mgr.Load();

		//対戦相手の情報を取得
		int enemySleeveId = GameMgr.GetIns().GetNetworkUserInfoData().GetOpponentSleeveId();
		List<CardDataModel> enemyDeckData = GameMgr.GetIns().GetNetworkUserInfoData().GetOpponentDeck();
		ClassCharacterMasterData enemyClassCharacterMaster = mgr.GetCharaPrmByCharaId(GameMgr.GetIns().GetNetworkUserInfoData().GetOpponentCharaId());
		// If the opponent's character id finds no master data, the lookup falls back to the class
		// id.
		if (enemyClassCharacterMaster == null)
		{
			// キャラIDから取得できなかった場合はクラスIDから取得する
			enemyClassCharacterMaster = mgr.GetCharaPrmByClassId(GameMgr.GetIns().GetNetworkUserInfoData().GetOpponentClassId());
		}
		mgr.SetEnemyCharaId(enemyClassCharacterMaster.chara_id);
		mgr.SetCurrentEnemyDeckData(enemyDeckData.Select(x => x.CardId).ToList());
		mgr.SetEnemySleeveId(enemySleeveId);

		//自分の情報を取得
		List<CardDataModel> selfDeckData = GameMgr.GetIns().GetNetworkUserInfoData().GetSelfDeck();
		// Only in watch mode are the player's character and sleeve taken from the network data;
		// the deck is set in every mode.
		if (GameMgr.GetIns().IsWatchBattle)
		{
			ClassCharacterMasterData selfClassCharacterMaster = mgr.GetCharaPrmByCharaId(GameMgr.GetIns().GetNetworkUserInfoData().GetSelfCharaId());
			if (selfClassCharacterMaster == null)
			{
				// キャラIDから取得できなかった場合はクラスIDから取得する
				selfClassCharacterMaster = mgr.GetCharaPrmByClassId(GameMgr.GetIns().GetNetworkUserInfoData().GetSelfClassId());
			}
			mgr.SetPlayerCharaId(selfClassCharacterMaster.chara_id);
			mgr.SetPlayerSleeveId(GameMgr.GetIns().GetNetworkUserInfoData().GetSelfSleeveId());
			Wizard.Data.RoomTwoPickBeforeBattleInfo.SelfInfoDeckCopyTwoPickDraftData();
		}
		mgr.SetCurrentDeckData(selfDeckData.Select(x => x.CardId).ToList());
		mgr.LoadEnemyClassData();
		
		UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
		param.NotWait();
		// Outside replays, other views stay active and open dialogs survive the switch to the
		// battle view.
		if (!GameMgr.GetIns().IsReplayBattle)
		{
			param.IsInactive_AllView = false;
			param.IsDestroy_AllDialog = false;
		}
		UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.Battle, param);
		
		// LoadedEvent replaces this timer once both sides report.
		StartTimeOut(LOADING_TIMER);

		loadeadNum  = 0;

		Wizard.ToolboxGame.RealTimeNetworkBattle.OnLoaded += LoadedEvent;
		Wizard.ToolboxGame.RealTimeNetworkBattle.OnLoadedRetry += LoadedRetryEvent;
	}

	/// <summary>
	/// Counts Loaded events; the second arms the game-start timer, sends the finish-load step,
	/// stops Alive checks and unsubscribes both load handlers. The base SendFinshBattleLoad
	/// restarts the timer with MATCHID_RECEIVE_WAIT_TIMER, replacing the one set just before.
	/// </summary>
	void LoadedEvent()
	{
		loadeadNum++;

		if(loadeadNum >= 2)
		{
			StartTimeOut(GAMESTART_MATCHING);
			SendFinshBattleLoad();
			StopAlive_EmitAndReceiveCheck();
			Wizard.ToolboxGame.RealTimeNetworkBattle.OnLoaded -= LoadedEvent;	
			Wizard.ToolboxGame.RealTimeNetworkBattle.OnLoadedRetry -= LoadedRetryEvent;	
		}
	}

	/// <summary>
	/// Resends Loaded with no payload whenever the agent asks for a retry.
	/// </summary>
	void LoadedRetryEvent()
	{
		Wizard.ToolboxGame.RealTimeNetworkBattle.EmitMsgPack(RealTimeNetworkBattleAgent.NetworkDataURI.Loaded,null,null);		//リトライ
	}

	protected virtual void SendFinshBattleLoad()
	{
		StartTimeOut(MATCHID_RECEIVE_WAIT_TIMER);
		Wizard.LocalLog.ClearTraceLog();
	}

	/// <summary>
	/// Branches on the stored battleFinishLoadResultCode, not on the error argument: the two load
	/// codes show a return dialog, and NONE or any other value enters the battle.
	/// </summary>
	protected void OnFinishedLoadedTask(NetworkTask.ResultCode error)
	{
		StopTimeOut();
		switch(battleFinishLoadResultCode)
		{
			case BattleFinishLoadResultCode.RC_BATTLE_LOAD_ILLEGAL:
			ErrorDialogWithReturn(Wizard.Data.SystemText.Get("Error_3101"), Wizard.Data.SystemText.Get("ErrorHeader_3101"));
			break;
			case BattleFinishLoadResultCode.RC_BATTLE_LOAD_CONFLICT:
			ErrorDialogWithReturn(Wizard.Data.SystemText.Get("Error_3102"), Wizard.Data.SystemText.Get("ErrorHeader_3102"));
			break;
			default:
			GotoBattle();
			break;
		}
	}

	protected bool IsGoBattle = false;
	protected eBATTLE_STATE battleState;
	protected eMATCHING_STATE matchingState;

	//実際のGotoBattleはどうやってもバトル実行しちゃうので、モンキーエラーになる
	public virtual void GotoBattle()
	{
		// With an agent, status moves to Prepared and the start timer and recovery recording
		// begin; the heartbeat is skipped during recovery.
		if(Wizard.ToolboxGame.RealTimeNetworkBattle)
		{
			Wizard.ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Prepared);
			if(_isRecovery == false)
			{
				Wizard.ToolboxGame.RealTimeNetworkBattle.StartHeartBeat();
			}
			Wizard.ToolboxGame.RealTimeNetworkBattle.StartPreparedStartTimer();//戦闘開始タイマー開始

			Wizard.ToolboxGame.RealTimeNetworkBattle.StartRecoveryRecording();
			IsGoBattle = true;
		}

		UIManager.GetInstance().OffViewAllOutside(UIManager.ViewScene.Battle);
		// During recovery the battle loading screen is left open.
		if(_isRecovery == false)
		{
			Wizard.ToolboxGame.UIManager.closeInSceneLoadingBattle();
		}
	}


	/// <summary>
	/// A null task skips the send and reports Success at once; otherwise the send goes through one
	/// BattleFinishSendBase built from the first mgr passed.
	/// </summary>
	public void SendBattleFinishTask( NetworkBattleManagerBase mgr,System.Action<NetworkTask.ResultCode> callbackOnSuccess, System.Action<NetworkTask.ResultCode> callbackOnFailed)
	{
		FinishTaskBase	taskFinish = GetBattleFinishTask ();
		if( taskFinish != null ) {

			if(_battleFinishSendBase == null)
			{
				_battleFinishSendBase = new BattleFinishSendBase(mgr);
			}
			_battleFinishSendBase.SendMatchingFinish(taskFinish,callbackOnSuccess,callbackOnFailed);
		}
		else {
			callbackOnSuccess.Call(NetworkTask.ResultCode.Success);
		}
	}

	/// <summary>
	/// サーバーに投げたのを保持しておく
	/// </summary>
	protected virtual FinishTaskBase GetBattleFinishTask() {
		// The base always returns a new task, so SendBattleFinishTask sends; an override that
		// returns null skips the send.
		return new FinishTaskBase ();
	}

	public bool getMatchingDataReady()
	{
		return goMatchingDataReady;
	}

	/// <summary>
	/// Stops every coroutine on baseObj, including the timeout, retry, Matched and Alive loops,
	/// destroys the agent if present, and blocks later DoMatching replies.
	/// </summary>
	protected virtual void DisConnect(System.Action onDisconnected)
	{
		baseObj.StopAllCoroutines();
		if(Wizard.ToolboxGame.RealTimeNetworkBattle)
		{
			Wizard.ToolboxGame.RealTimeNetworkBattle.DestroyObj();
		}

		_isStopDoMatching = true;
	}

	/// <summary>
	/// The agent is destroyed first. If battle data was loaded and a battle controller exists, the
	/// battle is ended before the scene change; otherwise the matching loading screen closes and
	/// the scene changes at once.
	/// </summary>
	public virtual void ReturnScene()
	{
		if(goMatchingDataReady == false && IsOffViewAllEnable)
		{
			UIManager.GetInstance().OffViewAll();
		}
		Wizard.ToolboxGame.DestroyNetworkAgent();

		if(getMatchingDataReady() && GameMgr.GetIns().GetBattleCtrlIns() != null)
		{
			// Started on UIManager rather than baseObj, so DisConnect's StopAllCoroutines does not
			// reach it unless baseObj is that same object.
			UIManager.GetInstance().StartCoroutine(BattleEndCoroutin(ChangeScene));
		}else{
			UIManager.GetInstance().closeInSceneLoadingMatching();
			ChangeScene();
		}
	}

	/// <summary>
	/// Goes to My Page on the battle-mode menu; once the view has changed it closes both loading
	/// screens and reopens deck selection only on the retry path.
	/// </summary>
	protected virtual void ChangeScene()
	{
		UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
		param.MyPageMenuIndex = MYPAGE_MENU_INDEX.BATTLE_MODE;
		param.OnFinishChangeView = () => 
		{
			UIManager.GetInstance().closeInSceneLoadingMatching();
			UIManager.GetInstance().closeInSceneLoadingBattle();

			MyPageUINew.GetInstance().ChangeMenu(MYPAGE_MENU_INDEX.BATTLE_MODE);

			if(_isShowSelectDeck == true)
			{
                UIManager.GetInstance().CreateDeckDialog(0, true, null, deckSelectEnd.OnSelectDeck);
			}
		};
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
	}

	/// <summary>
	/// DisConnect receives ReturnScene as its callback.
	/// </summary>
	public void QuitMatching()
	{
		DisConnect(()=>
		{
			ReturnScene();
		});
	}


	/// <summary>
	/// One timeout slot: starting a timer cancels any running one, so each stage's timer replaces
	/// the last. With no onTimeOut, expiry shows TimeOutMessage.
	/// </summary>
	protected void StartTimeOut(int timer, System.Action onTimeOut = null)
	{
		StopTimeOut();
		timeOutCoroutine = baseObj.StartCoroutine(StartTimeOutCorutine(timer, onTimeOut));
	}

	protected void StopTimeOut()
	{
		if(timeOutCoroutine != null)
		{
			baseObj.StopCoroutine(timeOutCoroutine);
			timeOutCoroutine = null;
		}
	}

	/// <summary>
	/// Polls each frame; for example, a timer of 30 with 12 s elapsed leaves 18 and keeps waiting.
	/// A timer of zero or less expires on the first step.
	/// </summary>
	IEnumerator StartTimeOutCorutine(int timer, System.Action onTimeOut = null)
	{
		var nowTimer = Cute.TimeUtil.GetAbsoluteTime();
		long oldTimer = nowTimer.Ticks;

		while((timer - NetworkUtility.GetTimeSpanSecond(oldTimer)) > 0)
		{
			yield return null;
		}

		if(onTimeOut != null)
		{
			onTimeOut();
			yield break;
		}
		TimeOutMessage();
	}
	
	/// <summary>
	/// Restarts both Alive coroutines from scratch and hooks the agent's OnAlive.
	/// </summary>
	void StartAliveCheck()
	{
		StopAlive_EmitAndReceiveCheck();
		aliveCheckCoroutine = baseObj.StartCoroutine(AliveReceiveCheckCoroutine());
		aliveEmitCoroutine = baseObj.StartCoroutine(AliveEmitCoroutine());
		SettingAliveEvent();
	}

	protected void SettingAliveEvent()
	{
		Wizard.ToolboxGame.RealTimeNetworkBattle.OnAlive = () =>
		{
			OnAlive();
		};
	}

	/// <summary>
	/// An Alive arriving after the ALIVE_TIME limit is not recorded; the limit check handles the
	/// timeout instead.
	/// </summary>
	protected virtual void OnAlive()
	{
		if(CheckAliveReceiveTimeOver())
		{
			return;
		}

		var nowTimer = Cute.TimeUtil.GetAbsoluteTime();
		receivedAliveTimer = nowTimer.Ticks;
	}
	
	/// <summary>
	/// Clears OnAlive and stops the receive check; the ack handler is removed only if the emit loop
	/// was running, since that loop subscribed it.
	/// </summary>
	protected void StopAlive_EmitAndReceiveCheck()
	{
		Stop_ReceiveAliveCheck();

		if(aliveEmitCoroutine != null)
		{
			baseObj.StopCoroutine(aliveEmitCoroutine);
			Wizard.ToolboxGame.RealTimeNetworkBattle.OnAck -= AliveAck;
			aliveEmitCoroutine = null;
		}
	}

	void Stop_ReceiveAliveCheck()
	{
		Wizard.ToolboxGame.RealTimeNetworkBattle.OnAlive = null;

		if(aliveCheckCoroutine != null)
		{
			baseObj.StopCoroutine(aliveCheckCoroutine);
			aliveCheckCoroutine = null;
		}
	}

	/// <summary>
	/// Sends Alive at once and then every ALIVE_INTERVAL seconds; the ack timer starts at the first
	/// send, so a missing first ack is counted from then.
	/// </summary>
	IEnumerator AliveEmitCoroutine()
	{
		// In recovery the first send waits one frame.
		if(_isRecovery)
		{
			yield return null;
		}

		var nowTimer = Cute.TimeUtil.GetAbsoluteTime();
		long aliveSendTimer = nowTimer.Ticks;
		Wizard.ToolboxGame.RealTimeNetworkBattle.EmitMsgPack(RealTimeNetworkBattleAgent.NetworkDataURI.Alive,null,null);
		Wizard.ToolboxGame.RealTimeNetworkBattle.OnAck += AliveAck;
		aliveAckSuccessTimer = aliveSendTimer;

		while(true)
		{
			if(NetworkUtility.GetTimeSpanSecond(aliveSendTimer) >= ALIVE_INTERVAL)
			{
				nowTimer = Cute.TimeUtil.GetAbsoluteTime();
				aliveSendTimer = nowTimer.Ticks;
				Wizard.ToolboxGame.RealTimeNetworkBattle.EmitMsgPack(RealTimeNetworkBattleAgent.NetworkDataURI.Alive,null,null);
			}

			yield return null;
		};	
	}

	long aliveAckSuccessTimer;
	/// <summary>
	/// Records the time of each ack for CheckAliveReceiveTimeOver.
	/// </summary>
	void AliveAck(Dictionary<string, object> objs)
	{
		var nowTimer = Cute.TimeUtil.GetAbsoluteTime();
		aliveAckSuccessTimer = nowTimer.Ticks; 
	}

	/// <summary>
	/// Polls every frame and ends the first time the limit is crossed.
	/// </summary>
	IEnumerator AliveReceiveCheckCoroutine()
	{
		var nowTimer = Cute.TimeUtil.GetAbsoluteTime();
		receivedAliveTimer = nowTimer.Ticks;

		while(true)
		{
			if(CheckAliveReceiveTimeOver())
			{
				yield break;
			}

			yield return null;
		}
	}

	/// <summary>
	/// After ALIVE_TIME seconds with no Alive received, it times out at once if no ack came for
	/// LAST_ALIVE_PROCEED_TIME. Otherwise it sends CancelMatching and times out when that is
	/// answered or after WAIT_CANCEL_MATCHING seconds; for example, 21 s since Alive and 8 s since
	/// the last ack sends the probe.
	/// </summary>
	bool CheckAliveReceiveTimeOver()
	{
		if(NetworkUtility.GetTimeSpanSecond(receivedAliveTimer) >= ALIVE_TIME)
		{
			if(NetworkUtility.GetTimeSpanSecond(aliveAckSuccessTimer) >= LAST_ALIVE_PROCEED_TIME)//最後の成功から指定時間が経過したらTimeOut
			{
				TimeOutMessage();
			}else{//CancelMatchを送って成功を確認	
				Wizard.ToolboxGame.RealTimeNetworkBattle.EmitMsgPack(RealTimeNetworkBattleAgent.NetworkDataURI.CancelMatching,null,null);
				Wizard.ToolboxGame.RealTimeNetworkBattle.OnCancelMatching += TimeOutMessage;//成功したらTimeOut
				cancelMatchingWaitCoroutine = baseObj.StartCoroutine(CheckTimeOut_CancelMatching());
			}
			aliveCheckCoroutine = null;
			return true;
		}
		return false;
	}

	void StopCancelMatchingWait()
	{
		if(cancelMatchingWaitCoroutine != null)
		{
			baseObj.StopCoroutine(cancelMatchingWaitCoroutine);
			cancelMatchingWaitCoroutine = null;
		}
	}

	//CancelMatchingをreceiveしたかどうか監視する
	IEnumerator CheckTimeOut_CancelMatching()
	{
		var nowTimer = Cute.TimeUtil.GetAbsoluteTime();
		long aliveSendTimer = nowTimer.Ticks;	
		while(true)
		{
			// Checked every frame; the base TimeOutMessage stops this coroutine through
			// StopCancelMatchingWait.
			if(NetworkUtility.GetTimeSpanSecond(aliveSendTimer) >= WAIT_CANCEL_MATCHING)
			{
				TimeOutMessage();
			}

			yield return null;
		};	
	}

	/// <summary>
	/// Cancels the CancelMatching wait and shows the retry dialog, which disconnects.
	/// </summary>
	protected virtual void TimeOutMessage()
	{
		StopCancelMatchingWait();
		ErrorDialogWithRetry(Wizard.Data.SystemText.Get("Battle_0405"), Wizard.Data.SystemText.Get("Battle_0412"));
	}
	
	/// <summary>
	/// Turns off Cute's own result-code, timeout and HTTP-status popups, so failures are reported
	/// through OnErrorAPI.
	/// </summary>
	protected void ConnectAPI(NetworkTask task, Action<NetworkTask.ResultCode> callbackOnSuccess = null)
	{
		task.SkipAllCuteResultCodeCheckErrorPopup();
		task.SkipCuteTimeOutPopup();
		task.SkipCuteHttpStatusErrorPopup();
		baseObj.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, callbackOnSuccess, null, OnErrorAPI));
	}
	
	void OnErrorAPI(int code)
	{
		UIManager.GetInstance().closeInSceneLoading(true);

		string text;
		string title;
		TaskManager.GetErrorMsgFromCode(code, out text, out title);
		
		// Code 317 only closes the loading screen and shows nothing.
		if(code == 317)
		{
			return ;
		}

		// Code 101 and codes 2000 to 2999 open the go-to-title popup; for example 2500 goes to
		// title, while 500 falls through to the retry dialog.
		bool isGotoTitle = (code == 101) || (code >= 2000 && code < 3000);
		bool isGotoCached = (code >= 2000 && code < 3000);
		if(isGotoTitle)
		{
			NetworkUI.GetInstance().OpenGoToTitleErrorPopUp(title,Wizard.Data.SystemText.Get("Battle_0409"),code.ToString());
		} else
		if(isGotoCached)
		{
			ErrorDialogWithReturn(text, title);
		}
		else
		{
			ErrorDialogWithRetry(text, title);
		}
	}

	/// <summary>
	/// Returns the cached dialog if there is one, otherwise creates it once and caches it.
	/// </summary>
	protected DialogBase CreateDialogBase()
	{
		DialogBase dialog = null;
		if (_errorDialog != null)
		{
			dialog = _errorDialog;
		}
		else
		{
			dialog = UIManager.GetInstance().CreateDialogClose(false);
			_errorDialog = dialog;
		}
		return dialog;
	}

	/// <summary>
	/// Turns off deck selection, then passes dialog construction to DisConnect as its callback; the
	/// dialog has one button, and ReturnScene runs when it closes.
	/// </summary>
	protected void ErrorDialogWithReturn(string text, string title)
	{
		_isShowSelectDeck = false;
		DisConnect(()=>
		{
			DialogBase dialog = CreateDialogBase();
			dialog.SetTitleLabel(title);
			dialog.SetText(text);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
			dialog.SetButtonText(Wizard.Data.SystemText.Get("Common_0132"));
			dialog.SetFadeButtonEnabled(false);
			dialog.OnClose = ReturnScene;
			dialog.SetPanelDepth(5400);
		});
	}

	/// <summary>
	/// Keeps deck selection on and passes ErrorDialog's two-button form to DisConnect as its
	/// callback.
	/// </summary>
	protected void ErrorDialogWithRetry(string text, string title)
	{
		_isShowSelectDeck = true;
		DisConnect(()=>
		{
			ErrorDialog( text, title );
		});
	}

	/// <summary>
	/// The first button destroys the agent and goes to rank match, ending a loaded battle first;
	/// the remaining three delegate slots all call ReturnScene.
	/// </summary>
	protected virtual void ErrorDialog(string text, string title)
	{
		DialogBase dialog = CreateDialogBase();
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetTitleLabel(title);
		dialog.SetText(text);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
		dialog.SetButtonText(Wizard.Data.SystemText.Get("System_0012"), ErrorDialogReturnText);
		dialog.SetFadeButtonEnabled(false);
		dialog.SetPanelDepth(5400);
		dialog.ClickSe_Btn2 = Se.TYPE.SYS_BTN_CANCEL_TRANS;

		EventDelegate goOnClick = new EventDelegate(()=>
		{
			Wizard.ToolboxGame.DestroyNetworkAgent();
			Action changeRankMatchSceneAction = ()=>
			{
				UIManager.ChangeViewSceneParam parameter = new UIManager.ChangeViewSceneParam();
				parameter.OnChange = ()=>
				{
					UIManager.GetInstance().closeInSceneLoadingBattle();
				};
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.RankMatch, parameter);
			};
			// Loaded battle data means a battle was set up, so it is ended before the scene
			// change.
			if(goMatchingDataReady)
			{
				UIManager.GetInstance().StartCoroutine( BattleEndCoroutin(changeRankMatchSceneAction));
			}else{
				changeRankMatchSceneAction();
			}
		});

		EventDelegate retry = new EventDelegate(ReturnScene);

		dialog.SetButtonDelegate(goOnClick, retry, retry, retry);
	}

	/// <summary>
	/// Waits a frame, then waits until the battle load has finished, runs BattleEnd to completion,
	/// and only then calls callback.
	/// </summary>
	protected IEnumerator BattleEndCoroutin(Action callback)
	{
		yield return null;
		
		SBattleLoad battleLoad = BattleMgrBase.GetIns().m_SBattleLoad;
		while(battleLoad.isLoadEnd == false)
		{
			yield return null;
		}
		
		yield return GameMgr.GetIns().GetBattleCtrlIns().BattleEnd(null);
		callback();
	}
}
