/*
 * Runs a Socket.IO link for real-time battle, matching and room messages. It numbers outgoing
 * messages, keeps them in a send stock, and sends them one at a time. The acknowledgement for each
 * one removes it and schedules the next send. Incoming "synchronize" packets are
 * MessagePack-unpacked, decrypted and parsed from JSON, then routed by their "uri" value.
 * Sequenced ones wait in a receive stock that Update replays strictly in order. Connect must run
 * before any send path can reach the server, and StartRecovery/EndRecovery reset or freeze the
 * counters when a battle is resumed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using MsgPack;
using UnityEngine;
using MiniJSON;
using LitJson;
using Cute;
using Wizard;
using TimeUtil = Cute.TimeUtil;

public class RealTimeNetworkAgent : MonoBehaviour
{
    /// <summary>
    /// Seconds the head of the receive stock may stay blocked, with an unchanged nonzero stock
    /// count, before ReceiveDataPlay writes a trace dump of what is stuck.
    /// </summary>
    private const float RECEIVE_WAIT_ERROR_LOG_TIME = 60f;
    protected const int ERROR_MAINTENANCE = 5;
    bool IsCheckTime = false; // 待機判定経過を行うか
    int OldReceiveDataCount = 0; // 待機前の受信データの数
    private DateTime _elapsedTime = DateTime.MinValue; // 待機判定を行う経過時間（最初に待機判定になった時間）

    /// <summary>
    /// Created by Connect and set back to null by ManagerClose; the send paths return early while
    /// it is null.
    /// </summary>
    protected SocketManager Manager = null;

    /// <summary>
    /// Used in both directions: it packs the encrypted outgoing JSON string and unpacks the
    /// incoming attachment back to a string.
    /// </summary>
    MsgPack.BoxingPacker packer = null;

    private int viewerId = 0; // プレイヤーID
    /// <summary>
    /// Set only by StartRecovery here; CreateEmitData adds it to outgoing data as "bid" when it is
    /// not empty.
    /// </summary>
    protected string bid = string.Empty; // バトルID
    public long GetBattleId()
    {
        // bid must hold a decimal integer, or long.Parse throws.
        return long.Parse(bid);
    }

    /// <summary>
    /// Invoked on every Socket.IO error event, not only on the first one.
    /// </summary>
    private Action onEveryTimeFail = null;

    /// <summary>
    /// Default consumer of played data: the base PlayReceiveData forwards each message here.
    /// </summary>
    public Action<Dictionary<string, object>> OnReceivedEvent { set; get; }

    /// <summary>
    /// The receive stock is keyed by "playSeq" and the send stock by "pubSeq", so each reads its
    /// sequence number from a different field.
    /// </summary>
    private StockReceiveMgr stockReceiveMessageMgr = null;
    private StockEmitMgr stockEmitMessageMgr = null;
    /// <summary>
    /// One-shot callback stored by the latest EmitMsgPack call; a second call before the send stock
    /// drains replaces the earlier callback.
    /// </summary>
    private Action onFinishedSend = null;

    private const string sendSeqName = "pubSeq";
    private const string receiveSeqName = "playSeq";


    //　切断、再発見処理
    protected bool isDisConnect = false;
    public ConnectionReporter connectionReporter;

    public Matching returnMatching;

    /// <summary>
    /// When true, Update skips replay only; OnReceived still stocks incoming messages, so they are
    /// replayed after the flag clears.
    /// </summary>
    public bool _isNotReceivingData;

    /// <summary>
    /// The numeric value is sent under the "cat" key.
    /// </summary>
    public enum EmitCategory
    {
        battle = 1,
        matching = 2,
        room = 3,
        watch = 11
    };

    public enum RoomURI {
        InitRoom,       // ルームを初期化
        RoomCreate,     // ルームを作る人（ボス）
        RoomEntry,      // 参加する人（戦士）
        SetupComplete,  // 参加完了報告
        SetupCancel,    // 参加完了報告を取り消す
        Kick,           // ホストからキック
        Leave,          // 自主退出
        Release,        // ホストが消滅宣言
        ForceRelease,   // 強制終了
        DeckSelect,     // デッキをセレクトしてきた
        DeckConfirm,    // デッキが決定した
        RoomNotify,     // 情報が更新された
        RoomReady,      // 全員完了
        BattleStart,    // デッキが揃ってバトルスタート
        ChatStamp,      // チャット・スタンプ

        // バック：デッキエントリー
        DeckEntry,      // 過去のデッキのエントリー

        Watch,          // 観戦

        Rematch,        // 再マッチ

        DraftDeckCreate, // ドラフトデッキの作成
    };

    /// <summary>
    /// Holds the message between PlayReceiveData and UpdateReceiveSequence, so the same dictionary
    /// has its sequence recorded and is then removed.
    /// </summary>
    private Dictionary<string, object> _frontReceiveData = null;

    /// <summary>
    /// Attempt counter stored in every outgoing dictionary: CreateEmitData sets it to 0, and each
    /// EmitDataToAckCallBack adds 1.
    /// </summary>
    private const string status_try = "try";

    /// <summary>
    /// Last error text written to the trace log, so a run of identical Socket.IO errors is logged
    /// once.
    /// </summary>
    private string errorLog = string.Empty;
    /// <summary>コンポーネントを読込、初期化</summary>
    protected virtual void Awake()
    {
        // Keeps the socket and both stocks alive across scene loads.
        UnityEngine.Object.DontDestroyOnLoad(gameObject);

        //サーバーにアップロードしたデータの格納場所をセット
        GameMgr.GetIns().SetNetworkUserInfoData(new NetworkUserInfoData());

        packer = new MsgPack.BoxingPacker();
        stockReceiveMessageMgr = new StockReceiveMgr(receiveSeqName);
        stockEmitMessageMgr = new StockEmitMgr(sendSeqName);

        // ログメッセージ受け取る
        Application.logMessageReceived += LogCallbackHandler;

        // 接続状態レポート
        connectionReporter = new ConnectionReporter(this);

        LocalLog.ClearLastLogKey();
        LocalLog.SetLastTraceLogTurn(0);

        // Seeding both timestamps with the current time gives the emit timeout check in
        // Delay_EmitStockData real reference points before any ping or pause has happened.
        UpdateLastApplicationPauseTick();
        UpdateLastPingStatSuccessTime();

        //マイページに入場した時点でinit
        TaskManager.GetInstance().MyPageSend();
    }

    /// <summary>
    /// Set only by EndRecovery after a failed recovery. It blocks every send path and also makes
    /// OnReceived drop incoming packets.
    /// </summary>
    Boolean _notEmit = false;

    // 受信データの再生処理
    private void Update()
    {
        // Checked each frame, so clearing the flag resumes replay on the next frame.
        if (_isNotReceivingData) { return; }
        ReceiveDataPlay();
    }


    // アプリケーションの一時停止状態へ変化した時刻を更新する
    private void UpdateLastApplicationPauseTick()
    {
        // Unity calls OnApplicationPause both when the app goes to the background and when it
        // returns, so this holds the time of the latest change in either direction.
        lastApplicationPauseTick = Cute.TimeUtil.GetAbsoluteTime().Ticks;
    }

    //  アプリケーションの一時停止時（バックグラウンドへ行く直前）
    private void OnApplicationPause(bool appPause)
    {
        UpdateLastApplicationPauseTick();
    }





    
    /// <summary>受信データの再生処理</summary>
    private void ReceiveDataPlay()
    {
        // Stall detection: IsCheckTime becomes true only when the stock count equals last frame's
        // count and is nonzero. While it is false, _elapsedTime is refreshed every frame, so once
        // it turns true _elapsedTime holds the frame where the count stopped changing. Example:
        // counts 3, 3, 3 over frames 1–3 leave _elapsedTime at frame 2's time.
        int count = stockReceiveMessageMgr.GetSequenceDataCount();
        if ( !IsCheckTime ) // 判定状態でなくなった場合
        {
            _elapsedTime = TimeUtil.GetAbsoluteTime(); // 経過時間のロックを解除
        }
        // 判定を移行するかセット
        IsCheckTime = OldReceiveDataCount == count && count != 0; // 直近と待機時の受信データ数が同じ かつ 0でない時
        OldReceiveDataCount = count; // カウント記録

        // 受信バッファの中で最も若いseqのデータ
        Dictionary<string, object> frontReceiveData = stockReceiveMessageMgr.GetFrontData();
        string uri = string.Empty;
        // Every stocked message must carry a "uri" key.
        if ( frontReceiveData != null ) { uri = frontReceiveData["uri"].ToString(); }
        // The base check always passes; subclasses use it to hold replay back, for example while
        // an effect is still running.
        if (!IsPlayReceiveDataOk(uri)) // 先頭のuri
        {
            // After 60 s of blocking, the sequence numbers are dumped and IsCheckTime is cleared.
            // Because of that, the next frame refreshes _elapsedTime, and the dump repeats about
            // every 60 s while the stall lasts.
            if ( IsCheckTime && NetworkUtility.GetTimeSpanSecond(_elapsedTime.Ticks) >= RECEIVE_WAIT_ERROR_LOG_TIME )
            {
                BattleMgrBase battleMgr = BattleMgrBase.GetIns();
                if (battleMgr != null)
                {
                    Wizard.LocalLog.AccumulateLastTraceLog( "WaitReceiveDataPlay " + (int)RECEIVE_WAIT_ERROR_LOG_TIME + "s : "
                        + "vfxMgr.IsEnd=" + battleMgr.VfxMgr.IsEnd );
                    List<StockSequenceMgr.StringSequenceData> allSeqNum = stockReceiveMessageMgr.GetAllSequenceNum();
                    for (int i=0; i<allSeqNum.Count; ++i)
                    {
                        Wizard.LocalLog.AccumulateLastTraceLog( "WaitReceiveDataPlay " + (int)RECEIVE_WAIT_ERROR_LOG_TIME + "s : "
                            + "SequenceNum=" + allSeqNum[i].SequenceNum + ",SequenceUri=" + allSeqNum[i].SequenceUri );
                    }
                }
                else
                {
                    Wizard.LocalLog.AccumulateLastTraceLog( "WaitReceiveDataPlay " + (int)RECEIVE_WAIT_ERROR_LOG_TIME + "s : NULL BattleMgr" );
                }

                // 時間経過判定を一旦リセット
                IsCheckTime = false;
            }

            return;
        }

        //送信データが残っている状態で受信したバトル終了データを処理可能状況にしないため
        if ( !stockEmitMessageMgr.IsEmpty() )
        {
            const string cs_BattleFinish = "BattleFinish";
            if ( uri == cs_BattleFinish ) { return; }
        }

        //今一番手前に居るデータと合っているかをチェック
        //合っていなければ何もしない
        if (frontReceiveData != null && stockReceiveMessageMgr.GetSequenceNumber(frontReceiveData) == stockReceiveMessageMgr.SequenceAlreadyNumber + 1)
        {
            _frontReceiveData = frontReceiveData;
            PlayReceiveData(frontReceiveData);
            // This must follow PlayReceiveData: it advances SequenceAlreadyNumber to this
            // message's seq and removes it, so the next frame looks for the following number.
            UpdateReceiveSequence();
        }
    }

    

    //処理が終わったデータを履歴に残す
    private void UpdateReceiveSequence()
    {
        if ( _frontReceiveData != null )
        {
            stockReceiveMessageMgr.UpdateSequenceAlreadyNumber(_frontReceiveData);
            stockReceiveMessageMgr.RemoveSelectData(_frontReceiveData);
        }

        // Logs the highest contiguous received sequence after each replay.
        Wizard.LocalLog.AccumulateLastTraceLog("UpdateReceiveSequence:" + stockReceiveMessageMgr.GetMaxSequenceNumber());
        _frontReceiveData = null;
    }

    /// <summary>
    /// Base gate for replay; it returns true for any uri, including the empty string used when the
    /// stock is empty.
    /// </summary>
    public virtual bool IsPlayReceiveDataOk( string uri = null, bool isWatchCheck = false )
    {
        return true;
    }

    /// <summary>
    /// Whole seconds since the given tick count, truncated by the int cast: 2.9 s gives 2.
    /// </summary>
    int GetTimeSpanSecond(long oldTimer)
    {
        DateTime absoluteTime = TimeUtil.GetAbsoluteTime();    
        long elapsedTime = absoluteTime.Ticks - oldTimer;
        return (int)new TimeSpan(elapsedTime).TotalSeconds;
    }

    /// <summary>
    /// Stores viewerId and the failure callback, builds the query parameters, then creates the
    /// manager for the node server URL. ConnectSocket then registers the handlers and opens the
    /// connection.
    /// </summary>
    public SocketManager.States Connect(int viewerId, string battleId, Action onEveryTimeFail = null)
    {
        this.viewerId = viewerId;
        this.onEveryTimeFail = onEveryTimeFail;
        SocketOptions option = new SocketOptions();
        option.AutoConnect = true;
        option.AdditionalQueryParams = new Dictionary<string, string>();
        option.AdditionalQueryParams.Add("User-Agent", SystemInfo.operatingSystem.ToString());
        option.AdditionalQueryParams.Add("BattleId", battleId );

        Manager = new SocketManager(new Uri(Cute.CustomPreference.GetNodeServerURL()), option);

        return ConnectSocket();
    }

    /// <summary>
    /// Reopens on the existing manager. It returns Initial without doing anything if Connect has
    /// not run, if viewerId is 0, or if ManagerClose has already cleared the manager.
    /// </summary>
    public SocketManager.States ReplaceSocket()
    {
        if (viewerId == 0 || Manager == null)
        {
            // まだ通常通りに遷移したことがないか、既に閉じてるので、再設定できない
            return SocketManager.States.Initial;
        }
        Manager.Close();
        return ConnectSocket();
    }

    //サーバーに接続する
    private SocketManager.States ConnectSocket()
    {
        Manager.Socket.On("disconnect", OnDisconnect);
        Manager.Socket.On("opponent_lost", OnOpponentLost);
        Manager.Socket.On("synchronize", OnReceived);
        Manager.Socket.On("reconnecting", OnReconnect);
        // Error handler: it fires onEveryTimeFail and logs the first argument only when it differs
        // from the last logged one. If an emit coroutine is running, it also raises isEmitError.
        Manager.Socket.On(SocketIOEventTypes.Error, (socket, packet, args) => 
        {
            onEveryTimeFail.Call();
            if( args != null && args.Count() >= 1 && errorLog != args.First().ToString() ) {
                errorLog = args.First().ToString();
                Wizard.LocalLog.AccumulateTraceLog(errorLog);
            }
            if (emitCoroutine != null)
            {
                isEmitError = true;
            }
        });
        Manager.Open();

        // Returns whatever state the manager reports right after Open returns.
        return Manager.State;
    }

    private void LogCallbackHandler(string condition, string stackTrace, LogType type)
    {
        // Only Exception and Assert messages go to the trace log; plain logs, warnings and errors
        // are ignored.
        if ( type == LogType.Exception || type == LogType.Assert )
        {
          Wizard.LocalLog.AccumulateTraceLog(type.ToString() + "\n" + condition + " stack " + stackTrace);
        }
    }

    private Coroutine emitCoroutine = null;
    protected bool isEmitError = false;
    protected long lastPingStatSuccessTime = 0;
    private long lastApplicationPauseTick;

    /// <summary>
    /// Also clears isEmitError, so the error flag only ever refers to the current emit coroutine.
    /// </summary>
    private void StopEmitCoroutine()
    {
        if (emitCoroutine != null)
        {
            StopCoroutine(emitCoroutine);
            emitCoroutine = null;
        }
        isEmitError = false;
    }

    /// <summary>通信完了コールバック取得</summary>
    /// <param name="socket">未使用</param>
    /// <param name="originalPacket">未使用</param>
    /// <param name="args">実通信のデータ配列</param>
    protected virtual void OnAckCallback(Socket socket, Packet originalPacket, params object[] args)
    {
        // args[0] is the acknowledged pubSeq; int.Parse throws if it is not numeric.
        int num = int.Parse(args[0].ToString());
        var dic = stockEmitMessageMgr.GetSelectData(num);

        // OnAck runs even when no stocked message matches, and then receives null.
        if (OnAck != null) { OnAck(dic); }
        if (dic != null)
        {
            Wizard.LocalLog.AccumulateLastTraceLog("OnAckCallback Uri " + dic["uri"].ToString() + " number" + num);
            // On a match, the timeout coroutine is stopped and the message removed. The next
            // stocked message is then sent after 1 s. Example: stock {5, 6} and an ack of "5"
            // leaves {6}, which is emitted one second later.
            StopEmitCoroutine();
            stockEmitMessageMgr.RemoveSelectData(dic);
            EmitStockData(DELAY_TIME_EMIT_STOCK);
        }
        else
        {
            Wizard.LocalLog.AccumulateLastTraceLog("OnAckCallback Null " + num);
        }

    }

    /// <summary>完了コールバック取得(track統計)</summary>
    /// <param name="socket">未使用</param>
    /// <param name="originalPacket">未使用</param>
    /// <param name="args">実通信のデータ配列</param>
    protected virtual void OnAckCallbackPingStat(Socket socket, Packet originalPacket, params object[] args)
    {
        // Refreshing this time matters because the emit timeout fires only while a PingStat
        // acknowledgement has arrived within the last 10 s.
        UpdateLastPingStatSuccessTime();

        // 切断復帰したら再送
        if (isDisConnect)
        {
            // After a disconnect, the head of the send stock is sent again once the link has
            // proven itself with a ping acknowledgement.
            EmitStockData(DELAY_TIME_EMIT_STOCK);
            isDisConnect = false;
        }

    }

    const float DELAY_TIME_EMIT_STOCK = 1f;
    const float EMIT_TIMEOUT_INTERVAL = 25f;
    /// <summary>
    /// 25 / 2.5 = 10 seconds.
    /// </summary>
    const float PING_STAT_INTERVAL_FOR_EMIT_TIMEOUT_CHECK = EMIT_TIMEOUT_INTERVAL / 2.5f;
    const float EMIT_TIMEOUT_CHECK_INTERVAL_FOR_APPLICATION_PAUSE = 7f;

    /// <summary>
    /// Sends the first stocked message; the list holds messages in the order they were stocked. If
    /// the stock is empty, onFinishedSend fires once instead.
    /// </summary>
    private void EmitStockData(float delay = 0f)
    {
        if (_notEmit ) { return; }

        //通信履歴の並び順にあるデータを送信
        var stockList = stockEmitMessageMgr.GetSequenceAllData();
        if ( stockList == null || stockList.Count == 0 )
        {
            // The field is cleared before the call so that a callback which starts a new
            // EmitMsgPack keeps its newly stored callback.
            var discard = onFinishedSend;
            onFinishedSend = null;
            discard.Call();
            return;
        }

        EmitDataToAckCallBack(stockList[0], delay);
    }

    private void EmitDataToAckCallBack(Dictionary<string, object> frontData, float delay = 0f)
    {
        // Sends nothing while there is no manager or while watching a battle; the message stays
        // stocked.
        if (Manager == null || GameMgr.GetIns().IsWatchBattle)
        {
            return;
        }

        // The counter may already be an int stored by an earlier attempt, so it is converted
        // through ToString to read either form.
        int status_strConvertNum = Convert.ToInt32(frontData[status_try].ToString());
        ++status_strConvertNum;
        frontData[status_try] = status_strConvertNum;

        // 再送時は待機してから送信する
        if(status_strConvertNum >= 2)
        {
            delay = DELAY_TIME_EMIT_STOCK;
        }

        if (emitCoroutine != null)
        {
            StopEmitCoroutine();
        }
        isEmitError = false;
        // Only one emit coroutine runs at a time; starting a new one cancels the previous timeout
        // watch.
        emitCoroutine = StartCoroutine(Delay_EmitStockData(frontData, delay));
    }

    /// <summary>
    /// Waits delay seconds by polling absolute time each frame, emits once, then polls for a
    /// timeout. It ends only by timing out or when StopEmitCoroutine stops it.
    /// </summary>
    private IEnumerator Delay_EmitStockData(Dictionary<string, object> frontData, float delay)
    {

        if (_notEmit) { yield break; }

        System.DateTime time = TimeUtil.GetAbsoluteTime();
        long startTick = time.Ticks;
        while (true)
        {
            // With a delay of 0, the loop breaks at once. Unity runs a coroutine up to its first
            // yield inside StartCoroutine, so the emit happens during that call.
            if (NetworkUtility.GetTimeSpanSecond(startTick) >= delay) { break; }
            yield return null;
        }
        Wizard.LocalLog.AccumulateLastTraceLog("Emit Uri " + frontData["uri"].ToString());
        Manager.Socket.Emit(EmitMsg, OnAckCallback, (object)CreatePackEmitData(frontData));

        time = TimeUtil.GetAbsoluteTime();
        startTick = time.Ticks;
        while (true)
        {
            // The timeout needs all three conditions at once: 25 s without an ack, a ping ack
            // within the last 10 s, and no pause or resume in the last 7 s. It treats a live link
            // that still has not acknowledged this message as a failure.
            if (NetworkUtility.GetTimeSpanSecond(startTick) >= EMIT_TIMEOUT_INTERVAL
                && NetworkUtility.GetTimeSpanSecond(lastPingStatSuccessTime) < PING_STAT_INTERVAL_FOR_EMIT_TIMEOUT_CHECK
                && NetworkUtility.GetTimeSpanSecond(lastApplicationPauseTick) >= EMIT_TIMEOUT_CHECK_INTERVAL_FOR_APPLICATION_PAUSE)
            {
                OnEmitTimeOut();
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Hook for subclasses; the base does nothing when an emit times out.
    /// </summary>
    protected virtual void OnEmitTimeOut() { }

    


    //独自パックデータで返す
    private byte[] CreatePackEmitData(Dictionary<string, object> info)
    {
        var jStr = JsonMapper.ToJson(info);
        string encStr = Cute.CryptAES.encryptForNode(jStr);
        return packer.Pack(encStr);
    }

    private void OnReconnect(Socket socket, Packet packet, params object[] args)
    {
        Wizard.LocalLog.AccumulateLastTraceLog("OnReconnect");
    }

    /// <summary>イベントを受け取る</summary>
    /// <param name="socket">未使用</param>
    /// <param name="packet">未使用</param>
    /// <param name="args">引数</param>
    protected void OnReceived(Socket socket, Packet packet, params object[] args)
    {
        if (_notEmit) { return; }

        //サーバーから送られて来たデータを復号して変換
        var dataByte = packet.Attachments[0];
        Dictionary<string, object> data = null;
        String srvpac = String.Empty;
        // A packet that cannot be unpacked is logged and dropped, with no retry.
        try {
            srvpac = packer.Unpack(dataByte) as System.String;
        } catch {
            Wizard.LocalLog.AccumulateTraceLog("Unpack Error");
            UnityEngine.Debug.LogError("Unpack Error");
            return;
        }
        String jsonText = Cute.CryptAES.decryptForNode(srvpac);

        // The decrypted text must be a JSON object with a "uri" field.
        data = Json.Deserialize(jsonText) as Dictionary<string, object>;

        var uri = data["uri"].ToString();
        if (uri == "Resume")
        {
            StockReceive(data);
        }
        else if (uri == "Maintenance")
        {
            StopNetworkBattle(false);
            ShowMaintenanceError();
            DestroyObj();
        }
        else if (uri == "NodeError")
        {
            int errorType = Convert.ToInt32( data["errorType"] );
            StopNetworkBattle(false);
            Wizard.ErrorDialog.Dialog.Create(errorType);
            DestroyObj();
        }
        else if (uri == "Watch" || uri == "ReqWatch")
        {
            PlayReceiveData(data);
        }
        else
        {
            ProcessingRecivedData(data);
        }
    }

    /// <summary>
    /// Unsequenced messages (JudgeResult, no playSeq, or playSeq 0) play immediately. New sequence
    /// numbers are stocked for Update, and anything else is dropped. Example: with
    /// SequenceAlreadyNumber 4, an incoming 3 is dropped, and a second copy of 7 is dropped because
    /// 7 is already stocked.
    /// </summary>
    protected virtual void ProcessingRecivedData( Dictionary<string, object> receivedMessage )
    {
        //再生用データを履歴に残す
        if (stockReceiveMessageMgr.IsNoStockData(receivedMessage))
        {
            PlayReceiveData(receivedMessage);
        }
        else if (stockReceiveMessageMgr.CheckStockData(receivedMessage))
        {
            stockReceiveMessageMgr.StockData(receivedMessage);
        }
        else
        {
            Wizard.LocalLog.AccumulateLastTraceLog("NotReceiveStock " + receivedMessage["uri"].ToString());
        }
    }

    /// <summary>
    /// Replays the server's "resume" list of past messages into the receive stock, applying the
    /// same acceptance check as live data.
    /// </summary>
    protected virtual void StockReceive(Dictionary<string, object> receivedMessage)
    {
        object resumes = null;
        if(receivedMessage.TryGetValue("resume",out resumes))
        {
            // Resumeの中のDisConnectにはseqがないため　現在のvalue+1をセットする
            var resumeData = resumes as List<object>;
            foreach(var item in resumeData)
            {
                // SequenceAlreadyNumber does not move inside this loop, so every OppoDisconnect
                // entry in one list receives the same number. CheckStockData then accepts each of
                // them through DisConnectIndexList.
                stockReceiveMessageMgr.SettingOppoDisconnectSequenceNumber(item as Dictionary<string, object>);
                // 過去の通信履歴をチェックしてストックに入れる。
                Dictionary<string, object> resume = item as Dictionary<string, object>;
                if (stockReceiveMessageMgr.CheckStockData(resume))
                {
                    stockReceiveMessageMgr.StockData(resume);
                }
            }
        }
    }

    /// <summary>通信終了後（1通信単位）の再生処理（派生クラスで記述）</summary>
    /// <param name="synchronizeData">通信データ箇所（コネクションの状態はもっと手前で見てる）</param>
    public virtual void PlayReceiveData(Dictionary<string, object> synchronizeData)
    {
        if (OnReceivedEvent != null)
        {
            OnReceivedEvent(synchronizeData);
        }
    }

    private void OnOpponentLost(Socket socket, Packet packet, params object[] args)
    {
    }

    private void OnDisconnect(Socket socket, Packet packet, params object[] args)
    {
        // Stopping the coroutine keeps the timeout from firing while disconnected. The stocked
        // message stays and is resent after the next PingStat acknowledgement.
        StopEmitCoroutine();
        isDisConnect = true;

    }
    private void OnDestroy()
    {
        ManagerClose();
    }

    /// <summary>
    /// Setting the manager to null makes isOpen report false and ReplaceSocket refuse to reopen.
    /// </summary>
    protected void ManagerClose()
    {
        if(Manager != null)
        {
            Manager.Close();
        }
        Manager = null;
    }

    public bool isOpen()
    {
        if(Manager == null)
        {
            return false;
        }
            
        if(Manager.State == SocketManager.States.Open)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sentinel meaning "assign the next send sequence number automatically".
    /// </summary>
    const int DEFAULT_SEQ_NUMBER = -1;
    private const string EmitMsg = "msg";
    private const string CategoryParameter = "cat";

    // 実際に送る末端用のEmitに相当
    // Ackを貰う場合… isGetableAck = true isStockData = true
    // Ackを貰わない場合… isGetableAck = false isStockData = false
    // Ackを貰う場合だけど、ストックデータにしない場合… isGetableAck = true isStockData = false
    public void EmitMsgPack(string uri, EmitCategory emitCategory, Dictionary<string, object> info = null, System.Action onFinishedSend = null, bool isGetableAck = true, bool isStockData = true, int fixedSeqNumber = DEFAULT_SEQ_NUMBER )
    {
        if (info == null) { info = new Dictionary<string, object>(); }
        info.Add(CategoryParameter, (int)emitCategory);
        this.onFinishedSend = onFinishedSend;
        info = CreateEmitData(uri, info);
        EmitMsgUriPack(info,isGetableAck, isStockData, fixedSeqNumber );
    }
    /// <summary>
    /// Sends an unstocked ping whose pubSeq is the text "ping". It reports the highest contiguous
    /// received sequence, and its acknowledgement refreshes lastPingStatSuccessTime.
    /// </summary>
    public void EmitPingStat(EmitCategory category)
    {
        if (_notEmit || GameMgr.GetIns().IsWatchBattle) { return; }

        const string EmitPingStatURI = "PingStat";
        var info = CreateEmitData(EmitPingStatURI, null);

        info.Add(CategoryParameter, (int)category);
        info.Add(sendSeqName, "ping");

        //現在最新のSeqを送る
        int currentMaxSeq = stockReceiveMessageMgr.GetMaxSequenceNumber();
        // Example: SequenceAlreadyNumber 4 with stocked 5, 6 and 8 reports 6.
        info.Add("currentSeq", currentMaxSeq);
        //送信

        if (Manager != null)
        {
            Manager.Socket.Emit(EmitMsg, OnAckCallbackPingStat, CreatePackEmitData(info));
        }
    }


    //サーバーに送る為のデータを作る、ここで送ったもの以外は送られないので初めから全部入れておく
    private Dictionary<string, object> CreateEmitData(string uri, Dictionary<string, object> sendData)
    {
        if (sendData == null) { sendData = new Dictionary<string, object>(); }
        sendData.Add("uri", uri.ToString());
        sendData.Add("viewerId", viewerId);
        sendData.Add("uuid", Cute.Certification.Udid);
        if ( !string.IsNullOrEmpty(bid) )
        {
            sendData.Add("bid", bid.ToString());
        }

        //リトライ回数
        sendData.Add(status_try, 0);

        return sendData;
    }
    

     //通信用シーケンス番号
    public int LastEmitSeqNumber { get; private set; }

    /// <summary>
    /// Resets only the counter; messages already in the send stock keep their numbers.
    /// </summary>
    protected void ResetSequenceNo()
    {        
        stockEmitMessageMgr.ResetSequence();
    }

    public Action<Dictionary<string,object>> OnAck;

    /// <summary>実際のEmit</summary>
    private void EmitMsgUriPack(Dictionary<string, object> info, bool isGetableAck, bool isStockData, int fixedSeqNumber )
    {
        if (_notEmit)
        {
            Wizard.LocalLog.AccumulateLastTraceLog("EmitMsgUriPack _notEmit " + info["uri"].ToString());
            return;
        }

        // AckCallbackが必要な場合
        if (isGetableAck)
        {
            // 指定がなければ送信用SequenceNumber + 1を使う
            int adaptedSeqNumber = stockEmitMessageMgr.SequenceNumber + 1;
            if ( fixedSeqNumber != DEFAULT_SEQ_NUMBER )
            {
                adaptedSeqNumber = fixedSeqNumber;
            }
            else
            {
                //送信用 LastEmitSeqNumberを取得する
                LastEmitSeqNumber = stockEmitMessageMgr.SequenceNumber + 1;
                stockEmitMessageMgr.AddSequenceNumber();
            }
            info.Add(sendSeqName, adaptedSeqNumber);

            // ストックする場合は、送信待ちがこのデータだけなら送信する
            if (isStockData)
            {
                stockEmitMessageMgr.StockData(info);
                var stockList = stockEmitMessageMgr.GetSequenceAllData();
                // Only the first stocked message starts a send here; later ones wait for the
                // acknowledgement chain in OnAckCallback.
                if (stockList != null && stockList.Count == 1)
                {
                    EmitStockData();
                }
                else
                {
                    Wizard.LocalLog.AccumulateLastTraceLog("Emit Stock " + info["uri"].ToString());
                }
            }
            else
            {
                // This message is not stocked, so its acknowledgement removes nothing and does not
                // trigger the next stocked send.
                EmitDataToAckCallBack(info);
            }
        }
        else
        {
            // AckCallbackが不要な場合
            Manager.Socket.Emit(EmitMsg, CreatePackEmitData(info));
            Wizard.LocalLog.AccumulateLastTraceLog("Emit NotWait Uri " + info["uri"].ToString());
        }
    }

    protected virtual void ShowMaintenanceError()
    {
        Wizard.ErrorDialog.Dialog.Create(ERROR_MAINTENANCE);
    }

    public virtual void StopNetworkBattle(bool isNotCloseWindow = false) { }

    public void DestroyObj()
    {
        Wizard.LocalLog.AccumulateLastTraceLog("RealtimeNetwork DestroyObj");

        // connectionReporter is created in Awake, so this assumes Awake has run. OnDestroy calls
        // ManagerClose again, which finds the manager already null.
        connectionReporter.StopReporter();
        ManagerClose();
        Destroy(gameObject);
    }

    /// <summary>
    /// The new stock starts with SequenceAlreadyNumber 0, an empty list and an empty disconnect
    /// list. Handlers added to the old stock by SetUpdateSequenceNumberEvent are not carried over.
    /// </summary>
    public void InitStockReceive()
    {
        stockReceiveMessageMgr = new StockReceiveMgr(receiveSeqName);
    }

    public void SetUpdateSequenceNumberEvent(Action method)
    {
        stockReceiveMessageMgr.OnUpdateMaxSequenceNumber += method;
        stockEmitMessageMgr.OnUpdateCurrentSequenceNumber += method;
    }

    /// <summary>
    /// Unplayed received messages and unacknowledged outgoing messages are discarded, and both
    /// counters jump to the server-supplied values.
    /// </summary>
    public virtual void StartRecovery(string battleId, int maxSequenceNumber, int currentSequenceNumber)
    {
        this.bid = battleId;

        stockReceiveMessageMgr.Recovery(maxSequenceNumber);
        stockEmitMessageMgr.Recovery(currentSequenceNumber);
    }

    /// <summary>
    /// The parameters are not used; this only switches the battle agent to the play state and
    /// starts its prepared-start timer.
    /// </summary>
    public void FinishRecovery(string battleId, int maxSequenceNumber, int currentSequenceNumber)
    {
        Wizard.ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Play);
        Wizard.ToolboxGame.RealTimeNetworkBattle.StartPreparedStartTimer();
    }

    public virtual void EndRecovery()
    {
        // Nothing in this code clears _notEmit again, so a failed recovery silences this agent for
        // the rest of its life.
        if (Wizard.Battle.Recovery.RecoveryManagerBase.failedRecoveryFlag == true)
        {
            // 復帰失敗時は送信すると勝敗判定が上書きされるため送信無効に変更
            _notEmit = true;
        }
    }

    // 復帰用情報の取得処理。バトル以外から飛び抜けて復帰情報を取得するときの為。
    public virtual void GetRecoveryInfo(out string battleId, out int maxSequenceNumber, out int currentSequenceNumber,out int turnState_)
    {
        battleId = bid;
        // "max" here is the last played receive sequence and "current" is the send counter,
        // matching the arguments StartRecovery expects.
        maxSequenceNumber = stockReceiveMessageMgr.SequenceAlreadyNumber;
        currentSequenceNumber = stockEmitMessageMgr.SequenceNumber;

        // バトル時のみ取得可能。
        turnState_ = -1;
    }

    public int GetCurrentSequenceNumber()
    {
        return stockEmitMessageMgr.SequenceNumber;
    }

    /// <summary>
    /// True for anything that would be stocked rather than played immediately.
    /// </summary>
    protected bool IsDataHaveSequenceNumber(Dictionary<string, object> data)
    {
        if (stockReceiveMessageMgr.IsNoStockData(data)) { return false; }
        return true;
    }

    protected bool IsEmptyStockEmitMessageManager()
    {
        return stockEmitMessageMgr.IsEmpty();
    }

    private void UpdateLastPingStatSuccessTime()
    {
        lastPingStatSuccessTime = Cute.TimeUtil.GetAbsoluteTime().Ticks;
    }
}

/// <summary>
/// ストックされた送信データ管理クラス
/// </summary>
public class StockEmitMgr : StockSequenceMgr
{
    /// <summary>
    /// Because EmitMsgUriPack uses SequenceNumber + 1, the first automatically numbered message is
    /// 2.
    /// </summary>
    public StockEmitMgr(string name) :base(name)
    {
        //1番から始める
        SequenceNumber = 1;
    }

    /// <summary>送信用のシーケンス番号</summary>
    public int SequenceNumber { private set; get; }

    /// <summary>
    /// Fired by AddSequenceNumber and Recovery but not by ResetSequence.
    /// </summary>
    public System.Action OnUpdateCurrentSequenceNumber;

    public void AddSequenceNumber()
    {
        SequenceNumber++;
        OnUpdateCurrentSequenceNumber.Call();
    }

    public void ResetSequence()
    {
        //1番から始める
        SequenceNumber = 1;
    }


    /// <summary>レスポンス情報からDicに保存されたデータを取りだす</summary>
    /// <param name="num">対応するseq</param>
    /// <returns></returns>
    public Dictionary<string, object> GetSelectData(int num)
    {
        
        var checkData = sequenceDataList.FirstOrDefault(d => GetSequenceNumber(d) == num);

        if (checkData == null)
        {
            return null;
        }
        else
        {
            return checkData;
        }
    }

    /// <summary>送信データリストの中身を返却</summary>
    public List<Dictionary<string, object>> GetSequenceAllData()
    {
        // Returns the live list, so callers see later additions and removals.
        return sequenceDataList;
    }

    public void Recovery(int sequenceNumber)
    {
        SequenceNumber = sequenceNumber;
        ClearSequenceDataList();
        OnUpdateCurrentSequenceNumber.Call();
    }
}

/// <summary>
/// ストックされた受信データ管理クラス
/// </summary>
public class StockReceiveMgr : StockSequenceMgr
{
    /// <summary>
    /// Sequence numbers given to OppoDisconnect entries; CheckStockData accepts these even when
    /// they are not above SequenceAlreadyNumber. The list only grows in this code.
    /// </summary>
    List<int> DisConnectIndexList = new List<int>();

    public StockReceiveMgr(string name) : base (name)
    {
    }

    public event Action OnUpdateMaxSequenceNumber;

    /// <summary>再生した通信データの最大SequenceNumber（バトル再生されないと進まない。）</summary>
    public int SequenceAlreadyNumber { private set; get; }

    /// <summary>この中で再生する順番のデータ取得</summary>
    /// <returns></returns>
    public Dictionary<string, object> GetFrontData()
    {
        if (sequenceDataList.Count == 0) { return null; }
        int minseq = -1;
        Dictionary<string, object> minData = new Dictionary<string, object>();

        foreach (var dat in sequenceDataList)
        {
            //最も小さいseqを探す
            if (minseq == -1 || GetSequenceNumber(dat) < minseq)
            {
                minseq = GetSequenceNumber(dat);
                minData = dat;
            }
        }

        return minData;
    }

    /// <summary>処理済みの番号から連続して受信している中で最大のseq番号</summary>
    /// <returns></returns>
    public int GetMaxSequenceNumber()
    {
        var currentTable = sequenceDataList;
        if (currentTable.Count == 0) { return SequenceAlreadyNumber; }

        int maxNum = SequenceAlreadyNumber;

        //一つ足した数が入っているかチェック　あるなら現在値を更新
        //次に続く番号がなくなるまで繰り返し　一番最後に取得でできたseqが本来最大値
        while (true)
        {
            bool checkNum = false;

            foreach (var data in currentTable)
            {
                //一つ増やした数があった時
                if (GetSequenceNumber(data) == (maxNum + 1))
                {
                    maxNum = GetSequenceNumber(data);
                    checkNum = true;
                    break;
                }
            }

            if (!checkNum) { break; }
        }//while

        return maxNum;
    }

    /// <summary>この送信データは現在保持している履歴より後のデータか</summary>
    /// <param name="data">対象のデータ</param>
    /// <returns></returns>
    public bool CheckStockData(Dictionary<string, object> data)
    {
        //例外的なデータであれば常にOK
        if (DisConnectIndexList.Any(d => d == GetSequenceNumber(data))) { return true; }

        //送られて来たデータのseqが送り出しているseqより大きいか
        int dataSequenceNumber = GetSequenceNumber(data);
        if (dataSequenceNumber <= SequenceAlreadyNumber) { return false; }

        bool already = sequenceDataList.Any(d => dataSequenceNumber == GetSequenceNumber(d));

        //有ったら問答無用でfalse
        if (already) { return false; }

        return true;
    }

    /// <summary>切断通知が来た時には最大値が更新出来ないので、この時の値もseqが積まれるように数に足しておく</summary>
    /// <param name="data">対象のデータ</param>
    public void SettingOppoDisconnectSequenceNumber(Dictionary<string, object> data)
    {
        if (data["uri"].ToString() == "OppoDisconnect") // 相手が切断したときのコードをここ以外にキャッチしにくいのでここで
        {
            // Stored as a string; GetSequenceNumber parses through ToString, so string and numeric
            // values read alike.
            data[sequenceName] = (SequenceAlreadyNumber + 1).ToString();
            DisConnectIndexList.Add((SequenceAlreadyNumber + 1));
        }
    }

    /// <summary>再生した通信データの最大SequenceNumber（バトル再生されないと進まない）を更新</summary>
    /// <param name="data"></param>
    public void UpdateSequenceAlreadyNumber(Dictionary<string, object> data)
    {
        // Sets the number to this message's seq rather than taking a maximum, relying on
        // ReceiveDataPlay to pass only SequenceAlreadyNumber + 1.
        SequenceAlreadyNumber = GetSequenceNumber(data);
    }

    /// <summary>通信の積み上げが必要ないものである</summary>
    /// <param name="data">通信データ</param>
    /// <returns></returns>
    public bool IsNoStockData(Dictionary<string, object> data)
    {
        //勝利通知（リザルトは必ず再生されているので再度処理するといろいろと不具合がある）
        if (data["uri"].ToString() == RealTimeNetworkBattleAgent.NetworkDataURI.JudgeResult.ToString())
        {
            return true;
        }
        
        //ping-statは必要ない
        if (!data.ContainsKey(sequenceName)) { return true; }
        // A seq of 0 counts as unsequenced, the same as a missing key.
        int seq = GetSequenceNumber(data);
        if (seq == 0) { return true; }//seqが0のものは積み上げない

        return false;
    }

    /// <summary>マッチング再開処理</summary>
    public void Recovery(int sequenceAlreadyNumber)
    {
        // Clears the stock and fires the update event so listeners read the restored number.
        SequenceAlreadyNumber = sequenceAlreadyNumber;
        ClearSequenceDataList();
        OnUpdateMaxSequenceNumber.Call();
    }
}

/// <summary>
/// ストックされた通信管理クラスの基底
/// </summary>
public class StockSequenceMgr
{
    private string _sequenceName = string.Empty;

    protected List<Dictionary<string, object>> sequenceDataList = new List<Dictionary<string, object>>();

    protected string sequenceName
    {
        get { return _sequenceName; }
    }

    public StockSequenceMgr( string name )
    {
        _sequenceName = name;
    }

    public void RemoveSelectData(Dictionary<string, object> data)
    {
        if (data != null)
        {
            // Dictionary does not override Equals, so this removes the first entry holding this
            // exact dictionary instance.
            sequenceDataList.Remove(data);
        }

    }

    /// <summary>この中身は空か</summary>
    /// <returns></returns>
    public bool IsEmpty()
    {
        return sequenceDataList.Count == 0;
    }

    /// <summary>送信データ等をリストに保存</summary>
    /// <param name="data"></param>
    public void StockData(Dictionary<string, object> data)
    {
        sequenceDataList.Add(data);
    }

    /// <summary>Dicに保存してるseq値をint型で返す</summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public int GetSequenceNumber(Dictionary<string, object> data)
    {
        // Values are parsed from their text form, so int and string values both work; a
        // non-numeric value makes int.Parse throw.
        if (data.ContainsKey(sequenceName))
        {
            return int.Parse(data[sequenceName].ToString());
        }
        else
        {
            //uri：heartbeat・ping-stat・resumeなどにはseqが入って来ないので、0を返す
            return 0;
        }
    }

    /// <summary>ストック通信を全部消す</summary>
    public void ClearSequenceDataList()
    {
        sequenceDataList.Clear();
    }

    /// <summary>ストックしている通信データの件数</summary>
    /// <returns></returns>
    public int GetSequenceDataCount()
    {
        if( sequenceDataList != null )
        {
            return sequenceDataList.Count;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Text pair of sequence number and uri, used by ReceiveDataPlay for its stall log.
    /// </summary>
    public class StringSequenceData
    {
        public StringSequenceData(string num, string uri)
        {
            SequenceNum = num;
            SequenceUri = uri;
        }

        public string SequenceNum { get; private set; }
        public string SequenceUri { get; private set; }
    }

    /// <summary>積んであるシーケンス通信に組み込まれているSequenceNumを全部取る</summary>
    public List<StringSequenceData> GetAllSequenceNum()
    {
        List<StringSequenceData> list = new List<StringSequenceData>();
        for (int i = 0; i < sequenceDataList.Count; ++i )
        {
            // Messages without the sequence field are skipped; included ones must also have a
            // "uri" key.
            if ( sequenceDataList[i].ContainsKey( sequenceName ) )
            {
                list.Add(new StringSequenceData(sequenceDataList[i][sequenceName].ToString(), sequenceDataList[i]["uri"].ToString()));
            }
        }
        return list;
    }
}
