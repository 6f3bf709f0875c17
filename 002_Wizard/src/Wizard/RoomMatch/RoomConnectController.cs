/*
 * Runs a room match connection. It holds the room id, mode, rule and both player controllers and
 * performs the connection steps as coroutines. Create builds the controllers, creates or enters
 * the room on the server, recreates the realtime network agent, then creates or enters the battle
 * server. Each stage waits until Result leaves IDLE, set from outside or by a 10 second timer.
 * ReSetConnectCoroutine repeats the agent and battle-server steps after a network loss. Failures
 * go through _ResultCheck, whose error dialog either exits the room or returns to My Page on
 * close. The constructor registers itself in RoomBase.ConnectController and replaces the static
 * RoomDialog.
 */
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

namespace Wizard.RoomMatch
{
    public class RoomConnectController
    {
        public enum eMODE
        {
            OWNER,
            VISITOR,
            WATCHER,
        }
        /// <summary>
        /// The waiting loops spin while Result is IDLE; any other value ends the wait.
        /// </summary>
        public enum eRESULT
        {
            IDLE = -1,
            TIMEOUT = -2,
            ERROR = -3,
            SUCCESS = 0,
        }

        /// <summary>
        /// Numeric values equal the SERVER_ROOM_TYPE constants; ServerRuleToRoomRule maps between
        /// them.
        /// </summary>
        public enum eRule
        {
            None = 0,
            Normal = 1,
            TwoPick = 2,
            TwoPickBackDraft = 3,
            NormalBO3 = 4,
            NormalBO5 = 5,
        }

        /// <summary>
        /// Seconds allowed for each waited stage once InitResultCheck has started the timer.
        /// </summary>
        const float TIMEOUT_SEC = 10;

        // サーバー内ルームタイプ
        public const int SERVER_ROOM_TYPE_NORMAL = 1;
        public const int SERVER_ROOM_TYPE_TWOPICK = 2;
        public const int SERVER_ROOM_TYPE_TWOPICK_BACK_DRAFT = 3;
        public const int SERVER_ROOM_TYPE_BO3 = 4;
        public const int SERVER_ROOM_TYPE_BO5 = 5;

        int _roomId;

        private Coroutine aliveCoroutine;
        /// <summary>
        /// Runs on the BattleCoroutine instance, since this class cannot start coroutines itself.
        /// </summary>
        private Coroutine timeOutCoroutine;

        public int TotalBattleNum;
        public int TotalWatchBattleNum;

        /// <summary>ネットワーク復帰成功時コールバック</summary>
        public event Action OnConnect;


        /// <summary>
        /// The role parameter is the room rule.
        /// </summary>
        public RoomConnectController(int roomId, eMODE mode, eRule role, bool isPermitWatch, bool isOfflineTournament)
        {
            Result = eRESULT.IDLE;
            RoomID = roomId;
            Mode = mode;
            Rule = role;
            IsPermitWatch = isPermitWatch;
            IsOfflineTournament = isOfflineTournament;

            RoomBase.ConnectController = this;

            // Also sets the global convention-mode flag from isOfflineTournament.
            Convention.Offline.IsConventionMode = isOfflineTournament;

            RoomDialog = new RoomDialog();
        }

        public eRESULT Result { get; set; }

        /// <summary>
        /// デッキに入っているカードの数が足りない時にtrueにする
        /// </summary>
        public bool IsEnterErrorDeckCount { get; set; }

        #region プロパティ

        /// <summary>ルームID</summary>
        public int RoomID
        {
            get { return _roomId; }
            set
            {
                _roomId = value;
                // Only the first nonzero assignment sets DisplayRoomID: RoomID 1234 then 5678
                // leaves DisplayRoomID at 1234.
                if (DisplayRoomID == 0)
                {
                    DisplayRoomID = value;
                }
            }
        }

        // 表示用ルームID
        public int DisplayRoomID { get; set; }
        // ルームUI
        public RoomBase RoomUIClass { get; set; }



        //ダイアログ
        public static RoomDialog RoomDialog { get; set; }

        /// <summary>
        /// 自分から抜けたか
        /// </summary>
        public bool IsDisconnectSelf { get; set; }

        /// <summary>リアルタイム通信処理</summary>
        public RealTimeNetworkAgent NetworkAgent{ get; private set; }
        /// <summary>自身のコントローラ</summary>
        public PlayerController OwnCtrl { get; private set; }
        //対戦相手のデッキリスト
        public List<DeckData> OppoDeckList { get; set; }
        /// <summary>相手のコントローラ</summary>
        public PlayerController OppoCtrl { get; private set; }
        /// <summary>モード</summary>
        public eMODE Mode { get; private set; }

        public eRule Rule { get; set; }

        public bool isStartBeforeBattle { get; set; }

        public bool IsOfflineTournament { get; private set; } = false;

        /// <summary>
        /// True in offline tournaments, otherwise true for the non-owner; reads OwnCtrl, so
        /// InitPlayerController must run first.
        /// </summary>
        public bool IsMultiDeckHistoryClearSoon
        {
            get
            {
                if (IsOfflineTournament)
                {
                    return true;
                }
                return !OwnCtrl.Target.IsOwner;
            }
        }

        public bool IsMultiDeckRule
        {
            get
            {
                return IsMultiDeck(Rule);
            }
        }

        public int DeckCount
        {
            get
            {
                return RuleDeckCount(Rule);
            }
        }

        public static bool IsMultiDeck(eRule rule)
        {
            switch (rule)
            {
                case eRule.NormalBO3:
                case eRule.NormalBO5:
                    return true;
                default:
                    return false;
            }
        }

        public bool IsTwoPick
        {
            get
            {
                return Rule == eRule.TwoPick || Rule == eRule.TwoPickBackDraft;
            }
        }

        /// <summary>
        /// BO3 needs 2 decks, BO5 needs 3, and every other rule including None needs 1.
        /// </summary>
        public static int RuleDeckCount(eRule rule)
        {
            switch (rule)
            {
                case eRule.NormalBO3:
                    return 2;
                case eRule.NormalBO5:
                    return 3;
                default:
                    return 1;
            }
        }

        public bool IsTwoPickDraftAPI
        {
            get
            {
                return IsTwoPickDraftMatchingAPI(Rule);
            }
        }

        public static bool IsTwoPickDraftMatchingAPI(eRule rule)
        {
            return rule == eRule.TwoPickBackDraft;
        }

        /// <summary>
        /// Only the two two-pick rules return false; None counts as normal.
        /// </summary>
        public static bool IsNormalMatchingAPI(eRule rule)
        {
            switch (rule)
            {
                case eRule.TwoPick:
                case eRule.TwoPickBackDraft:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>オーナーか</summary>
        public bool IsOwner { get { return OwnCtrl.Target.IsOwner; } }
        /// <summary>観戦か</summary>
        public bool IsWatch { get { return Mode == eMODE.WATCHER; } }

        /// <summary>観戦許可しているか</summary>
        public bool IsPermitWatch { get; private set; }


        /// <summary>
        /// Unknown server values map to None.
        /// </summary>
        public static eRule ServerRuleToRoomRule(int serverRule)
        {
            eRule roomRole = eRule.None;
            switch (serverRule)
            {
                case SERVER_ROOM_TYPE_NORMAL:
                    roomRole = eRule.Normal;
                    break;
                case SERVER_ROOM_TYPE_TWOPICK:
                    roomRole = eRule.TwoPick;
                    break;
                case SERVER_ROOM_TYPE_TWOPICK_BACK_DRAFT:
                    roomRole = eRule.TwoPickBackDraft;
                    break;
                case SERVER_ROOM_TYPE_BO3:
                    roomRole = eRule.NormalBO3;
                    break;
                case SERVER_ROOM_TYPE_BO5:
                    roomRole = eRule.NormalBO5;
                    break;
            }
            return roomRole;
        }

        #endregion


        /// <summary>プレイヤーの割り当て</summary>
        public void InitPlayerController()
        {
            // A watcher gets watching controllers on both sides, with the owner as its own side;
            // any other mode leaves the controllers unchanged.
            switch (Mode)
            {
                case eMODE.OWNER:
                    Player ownCtrl = new RoomOwner();
                    Player oppoCtrl = new RoomVisitor();
                    OwnCtrl = new PlayerControllerForOwn(ownCtrl, this);
                    OppoCtrl = new PlayerControllerForOpponent(oppoCtrl, this);
                    break;
                case eMODE.VISITOR:
                    ownCtrl = new RoomVisitor();
                    oppoCtrl = new RoomOwner();
                    OwnCtrl = new PlayerControllerForOwn(ownCtrl, this);
                    OppoCtrl = new PlayerControllerForOpponent(oppoCtrl, this);
                    break;
                case eMODE.WATCHER:
                    ownCtrl = new RoomOwner();
                    oppoCtrl = new RoomVisitor();
                    OwnCtrl = new PlayerControllerForWatching(ownCtrl, this);
                    OppoCtrl = new PlayerControllerForWatching(oppoCtrl, this);
                    break;
                default:
                    return;
            }
        }


        #region 公開関数
        /// <summary>ルーム生成</summary>
        /// <returns>ルーム生成の結果</returns>
        public IEnumerator Create()
        {
            // Clears the previous room info before new controllers are built.
            RoomBase.DestroyMyRoomInfo();

            InitPlayerController();

            // ルーム作成、参加
            Result = eRESULT.IDLE;
            switch (Mode)
            {
                case eMODE.OWNER:
                    OwnCtrl.CreateRoomServer(this);
                    break;
                case eMODE.VISITOR:
                    OwnCtrl.EnterRoomServer(RoomID);
                    break;
                case eMODE.WATCHER:
                    OwnCtrl.EnterRoomServer(RoomID);
                    break;
            }
            //タスク完了まで待機
            while (true)
            {
                // Before this wait the coroutine has not called InitResultCheck, so the wait ends
                // only when Result is set from outside.
                if (Result != eRESULT.IDLE) { break; }
                yield return null;
            }

            // The dialog is shown whatever the result.
            RoomDialog.DispDialog();

            if (Result != eRESULT.SUCCESS)
            {
                // A failed room request only drops the agent and shows no _ResultCheck dialog.
                DestroyRealTimeNetwork();
                yield break;
            }

            // ネットワーク切断している可能性があるのでリアルタイムネットワークを生成しなおしてから続行
            // ローディング開始
            UIManager.GetInstance().createInSceneCenterLoading(false);
            InitResultCheck();
            // Opening the agent sets SUCCESS; otherwise the timer's TIMEOUT or an outside value
            // ends the loop.
            yield return ConnectRealTimeNetworkAgent();
            while (true)
            {
                if (NetworkAgent.isOpen())
                {
                    Result = eRESULT.SUCCESS;
                    break;
                }
                if (Result != eRESULT.IDLE) { break; }
                yield return null;
            }
            // On failure the error dialog's close runs ExitRoomTask, leaving or closing the room.
            if (!_ResultCheck(Result, false, ExitRoomTask))
            {
                yield break;
            }

            InitResultCheck();
            switch (Mode)
            {
                case eMODE.OWNER:
                    OwnCtrl.CreateRoomBattleServer(this);
                    break;
                case eMODE.VISITOR:
                    OwnCtrl.EnterRoomBattleServer();
                    break;
                case eMODE.WATCHER:
                    // Watchers skip the battle server step.
                    Result = eRESULT.SUCCESS;
                    break;
            }
            //タスク完了まで待機
            while (true)
            {
                if (Result != eRESULT.IDLE) { break; }
                yield return null;
            }
            if (!_ResultCheck(Result, false, ExitRoomTask))
            {
                yield break;
            }

            // Stops the timer so a later TIMEOUT cannot overwrite the successful Result.
            BattleCoroutine.GetInstance().StopCoroutine(timeOutCoroutine);

            RoomBase.ConnectController = this;

            // 名前受信
            EventExtension.Call(OnConnect);
        }


        /// <summary>
        /// Stops any running timer before starting a fresh one, so one timer runs per stage.
        /// </summary>
        private void InitResultCheck()
        {
            Result = eRESULT.IDLE;
            if (timeOutCoroutine != null)
            {
                BattleCoroutine.GetInstance().StopCoroutine(timeOutCoroutine);
            }
            timeOutCoroutine = BattleCoroutine.GetInstance().StartCoroutine(TimeMeasurement(TIMEOUT_SEC));
        }

        /// <summary>ネットワーク切断後の復帰</summary>
        /// <returns>復帰成功か</returns>
        public IEnumerator ReSetConnectCoroutine()
        {
            Result = eRESULT.IDLE;
            if (timeOutCoroutine != null)
            {
                BattleCoroutine.GetInstance().StopCoroutine(timeOutCoroutine);
            }
            timeOutCoroutine = BattleCoroutine.GetInstance().StartCoroutine(TimeMeasurement(TIMEOUT_SEC));

            yield return ConnectRealTimeNetworkAgent();
            while (true)
            {
                if (NetworkAgent.isOpen())
                {
                    Result = eRESULT.SUCCESS;
                    break;
                }
                if (Result != eRESULT.IDLE) { break; }
                yield return null;
            }
            // A failure here returns to My Page when the dialog closes, and the agent is dropped
            // at once.
            if (!_ResultCheck(Result, true))
            {
                DestroyRealTimeNetwork();
                yield break;
            }

            BattleCoroutine.GetInstance().StopCoroutine(timeOutCoroutine);

            // The timer was stopped just above and is not restarted, so this wait ends only when
            // Result is set from outside.
            Result = eRESULT.IDLE;

            OwnCtrl.InitilizeRoomBattleServer(RoomID);

            //タスク完了まで待機
            while (true)
            {
                if (Result != eRESULT.IDLE) { break; }
                yield return null;
            }
            if (!_ResultCheck(Result, false, ExitRoomTask))
            {
                yield break;
            }

            // The controller's Init gets a fresh 10 second timer.
            InitResultCheck();
            OwnCtrl.Init();

            //タスク完了まで待機
            while (true)
            {
                if (Result != eRESULT.IDLE) { break; }
                yield return null;
            }
            if (!_ResultCheck(Result, true))
            {
                DestroyRealTimeNetwork();
                yield break;
            }

            // 名前受信
            EventExtension.Call(OnConnect);
        }


        /// <summary>時間計測用コルーチン</summary>
        /// <param name="timeout">経過秒</param>
        private IEnumerator TimeMeasurement(float timeout)
        {
            // Stopwatch counts real elapsed time, independent of Unity's time scale.
            var sw = new Stopwatch();

            sw.Start();
            while (sw.Elapsed.TotalSeconds < timeout)
            {
                yield return null;
            }

            // Fires only if the coroutine was not stopped before the limit.
            Result = eRESULT.TIMEOUT;     //タイムアウト
        }


        /// <summary>リアルタイム通信の破棄</summary>
        public void DestroyRealTimeNetwork()
        {
            // Can be called repeatedly; later calls do nothing once the agent is null.
            if (NetworkAgent != null)
            {
                NetworkAgent.DestroyObj();
                NetworkAgent = null;
            }
        }
        #endregion

        #region 非公開関数
        private void ExitRoomTask()
        {
            PlayerController room = OwnCtrl;
            // An owner closes the room; visitors and watchers send a leave request with RoomID.
            if (Mode == eMODE.OWNER)
            {
                OpenRoomBattleCloseRoomTask cr = new OpenRoomBattleCloseRoomTask(IsOfflineTournament);
                room.ConnectAPI(cr);
            }
            else
            {
                OpenRoomBattleLeaveRoomTask lr = new OpenRoomBattleLeaveRoomTask(IsOfflineTournament);
                lr.SetParameter(RoomID);
                room.ConnectAPI(lr);
            }
            DestroyRealTimeNetwork();
        }

        private IEnumerator ConnectRealTimeNetworkAgent()
        {
            // Discards any existing agent first, since the old connection may have dropped.
            ToolboxGame.DestroyNetworkAgent();
            yield return ToolboxGame.CreateRealtTimeNetworkBattleAgent();
            NetworkAgent = ToolboxGame.RealTimeNetworkBattle;

            switch (Mode)
            {
                case eMODE.OWNER:
                case eMODE.VISITOR:
                    PlayerControllerForOwn ownCtrl = OwnCtrl as PlayerControllerForOwn;
                    // Only owners and visitors hook OnAck; a watcher's controller is not
                    // PlayerControllerForOwn.
                    NetworkAgent.OnAck = ownCtrl.OnAck;       //コールバックを設定
                    break;
            }

            // Connects with the viewer id and the room id as a string.
            NetworkAgent.Connect(PlayerStaticData.UserViewerID, RoomID.ToString());

            // The Unity object test skips the status update when no battle agent exists.
            if (ToolboxGame.RealTimeNetworkBattle)
            {
                ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Room);
            }
        }
        #endregion


        #region エラーハンドリング

        bool _ResultCheck(eRESULT result, bool in_ReturnHome = false, Action inDialogCloseAction = null)
        {
            // in_ReturnHome takes precedence: with it set, the close action goes home and
            // inDialogCloseAction is ignored.
            Action<string, string> errDisp = (head, body) =>
            {
                DialogBase dialog = ErrorDialog.Dialog.Create("TIMEOUT_NORETRY");
                dialog.SetTitleLabel(head);
                dialog.SetText(body, false);
                if (in_ReturnHome)
                {
                    dialog.OnClose = () => { _GoHome(); };
                }
                else if (inDialogCloseAction != null) {
                    dialog.OnClose = () => { inDialogCloseAction(); };
                }
                UIManager.GetInstance().OnReadyViewScene();
            };

            SystemText SystemText = Data.SystemText;

            // IDLE and TIMEOUT show a dialog and return false, ERROR returns false without one,
            // and SUCCESS returns true.
            switch (result)
            {
                case eRESULT.IDLE:      //何者かによって視点変更された、もしくはクライアントのミス等で状態遷移失敗
                    errDisp(SystemText.Get("ErrorHeader_0012"), SystemText.Get("Error_0012"));
                    return false;
                case eRESULT.TIMEOUT:
                    errDisp(SystemText.Get("ErrorHeader_0006"), SystemText.Get("Error_0006"));
                    return false;
                case eRESULT.ERROR:     //エラーが発生した
                    return false;
            }

            return true;
        }

        void _GoHome()
        {
            // The owner closes the room on the server and changes view in its callback; visitors
            // and watchers change view directly.
            switch (Mode)
            {
                case eMODE.OWNER:
                    OpenRoomBattleCloseRoomTask task = new OpenRoomBattleCloseRoomTask(IsOfflineTournament);
                    RoomUIClass.StartCoroutine(Toolbox.NetworkManager.Connect(task, _MoveView, null, null, true, false, true));
                    break;
                case eMODE.VISITOR:
                    _MoveView(NetworkTask.ResultCode.Error);
                    break;
                case eMODE.WATCHER:
                    _MoveView(NetworkTask.ResultCode.Success);
                    break;
            }
        }

        /// <summary>
        /// The result code is not used; the view always moves to My Page and the room info is
        /// cleared.
        /// </summary>
        void _MoveView(NetworkTask.ResultCode in_ResultCode)
        {
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
            RoomBase.DestroyMyRoomInfo();
        }
        #endregion
    }
}
