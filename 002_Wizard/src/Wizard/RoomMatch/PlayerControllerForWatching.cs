/*
 * Drives a spectator's view of a room match, with one instance per watched Player (owner and
 * guest), by polling a realtime socket and copying the server's reported room state onto each
 * Player. After connecting, only the owner-side instance runs StartWatch, which sends InitWatch
 * until it is answered and then sends Watch on a two-second interval. Replies reach OnReceived,
 * which routes them to ReceivedInitWatch, or to ReceivedWatch and ParseWatchData. When both
 * instances report the BATTLE state, the owner-side instance waits for the battle scene, exchanges
 * a seeded ReqWatch mulligan request, starts the battle and hands later battle data to a
 * WatchDataHandler. Thirty-second timeout coroutines end watching when replies stop.
 */
using Cute;
using Cute.Network;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.ErrorDialog;
using Wizard.Scripts.Iap;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.mutual.Network.Lobby;

namespace Wizard.RoomMatch
{
    /// <summary>
    /// Each instance follows one Player (Target), and the two instances reach each other through
    /// m_room.OwnCtrl and m_room.OppoCtrl. Work that must happen once per room, such as polling,
    /// timeouts, the ReqWatch exchange and battle start, is limited to the instance whose
    /// Target.IsOwner is true. ReceivedWatch and StartTimeOutCorutine cast both controllers to this
    /// type.
    /// </summary>
    public class PlayerControllerForWatching : PlayerController
    {
        /// <summary>
        /// Room states as reported per viewer in the roomInfo map. The integer values are compared
        /// directly elsewhere: READY is 1, LOAD 2, REQUEST_WATCH 3 and BATTLE 4, and ParseWatchData
        /// only reads battle user info for states of 2 and above.
        /// </summary>
        protected enum STATE
        {
            INIT = -1,
            PREPARATION = 0,
            READY,
            LOAD,
            REQUEST_WATCH,
            BATTLE
        }

        /// <summary>
        /// Equals 4, the value of BATTLE. When both instances reach it, ReceivedWatch starts the
        /// battle, and after a result timeout the scene change picks MyPage rather than Room.
        /// </summary>
        public const int MAX_STATE = (int)STATE.BATTLE;
        /// <summary>
        /// Seconds between the Watch emits sent by StartWatch.
        /// </summary>
        protected const int WATCH_INTERVAL = 2;
        const int LOADING_TIMER = 30;
        /// <summary>
        /// Seconds used in two ways: as the limit for _roomTimeOutCounter, and as the length of
        /// both the battle timeout and the result timeout coroutines.
        /// </summary>
        protected const int ROOM_TIME_OUT = 30;
        /// <summary>
        /// Seconds StartWatch waits for an InitWatch reply before it sends InitWatch again.
        /// </summary>
        const float INIT_WATCH_TIME_OUT = 15.0f;

        /// <summary>
        /// Public keys for multi-deck messages. Inside this class only MULTI_DECK_KEY_REMATCH is
        /// checked, in the RoomNotify branch of ParseWatchData.
        /// </summary>
        public const string MULTI_DECK_KEY_RESULT_OWNER = "OwnerResultMap";
        public const string MULTI_DECK_KEY_RESULT_OPPONENT = "OppoResultMap";
        public const string MULTI_DECK_KEY_DECK_LIST_OWNER = "OwnerDeck";
        public const string MULTI_DECK_KEY_DECK_LIST_GUEST = "GuestDeck";
        public const string MULTI_DECK_KEY_REMATCH = "MultiDeckRematch";

        /// <summary>
        /// Member names double as wire strings through ToString(): InitWatch and Watch are event
        /// names, and the others are payload keys. OnReceived turns the reply's uri back into this
        /// enum with Enum.Parse, which throws for any name not listed here.
        /// </summary>
        enum SEND_PARAMETER
        {
            InitWatch,
            Watch,
            users,
            wSeq,
            pRSeq
        };
        //途中で観戦者が参加したかどうか
        //입장시 대전 존재했는가 여부
        bool isExistBattle = false;
        //途中で観戦者がもう一回EnterRoomを送らないようにする
        //리로드 대책
        bool isEmitEnterRoom = false;
        /// <summary>
        /// Set by OnReceived when the InitWatch reply arrives. It ends StartWatch's InitWatch retry
        /// loop and is cleared again on every connect.
        /// </summary>
        bool isReceivedInitWatch = false;
        /// <summary>
        /// Set by ParseReqWatchData once mulligan cards arrive. WaitTillBattleCreate blocks on it
        /// before starting the battle.
        /// </summary>
        bool isReceivedReqWatch = false;

        /// <summary>
        /// Last state reported for this Target. It is -1 before any report, and ParseWatchData also
        /// yields -1 when this viewer is missing from roomInfo or when a release arrives.
        /// </summary>
        int _currentState = -1;
        NetworkWatchBattleMgr _networkBattleMgr;
        /// <summary>
        /// Created only after battle opening, in WaitTillBattleCreate. While it is non-null,
        /// OnReceived ignores messages and StartWatch sends sequence-based Watch requests instead
        /// of room polls.
        /// </summary>
        WatchDataHandler _watchDataHandler;
        /// <summary>
        /// Handle of the running StartWatch coroutine, kept so that a reconnect can stop the old
        /// loop before starting a new one.
        /// </summary>
        UnityEngine.Coroutine _coroutineBeforeBattle;
        /// <summary>
        /// The waitTime value from the InitWatch reply, converted through int to float and passed
        /// to the WatchDataHandler constructor.
        /// </summary>
        float _constWaitTime;
        /// <summary>
        /// Battle timeout. It starts when the room reaches REQUEST_WATCH or BATTLE and is stopped
        /// once the ReqWatch reply has arrived.
        /// </summary>
        UnityEngine.Coroutine _timeOutCoroutine;
        /// <summary>
        /// Result timeout, started by ResetWatchHandler. While this handle is set,
        /// StartTimeOutCorutine changes scene instead of showing the error dialog.
        /// </summary>
        UnityEngine.Coroutine _timeOutResultCoroutine;
        /// <summary>
        /// Seconds counted by StartWatch since the last Watch reply, because ParseWatchData sets it
        /// back to zero on every reply. Example: with no replies and ticks of two seconds each, it
        /// reaches 30 after fifteen ticks.
        /// </summary>
        int _roomTimeOutCounter = 0;
        /// <summary>
        /// True only on StartWatch ticks where _roomTimeOutCounter has reached ROOM_TIME_OUT,
        /// because each tick clears it before testing the counter.
        /// </summary>
        protected bool _isTimeOutSelf = false;

        /// <summary>
        /// Draft progress, rebuilt from playlist_room entries by the owner-side instance in a
        /// two-pick room.
        /// </summary>
        public TwoPickWatchData TwoPickData = default(TwoPickWatchData);
        /// <summary>
        /// The seq value of the last playlist_room entry parsed. StartWatch sends it back as pRSeq
        /// once isRoomEmitWait is false. It is reset to 0 on connect.
        /// </summary>
        public int SeqenceNo { get; set; }

        // 対戦相手出力完全終了までの間の受信防止
        public bool isRoomEmitWait = true;

        /// <summary>
        /// Prepares this instance to watch again after a battle. It drops the battle data handler,
        /// clears the timeout counter and the battle flag, and subscribes OnReceived again. This is
        /// the counterpart of ResetReceiveEvent, which undoes the subscription and the result
        /// timeout.
        /// </summary>
        public void ResetWatchHandler()
        {
            _watchDataHandler = null;
            _roomTimeOutCounter = 0;
            isExistBattle = false;
            // WaitTillBattleCreate and the release branch of ParseWatchData replace the agent's
            // event by plain assignment, which removes OnReceived. It therefore has to be added
            // back here for room polling to reach this instance.
            m_room.NetworkAgent.OnReceivedEvent += OnReceived;
            // Only the owner-side instance runs the result timeout. If no Watch progress ends it
            // within 30 seconds, StartTimeOutCorutine sends the viewer to MyPage or Room.
            if (this.Target.IsOwner)
                StartResultTimeOut(ROOM_TIME_OUT);

            // StartWatch leaves pRSeq out of its Watch emits until a new connect clears this flag.
            isRoomEmitWait = true;
        }

        /// <summary>
        /// The result timeout is stopped before unsubscribing, so that a timeout cannot fire for a
        /// room this instance no longer listens to.
        /// </summary>
        public void ResetReceiveEvent()
        {
            if (this.Target.IsOwner)
                StopResultTimeOut();

            m_room.NetworkAgent.OnReceivedEvent -= OnReceived;
        }

        /// <summary>
        /// The constructor only sets up the connect handler. Every reconnect runs the same reset,
        /// so the watch loop and message routing always start from a clean state for the new
        /// socket.
        /// </summary>
        public PlayerControllerForWatching(Player target, RoomConnectController room)
            : base(target, room)
        {
            // 入室時に呼ばれる
            // 入室成功
            isRoomEmitWait = true;
            // Runs on each successful connect. The flags are cleared first, so that InitWatch and
            // ReqWatch replies from an earlier connection cannot satisfy the new waits.
            m_room.OnConnect += () =>
            {
                this.isExistBattle = false;
                this.isReceivedInitWatch = false;
                this.isReceivedReqWatch = false;

                if (this.Target.IsOwner)
                {
                    // Stops a previous StartWatch loop, so two loops never poll the same room
                    // after a reconnect.
                    if (_coroutineBeforeBattle != null)
                    {
                        m_room.NetworkAgent.StopCoroutine(_coroutineBeforeBattle);
                        _coroutineBeforeBattle = null;
                    }

                    // A handler left over from a battle is stopped and unhooked from the agent.
                    // This lets OnReceived process room messages again, since OnReceived returns
                    // early while a handler exists.
                    if (_watchDataHandler != null)
                    {
                        _watchDataHandler.Stop();
                        m_room.NetworkAgent.OnReceivedEvent -= _watchDataHandler.OnBattleReceived;
                        _watchDataHandler = null;
                    }

                    // 観戦初期化もイベントの受け取りを誰かだけが行う方がいい
                    _coroutineBeforeBattle = m_room.NetworkAgent.StartCoroutine(StartWatch(WATCH_INTERVAL));
                }
                // Both instances subscribe, because each one extracts its own Target's state from
                // the shared roomInfo map.
                m_room.NetworkAgent.OnReceivedEvent += OnReceived;

                // From now on, Watch emits carry pRSeq, starting from the SeqenceNo reset just
                // below.
                isRoomEmitWait = false;

                // シーケンスNo初期化
                SeqenceNo = 0;
            };
        }

        public int GetCurrentState()
        {
            return this._currentState;
        }

        //自分が発行するもの
        //自分が受信するもの
        IEnumerator StartWatch(int interval)
        {
            // ReceivedInitWatch calls RoomBase.GetInstance() to update win counts, so InitWatch is
            // only sent once the room UI instance exists.
            while (RoomBase.GetInstance() == null)
            {
                yield return null;
            }

            //観戦状態に入る
            DateTime nowTimer = TimeUtil.GetAbsoluteTime();
            // Reference point for the InitWatch retry timer. It is moved forward each time
            // InitWatch is sent again.
            var startTick = nowTimer.Ticks;

            // 観戦とはいえsocketを使って画面遷移が通知される。とりあえずsocketを初期化する
            this.m_room.NetworkAgent.EmitMsgPack(SEND_PARAMETER.InitWatch.ToString(), RealTimeNetworkAgent.EmitCategory.watch, null, null, true, false, -1);

            while (!isReceivedInitWatch)
            {
                // Re-sends InitWatch every 15 seconds until a reply arrives. Example: no reply at
                // 15 seconds leads to a second emit and a timer restart, and a reply at 20 seconds
                // ends the loop.
                if (NetworkUtility.GetTimeSpanSecond(startTick) >= INIT_WATCH_TIME_OUT && (m_room.NetworkAgent != null))
                {
                    DateTime now = TimeUtil.GetAbsoluteTime();
                    startTick = now.Ticks;
                    // リロード保存データ二回Emit対応
                    this.m_room.NetworkAgent.EmitMsgPack(SEND_PARAMETER.InitWatch.ToString(), RealTimeNetworkAgent.EmitCategory.watch, null, null, true, false, -1);
                }
                yield return null;
            }

            // Starts from the time before the InitWatch wait. If that wait took two seconds or
            // more, the first Watch emit goes out on the very next frame.
            long aliveSendTimer = nowTimer.Ticks;
            while (true)
            {
                // A null agent ends the polling loop for good. A new connect starts a new
                // StartWatch.
                if (m_room.NetworkAgent == null)
                {
                    break;
                }

                int diffTime = NetworkUtility.GetTimeSpanSecond(aliveSendTimer); ;

                // diffTime is a whole number of seconds, so with an interval of 2 a tick happens
                // once at least two seconds have passed since the previous one.
                if (interval <= diffTime)
                {
                    nowTimer = TimeUtil.GetAbsoluteTime();
                    aliveSendTimer = nowTimer.Ticks;

                    // エミットが止まらないように

                    _isTimeOutSelf = false;
                    // Adds the real elapsed seconds rather than the interval, so a stalled frame
                    // still counts in full toward the 30-second limit.
                    _roomTimeOutCounter += diffTime;
                    if (ROOM_TIME_OUT <= _roomTimeOutCounter)
                    {
                        // 切断時対策 TimeOutのテスト
                        _isTimeOutSelf = true;
                    }

                    // Before battle data handling starts, each tick polls room state for both
                    // players by viewer id.
                    if (_watchDataHandler == null)
                    {
                        //観戦者はSendが二回飛んでくるのでServerRoomに初回エミット要求

                        List<int> users = new List<int>();
                        // Both viewer ids come from Players filled by SetupUserInfo. A guest
                        // cleared on INIT is sent as 0.
                        users.Add(this.m_room.OwnCtrl.Target.ViewerId);
                        users.Add(this.m_room.OppoCtrl.Target.ViewerId);

                        Dictionary<string, object> emitData = new Dictionary<string, object>{
								{SEND_PARAMETER.users.ToString(), users.ToArray()}
							};

                        // pRSeq asks the server to continue after the last playlist sequence
                        // already parsed. It is left out while isRoomEmitWait is still true.
                        if (isRoomEmitWait == false)
                        {
                            // -1から開始しseq=0でもらう
                            emitData.Add(SEND_PARAMETER.pRSeq.ToString(), SeqenceNo);// 前回サーバから取得したシーケンスナンバーを
                        }

                        this.m_room.NetworkAgent.EmitMsgPack(SEND_PARAMETER.Watch.ToString(), RealTimeNetworkAgent.EmitCategory.watch, emitData, null, false, false, -1);

                        // The Watch poll is still sent on a timed-out tick. The room is only left
                        // afterwards, and only if this Target had not passed READY.
                        if (_isTimeOutSelf)
                        {
                            // States 1 and below are INIT, PREPARATION and READY. In these states
                            // a silent server makes this viewer leave the room with
                            // IsDisconnectSelf set.
                            if (this.GetCurrentState() <= 1)
                            {
                                // プレイヤーがいなくなった時
                                this.m_room.IsDisconnectSelf = true;
                                this.ExitRoom(this.m_room.RoomID);
                            }
                        }
                    }
                    else if (ToolboxGame.RealTimeNetworkBattle.IsPlayReceiveDataOk(null, false)
                            && _watchDataHandler.GetCurrentSequenceNumber() == _watchDataHandler.receivedMaxSequenceNum)
                    {
                        //通信切断して再接続、リストにない人が含まれていた
                        //遅れたリクエストを送り続けしまった。したがってキューにあるものしか送らない。
                        //再接続外の場合も送られてくる

                        //BATTLE以降はTIME OUTを受け取らない
                        Dictionary<string, object> emitData = new Dictionary<string, object>{
								{SEND_PARAMETER.wSeq.ToString(), _watchDataHandler.GetWatchSequenceNum()}
							};
                        // Sent only when the realtime battle is ready to play received data and
                        // the handler has processed everything it received. At most one wSeq
                        // request is therefore outstanding beyond the last sequence handled.
                        this.m_room.NetworkAgent.EmitMsgPack(SEND_PARAMETER.Watch.ToString(), RealTimeNetworkAgent.EmitCategory.watch, emitData, null, false, false, -1);
                    }
                }

                yield return null;
            }
        }

        /// <summary>
        /// A spectator has no setup of its own to do, so the connection result is reported as
        /// successful right away.
        /// </summary>
        public override void Init()
        {
            // 即時成功
            this.m_room.Result = RoomConnectController.eRESULT.SUCCESS;
        }

        /// <summary>
        /// No battle-server entry is sent for a spectator, so success is reported without any
        /// network call.
        /// </summary>
        public override void EnterRoomBattleServer()
        {
            // 観戦者の場合この時点では必要ないため空処理
            this.m_room.Result = RoomConnectController.eRESULT.SUCCESS;
        }

        /// <summary>
        /// Sets the room id. In multi-deck rooms it fetches the match history before reporting
        /// success, so that a viewer who joins mid-series can catch up.
        /// </summary>
        public override void InitilizeRoomBattleServer(int roomId)
        {
            // 観戦時、即時成功
            this.m_room.RoomID = roomId;

            if (m_room.IsMultiDeckRule)
            {
                // 途中観戦への対応
                var task = new OpenRoomBattleGetHistoryTask();
                task.SetParameter(roomId);

                // The callback runs for any result code, because ConnectAPI ignores the code. Hard
                // errors go through ServerError instead, which sets ERROR.
                ConnectAPI(task, () =>
                {
                    this.m_room.Result = RoomConnectController.eRESULT.SUCCESS;
                });
            }
            else
            {
                this.m_room.Result = RoomConnectController.eRESULT.SUCCESS;
            }
        }

        /// <summary>
        /// Registers as a spectator of roomId through the API, then fills both Players and the node
        /// server URL in OnSuccessWatchRoom.
        /// </summary>
        public override void EnterRoomServer(int roomId)
        {
            this.m_room.RoomID = roomId;

            // SocketIO用Emitが観戦の場合はここ
            OpenRoomBattleWatchTask task = new OpenRoomBattleWatchTask();
            task.SetParameter(roomId);
            ConnectAPI(task, () =>
            {
                // The rule is stored before IsMultiDeckRule is read on the next line, because that
                // test depends on it.
                m_room.Rule = task.rule;

                // Multi-deck rooms fetch their history first, so the room has it before
                // OnSuccessWatchRoom reports the result.
                if (m_room.IsMultiDeckRule)
                {
                    // 途中観戦への対応
                    var taskHistory = new OpenRoomBattleGetHistoryTask();
                    taskHistory.SetParameter(roomId);

                    ConnectAPI(taskHistory, () =>
                    {
                        OnSuccessWatchRoom(task, roomId);
                    });
                }
                else
                {
                    OnSuccessWatchRoom(task, roomId);
                }
            });
        }

        /// <summary>
        /// Copies the API result into the room result and, on success, fills both Players from the
        /// owner and visitor data.
        /// </summary>
        void OnSuccessWatchRoom(OpenRoomBattleWatchTask task, int roomId)
        {
            // The server's result_reason is cast straight into the room result enum, so its values
            // must match eRESULT.
            this.m_room.Result = (RoomConnectController.eRESULT)task.result_reason;
            if (this.m_room.Result == RoomConnectController.eRESULT.SUCCESS)
            {
                this.SetupUserInfo(task.owner_info, m_room.OwnCtrl.Target);
                this.SetupUserInfo(task.visitor_info, m_room.OppoCtrl.Target);

                // Stores the node server URL from the watch task.
                CustomPreference.SetNodeServerURL(task.node_server_url);

                // The first successful call on this instance only sets the flag, and
                // base.EnterRoomServer runs from the second call on. Example: call 1 skips the
                // base and sets the flag, and call 2 reaches the base. Nothing in this class
                // clears the flag.
                if (this.isEmitEnterRoom)
                {
                    // 2回送らないように
                    base.EnterRoomServer(roomId);
                }

                this.isEmitEnterRoom = true;
            }
        }

        /// <summary>
        /// Copies the API user data onto a Player. Passing null leaves the Player with ViewerId 0
        /// and all other fields unchanged, which is how INIT clears a departed guest.
        /// </summary>
        void SetupUserInfo(OpenRoomBattleWatchTask.UserInfo receiveData, Player player)
        {
            // Zeroed before the null check, so a missing user never keeps the previous viewer id.
            player.ViewerId = 0;
            if (receiveData == null)
                return;

            player.ViewerId = receiveData.viewerId;
            player.IsFriend = false;
            player.Name = receiveData.userName;
            player.Emblem = receiveData.emblemId;
            player.Degree = receiveData.degreeId;
            player.Country = receiveData.countryCode;
            player.BattlePoint = receiveData.battlePoint;
            player.Rank = receiveData.rank;
            player.IsOfficialUser = receiveData.IsOfficialUser;
        }

        //観戦用の接続
        void ConnectAPI(BaseTask task, System.Action callback)
        {
            // The result code is ignored. Success and non-fatal outcomes both continue through the
            // callback, and connection errors are routed to ServerError.
            Action<NetworkTask.ResultCode> onResult = (code) =>
            {
                callback.Call();
            };

            // エラーダイアログやエラーコードチェックなしで通す
            // なくていいエラー回避のため
            task.SkipAllCuteResultCodeCheckErrorPopup();
            // Runs on the BattleCoroutine instance rather than the network agent, so these API
            // calls do not depend on the socket agent.
            BattleCoroutine.GetInstance().StartCoroutine(NetworkManager.Connect(task, onResult,
                null,
                ServerError, true, false, true));
        }

        //完全通信エラーで考える
        void ServerError(int in_ErrorNo)
        {
            // Any hard error marks the room result as ERROR before the dialog is shown.
            this.m_room.Result = RoomConnectController.eRESULT.ERROR;

            // 【エラー番号1751】対応
            if (in_ErrorNo == 1751 && UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.MyPage)
            {
                // For this error number, when the viewer is away from MyPage, the dialog's button
                // sends them there.
                DialogBase dlg = ErrorDialog.Dialog.Create(in_ErrorNo);
                dlg.SetButtonText(Data.SystemText.Get("System_0010"), null, null);
                dlg.onPushButton1 = () =>
                {
                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, null);
                };
            }
            else
            {
                ErrorDialog.Dialog.Create(in_ErrorNo);
            }

            // Closes the centre loading indicator.
            UIManager.GetInstance().closeInSceneCenterLoading(true);
        }

        //観戦データ
        void OnReceived(Dictionary<string, object> received)
        {
            // Once a WatchDataHandler exists, battle traffic belongs to it, so room messages are
            // ignored here.
            if (_watchDataHandler != null)
                return;

            // The uri must exist and name a SEND_PARAMETER member. A missing key or an unknown
            // name throws.
            string uri = received["uri"].ToString();

            // Only InitWatch and Watch are handled. Other parsed members fall through without
            // effect.
            var uriEnum = (SEND_PARAMETER)System.Enum.Parse(typeof(SEND_PARAMETER), uri);
            switch (uriEnum)
            {
                case SEND_PARAMETER.InitWatch:
                    this.ReceivedInitWatch(received);
                    this.isReceivedInitWatch = true;
                    break;

                case SEND_PARAMETER.Watch:
                    this.ReceivedWatch(received);
                    break;
            }
        }

        /// <summary>
        /// Reads the optional fields of the InitWatch reply. Each key is applied only if present,
        /// so a partial reply leaves the earlier values in place.
        /// </summary>
        void ReceivedInitWatch(Dictionary<string, object> received)
        {
            object arg;

            if (received.TryGetValue("waitTime", out arg))
            {
                this._constWaitTime = (float)System.Convert.ToInt32(arg);
            }

            object total;
            if (received.TryGetValue("battleNum", out total))
            {
                // TotalWatchBattleNum is seeded from the same value here. Later Watch replies
                // update only TotalBattleNum.
                m_room.TotalBattleNum = Convert.ToInt32(total);
                m_room.TotalWatchBattleNum = m_room.TotalBattleNum;
            }

            object ownerScore;
            if (received.TryGetValue("ownerWin", out ownerScore))
            {
                RoomBase.GetInstance().UpdatePlayerWinCount(Convert.ToInt32(ownerScore));
            }

            object opponentScore;
            if (received.TryGetValue("guestWin", out opponentScore))
            {
                RoomBase.GetInstance().UpdateEnemyWinCount(Convert.ToInt32(opponentScore));
            }

            object deckList;
            if (received.TryGetValue("deckList", out deckList))
            {
                // The deck list is a map from viewer id strings to lists of deck summaries.
                ReceiveInitWatchDeckList(deckList as Dictionary<string, object>);
            }
        }

        /// <summary>
        /// Pushes the initial deck summaries into the multi-deck room UI. The work is done on the
        /// owner-side instance, so a call on the guest instance is forwarded there.
        /// </summary>
        void ReceiveInitWatchDeckList(Dictionary<string, object> received)
        {
            var room = RoomBase.GetInstance() as RoomMultiDeckUI;

            // 親視点
            if (Target.IsOwner == false)
            {
                // Forwarded only when the owner controller is also a watching controller whose
                // Target is the owner. Otherwise the data is dropped.
                var ownerForWatch = m_room.OwnCtrl as PlayerControllerForWatching;
                if (ownerForWatch != null && ownerForWatch.Target.IsOwner == true)
                {
                    ownerForWatch.ReceiveInitWatchDeckList(received);
                }
                return;
            }

            // The owner's entry must be present, because the dictionary indexer throws when a key
            // is missing.
            List<DeckData> ownerDeckList = RestoreInitWatchDeckList(received[Target.ViewerId.ToString()] as List<object>);

            List<DeckData> guestDeckList = null;
            object reqWatch;
            // The guest entry is optional. A guest who has not entered yet simply has no list.
            var guestKey = m_room.OppoCtrl.Target.ViewerId.ToString();
            if (received.TryGetValue(guestKey, out reqWatch))
            {
                guestDeckList = RestoreInitWatchDeckList(reqWatch as List<object>);
            }

            room.ReceiveDeckListOwnerForWatch(ownerDeckList);

            if (guestDeckList != null)
            {
                room.ReceiveDeckListGuestForWatch(guestDeckList);
            }
        }

        /// <summary>
        /// Turns deck summaries from the wire into DeckData, filling only class, sleeve and skin
        /// from classId, sleeveId and charaId. The source list must be non-null. Every entry needs
        /// all three keys, with values that parse as int.
        /// </summary>
        public static List<DeckData> RestoreInitWatchDeckList(List<object> src)
        {
            List<DeckData> ret = new List<DeckData>();
            var cnt = src.Count;
            for (int iLp = 0; iLp < cnt; iLp++)
            {
                var data = src[iLp] as Dictionary<string, object>;
                DeckData deckData = new DeckData();
                deckData.SetDeckClassID(int.Parse(data["classId"].ToString()));
                deckData.SetDeckSleeveID(int.Parse(data["sleeveId"].ToString()));
                deckData.SetSkinId(int.Parse(data["charaId"].ToString()));
                ret.Add(deckData);
            }

            return ret;
        }

        /// <summary>
        /// Applies one Watch reply to this Target. It parses state and user data, compares the new
        /// state with the previous one to trigger Player transitions once, and starts the battle
        /// when both instances reach BATTLE.
        /// </summary>
        void ReceivedWatch(Dictionary<string, object> received)
        {
            //▽ユーザ情報と部屋状態を受け取る
            int roomState;
            OpenRoomBattleWatchTask.UserInfo userInfo;
            ParseWatchData(received, out roomState, out userInfo);

            // The previous state is kept so that READY, LOAD and PREPARATION fire their Player
            // calls only on a change.
            var prevState = this._currentState;
            this._currentState = roomState;

            STATE stateEnum = (STATE)roomState;

            switch (stateEnum)
            {
                // Also reached after a release, or when this viewer is absent from roomInfo,
                // because ParseWatchData then returns -1.
                case STATE.INIT:
                    {
                        if (this.Target.IsValid)
                        {
                            // roomState is -1 in this case, so the test passes for every
                            // prevState. A valid Target is therefore taken out of the room on each
                            // INIT report before the win count is cleared.
                            if (prevState != roomState || prevState == -1)
                            {
                                // 初回およびリスタートは次部屋情報を取得
                                this.Target.ExitRoom();
                            }
                            if (this.Target.IsOwner)
                            {
                                RoomBase.GetInstance().UpdatePlayerWinCount(0);
                            }
                            else
                            {
                                this.SetupUserInfo(null, this.Target);
                                RoomBase.GetInstance().UpdateEnemyWinCount(0);
                            }
                        }
                    }
                    break;

                case STATE.PREPARATION:
                    {
                        // Dropping back to PREPARATION from another state cancels readiness. The
                        // first report of a fresh instance, with prevState -1, does not.
                        if (prevState != roomState && prevState != -1)
                        {
                            this.Target.CancelReady();
                        }
                    }
                    break;

                case STATE.READY:
                    {
                        if (prevState != roomState)
                        {
                            // Ready is called once on entering READY.
                            this.Target.Ready();
                        }
                    }
                    break;

                case STATE.LOAD:
                    {
                        if (prevState != roomState)
                        {
                            // LOAD also means ready, so a viewer who first sees the room at LOAD
                            // still marks the Target ready.
                            this.Target.Ready();
                        }
                    }
                    break;

                // From REQUEST_WATCH on, the viewer follows the server without waiting for
                // changes, so Ready is repeated on every report.
                case STATE.REQUEST_WATCH:
                case STATE.BATTLE:
                    {
                        //観戦者はサーバから配られる情報を頼りに進行する
                        this.Target.Ready();

                        // The battle flag is set by ParseWatchData only after user info for the
                        // battle has been stored. Without it, ReadyRoom and battle start are not
                        // attempted.
                        if (this.isExistBattle)
                        {
                            this.Target.ReadyRoom();

                            // Starts the 30-second battle timeout once. WaitTillBattleCreate stops
                            // it when the mulligan reply arrives.
                            if (this.Target.IsOwner && _timeOutCoroutine == null)
                            {
                                StartTimeOut(ROOM_TIME_OUT);
                            }

                            PlayerControllerForWatching ownPlayer = (PlayerControllerForWatching)m_room.OwnCtrl;
                            PlayerControllerForWatching opponentPlayer = (PlayerControllerForWatching)m_room.OppoCtrl;
                            // Both instances must report BATTLE (MAX_STATE). The instance whose
                            // report completes the pair is the one that runs this block.
                            if (ownPlayer.GetCurrentState() == MAX_STATE && opponentPlayer.GetCurrentState() == MAX_STATE)
                            {
                                // This instance stops room handling at this point.
                                // WaitTillBattleCreate later replaces the agent's event
                                // completely.
                                m_room.NetworkAgent.OnReceivedEvent -= OnReceived;

                                if (this.Target.IsOwner)
                                {
                                    m_room.NetworkAgent.StartCoroutine(WaitTillBattleCreate());
                                }
                            }
                        }
                    }
                    break;
            }

            // A non-null userInfo only comes from the guest branch of ParseWatchData. A new or
            // replaced guest is filled in and entered into the room.
            if (userInfo != null)
            {
                SetupUserInfo(userInfo, this.Target);
                this.Target.EnterRoom();
            }
        }

        /// <summary>
        /// Restarts the battle timeout. Any running one is stopped first, so only one handle exists
        /// at a time.
        /// </summary>
        void StartTimeOut(int timer)
        {
            StopTimeOut();
            _timeOutCoroutine = m_room.NetworkAgent.StartCoroutine(StartTimeOutCorutine(timer));
        }

        void StopTimeOut()
        {
            if (_timeOutCoroutine != null)
            {
                m_room.NetworkAgent.StopCoroutine(_timeOutCoroutine);
                _timeOutCoroutine = null;
            }
        }

        /// <summary>
        /// Same restart pattern for the result timeout. Its own handle is what StartTimeOutCorutine
        /// checks to pick the scene-change path.
        /// </summary>
        void StartResultTimeOut(int timer)
        {
            StopResultTimeOut();
            _timeOutResultCoroutine = m_room.NetworkAgent.StartCoroutine(StartTimeOutCorutine(timer));
        }

        void StopResultTimeOut()
        {
            if (_timeOutResultCoroutine != null)
            {
                m_room.NetworkAgent.StopCoroutine(_timeOutResultCoroutine);
                _timeOutResultCoroutine = null;
            }
        }

        /// <summary>
        /// Shared body of both timeouts. It waits the given seconds, tears down the network agent,
        /// and then either shows an error or leaves the room scene, depending on whether a result
        /// timeout is registered.
        /// </summary>
        IEnumerator StartTimeOutCorutine(int timer)
        {
            DateTime nowTimer = TimeUtil.GetAbsoluteTime();
            var oldTimer = nowTimer.Ticks;
            // Example with a timer of 30: it keeps yielding while 30 minus the elapsed whole
            // seconds is positive, and stops once 30 seconds have passed.
            while (timer - NetworkUtility.GetTimeSpanSecond(oldTimer) > 0)
            {
                yield return null;
            }

            // Clears the battle timeout handle, so a later StartTimeOut starts fresh.
            StopTimeOut();

            // Tears down the realtime network agent.
            ToolboxGame.DestroyNetworkAgent();

            // With no result timeout registered, the timeout came from the battle or room phase
            // and an error dialog is shown. Otherwise the scene changes without a dialog.
            if (_timeOutResultCoroutine == null)
            {
                ShowErrorDialog();
            }
            else
            {
                // The destination is decided when the change runs. Both instances at MAX_STATE or
                // above means the watched match had reached battle, and the viewer goes to MyPage.
                // Anything less returns to Room.
                System.Action changeScene = () =>
                {
                    var param = new UIManager.ChangeViewSceneParam();
                    param.OnChange = () =>
                    {
                        UIManager.GetInstance().closeInSceneLoadingBattle();
                    };

                    PlayerControllerForWatching ownPlayer = (PlayerControllerForWatching)m_room.OwnCtrl;
                    PlayerControllerForWatching opponentPlayer = (PlayerControllerForWatching)m_room.OppoCtrl;

                    //観戦終了
                    if (ownPlayer.GetCurrentState() >= PlayerControllerForWatching.MAX_STATE
                        && opponentPlayer.GetCurrentState() >= PlayerControllerForWatching.MAX_STATE)
                    {
                        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
                    }
                    else
                    {
                        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Room, param);
                    }
                };

                // If a battle is running, it is ended first, and the scene change runs only after
                // BattleEnd completes.
                if (GameMgr.GetIns().GetBattleCtrlIns() != null)
                {
                    UIManager.GetInstance().StartCoroutine(BattleEndCoroutin(changeScene));
                }
                else
                {
                    UIManager.GetInstance().closeInSceneLoadingBattle();
                    changeScene();
                }
            }
            yield break;
        }

        /// <summary>
        /// Builds the modal shown after a battle or room timeout. Its only button leads back
        /// through ReturnScene.
        /// </summary>
        void ShowErrorDialog()
        {
            DialogBase dlg = UIManager.GetInstance().CreateDialogClose(false);
            dlg.SetSize(DialogBase.Size.S);
            dlg.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dlg.SetFadeButtonEnabled(false);
            dlg.SetPanelDepth(5400);
            dlg.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;


            dlg.SetTitleLabel(Data.SystemText.Get("Common_0021"));
            dlg.SetText(Data.SystemText.Get("RoomBattle_0049"), false);
            // The OK button calls ReturnScene, which ends any battle before changing scene.
            EventDelegate onClickDelegate = new EventDelegate(ReturnScene);
            dlg.SetButtonDelegate(onClickDelegate);
        }

        /// <summary>
        /// Hides all views, then leaves for MyPage, ending a running battle first if there is one.
        /// </summary>
        void ReturnScene()
        {
            UIManager.GetInstance().OffViewAll();

            // With a battle controller present, the change waits in BattleEndCoroutin until
            // loading finishes and the battle has ended.
            if (GameMgr.GetIns().GetBattleCtrlIns() != null)
            {
                UIManager.GetInstance().StartCoroutine(BattleEndCoroutin(ChangeScene));
            }
            else
            {
                UIManager.GetInstance().closeInSceneLoadingMatching();
                ChangeScene();
            }
        }

        /// <summary>
        /// Moves to MyPage and, once the view has changed, closes both loading overlays and opens
        /// room match from there.
        /// </summary>
        void ChangeScene()
        {
            var param = new UIManager.ChangeViewSceneParam();
            // Menu index and motion flags passed to MyPage in the change parameters.
            param.MyPageMenuIndex = 2;
            param.IsCutCardMotion = true;
            param.OnFinishChangeView = () =>
            {
                UIManager.GetInstance().closeInSceneLoadingMatching();
                UIManager.GetInstance().closeInSceneLoadingBattle();
                var myPageUI = MyPageUINew.GetInstance();
                myPageUI.GoToRoomMatch();
            };
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
        }

        /// <summary>
        /// Ends a battle in a safe order and then runs the callback. It skips a frame, waits until
        /// battle loading has finished, then waits for BattleEnd.
        /// </summary>
        IEnumerator BattleEndCoroutin(System.Action callback)
        {
            yield return null;
            // m_SBattleLoad is read once here, so it must already exist when this coroutine
            // resumes after its first frame.
            SBattleLoad battleLoad = BattleMgrBase.GetIns().m_SBattleLoad;
            while (!battleLoad.isLoadEnd)
            {
                yield return null;
            }

            // The callback runs only after BattleEnd's coroutine completes.
            yield return GameMgr.GetIns().GetBattleCtrlIns().BattleEnd(null);

            callback();
        }

        /// <summary>
        /// Owner-side battle start. It waits for the battle manager to finish loading, exchanges
        /// the mulligan request, starts the battle, and attaches a WatchDataHandler when the
        /// opening begins.
        /// </summary>
        IEnumerator WaitTillBattleCreate()
        {
            while (BattleMgrBase.GetIns() == null
                || BattleMgrBase.GetIns().m_SBattleLoad == null
                || !BattleMgrBase.GetIns().m_SBattleLoad.isLoadEnd)
            {
                yield return null;
            }
            // Plain assignment replaces every handler on the agent, including both instances'
            // OnReceived, so only the ReqWatch reply is handled until battle data takes over.
            m_room.NetworkAgent.OnReceivedEvent = ParseReqWatchData;

            //ダミーマリガン要求
            EmitReqWatch();

            // No timeout of its own here. The battle timeout started in ReceivedWatch is still
            // running and ends this wait if no reply comes.
            while (!isReceivedReqWatch)
            {
                yield return null;
            }

            // The reply arrived, so the battle timeout is no longer needed.
            StopTimeOut();

            // Uses the first cards ParseReqWatchData just stored on the network user info.
            GameMgr.GetIns().GetNetworkUserInfoData().SetFirstCardData();

            // StartBattle runs only after the first cards are set.
            this.Target.StartBattle();

            // The handler is created at opening, so battle messages start being consumed once the
            // battle manager exists as a NetworkWatchBattleMgr.
            BattleMgrBase.GetIns().OnStartOpening += (flag) =>
            {
                _networkBattleMgr = BattleMgrBase.GetIns() as NetworkWatchBattleMgr;
                _watchDataHandler = new WatchDataHandler(_networkBattleMgr, m_room, _constWaitTime);
                m_room.NetworkAgent.OnReceivedEvent += _watchDataHandler.OnBattleReceived;
            };
        }

        /// <summary>
        /// Builds a ReqWatch request with six starting deck indexes per player. It uses a random
        /// generator seeded from the shared battle seed, so the same seed and turn order always
        /// give the same indexes.
        /// </summary>
        void EmitReqWatch()
        {
            // Seeded from the network user info, so the draws are repeatable for a given seed.
            System.Random random = new System.Random(GameMgr.GetIns().GetNetworkUserInfoData().GetRandomSeed());

            List<int> owner = new List<int>();
            List<int> geust = new List<int>();

            BattleMgrBase battle = BattleMgrBase.GetIns();

            // TurnState 0 means the owner goes first (see DecideFirstUser). The owner then takes
            // the first six draws from the generator. Otherwise the guest draws first, which
            // changes both players' indexes.
            if (GameMgr.GetIns().GetNetworkUserInfoData().TurnState == 0)
            {
                owner = GetMulliganIndex(random, battle.BattlePlayer.DeckCardList.Count);
                geust = GetMulliganIndex(random, battle.BattleEnemy.DeckCardList.Count);
            }
            else
            {
                geust = GetMulliganIndex(random, battle.BattleEnemy.DeckCardList.Count);
                owner = GetMulliganIndex(random, battle.BattlePlayer.DeckCardList.Count);
            }

            List<object> cards = new List<object>();

            Dictionary<string, object> own = new Dictionary<string, object>();
            own.Add("vid", this.m_room.OwnCtrl.Target.ViewerId);
            // GetMulliganIndex always returns exactly six entries, so indexes 0 to 5 exist.
            own.Add("idxList", new List<int>{
							owner[0],
							owner[1],
							owner[2],
							owner[3],
							owner[4],
							owner[5]
						});

            cards.Add(own);

            Dictionary<string, object> opp = new Dictionary<string, object>();
            opp.Add("vid", this.m_room.OppoCtrl.Target.ViewerId);
            opp.Add("idxList", new List<int>{
							geust[0],
							geust[1],
							geust[2],
							geust[3],
							geust[4],
							geust[5]
						});

            cards.Add(opp);

            Dictionary<string, object> sendData = new Dictionary<string, object>{
					{"cards", cards.ToArray() }
				};

            m_room.NetworkAgent.EmitMsgPack("ReqWatch", RealTimeNetworkAgent.EmitCategory.watch, sendData, null, false, false, -1);
        }

        /// <summary>
        /// Picks six distinct 1-based positions out of maxNum by drawing without replacement.
        /// maxNum must be at least 6, because an empty pool makes all[idx] throw. Example: maxNum
        /// 40 gives six different numbers from 1 to 40.
        /// </summary>
        List<int> GetMulliganIndex(System.Random random, int maxNum)
        {
            List<int> all = new List<int>();
            List<int> ret = new List<int>();
            // Builds the pool 1..maxNum, so indexes sent to the server are 1-based.
            for (int iLp = 0; iLp < maxNum; iLp++)
            {
                all.Add(1 + iLp);
            }


            // Each draw removes its value from the pool. The values are unique, so Remove takes
            // out exactly the drawn slot and no index repeats.
            for (int iLp = 0; iLp < 6; iLp++)
            {
                int idx = random.Next(all.Count);
                ret.Add(all[idx]);
                all.Remove(all[idx]);
            }

            return ret;
        }

        /// <summary>
        /// Handles the ReqWatch reply. Each cards entry names a viewer, a deck index and a card id.
        /// Entries are split into owner and guest first cards, and isReceivedReqWatch is set only
        /// if a cards list was present.
        /// </summary>
        void ParseReqWatchData(Dictionary<string, object> received)
        {
            object cards;
            // A reply without a usable cards list is ignored, and WaitTillBattleCreate keeps
            // waiting.
            if (received.TryGetValue("cards", out cards))
            {
                List<object> cardList = cards as List<object>;
                if (cardList != null)
                {
                    List<CardDataModel> selfCards = new List<CardDataModel>(6);
                    List<CardDataModel> opponentCards = new List<CardDataModel>(6);

                    for (int iLp = 0; iLp < cardList.Count; iLp++)
                    {
                        CardDataModel cardData = new CardDataModel();

                        Dictionary<string, object> mulliganData = cardList[iLp] as Dictionary<string, object>;
                        // Any viewer id that does not match the owner's is treated as the
                        // opponent.
                        var isSelf = isOwner(Convert.ToInt32(mulliganData["vid"]));

                        var index = Convert.ToInt32(mulliganData["idx"]);
                        var cardId = Convert.ToInt32(mulliganData["cardId"]);

                        cardData.Index = index;
                        cardData.CardId = cardId;

                        if (isSelf)
                        {
                            //自分のほう
                            selfCards.Add(cardData);
                        }
                        else
                        {
                            opponentCards.Add(cardData);
                        }
                    }

                    GameMgr.GetIns().GetNetworkUserInfoData()._selfFirstCards = selfCards;
                    GameMgr.GetIns().GetNetworkUserInfoData()._oppoFirstCards = opponentCards;

                    isReceivedReqWatch = true;
                }
            }
        }

        /// <summary>
        /// Returns 0 when the given id is the owner's viewer id and 1 for any other id. The result
        /// is stored as TurnState and read by EmitReqWatch.
        /// </summary>
        int DecideFirstUser(int id)
        {
            if (id == m_room.OwnCtrl.Target.ViewerId)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Compares against the owner Player's viewer id.
        /// </summary>
        bool isOwner(int id)
        {
            if (id == m_room.OwnCtrl.Target.ViewerId)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parses one Watch reply for this Target. It outputs the Target's room state and, for the
        /// guest, fresh user info, and it applies side data along the way: battle count, first
        /// turn, battle user info and playlist events. Any reply at all resets the timeout counter.
        /// </summary>
        void ParseWatchData(Dictionary<string, object> received, out int state, out OpenRoomBattleWatchTask.UserInfo info)
        {
            state = -1;
            info = null;

            // Every Watch reply, whatever its content, counts as proof the server is alive.
            _roomTimeOutCounter = 0;

            object arg;
            if (Target.IsOwner == false)
            {
                // A release ends watching for the guest-side instance. It clears all handlers on
                // the agent, fires OnCloseRoom and returns with state -1.
                if (received.TryGetValue("release", out arg))
                {
                    //正常終了
                    m_room.NetworkAgent.OnReceivedEvent = null;

                    Target.OnCloseRoom.Call();

                    return;
                }
            }

            // roomInfo maps viewer id strings to states. Only the entry for this Target is used,
            // and if none matches, state stays -1.
            if (received.TryGetValue("roomInfo", out arg))
            {
                var roomInfo = arg as Dictionary<string, object>;
                if (roomInfo != null)
                {
                    foreach (var key in roomInfo.Keys)
                    {
                        int viewerId = Convert.ToInt32(key);
                        if (this.Target.ViewerId == viewerId)
                        {
                            state = Convert.ToInt32(roomInfo[key]);
                        }
                    }
                }
            }
            // 【エラー番号1888】対応
            if (!Target.IsOwner)
            {
                // Only the guest side reads userInfo, because the guest seat can change while the
                // room stays open.
                if (received.TryGetValue("userInfo", out arg))
                {
                    var userInfo = arg as Dictionary<string, object>;
                    if (userInfo != null)
                    {
                        info = new OpenRoomBattleWatchTask.UserInfo();
                        info.viewerId = Convert.ToInt32(userInfo["viewerId"]);
                        info.countryCode = userInfo["country_code"].ToString();
                        info.userName = userInfo["userName"].ToString();
                        info.rank = Convert.ToInt32(userInfo["rank"]);
                        info.battlePoint = Convert.ToInt32(userInfo["battlePoint"]);
                        info.emblemId = Convert.ToInt32(userInfo["emblemId"]);
                        info.degreeId = Convert.ToInt32(userInfo["degreeId"]);
                        info.IsOfficialUser = (Convert.ToInt32(userInfo["isOfficial"]) == 1);
                    }
                }
            }
            // Updates the series total. TotalWatchBattleNum keeps the value set by InitWatch.
            if (received.TryGetValue("battleNum", out arg))
            {
                m_room.TotalBattleNum = Convert.ToInt32(arg);
            }

            // Only the owner side records who moves first. It is stored as 0 for owner and 1 for
            // guest.
            if (Target.IsOwner == true)
            {
                if (received.TryGetValue("firstTurn", out arg))
                {
                    int first = Convert.ToInt32(arg);
                    GameMgr.GetIns().GetNetworkUserInfoData().TurnState = DecideFirstUser(first);
                }
            }

            // From LOAD (2) on, uinfoList carries the battle user data. Both players' entries are
            // completed and handed to GameMgr, and isExistBattle is then set.
            if (2 <= state)
            {
                if (received.TryGetValue("uinfoList", out arg))
                {
                    var data = arg as List<object>;
                    // 【エラー番号1888】対応
                    if (data != null)
                    {
                        // 付与処理
                        var addParameter = new Func<Player, Dictionary<string, object> >(player =>
                        {
                            // Matches entries by comparing viewer ids as strings. A player with no
                            // entry gets null, which is then passed to GameMgr as is.
                            var result = (data.Find(entry => (entry as Dictionary<string, object>)["viewerId"].ToString() == player.ViewerId.ToString()) as Dictionary<string, object> );
                            if (result == null)
                            {
                                return null;
                            }

                            // フィールドIDが送られてないことがあるので
                            object rtn;
                            const string KEY_FIELD_ID = "fieldId";
                            if (received.TryGetValue(KEY_FIELD_ID, out rtn) == true
                                && result.ContainsKey(KEY_FIELD_ID) == false)
                            {
                                // With the SIMPLE_STAGE preference on, the field id from the
                                // message is replaced by a fixed value before it is added.
                                if (PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SIMPLE_STAGE) == true)
                                {
                                    rtn = 9;
                                }
                                // The entry dictionaries inside uinfoList are filled in place. A
                                // key already present is never overwritten.
                                result.Add(KEY_FIELD_ID, rtn);
                            }

                            const string KEY_SEED = "seed";
                            if (received.TryGetValue(KEY_SEED, out rtn) == true
                                && result.ContainsKey(KEY_SEED) == false)
                            {
                                result.Add(KEY_SEED, rtn);
                            }

                            // ランク
                            if (false == result.ContainsKey("rank"))
                            {
                                result.Add("rank", player.Rank);
                            }
                            // 称号
                            if (false == result.ContainsKey("degreeId"))
                            {
                                result.Add("degreeId", player.Degree);
                            }
                            // 欠けてるとプレイマットの形が変わるので
                            if (false == result.ContainsKey("emblemId"))
                            {
                                result.Add("emblemId", player.Emblem);
                            }
                            // 国が欠けてると国旗が右へ大きく移動するので
                            if (false == result.ContainsKey("country_code"))
                            {
                                result.Add("country_code", player.Country);
                            }
                            // プレイヤー名が欠けるとBattleInfo = nullで落ちるので
                            if (false == result.ContainsKey("userName"))
                            {
                                result.Add("userName", player.Name);
                            }
                            if (false == result.ContainsKey("isOfficial"))
                            {
                                result.Add("isOfficial", player.IsOfficialUser);
                            }
                            return result;
                        });

                        // Both entries are completed from the Player objects set up earlier, so
                        // missing profile fields fall back to the API data.
                        var ownData = addParameter(m_room.OwnCtrl.Target);
                        var opparentData = addParameter(m_room.OppoCtrl.Target);

                        GameMgr.GetIns().SettingSelfInfo(ownData);
                        GameMgr.GetIns().SettingOpponentInfo(opparentData);

                        // Copies the self class id into the two-pick draft data after the self
                        // info has been set.
                        Data.RoomTwoPickBeforeBattleInfo.SelfInfoClasIdCopyTwoPickDraftData();

                        // Marks that battle user data has been stored. ReceivedWatch needs this
                        // before it readies the room or starts the battle.
                        isExistBattle = true;
                    }
                }
            }

            //デック風ドラフト
            if (received.TryGetValue("playlist_room", out arg))
            {
                // Entries are processed in order. Each one can update SeqenceNo, draft state or
                // the Player, depending on its uri and viewer id.
                var playlist = arg as List<object>;
                // Every entry overwrites SeqenceNo, so the last entry's seq is what the next poll
                // sends back.
                for (int index = 0; index < playlist.Count; index++)
                {
                    var dataList = playlist[index] as Dictionary<string, object>;

                    // The seq value must be present and parse as int in every entry.
                    SeqenceNo = int.Parse(dataList["seq"].ToString());

                    //ドラフト
                    if (Target.IsOwner && m_room.IsTwoPick && int.Parse(dataList["vid"].ToString()) == Target.ViewerId)
                    {
                        // Draft steps, handled only on the owner side of a two-pick room for this
                        // Target's own entries.
                        string uri = dataList["uri"].ToString();
                        switch (uri)
                        {
                            case "BeginCreateDeck":
                                var candidates = dataList["candidate_class_ids"] as Dictionary<string, object>;
                                // BeginCreateDeck carries exactly three class candidates and three
                                // character candidates, read by fixed keys. The rest of the draft
                                // is then reset.
                                TwoPickData.CandidateClassIds = new int[] { int.Parse(candidates["class_id_1"].ToString()), int.Parse(candidates["class_id_2"].ToString()), int.Parse(candidates["class_id_3"].ToString()) };
                                TwoPickData.CandidateCharacterIds = new int[] { int.Parse(candidates["chara_id_1"].ToString()), int.Parse(candidates["chara_id_2"].ToString()), int.Parse(candidates["chara_id_3"].ToString()) };

                                TwoPickData.IsBeginDeckStart = true;
                                TwoPickDeckReset();
                                break;
                            case "SelectClass":
                                var selectClass = dataList["class_info"] as Dictionary<string, object>;
                                TwoPickData.SelectedClassId = int.Parse(selectClass["selected_class_id"].ToString());
                                TwoPickData.SelectedCharacterId = int.Parse(selectClass["selected_chara_id"].ToString());
                                TwoPickCandidateCardSet(dataList);
                                break;
                            case "SelectCardSet":
                                TwoPickCandidateCardSet(dataList);
                                var deckInfo = dataList["deck_info"] as Dictionary<string, object>;
                                TwoPickData.Deck = new Deck();
                                TwoPickData.Deck.classId = int.Parse(deckInfo["classId"].ToString());
                                TwoPickData.Deck.SkinId = int.Parse(deckInfo["SkinId"].ToString());
                                var cardIdsByObject = deckInfo["cardIds"] as List<object>;
                                var array = cardIdsByObject.ToArray();
                                TwoPickData.Deck.cardIds = new int[array.Length];
                                for (var i = 0; i < array.Length; i++)
                                {
                                    TwoPickData.Deck.cardIds[i] = int.Parse(array[i].ToString());
                                }

                                TwoPickData.IsSendCardPick = true;
                                break;

                        }
                    }
                    // Entries for this Target's viewer id drive room-level events regardless of
                    // room type.
                    if (int.Parse(dataList["vid"].ToString()) == Target.ViewerId)
                    {
                        switch (dataList["uri"].ToString())
                        {
                            case EMOTE_URI:
                                var chatStamp = dataList["chatStamp"] as Dictionary<string, object>;
                                var emoteId = int.Parse(chatStamp[EMOTE_ID_KEY].ToString());
                                Target.LastEmoteId = emoteId;
                                Emote(emoteId);
                                break;

                            case "InitPlaylistRoomOwner":
                                // リロード時の再構築だけでオーナーのドラフト情報を再構築するために利用した
                                TwoPickData.IsReset = true;
                                // Returning here skips every later playlist entry and leaves state
                                // and user info as already parsed.
                                return;

                            // A notify map carries exactly one of several keys. They are tested in
                            // order, and only the first match is acted on.
                            case "RoomNotify":
                                {
                                    var notify = dataList["notify"] as Dictionary<string, object>;
                                    if (notify.ContainsKey("deckNumber"))
                                    {
                                        if (Target.IsOwner == false)
                                        {
                                            NotifyDeckCreateNumber(dataList);
                                        }
                                    }
                                    else if (notify.ContainsKey("retry_deck_create"))
                                    {
                                        if (Target.IsOwner == true)
                                        {
                                            // ドラフトリトライ
                                            TwoPickData.IsRetryDeckCreate = true;
                                            // A draft retry clears the owner's selection,
                                            // candidates and the shared draft deck.
                                            TwoPickDeckReset();
                                        }
                                    }
                                    else if (notify.ContainsKey(MULTI_DECK_KEY_REMATCH))
                                    {
                                        Target.OnMultiDeckRematchDecide();
                                    }
                                    else if (notify.ContainsKey("draftDeckReset"))
                                    {
                                        // 対戦相手の画像をリセット用
                                        m_room.OppoCtrl.Target.OnTwoPickDeckReset.Call();
                                    }
                                    break;
                                }

                            case "DeckSelect":
                                {
                                    SelectDeckOpen();
                                    break;
                                }

                            case "DeckConfirm":
                                {
                                    SelectDeckClose();
                                    break;
                                }

                            case "DeckEntry":
                                {
                                    // DeckEntry rescans the whole playlist and forwards every
                                    // DeckEntry deck list, not only the current entry.
                                    var entries = received["playlist_room"] as List<object>;
                                    foreach (var item in entries)
                                    {
                                        var entry = item as Dictionary<string, object>;
                                        if (entry["uri"].ToString() != "DeckEntry")
                                        {
                                            continue;
                                        }

                                        ReceiveInitWatchDeckList(entry["deckList"] as Dictionary<string, object>);
                                    }
                                    break;
                                }

                            case "Rematch":
                                {
                                    Target.OnMultiDeckRematch.Call();
                                    break;
                                }

                            // The draft deck summary is parsed and routed by its is_owner flag in
                            // ReceiveDraftDeckCreate.
                            case "DraftDeckCreate":
                                {
                                    var deckCreate = dataList["draft_deck_info"] as Dictionary<string, object>;
                                    ReceiveDraftDeckCreate(deckCreate);
                                    break;
                                }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds DeckData from a draft deck message. The message needs is_owner, class, skin and
        /// card_id, each parseable. card_id must be a list.
        /// </summary>
        void ReceiveDraftDeckCreate(Dictionary<string, object> draftDeck)
        {
            bool isOwner = bool.Parse(draftDeck["is_owner"].ToString());
            int classId = int.Parse(draftDeck["class"].ToString());
            int skinId = int.Parse(draftDeck["skin"].ToString());
            List<object> cardList = draftDeck["card_id"] as List<object>;

            List<int> cardIdList = new List<int>();
            foreach (var cardId in cardList)
            {
                int i = int.Parse(cardId.ToString());
                cardIdList.Add(i);
            }
            DeckData deckData = new DeckData();
            deckData.SetDeckClassID(classId);
            deckData.SetSkinId(skinId);
            deckData.SetCardIdList(cardIdList);

            // An owner deck is also stored as the room two-pick deck in DataMgr and passed to the
            // opponent Player's DraftDeck callback. A guest deck goes to the owner Player's
            // callback.
            if (isOwner)
            {
                GameMgr.GetIns().GetDataMgrIns()._roomTwoPickDeckData = deckData;
                m_room.OppoCtrl.Target.DraftDeck.Call<DeckData>(deckData);
            }
            else
            {
                m_room.OwnCtrl.Target.DraftDeck.Call<DeckData>(deckData);
            }
        }

        /// <summary>
        /// Stores one pick's two candidate pairs. The grid has 15 turns by 2 sets and is allocated
        /// on first use, so earlier turns are kept until TwoPickDeckReset clears it.
        /// </summary>
        protected void TwoPickCandidateCardSet(Dictionary<string, object> inGetData)
        {
            var candidateCardList = inGetData["candidate_card_list"] as List<object>;
            // Allocated lazily, so candidates from earlier turns survive later calls.
            if (TwoPickData.CandidateCardIds == null)
            {
                TwoPickData.CandidateCardIds = new List<int>[15, 2];
            }
            var candidateCards1 = candidateCardList[0] as Dictionary<string, object>;
            // The turn comes from the first set and is 1-based, so it must be 1 to 15. Example:
            // turn 3 fills rows [2,0] and [2,1], and PickGetTurn becomes 2.
            var getTurn = int.Parse(candidateCards1["turn"].ToString()) - 1;
            for (var i = 0; i < 2; i++)
            {
                var cardSet = candidateCardList[i] as Dictionary<string, object>;
                TwoPickData.CandidateCardIds[getTurn, i] = new List<int> { int.Parse(cardSet["cardId1"].ToString()), int.Parse(cardSet["cardId2"].ToString()) };
            }

            TwoPickData.PickGetTurn = getTurn;
        }

        /// <summary>
        /// Clears the owner's draft selection, deck and candidate grid, and replaces the shared
        /// draft deck with an empty one.
        /// </summary>
        protected void TwoPickDeckReset()
        {
            TwoPickData.SelectedClassId = 0;
            TwoPickData.SelectedCharacterId = 0;
            TwoPickData.Deck = null;
            TwoPickData.CandidateCardIds = null;


            // The shared deck is given an empty card array rather than null.
            Data.RoomTwoPickInfo.deckData = new Deck();
            Data.RoomTwoPickInfo.deckData.cardIds = new int[0];
        }
        /// <summary>
        /// Does nothing for this controller.
        /// </summary>
        public override void CreateRoomServer(RoomConnectController room)
        {
        }
    }
}
