using UnityEngine;
using System.Collections.Generic;
#if UNITY_EDITOR 
using BestHTTP;
#endif
using BestHTTP.SocketIO;
using BestHTTP.WebSocket;
using BestHTTP.JSON;
using System.Linq;

public class RealTimeNetworkBattleAgent : RealTimeNetworkAgent {
	public enum NetworkDataURI
	{
		Resume = (short)0,
		Retry = (short)1,
		RoomEntry = (short)2,
		InitBattle = (short)3,
		InitRoomBattle = (short)4,
		Matched = (short)5,
		CancelMatching = (short)6,
		Alive = (short)7,
		Loaded = (short)8,
		FirstCard = (short)9,
		Ready = (short)10,
		TurnStart = (short)11,
		TurnEndActions = (short)12,
		TurnEnd = (short)13,
		TurnEndOppo = (short)14,
		AllowTurnEndOppo = (short)15,
		PlayHand = (short)16,
		PlayActions = (short)17,
		PlayHandActions = (short)18,//（プレイ中に手札からカードを出す）自分を対象にしたディスアドバンテージの対象選択中に相手がプレイを開始する際に利用	Android版ではテーブルには存在するが登録していない
		BattleStart = (short)19,
		BattleFinish = (short)20,
		ChatStamp = (short)21,
		PingStat = (short)22,
		Echo = (short)23,
		Retire = (short)24,
		DeckOutWin = (short)25,
		SpecialWin = (short)26,
		OppoConnect = 27,
		OppoDisconnect = 28,
		End = (short)29,
		Judge = (short)30,
		Touch = (short)31,
		RecoveryStart = (short)32,
		RecoveryEnd = (short)33,
		JudgeResult = (short)34,
		Maintenance = (short)35,
	}

	public enum MoveListParam
	{
		//! position of card
		idx = 0,
		
		//! cid of the card model that's used for rendering UI
		card_id,
		cardId,
		
		//! original position of card
		from,
		
		//! destination position of card
		to,
		
		isSelf,
		
		/// not used
		vid,
		
		//! random seed for effect target selection or some other usages
		rand,
		
		//! 2625  1/25 相手のアクション中にターンチェックが出されたときに、元のアクションを処理不可能な状態で止めてしまう事象の対策
		//! to check that some condition is truthy or falsy
		condition,
		
		/////////////////////////////////////
		// additinal params for skill_effect
		/////////////////////////////////////
		
		//! if skill is played
		// if not defined this value, the move result will be "use_effect" else
		// the move result will be "use_ability" or "use_skill"
		skillCardIdx,
		
		//! isSelf and skillCardIdx is an id of the card that play the skill
		// if skillCardIdx is undefined, isSelf and skillCardIdx means the target of the skill;
		skillIdx,
		
		//! keycard which is used evaluating effect-target and anime only
		skillKeyCardIdx,
		
		/////////////////////////////////////
		// ------------------------------
		/////////////////////////////////////
		cost,
		
		//! only for animation of ossu and mekure
		is_open,
		activate,		//20160607no_rule_effects
		/////////////////////////////////////
		// for move result synchronization
		/////////////////////////////////////
		addAtk,
		addLife,
		/////////////////////////////////////
		// ------------------------------
		/////////////////////////////////////
		
		/// not used
		clan,
		/// not used
		setClan,
		
		///count and animation param
		count,
		
		//BattleTouchEffectResult
		skillTarget,
	}

	public enum CommonParameter
	{
		orderList,
		battleCode,
		uList
	}
	
	public enum NetworkPram
	{
		playIdx = 0,
		idx,
		isSelf,
		targetIdx,
		type,
		result,
		stamp,
		skillIndex,
		targetList,
		playSeq,
		key,
	}
	
	public enum NetworkCardPlaceState
	{
		//! cards in deck both for player and opponent
		Stock = 0,
		
		//! cards in hand both for player and opponent
		Hand = 10,
		
		//! cards on field both for player and opponent
		Field = 20,
		
		//! cards in cemetery both for player and opponent
		Cemetery = 30,
		
		//! cards banished both for player and opponent
		Banish = 40,
        
        None = 41,
	}

	public enum MatchingStatus
	{
		OffLine,//	初期化
		Idle = 10,	//	処理待機
		Entry = 20,	//	入室
		Matched = 30,	//	マッチング成立
		DataReady = 35,	//	データ受信済み
		Loaded = 40,	//	読み込み完了
		Prepared = 50,	//	準備完了
		PreparedOppoMulligan = 51,	//	相手のマリガン待ちで準備完了
		BattleReady = 60,	//	バトル準備OK
		Play = 70,	//	対戦中
		Disconnected = 80,	//	連絡不明により対戦拒否
		Room = 90,	// ルーム待機中
	};

	class ReceiveData{
		public NetworkDataURI uri;
		public NetworkDataURI targetUri;
		public int idx;
		public int isSelf;
		public NetworkBattleReceiver.NetworkBattleDataType actionType;
	}
	
	private ReceiveData receiveData = new ReceiveData();

    public RealTimeNetworkBattleAgent()
    {
    }

	public bool isFirstCardReady{
		get;
		set;
	}

	protected override void Awake ()
	{
		base.Awake ();
		Wizard.ToolboxGame.SetRealTimeNetworkBattle(this);
		DontDestroyOnLoad(this.gameObject);
	}

	public override bool IsPlayReceiveDataOk(string uri = null, bool isWatchCheck = false){
        //ワッチ入室時OKが届く前に通信がくると受信できず戦闘が止まる問題
		if(!isWatchCheck){
			if(CurrentMatchingStatus == MatchingStatus.Disconnected) return false;
            //準備中に相手からプレイが来ても止まらず処理されてしまう不具合を修正のためスルーチェック 
			if(CurrentMatchingStatus < MatchingStatus.Loaded) return false;
			if(uri == NetworkDataURI.FirstCard.ToString() && CurrentMatchingStatus < MatchingStatus.PreparedOppoMulligan) return false;
		}
		if(networkBattleMgr != null){
			//相手プレイエコー中に相手のアクションを受信して暴走 対策
			if(!networkBattleMgr.VfxMgr.IsEnd) return false;
			if(!GameMgr.GetIns().IsWatchBattle && networkBattleMgr.IsEchoWait()) return false;
		}
		return base.IsPlayReceiveDataOk(uri, false);
	}

	private NetworkBattleManagerBase networkBattleMgr;

    DialogBase TurnEndOppoWaitDialog;

    public System.Action OnMatched;
    public System.Action OnLoaded;
    public System.Action OnLoadedRetry;
    public System.Action OnAlive;
    public System.Action OnCancelMatching;

	public void SetNetworkBattleMgr(NetworkBattleManagerBase mgr)
	{
		networkBattleMgr = mgr;
	}

    private bool isEmitStop;

    private bool dispNotNetwork;

    public MatchingStatus CurrentMatchingStatus;

    public System.Action OnPingStatAck;

    protected override void OnAckCallbackPingStat(Socket socket, Packet originalPacket, params object[] args)
	{
        bool isFlag = false;
        if(isDisConnect && IsEmptyStockEmitMessageManager())
        {
            isFlag = true;
        }

        base.OnAckCallbackPingStat(socket,originalPacket,args);

        if(isFlag)
        {
            EmitMsgPack(NetworkDataURI.OppoConnect);
        }

        Cute.EventExtension.Call(OnPingStatAck);

        if(dispNotNetwork)
        {
            closeDisConnectWindow();
        }
	}

    protected override void OnEmitTimeOut()
    {
        if (networkBattleMgr != null && networkBattleMgr.disconnectToLoseChecker != null && (networkBattleMgr.disconnectToLoseChecker.IsDisconnect() || isDisConnect))
        {
            return;
        }
        isDisConnect = true;
        if(isEmitError)
        {
            Wizard.LocalLog.AccumulateLastTraceLog("Emit Error");
        }
        else
        {
            Wizard.LocalLog.AccumulateLastTraceLog("Emit TimeOut");
        }
    }

    protected override void ProcessingRecivedData(Dictionary<string, object> receivedMessage)
    {
        if (CurrentMatchingStatus < MatchingStatus.Prepared)
        {
            PlayReceiveData(receivedMessage);
        }
        else
        {
            base.ProcessingRecivedData(receivedMessage);
        }
    }

	public override void PlayReceiveData(Dictionary<string, object> synchronizeData)
	{
		base.PlayReceiveData(synchronizeData);
		receiveData = new ReceiveData();
		bool isErrData = false;

		try
		{
			foreach (KeyValuePair<string, object> pair in synchronizeData)
			{
				switch (pair.Key)
				{
				case "Reconnect":
					break;
				case "uri":
                    string urival = pair.Value.ToString();
                    if (System.Enum.IsDefined(typeof(NetworkDataURI), urival))
                    {
                        receiveData.uri = (NetworkDataURI)System.Enum.Parse(typeof(NetworkDataURI), urival);
					}
                    else
                    {
                        if(System.Enum.IsDefined(typeof(RoomURI), urival))
                        {
                            return;
                        }
                        else
                        {
                            return;
                        }
                    }
					break;
					
				case "selfInfo":
					GameMgr.GetIns().SettingSelfInfo(pair.Value as Dictionary<string, object>);
					// 最初の山札(ドラフトデッキ)で [通信対戦先攻2ndなし][自分分の devil_flame]
					Wizard.Data.RoomTwoPickBeforeBattleInfo.SelfInfoClasIdCopyTwoPickDraftData();
					break;
					
				case "selfDeck":
					GameMgr.GetIns().SettingSelfDeck(pair.Value as List<object>);
					break;
					
				case "turnState":
					GameMgr.GetIns().GetNetworkUserInfoData().TurnState = System.Convert.ToInt32(pair.Value);
					break;
					
				case "oppoInfo":
					GameMgr.GetIns().SettingOpponentInfo(pair.Value as Dictionary<string, object>);
					break;
				case "bid":
					bid = pair.Value.ToString();
					break;
                case "targetUri":
                    string targeturival = pair.Value.ToString();
                    if(System.Enum.IsDefined(typeof(NetworkDataURI), targeturival))
                    {
                        receiveData.targetUri = (NetworkDataURI)System.Enum.Parse(typeof(NetworkDataURI), targeturival);
                    }
                    break;
				}		
			
			}
		}
		catch
		{
			isErrData = true;
		}
		
        Wizard.LocalLog.AccumulateLastTraceLog("PlayReceiveData:" + receiveData.uri.ToString());
		if(isErrData)
		{
			Wizard.LocalLog.AccumulateTraceLog("AbnormalData");
			return;
		}

        if (CurrentMatchingStatus == MatchingStatus.Disconnected)
        {
            return;
        }
		
        if(receiveData.uri == NetworkDataURI.Alive)
        {
            Cute.EventExtension.Call(OnAlive);
        }

        if (CurrentMatchingStatus < MatchingStatus.Prepared)
        {
            switch (receiveData.uri)
            {
            case NetworkDataURI.Matched:
                CurrentMatchingStatus = MatchingStatus.Matched;
                Cute.EventExtension.Call(OnMatched);
                break;

            case NetworkDataURI.Loaded:
                Cute.EventExtension.Call(OnLoaded);
                break;

            case NetworkDataURI.CancelMatching:
                Cute.EventExtension.Call(OnCancelMatching);
                break;

            case NetworkDataURI.Retry:
                switch(receiveData.targetUri){
                case NetworkDataURI.Loaded:
                    Cute.EventExtension.Call(OnLoadedRetry);
                    break;
                }
                break;
            }
        }
        else 
        {
			if(System.Enum.IsDefined(typeof(NetworkDataURI), receiveData.uri) && networkBattleMgr != null) {
                networkBattleMgr.GetNetworkBattleReceiver().ReceivedMessage(receiveData.uri, IsDataHaveSequenceNumber(synchronizeData), synchronizeData);
			}
        }
	}

    public void StartPreparedStartTimer()
    {
        System.DateTime nowTime = Cute.TimeUtil.GetAbsoluteTime();
        battlePreparedStart_Ticks = nowTime.Ticks;
    }

    public int GetPreparedStartTimer()
    {
        return NetworkUtility.GetTimeSpanSecond(battlePreparedStart_Ticks);
    }

    private long battlePreparedStart_Ticks;

	private void OnOpponentLost(Socket socket, Packet packet, params object[] args){
	}

	private void OnDisconnect(Socket socket, Packet packet, params object[] args){
		isDisConnect = true;
	}

    private bool _notSendFinishTask = false;
    private bool _isFinishResultSuccses = false;
	
	void OnDestroy()
	{
        closeDisConnectWindow();
		if(Manager != null)
		{
			Manager.Close();
		}
	}

    public void SetCurrentMatchingStatus(MatchingStatus status)
	{
        if (CurrentMatchingStatus == MatchingStatus.Disconnected)
        {
            return;
        }
		CurrentMatchingStatus = status;
	}

    public void EmitMsgPack(NetworkDataURI uri, Dictionary<string, object> info=null, System.Action onFinishedSend = null, bool isGetableAck = true, int fixedSeqNumber = -1)
	{
        if(uri == NetworkDataURI.InitRoomBattle)
        {
            ResetSequenceNo();
        }
		if (uri == RealTimeNetworkBattleAgent.NetworkDataURI.BattleFinish)
		{
			// battle finish then do not check the status
		}
		else 
		{
        	if (CurrentMatchingStatus == MatchingStatus.Disconnected)
        	{
            	Wizard.LocalLog.AccumulateLastTraceLog("EmitMsgPack Disconnected " + uri.ToString());
				return;
			}
            if(isEmitStop)
            {
                Wizard.LocalLog.AccumulateLastTraceLog("EmitMsgPack Stop " + uri.ToString());
                return;
            }
        }

        if (uri == NetworkDataURI.Alive || CurrentMatchingStatus < MatchingStatus.Prepared)
        {
            EmitMsgPack(uri.ToString(), EmitCategory.matching, info, onFinishedSend, isGetableAck, true, fixedSeqNumber);
        }
        else
        {
            EmitMsgPack(uri.ToString(), EmitCategory.battle, info, onFinishedSend, isGetableAck, true, fixedSeqNumber);
        }
	}
	
    public void StartHeartBeat()
    {
        connectionReporter.SetCategory(EmitCategory.battle);
        connectionReporter.StartReporter();
    }

    // ================
	// サーバーとの通信用
	public int GetSelfClassId()
	{
		var ins = GameMgr.GetIns();
		DataMgr dataMgr = ins.GetDataMgrIns();
		//通信対戦時、クラスを変更しデッキ更新した状態でアリーナ戦に出撃した場合、既に選択したクラスから対戦クラスが変更される
        return dataMgr.GetPlayerClassId();
		
	}

	public int isFirstPlayer()
	{
        int order = GameMgr.GetIns().GetNetworkUserInfoData().TurnState;

		return order; // 0 先行 1 後攻
	}
    
    // Player の Click を ON にするかどうか
	public bool GetTurnState()
    {
        //サーバーに合わせて値を転換
        return GameMgr.GetIns().GetNetworkUserInfoData().TurnState == 0 ? true:false;
    }

    public NetworkBattleReceiver.NetworkBattleDataType GetActionType()
    {
        return receiveData.actionType;
    }
    
    public void FinishBattleTask()
    {
        if (_notSendFinishTask)
		{
			return;
		}
        if (_isFinishResultSuccses)
        {
            Wizard.LocalLog.AccumulateLastTraceLog("FinishBattleTask _isFinishResultSuccses");
            return;
        }
        _isFinishResultSuccses = true;
		returnMatching.SendBattleFinishTask(networkBattleMgr, FinishResultSuccses, FinishResultFailed);
    }

    private void FinishResultFailed(Cute.NetworkTask.ResultCode result)
    {
        StopNetworkBattle(true);
    }
    
    private void FinishResultSuccses(Cute.NetworkTask.ResultCode result)
    {
        networkBattleMgr.SendBattleFinishForWatch();
        
        networkBattleMgr.SettingNetworkBattleEnd();

        StopNetworkBattle(false);
     
        NetworkBattleReceiver.RESULT_CODE resultCode = networkBattleMgr.JudgeResultReceiveCode;

        bool isWin = false;
        switch(resultCode)
        {
            case NetworkBattleReceiver.RESULT_CODE.DisconnectWin:
            case NetworkBattleReceiver.RESULT_CODE.DisconnectLose:
            case NetworkBattleReceiver.RESULT_CODE.FirstcardWin:
            case NetworkBattleReceiver.RESULT_CODE.FirstcardLose:
            case NetworkBattleReceiver.RESULT_CODE.TurnendWin:
            case NetworkBattleReceiver.RESULT_CODE.TurnstartWin:
            case NetworkBattleReceiver.RESULT_CODE.RetireWin:
            case NetworkBattleReceiver.RESULT_CODE.RetireLose:
            isWin = true;
            break;
        }
        networkBattleMgr.FinishBattleEffect(isWin);
        
        
        if(resultCode != NetworkBattleReceiver.RESULT_CODE.NoContest 
            && resultCode != NetworkBattleReceiver.RESULT_CODE.DisconnectWin
            && resultCode != NetworkBattleReceiver.RESULT_CODE.DisconnectLose
            && resultCode != NetworkBattleReceiver.RESULT_CODE.Invalid
            && resultCode != NetworkBattleReceiver.RESULT_CODE.TurnendWin
            && resultCode != NetworkBattleReceiver.RESULT_CODE.TurnstartWin)
        {
            TaskManager.GetInstance ().NotMyPageSend ();
        }
    }

    public void CreateGoTitleDialog()
    {
		DialogBase dialogMiddle = UIManager.GetInstance().CreateDialogClose(true);
		dialogMiddle.SetSize(DialogBase.Size.M);
		dialogMiddle.SetTitleLabel(Wizard.Data.SystemText.Get("System_0003"));
		dialogMiddle.SetText(Wizard.Data.SystemText.Get("System_0005"),false);
		dialogMiddle.AddButton( DialogBase.ButtonType.BackToTitle, true, null);
		dialogMiddle.SetPanelDepth(5000);
		dialogMiddle.SetFadeButtonEnabled(false);

    }

    public void EmitStop()
    {
        Wizard.LocalLog.AccumulateLastTraceLog("EmitStop");
        isEmitStop = true;
    }

    public void EmitOpen()
    {
        Wizard.LocalLog.AccumulateLastTraceLog("EmitOpen");
        isEmitStop = false;
    }

    private void closeDisConnectWindow()
    {
        UIManager.GetInstance ().closeInSceneNotNetwork ();
        dispNotNetwork = false;
    }

    public void CallMaintenanceError()
    {
        ShowMaintenanceError();
    }

    protected override void ShowMaintenanceError()
    {
        if(CurrentMatchingStatus >= MatchingStatus.Prepared && CurrentMatchingStatus != MatchingStatus.Disconnected)
        {
            base.ShowMaintenanceError();
        }
    }
	
	public void CreateTurnEndOppoWaitDialog()
	{
        UIManager.GetInstance().ActiveChangeDialogAll(false);
        UIManager.GetInstance().createInSceneNotNetwork();
		if (TurnEndOppoWaitDialog == null) 
		{
			TurnEndOppoWaitDialog = UIManager.GetInstance().CreateDialogClose(false);
	        TurnEndOppoWaitDialog.SetTitleLabel(Wizard.Data.SystemText.Get("Battle_0427"));
	        TurnEndOppoWaitDialog.SetText(Wizard.Data.SystemText.Get("Battle_0428"),false);
	        TurnEndOppoWaitDialog.SetButtonLayout(DialogBase.ButtonLayout.NONE);
	        TurnEndOppoWaitDialog.SetFadeButtonEnabled(false);
            TurnEndOppoWaitDialog.SetPanelDepth(1000);
		}
	}
	
    private void CloseTurnEndOppoWaitDialog()
    {
		if (TurnEndOppoWaitDialog != null) 
		{
            UIManager.GetInstance().closeInSceneNotNetwork();
			TurnEndOppoWaitDialog.CloseWithoutSelect();
		}
    }

    public override void StartRecovery(string battleId, int maxSequenceNumber, int currentSequenceNumber)
    {
        base.StartRecovery(battleId, maxSequenceNumber, currentSequenceNumber);
    }

    public override void EndRecovery()
    {
        base.EndRecovery();

		if(Wizard.Battle.Recovery.RecoveryManagerBase.failedRecoveryFlag)
		{
			_notSendFinishTask = true;
		}

        StartHeartBeat();
    }

    public override void GetRecoveryInfo(out string battleId, out int maxSequenceNumber, out int currentSequenceNumber, out int turnState_)
    {
        base.GetRecoveryInfo(out battleId, out maxSequenceNumber, out currentSequenceNumber, out turnState_);
        turnState_ = GameMgr.GetIns().GetNetworkUserInfoData().TurnState;
    }

    public override void StopNetworkBattle(bool isNotCloseWindow=false)
	{
        Wizard.LocalLog.AccumulateLastTraceLog("StopNetworkBattle");
		StopAllCoroutines();
        base.StopNetworkBattle(isNotCloseWindow);
        connectionReporter.StopReporter();
		if (networkBattleMgr != null) 
		{
			networkBattleMgr.BattlePlayer.PlayerBattleView.SetTouchable(false);
			networkBattleMgr.BattleFinishToStopIntervalChecker();
			networkBattleMgr.BattleFinishToEffectClear();

            closeDisConnectWindow();
            CloseTurnEndOppoWaitDialog();

            networkBattleMgr.ReceiveStop();

		}
        EmitStop();

		ManagerClose();
		
        if(!isNotCloseWindow){
            // 通信対戦終了コネクション切断時の error 表示タイミング
            UIManager.GetInstance().dialogAllClear();
        }
	}

	public void StartRecoveryRecording() {
		networkBattleMgr.StartRecoveryRecording();
	}

}
