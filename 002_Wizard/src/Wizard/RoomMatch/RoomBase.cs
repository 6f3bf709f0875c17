/*
 * Runs a room-match lobby screen: Initialize sets up buttons, the top bar, the card detail and
 * deck list views, a matching object and a connection checker, then starts the Setup coroutine.
 * Setup loads the background assets and attaches handlers to the own and opponent player targets
 * of the static ConnectController. It then either does first-time setup or reconnects after a
 * battle, restoring saved opponent data and comments from PlayerPrefs. Update counts the owner
 * idle timeout and, once the room-ready event arrives and no deck load is running, hands control
 * to the matching object. Static state survives scene changes until DestroyMyRoomInfo clears it,
 * and subclasses draw the screen through the abstract hooks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Cute;
using Cute.Lz4;

using Wizard;
using Wizard.UIFriend;

namespace Wizard.RoomMatch
{
    /// <summary>
    /// Subclasses supply the player and opponent displays and react to room events through the
    /// abstract and virtual hooks below; this base owns the network, timeout and ready-state flow.
    /// </summary>
    public abstract class RoomBase : MonoBehaviour
    {
        /// <summary>
        /// Seconds the cancel-ready button stays greyed after readying. The wait loop runs while
        /// the timer is at most this value, so it ends on the first frame past 1.0 seconds.
        /// </summary>
        const float WAIT_CANCEL_READY_TIME = 1.0f;
        /// <summary>
        /// Size of COMMENT. InitializeComment fills indexes 0 to 3, and OnBtnShowComments looks up
        /// one child button per index.
        /// </summary>
        private const int COMMENT_NUM = 4;

        /// <summary>
        /// Asset names for the background texture and the background effect. SetupBase resolves
        /// them to paths for loading as a group, and SetupBG resolves them again with the last flag
        /// set to true to fetch the loaded objects.
        /// </summary>
        private const string _BgImageName = "bg_mausoleum_1_1";
        private const string _BgMaterialName = "scn_bg_mausoleum_1";

        /// <summary>
        /// 30 * 60 = 1800 seconds of unscaled time. Update adds up this much while the owner waits,
        /// and then leaves the room.
        /// </summary>
        private const float TIMEOUT_TIME = 30 * 60f;

        /// <summary>
        /// Set in Initialize and returned by GetInstance; it holds the most recently initialized
        /// room.
        /// </summary>
        private static RoomBase main;

        public delegate void ChangeScene(UIManager.ViewScene in_NextScene, UIManager.ChangeViewSceneParam in_Param);

        /// <summary>
        /// Static, so it outlives this component across scene changes. DestroyMyRoomInfo sets it to
        /// null, which is why many handlers check it before use.
        /// </summary>
        public static RoomConnectController ConnectController;

        /// <summary>
        /// Set to true in OnRoomReady. It stops Update's ready and timeout checks, and makes
        /// ReleaseNetworkAndCreateExitDialog quit the matching.
        /// </summary>
        private bool _isMatchingStart = false;

        /// <summary>
        /// A Matching_RoomWatch for spectators, otherwise a Matching_Room. Setup hands it to
        /// RealTimeNetworkBattle.returnMatching, and OnRoomReady starts it.
        /// </summary>
        private Matching _matching;

        /// <summary>
        /// Paths of the room's background assets plus the particle shader paths that SetupBG adds.
        /// ReleaseResource removes this group, and FriendApplyButtonCallBack passes it to
        /// FriendTaskClass.Init.
        /// </summary>
        public List<string> RoomResourcePathList { get; set; }

        /// <summary>
        /// Top bar of this screen. SetFooterBackBtnEnable uses it to toggle the back button.
        /// </summary>
        private NguiObjs _topBarObject;

        /// <summary>
        /// Asset group of the deck currently being shown. It is set back to null once the group has
        /// been removed.
        /// </summary>
        private List<string> _loadCardAssetList;

        /// <summary>
        /// Becomes true when the deck's asset load finishes. DeckViewClose removes the group only
        /// after that; while the load is still running, CardLoadCoroutine removes it itself.
        /// </summary>
        private bool _finishLoadCardAsset;

        /// <summary>
        /// True while CardLoadCoroutine runs. Update holds back OnRoomReady until it is false.
        /// </summary>
        private bool _existLoadCoroutine;

        /// <summary>デッキ詳細</summary>
        public UICardList UiCardList { get; set; }

        /// <summary>カード詳細</summary>
        public CardDetailUI CardDetail { get; set; }

        /// <summary>デッキ選択確認ダイアログ</summary>
        protected DialogBase _deckDialog { get; set; }

        /// <summary>デッキ選択確認ダイアログ</summary>
        public static DialogBase DeckConfirmDialog { get; set; }

        /// <summary>
        /// Instantiated once in InitializeDeckConfirm and parented under this object.
        /// </summary>
        [SerializeField]
        private GameObject _CardDetailPrefab;

        /// <summary>
        /// Instantiated once in InitializeDeckConfirm as the deck card list view.
        /// </summary>
        [SerializeField]
        private GameObject _DeckViewPrefab;

        /// <summary>
        /// Index of the "Detail" layer, looked up in InitializeDeckConfirm and shared by the card
        /// detail and the deck list.
        /// </summary>
        private static int DetailLayer;

        [SerializeField]
        private FriendTask FriendTaskClass;

        /// <summary>
        /// Whatever the inspector assigns here, Initialize replaces it with a new RoomInviteFriend
        /// bound to this room.
        /// </summary>
        [SerializeField]
        protected RoomInviteFriend RoomInviteFriendClass;

        /// <summary>
        /// Instantiated each time the comment dialog opens. It needs children named Button0 to
        /// Button3, each with a child named Label.
        /// </summary>
        [SerializeField]
        private GameObject m_commentDialog;

        /// <summary>ステージ選択ダイアログ</summary>
        [HideInInspector]
        public DialogBase StageSelectDialog { get; set; }

        /// <summary>
        /// Instantiated by OnBtnStageSelect as the content of the stage dialog.
        /// </summary>
        [SerializeField]
        private GameObject _stageSelectPrefab;

        [SerializeField]
        private SpriteRenderer _BgSprite;//背景

        [SerializeField]
        private GameObject _BgEffect;//背景エフェクト

        /// <summary>
        /// SetReady shows this button and the cancel button one at a time; spectators get neither.
        /// </summary>
        [SerializeField]
        private UISprite m_btnReady;

        [SerializeField]
        private UISprite m_btnCancelReady;

        /// <summary>
        /// Set by DeckViewClose and cleared by DeckCardListView. CardLoadCoroutine checks it after
        /// loading and again one frame after filling the list, so a close made mid-load wins.
        /// </summary>
        private bool _deckViewCloseRequest;

        /// <summary>
        /// Handle of WaitCancelReadyCoroutine. The coroutine runs on the UIManager rather than on
        /// this component, so onClose stops it there.
        /// </summary>
        Coroutine WaitCancelReady;

        /// <summary>
        /// Shows the display room ID, zero-padded to five digits by SetupBase.
        /// </summary>
        [SerializeField]
        private UILabel m_labelRoomID;

        /// <summary>
        /// Static. While it is true, Setup takes the reconnect-after-battle branch instead of
        /// first-time setup. SetupFirstOnly and OnAlreadySetup set it; DestroyMyRoomInfo and
        /// DestoryMyRoomInfoCoroutine clear it.
        /// </summary>
        protected static bool isAlreadySetup = false;

        /// <summary>
        /// Only subclasses can read it; anyone may assign it.
        /// </summary>
        public bool isRecoveryRoom { protected get; set; }

        /// <summary>ルーム情報保持</summary>
        protected static Player saveOpponentData = null;

        /// <summary>オンライン大会を終了したか</summary>
        public static bool IsMatchingFinish { get; set; }

        /// <summary>
        /// Guard so that AttachEvent registers the handlers only once per instance. Setup clears it
        /// only on first-time setup.
        /// </summary>
        private bool _isEventSetting = false;

        /// <summary>
        /// Preset comment texts filled by InitializeComment; the index is the emote id sent by
        /// Emote.
        /// </summary>
        public static string[] COMMENT = new string[COMMENT_NUM];

        /// <summary>
        /// Runs the alive check on the opponent. It is stopped and set to null in onClose and in
        /// ReleaseNetworkAndCreateExitDialog.
        /// </summary>
        private RoomConnectChecker _roomConnectChecker;

        /// <summary>
        /// Copy of IsOfflineTournament taken in Initialize. It picks MyPage menu index 3 rather
        /// than 2 when going back.
        /// </summary>
        private bool _isEventRoom = false;

        /// <summary>
        /// Background effect instance; SetupBG creates it only while this is null.
        /// </summary>
        private GameObject _backEffectObject = null;
        /// <summary>
        /// Seconds the owner has waited, reset in Setup and compared with TIMEOUT_TIME in Update.
        /// </summary>
        private float _timer;
        /// <summary>
        /// Lets Update count the timeout. Cleared when the timeout fires, on leaving through
        /// ExitOrRelease, and in OnRoomReady.
        /// </summary>
        private bool _timeoutFlg;

        /// <summary>
        /// Set by the opponent's OnRoomReady event and consumed by Update, which calls OnRoomReady
        /// once no deck load is running.
        /// </summary>
        private bool _isRoomReady;

        /// <summary>
        /// Must be set through InitializeRoot before Initialize, because the top bar is created
        /// under _roomRoot.gameObject.
        /// </summary>
        private RoomRoot _roomRoot;

        /// <summary>
        /// Returns null until some room has run Initialize.
        /// </summary>
        public static RoomBase GetInstance()
        {
            return main;
        }

        /// <summary>相手が存在するか</summary>
        public bool IsExistOppo
        {
            get
            {
                return _isExistOppo;
            }
        }

        /// <summary>自分が準備中か</summary>
        public bool IsReady
        {
            get
            {
                return _isReady;
            }
        }

        /// <summary>UIを取得</summary>
        public UIBase UIBase
        {
            get
            {
                return _roomRoot;
            }
        }

        /// <summary>
        /// Called by SetExistOpponent only when presence changes, or on its first call whatever the
        /// value.
        /// </summary>
        protected abstract void OnChangeExistOpponent(bool exist, bool beforeValue);

        /// <summary>
        /// Called at the end of SetReady after the buttons and the footer have been updated.
        /// </summary>
        protected virtual void OnChangeReady(bool ready) { }

        /// <summary>
        /// Releases the network and shows an exit dialog. SettingDialogCloseToGoHome then clears
        /// the static room state at once and returns to MyPage when the dialog is closed.
        /// </summary>
        public virtual void GuestSelfDisconnectExitRoom()
        {
            var systemText = Data.SystemText;
            DialogBase d = ReleaseNetworkAndCreateExitDialog(systemText.Get("Common_0021"), systemText.Get("RoomBattle_0049"));
            SettingDialogCloseToGoHome(d);
        }

        /// <summary>
        /// Same teardown as GuestSelfDisconnectExitRoom, with a different message.
        /// </summary>
        public virtual void OwnerExitDialog()
        {
            DialogBase d = ReleaseNetworkAndCreateExitDialog(Data.SystemText.Get("Common_0021"), Data.SystemText.Get("RoomBattle_0026"));
            SettingDialogCloseToGoHome(d);
        }

        public abstract void UpdatePlayerWinCount(int win);

        public abstract void UpdateEnemyWinCount(int win);

        public abstract void SetPlayerAliveCheckDisp(bool disp);

        public abstract void SetOpponentAliveCheckDisp(bool disp);

        public abstract void PlayerCommentReset();

        public abstract void EnemyCommentReset();

        protected abstract void OnClickReadyButton();

        protected abstract void OnClickCancelReadyButton();

        protected abstract void PlayerCommentChange(int id);

        protected abstract void EnemyCommentChange(int id);

        /// <summary>招待のキャンセルをした直後の呼び出しを想定</summary>
        public abstract void OnInviteCancel();

        public abstract IEnumerator DisplayInviteFriendInfo(RoomVisitor friend);

        /// <summary>接続するだけの情報のセットアップ</summary>
        protected abstract IEnumerator SetupOnlyReturnRoom(bool isBattleEnd);

        /// <summary>
        /// Awaited on every Setup that gets this far; isBattleEnd is true when returning to the
        /// room.
        /// </summary>
        protected abstract IEnumerator SetupAfterNodeConnect(bool isBattleEnd);

        /// <summary>
        /// Awaited after the connection reporter and returnMatching are set, just before comments
        /// are restored.
        /// </summary>
        protected abstract IEnumerator SetupFinish(bool isBattleEnd);

        protected abstract void OnPlayerEventOwnReady();

        protected abstract void OnPlayerEventOwnReadyCancel();

        protected abstract void OnPlayerEventOwnKick();

        protected abstract void OnPlayerEventOpponentEnterRoom();

        protected abstract void OnPlayerEventOpponentExit();

        protected abstract void OnPlayerEventOpponentReady();

        protected abstract void OnPlayerEventOpponentReadyCancel();

        protected abstract void OnPlayerEventOpponentSelectDeckOpen();

        protected abstract void OnCloseRoom();

        /// <summary>
        /// Lets subclasses close their own dialogs as part of CloseAllDialog.
        /// </summary>
        protected virtual void CloseDialog() { }

        /// <summary>
        /// Called last in OnRoomReady, after the matching has been set up and _isMatchingStart set.
        /// </summary>
        protected virtual void OnMatchingStart() { }

        /// <summary>
        /// First entry into the room only. Emote ids are reset to -1, meaning none, and the current
        /// free convention id is stored. The win counters are zeroed only when no saved opponent
        /// data exists.
        /// </summary>
        protected virtual void SetupFirstOnly()
        {
            // Starts from whether the opponent target is valid, which also starts or stops the
            // alive check.
            SetExistOpponent(ConnectController.OppoCtrl.Target.IsValid);
            isAlreadySetup = true;
            PlayerCommentReset();
            EnemyCommentReset();
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_MINE, -1);
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_ENEMY, -1);
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_CONVENTION_ID, Data.ArenaActiveList.FreeConvention.Id);

            if (saveOpponentData == null)
            {
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_WIN_MINE, 0);
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_WIN_ENEMY, 0);
            }
        }

        /// <summary>
        /// Runs first in Setup, before any assets load or any reconnect happens.
        /// </summary>
        protected virtual void SetupSoon()
        {
        }

        /// <summary>
        /// Runs after the event handlers are attached and before the alive indicators are hidden.
        /// </summary>
        protected virtual void SetupSecond()
        {
        }

        /// <summary>
        /// Runs only on the reconnect branch and only when saved opponent data exists.
        /// </summary>
        protected virtual void SetupRecovery()
        {
        }

        /// <summary>
        /// Steps run in a fixed order: load assets and background, attach events, store the room
        /// identity, then either first-time setup or reconnect-and-restore, then the subclass
        /// stages, comment restore and clearing of saved data.
        /// </summary>
        private IEnumerator Setup()
        {
            // Treated as a return from battle when setup already ran or opponent data was saved.
            // For example, a first entry has both false, so isBattleEnd stays false.
            bool isBattleEnd = false;

            if (isAlreadySetup || saveOpponentData != null)
            {
                isBattleEnd = true;
            }

            //接続する前に事前に解放する。
            SetupSoon();

            yield return SetupBase();

            if (!isAlreadySetup)
            {
                _isEventSetting = false;
            }
            AttachEvent();

            SetupSecond();

            SetPlayerAliveCheckDisp(false);
            SetOpponentAliveCheckDisp(false);

            // Restarts the idle timeout; Update counts it only for the owner.
            _timer = 0;
            _timeoutFlg = true;

            // Stores the room identity and rule in PlayerPrefs. The convention flag is stored as 1
            // or 0.
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_ID, ConnectController.RoomID);
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_DISPLAY_ID, ConnectController.DisplayRoomID);
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_RULE, (int)ConnectController.Rule);
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_IS_CONVENTION, ConnectController.IsOfflineTournament ? 1 : 0);

            //再接続出来るままバトルに行った場合にバトル後を見越し初期化して再接続
            if (!isAlreadySetup)
            {
                SetupFirstOnly();
            }
            else
            {
                // Drops the old real-time network before reconnecting. If the reconnect fails,
                // Setup ends here and none of the later steps run.
                ReleaseRealTimeNetwork();
                yield return StartCoroutine(ConnectController.ReSetConnectCoroutine());
                if (ConnectController.Result != RoomConnectController.eRESULT.SUCCESS)
                {
                    yield break;
                }

                // A return from battle assumes the opponent is still in the room.
                SetExistOpponent(true);

                if (saveOpponentData != null)
                {
                    SetupRecovery();

                    // For an offline tournament, the convention id comes back from PlayerPrefs.
                    // The convention info is fetched with parameter 0, then the deck entry count
                    // is taken from the custom deck count.
                    if (ConnectController.IsOfflineTournament)
                    {
                        Data.ArenaActiveList.FreeConvention.Id = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_CONVENTION_ID);
                        var task = new DeckConventionInfoTask();
                        task.SetParameter(0);
                        yield return StartCoroutine(Toolbox.NetworkManager.Connect(task));
                        Data.ArenaActiveList.FreeConvention.DeckEntryNum = GameMgr.GetIns().GetDataMgrIns().GetCustomDeckNum(true);
                    }
                }

                yield return SetupOnlyReturnRoom(isBattleEnd);
                //相手情報の復活
                if (saveOpponentData != null)
                {
                    ConnectController.OppoCtrl.Target.Name = saveOpponentData.Name;
                    ConnectController.OppoCtrl.Target.Emblem = saveOpponentData.Emblem;
                    ConnectController.OppoCtrl.Target.Degree = saveOpponentData.Degree;
                    ConnectController.OppoCtrl.Target.Country = saveOpponentData.Country;
                    ConnectController.OppoCtrl.Target.Rank = saveOpponentData.Rank;
                    ConnectController.OppoCtrl.Target.IsOfficialUser = saveOpponentData.IsOfficialUser;
                    ConnectController.OppoCtrl.Target.IsFriend = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.ROOM_MATCH_ENEMY_IS_FRIEND);
                }
                // -1 means no emote, so the check after SetupAfterNodeConnect shows only an emote
                // received since the reconnect.
                ConnectController.OppoCtrl.Target.LastEmoteId = -1;
                // Sends the win counts; the OnNotifyWin handlers then refresh both counters from
                // PlayerPrefs.
                ConnectController.OwnCtrl.NotifyWin();
            }

            yield return StartCoroutine(SetupAfterNodeConnect(isBattleEnd));

            if (ConnectController != null)
            {
                // A pending opponent emote, meaning any value other than -1, is shown before the
                // saved comments are restored.
                if (ConnectController.OppoCtrl.Target.LastEmoteId != -1)
                {
                    EnemyCommentChange(ConnectController.OppoCtrl.Target.LastEmoteId);
                    ConnectController.OwnCtrl.Target.LastEmoteId = -1;
                }
                // Only players run the connection reporter, under the room category. OnRoomReady
                // and DestroyMyRoomInfo stop it.
                if (!ConnectController.IsWatch)
                {
                    ConnectController.NetworkAgent.connectionReporter.SetCategory(RealTimeNetworkAgent.EmitCategory.room);
                    ConnectController.NetworkAgent.connectionReporter.StartReporter();
                }
            }
            // Lets the battle side return to this room's matching object.
            ToolboxGame.RealTimeNetworkBattle.returnMatching = _matching;
            //ゲーム情報送る
            VideoHostingUtil.SetHUDScene(VideoHostingUtil.HUDScene.RoomMatchRobby);
            yield return StartCoroutine(SetupFinish(isBattleEnd));
            SetupCommentRestore(isBattleEnd);
            // Cleared here so that a later Setup counts as a return only if new opponent data is
            // saved.
            saveOpponentData = null;

            //保存されていたメッセージを復活させる
            if (ConnectController != null)
            {
                // The as-cast is null for any other controller type, and then no saved messages
                // are replayed.
                var playerController = ConnectController.OppoCtrl as PlayerControllerForOpponent;

                if (playerController != null)
                {
                    playerController.SaveMessagePlay();
                }
                UIManager.GetInstance().OnReadyViewScene();
            }
            if (ConnectController != null)
            {
                ConnectController.isStartBeforeBattle = false;
            }
        }

        /// <summary>
        /// Reads both emote ids from PlayerPrefs, where -1 means none. For example, mine=2,
        /// enemy=-1 and isBattleEnd=true shows own comment 2, skips the enemy comment and sends
        /// emote 2 again. Spectators never send.
        /// </summary>
        private void SetupCommentRestore(bool isBattleEnd)
        {
            int mineComment = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_MINE);
            int enemyComment = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_ENEMY);
            _lastSendComment = mineComment;
            if (mineComment != -1)
            {
                PlayerCommentChange(mineComment);
            }
            if (enemyComment != -1)
            {
                EnemyCommentChange(enemyComment);
            }
            if (isBattleEnd && !ConnectController.IsWatch && _lastSendComment != -1)
            {
                ConnectController.OwnCtrl.Emote(_lastSendComment);
            }
        }

        /// <summary>
        /// Last own emote id, -1 when none. It is sent again when the owner sees the opponent enter
        /// and after a battle.
        /// </summary>
        private int _lastSendComment = -1;

        /// <summary>
        /// Defaults a None rule to Normal. It loads the two background assets as one group and
        /// waits for them, builds the background, and registers this screen as the controller's
        /// RoomUIClass. For example, room ID 42 is shown as "00042".
        /// </summary>
        private IEnumerator SetupBase()
        {
            UIManager.GetInstance()._Footer.InviteIconDisp(false);

            if (ConnectController.Rule == RoomConnectController.eRule.None)
            {
                ConnectController.Rule = RoomConnectController.eRule.Normal;
            }
            RoomResourcePathList = new List<string>();
            RoomResourcePathList.Add(Toolbox.ResourcesManager.GetAssetTypePath(_BgImageName, ResourcesManager.AssetLoadPathType.StoryBackground, false));
            RoomResourcePathList.Add(Toolbox.ResourcesManager.GetAssetTypePath(_BgMaterialName, ResourcesManager.AssetLoadPathType.Effect2D, false));

            yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(RoomResourcePathList, null, true));

            SetupBG();

            ConnectController.RoomUIClass = this;

            m_labelRoomID.text = ConnectController.DisplayRoomID.ToString("00000");
        }

        /// <summary>
        /// Builds a sprite over the whole loaded texture with pivot Vector2.zero, the bottom-left
        /// corner. The effect is created only once per instance and scaled by 320. Its shader paths
        /// are added to RoomResourcePathList so that ReleaseResource frees them as well.
        /// </summary>
        private void SetupBG()
        {
            var resMgr = Toolbox.ResourcesManager;

            // BGテクスチャをスプライトに変換
            Texture2D texture = resMgr.LoadObject<Texture2D>(resMgr.GetAssetTypePath(_BgImageName, ResourcesManager.AssetLoadPathType.StoryBackground, true), true, false);
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            sprite.name = texture.name;

            // BG表示
            _BgSprite.sprite = sprite;
            ScenarioUI.SetBgSpriteScale(_BgSprite);

            // BGエフェクトの生成
            if (_backEffectObject == null)
            {
                _backEffectObject = Instantiate(resMgr.LoadObject(resMgr.GetAssetTypePath(_BgMaterialName, ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject);
                _backEffectObject.transform.SetParent(_BgEffect.transform);
                _backEffectObject.transform.localScale = Vector3.one * 320;

                RoomResourcePathList.AddRange(GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader(_backEffectObject, null, false, false));

                _backEffectObject.SetActive(true);
            }
        }

        /// <summary>
        /// Must be called before Initialize; see _roomRoot.
        /// </summary>
        public void InitializeRoot(RoomRoot root)
        {
            _roomRoot = root;
        }

        /// <summary>
        /// Call order matters. main is set first, and the checker and matching exist before Setup
        /// starts, because Setup's SetExistOpponent uses the checker. The ready handlers are added
        /// with +=. The footer index is 3 for a tournament and 2 otherwise, the same split as
        /// CreateBackSceneParam. The screen is kept awake until onClose.
        /// </summary>
        public virtual void Initialize()
        {
            main = this;
            _isEventRoom = ConnectController.IsOfflineTournament;

            UIEventListener.Get(m_btnReady.gameObject).onClick += OnBtnReady;
            UIEventListener.Get(m_btnCancelReady.gameObject).onClick += OnBtnCancelReady;

            if (ConnectController.IsWatch)
            {
                m_btnReady.gameObject.SetActive(false);
                m_btnCancelReady.gameObject.SetActive(false);
            }

            // 上部バー
            InitializeTopBarAndSceneChange();

            // デッキ詳細
            InitializeDeckConfirm();
            RoomInviteFriendClass = new RoomInviteFriend(this);

            InitializeComment();

            if (ConnectController.IsOfflineTournament)
            {
                UIManager.GetInstance()._Footer.UpdateCurrentIndex(3);  // フッター強制切り替え
            }
            else
            {
                UIManager.GetInstance()._Footer.UpdateCurrentIndex(2);  // フッター強制切り替え
            }

            UIManager.GetInstance().closeInSceneLoadingBattle();

            _isRoomReady = false;
            _isMatchingStart = false;

            if (ConnectController.IsWatch)
            {
                _matching = new Matching_RoomWatch(UIManager.GetInstance());
                _roomConnectChecker = new RoomConnectChecker(this, ConnectController, null);
            }
            else
            {
                _matching = new Matching_Room(ConnectController.IsOfflineTournament, UIManager.GetInstance());
                _roomConnectChecker = new RoomConnectChecker(this, ConnectController, _matching as Matching_Room);
                (_matching as Matching_Room).Rule = ConnectController.Rule;
            }
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            StartCoroutine(Setup());
        }

        /// <summary>
        /// Fills the four preset comment texts; the order matches the emote ids 0 to 3.
        /// </summary>
        private void InitializeComment()
        {
            COMMENT[0] = Data.SystemText.Get("RoomBattle_0027");
            COMMENT[1] = Data.SystemText.Get("RoomBattle_0028");
            COMMENT[2] = Data.SystemText.Get("RoomBattle_0029");
            COMMENT[3] = Data.SystemText.Get("RoomBattle_0030");
        }

        /// <summary>
        /// Creates the hidden card detail and deck list views. The flavor text, voice and evolution
        /// buttons are enabled only outside two-pick, and in two-pick the list is capped at 30
        /// cards. DeckViewClose is passed as the list's close callback.
        /// </summary>
        private void InitializeDeckConfirm()
        {
            DetailLayer = LayerMask.NameToLayer("Detail");

            // カード詳細
            CardDetail = Instantiate(_CardDetailPrefab).GetComponent<CardDetailUI>();
            CardDetail.transform.parent = transform;
            CardDetail.transform.localPosition = Vector3.zero;
            CardDetail.transform.localScale = Vector3.one;
            CardDetail.Initialize(DetailLayer);
            if (!ConnectController.IsTwoPick)
            {
                CardDetail.IsShowFlavorTextButton = true;
                CardDetail.IsShowVoiceButton = true;
                CardDetail.IsShowEvolutionButton = true;
            }
            CardDetail.gameObject.SetActive(false);

            // デッキ一覧表示
            UiCardList = Instantiate(_DeckViewPrefab).GetComponent<UICardList>();
            UiCardList.Init(this.gameObject, CardDetail, null, new Action(DeckViewClose), LayerMask.LayerToName(DetailLayer), true, null, 40);
            UiCardList.SetActive(false);
            if (ConnectController.IsTwoPick)
            {
                UiCardList.SetMaxCardNum(30);
            }
        }

        /// <summary>ダイアログ作成用コールバック格納</summary>
        protected void SettingDialogCloseToGoHome(DialogBase dialog)
        {
            DestroyMyRoomInfo();
            dialog.OnClose = () => {
                var nextSceneParam = CreateBackSceneParam();
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, nextSceneParam);
            };
        }

        /// <summary>
        /// Menu index 2 for a normal room and 3 for an event room. The flag is copied into a local
        /// first, so the callback uses the value from when the parameter was built.
        /// </summary>
        private UIManager.ChangeViewSceneParam CreateBackSceneParam()
        {
            var nextSceneParam = new UIManager.ChangeViewSceneParam();

            nextSceneParam.MyPageMenuIndex = 2;
            if (_isEventRoom)
            {
                nextSceneParam.MyPageMenuIndex = 3;
            }
            nextSceneParam.IsCutCardMotion = true;
            var isEventRoom = _isEventRoom;
            nextSceneParam.OnFinishChangeView = () =>
            {
                var myPage = MyPageUINew.GetInstance();
                if (isEventRoom)
                {
                    myPage.GotoConventionTop();
                }
                else
                {
                    myPage.GoToRoomMatch();
                }
            };
            return nextSceneParam;
        }

        /// <summary>
        /// The top bar's back target is MyPage, with the same parameter as every other way out of
        /// the room.
        /// </summary>
        private void InitializeTopBarAndSceneChange()
        {
            var nextSceneParam = CreateBackSceneParam();

            GameObject topBarObject;
            string title = RoomRuleSetting.GetTopBarString(ConnectController.Rule);

            UIManager.GetInstance().RemoveNowSceneBackButtonParameter();
            topBarObject = UIManager.GetInstance().CreateTopBar(_roomRoot.gameObject, title, UIManager.ViewScene.MyPage, false, nextSceneParam);
            _topBarObject = topBarObject.GetComponent<NguiObjs>();
        }

        /// <summary>
        /// Releases the background assets and re-enables the footer, which may have been disabled
        /// while ready. It destroys the deck list, hides the card detail and stops the alive check.
        /// The cancel-wait coroutine is stopped on the UIManager that runs it. Finally it restores
        /// the home HUD and the system sleep timeout.
        /// </summary>
        public virtual void onClose()
        {
            ReleaseResource();

            SetFooterBackBtnEnable(true);

            // ウインドウ破棄
            if (UiCardList != null)
            {
                Destroy(UiCardList.gameObject);
            }
            if (CardDetail != null)
            {
                CardDetail.gameObject.SetActive(false);
            }
            if (_roomConnectChecker != null)
            {
                _roomConnectChecker.StopAlive();
                _roomConnectChecker = null;
            }
            if (WaitCancelReady != null)
            {
                UIManager.GetInstance().StopCoroutine(WaitCancelReady);
            }

			VideoHostingUtil.SetHUDScene(VideoHostingUtil.HUDScene.Home);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }

        /// <summary>
        /// Removes the asset group and empties the list, so a second call does nothing further.
        /// </summary>
        private void ReleaseResource()
        {
            if (RoomResourcePathList != null)
            {
                Toolbox.ResourcesManager.RemoveAssetGroup(RoomResourcePathList);
                RoomResourcePathList.Clear();
            }
        }

        /// <summary>仕様としてEMIT通信も殺すものをダイアログ生成と同一視して生成</summary>
        protected DialogBase ReleaseNetworkAndCreateExitDialog(string title, string msg)
        {
            // 退出系
            // ダイアログ作成
            DialogBase retDialog = CreateDialog(title, msg);

            if (_roomConnectChecker != null)
            {
                _roomConnectChecker.StopAlive();
                _roomConnectChecker = null;
            }

            ReleaseRealTimeNetwork();

            if (_isMatchingStart)
            {
                Matching_Room matching = _matching as Matching_Room;
                if (matching != null)
                {
                    matching.IsStopChangeScene = true;
                    matching.IsOffViewAllEnable = false;
                    matching.QuitMatching();
                }
            }
            return retDialog;
        }

        /// <summary>
        /// Does nothing when the static controller has already been cleared.
        /// </summary>
        private void ReleaseRealTimeNetwork()
        {
            if (ConnectController != null)
            {
                ConnectController.DestroyRealTimeNetwork();
            }
        }

        /// <summary>
        /// Turns off the timeout. The owner closes the room and a guest exits it, and exitFunc is
        /// attached beforehand so the completion event starts the cleanup coroutine. A null
        /// in_Change, as on timeout, skips the scene change.
        /// </summary>
        private void ExitOrRelease(ChangeScene in_Change, UIManager.ViewScene in_NextScene, UIManager.ChangeViewSceneParam in_Param)
        {
            _timeoutFlg = false;
            Action exitFunc = () =>
            {
                StartCoroutine(DestoryMyRoomInfoCoroutine(in_Change, in_NextScene, in_Param));
            };

            // 自分がオーナーの時
            if (ConnectController.OwnCtrl.Target.IsOwner)
            {
                ConnectController.OwnCtrl.Target.OnCloseRoom = exitFunc;
                ConnectController.OwnCtrl.CloseRoom();
            }
            else
            {
                ConnectController.OwnCtrl.Target.OnExitRoom = exitFunc;
                ConnectController.OwnCtrl.ExitRoom(ConnectController.RoomID);
            }
        }

        /// <summary>
        /// Waits until the own connection drops before clearing the room state. isAlreadySetup is
        /// cleared even when the controller is already gone.
        /// </summary>
        private IEnumerator DestoryMyRoomInfoCoroutine(ChangeScene in_Change, UIManager.ViewScene in_NextScene, UIManager.ChangeViewSceneParam in_Param)
        {
            if (ConnectController != null)
            {
                yield return new WaitWhile(()=>
                {
                    return ConnectController.OwnCtrl.IsConnect == true;
                });

                DestroyMyRoomInfo();
            }
            isAlreadySetup = false;

            if (in_Change != null)
            {
                in_Change(in_NextScene, in_Param);
            }
        }

        /// <summary>
        /// Static teardown. It stops the reporter, destroys the network and sets the controller to
        /// null, then resets both result maps and clears any saved opponent data. The next Setup
        /// therefore counts as a first entry.
        /// </summary>
        public static void DestroyMyRoomInfo()
        {
            isAlreadySetup = false;

            if (ConnectController != null)
            {
                if (ConnectController.NetworkAgent != null)
                {
                    ConnectController.NetworkAgent.connectionReporter.StopReporter();
                }
                ConnectController.DestroyRealTimeNetwork();
                ConnectController = null;
            }

            //通信対戦がらみを削除しておく
            Data.InitializeRoomBattle.MyResultMap = new Dictionary<int, Dictionary<int, EventBattleResult>>();
            Data.InitializeRoomBattle.OppoResultMap = new Dictionary<int, Dictionary<int, EventBattleResult>>();

            ResetOpponentData();
        }

        /// <summary>
        /// Closes the friend, invite and deck dialogs, the subclass dialogs and then the shared
        /// room dialog.
        /// </summary>
        public void CloseAllDialog()
        {
            FriendTaskClass.DialogDestroy();

            RoomInviteFriendClass.DialogAllClose();
            if (_deckDialog != null)
            {
                _deckDialog.Close();
            }
            if (DeckConfirmDialog != null)
            {
                DeckConfirmDialog.Close();
            }
            CloseDialog();
            RoomConnectController.RoomDialog.CloseDialog();
        }

        /// <summary>
        /// Clears the room state, then goes to MyPage straight away.
        /// </summary>
        protected void ForceCloseRoom()
        {
            DestroyMyRoomInfo();
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, CreateBackSceneParam());
        }

        /// <summary>
        /// Starts or stops the alive check, and for the owner zeroes the stored enemy wins when the
        /// opponent is gone. For example, if the opponent leaves: exist=false and beforeValue=true,
        /// so the alive display is hidden, the owner play list is reset, readiness is cleared, and
        /// the hook is called with (false, true).
        /// </summary>
        private void SetExistOpponent(bool exist)
        {
            // 相手が存在するか
            bool beforeValue = _isExistOppo;

            // With no controller only the flag is cleared and the hook is not called.
            if (ConnectController == null)
            {
                _isExistOppo = false;
                return;
            }

            if (!ConnectController.IsWatch && exist)
            {
                _roomConnectChecker.StartAlive();
            }
            else
            {
                _roomConnectChecker.StopAlive();
                SetPlayerAliveCheckDisp(false);
            }

            if (exist)
            {
                RoomInviteFriendClass.DialogAllClose();
            }

            if (ConnectController.IsOwner && !exist)
            {
                //相手が抜けた際に相手の勝利数の初期化
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_WIN_ENEMY, 0);
            }

            // Runs only on a true-to-false change for a non-spectator, and the own controller is
            // assumed to be a PlayerControllerForOwn.
            if (!exist && beforeValue != exist && !ConnectController.IsWatch)
            {
                var controller = ConnectController.OwnCtrl as PlayerControllerForOwn;
                controller.InitPlayListRoomOwner();
            }

            if (!exist)
            {
                SetReady(false);
            }
            _isExistOppo = exist;
            // The first-call flag makes the hook run once even when the value stays false.
            if (exist != beforeValue || _setExistOpponentFirstCall)
            {
                _setExistOpponentFirstCall = false;
                OnChangeExistOpponent(_isExistOppo, beforeValue);
            }
        }

        /// <summary>
        /// Consumed by the first SetExistOpponent call that reaches the hook.
        /// </summary>
        private bool _setExistOpponentFirstCall = true;

        private bool _isExistOppo;

        private bool _isReady;

        /// <summary>準備完了／解除を設定</summary>
        protected void SetReady(bool ready)
        {
            _isReady = ready;
            var readyButtonEnable = !ConnectController.IsWatch && !_isReady;
            var readyCancelEnable = !ConnectController.IsWatch && _isReady;

            SetReadyButtonGameObjectActive(readyButtonEnable);
            m_btnCancelReady.gameObject.SetActive(readyCancelEnable);

            SetFooterBackBtnEnable(!_isReady);

            if (ready)
            {
                UIManager.SetObjectToGrey(m_btnCancelReady.gameObject, true);
                WaitCancelReady = UIManager.GetInstance().StartCoroutine(WaitCancelReadyCoroutine());
            }
            else
            {
                WaitCancelReady = null;
            }

            OnChangeReady(ready);
        }

        protected void SetReadyButtonEnable(bool enable)
        {
            SetButtonEnable(m_btnReady.gameObject, enable);
        }

        protected void SetReadyButtonLabel(string text)
        {
            m_btnReady.GetComponent<NguiObjs>().labels[0].text = text;
        }

        /// <summary>
        /// Sets the label colour and UIButton.isEnabled, then resets the sprite to the button's
        /// normal sprite.
        /// </summary>
        protected void SetButtonEnable(GameObject inButtonObject, bool inIsEnable)
        {
            inButtonObject.GetComponentInChildren<UILabel>().color = (inIsEnable ? LabelDefine.TEXT_COLOR_BUTTON_ENABLE : LabelDefine.TEXT_COLOR_BUTTON_DISABLE);
            var buttonSprite = inButtonObject.GetComponent<UIButton>();
            buttonSprite.isEnabled = inIsEnable;
            buttonSprite.GetComponent<UISprite>().spriteName = buttonSprite.normalSprite;
        }

        protected void SetReadyButtonGameObjectActive(bool enable)
        {
            m_btnReady.gameObject.SetActive(enable);
        }

        /// <summary>
        /// Hiding the cancel button while ready re-enables the footer and back buttons that
        /// SetReady disabled.
        /// </summary>
        protected void SetReadyCancelButtonGameObjectActive(bool enable)
        {
            if (IsReady && !enable)
            {
                SetFooterBackBtnEnable(true);
            }
            m_btnCancelReady.gameObject.SetActive(enable);
        }

        /// <summary>
        /// Hides the list. The group is removed here only if loading has already finished;
        /// otherwise the flag makes CardLoadCoroutine remove it after the load.
        /// </summary>
        public void DeckViewClose()
        {
            UiCardList.SetActive(false);

            //プリロード処理が動作している際に閉じるボタンを押した場合に表示する為データを消去
            if (_loadCardAssetList != null && _finishLoadCardAsset)
            {
                Toolbox.ResourcesManager.RemoveAssetGroup(_loadCardAssetList);
                _loadCardAssetList = null;
            }

            _deckViewCloseRequest = true;
        }

        /// <summary>
        /// Clears any earlier close request and shows the centre loading indicator, which
        /// CardLoadCoroutine closes.
        /// </summary>
        public void DeckCardListView(DeckData deck)
        {
            _deckViewCloseRequest = false;

            UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
            StartCoroutine(CardLoadCoroutine(deck));
        }

        /// <summary>
        /// Loads the deck's card assets as a group, fills the list and shows it. A close request or
        /// a cleared controller found after the load ends it early. In two-pick the deck name is
        /// left empty and the IDs are sorted.
        /// </summary>
        private IEnumerator CardLoadCoroutine(DeckData deck)
        {
            _finishLoadCardAsset = false;
            _existLoadCoroutine = true;

            if (null == deck)
            {
                _existLoadCoroutine = false;
                yield break;
            }

            var deckList = deck.GetCardIdList();
            var deckName = deck.GetDeckName();

            // 一覧削除
            UiCardList.RemoveData();
            if (ConnectController.IsTwoPick)
            {
                UiCardList.SetDeckName(string.Empty);
            }
            else
            {
                UiCardList.SetDeckName(deckName);
            }
            UiCardList.SetClan((CardBasePrm.ClanType)deck.GetDeckClassID());

            _loadCardAssetList = UiCardList.GetLoadFileList(deckList as List<int>);

            yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadCardAssetList, null, true));
            _finishLoadCardAsset = true;

            //読み込み終了前に閉じられた場合にプリロードデータを消して終了
            if (_deckViewCloseRequest == true)
            {
                UIManager.GetInstance().closeInSceneCenterLoading(true);
                Toolbox.ResourcesManager.RemoveAssetGroup(_loadCardAssetList);
                _loadCardAssetList = null;

                _existLoadCoroutine = false;
                yield break;
            }

            //読み込み終了後何か理由で消えていた場合は終了
            if (ConnectController == null)
            {
                _existLoadCoroutine = false;
                yield break;
            }

            if (ConnectController.IsTwoPick)
            {
                deckList = UIManager.GetInstance().getUIBase_CardManager().SortIDList(deckList);
            }

            // カード表示追加
            foreach (var loop_id in deckList)
            {
                UiCardList.addScrollItem(loop_id);
            }

            // Waits one frame after adding the items, then checks again for a close made in that
            // frame.
            yield return null;

            if (_deckViewCloseRequest == true)
            {
                UIManager.GetInstance().closeInSceneCenterLoading(true);
                _existLoadCoroutine = false;
                yield break;
            }

            UiCardList.SetActive(true);

            UIManager.GetInstance().closeInSceneCenterLoading(true);

            _existLoadCoroutine = false;
        }

        /// <summary>
        /// Toggles every footer button and the top bar's back button together.
        /// </summary>
        private void SetFooterBackBtnEnable(bool in_Enable)
        {
            var footer = UIManager.GetInstance()._Footer;

            for (int index = 0; index < footer._underButtons.Length; index++)
            {
                footer.SetButtonEnable(index, in_Enable);
            }

            UIManager.GetInstance().SetBackButtonEnable(_topBarObject, in_Enable);
        }

        /// <summary>
        /// Closes all dialogs first, so that only one room dialog is open at a time through
        /// RoomDialog.
        /// </summary>
        public DialogBase CreateDialog(string title, string msg, GameObject setObject = null)
        {
            CloseAllDialog();
            return RoomConnectController.RoomDialog.CreateDialog(title, msg, setObject);
        }

        /// <summary>
        /// Each button's handler captures its own copy of the index. Pressing it closes the dialog
        /// and sends that emote id; the own OnEmote handler then shows and stores it.
        /// </summary>
        public void OnBtnShowComments(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            var c = Instantiate(m_commentDialog);

            var d = CreateDialog(Data.SystemText.Get("RoomBattle_0016"), null, c);
            d.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            for (int i = 0; i < COMMENT.Length; i++)
            {
                var btn = c.transform.FindChild("Button" + i).GetComponent<UIButton>();
                var label = btn.transform.FindChild("Label").GetComponent<UILabel>();

                var id = i;
                UIEventListener.Get(btn.gameObject).onClick += (obj) =>
                {
                    d.Close();
                    ConnectController.OwnCtrl.Emote(id);
                };
                label.text = COMMENT[i];
            }
        }

        /// <summary>
        /// The dialog is kept in StageSelectDialog for later use.
        /// </summary>
        public void OnBtnStageSelect(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            GameObject dialog = Instantiate(_stageSelectPrefab);
            var systemText = Data.SystemText;
            DialogBase d = CreateDialog(systemText.Get("Common_0021"), null, dialog);
            d.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            StageSelectDialog = d;
        }

        /// <summary>
        /// Confirming with the first button sends the kick request.
        /// </summary>
        public void KickButtonCallBack()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            DialogBase dialog = CreateDialog(
                Data.SystemText.Get("RoomBattle_0043"),
                Data.SystemText.Get("RoomBattle_0044"));
            dialog.onPushButton1 = () => ConnectController.OwnCtrl.KickRoom();
        }

        public void OnPushInviteFriend()
        {
            RoomInviteFriendClass.OnInviteFriendButton();
        }

        public void FriendInviteCancel()
        {
            RoomInviteFriendClass.OnClickInviteCancel();
        }

        /// <summary>
        /// Copies the opponent's display fields into friend-request data.
        /// </summary>
        public void FriendApplyButtonCallBack()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            UIFriend.Friend.PlayerData playerdata;
            playerdata = new UIFriend.Friend.PlayerData();

            playerdata.ViewerId = ConnectController.OppoCtrl.Target.ViewerId;
            playerdata.EmblemId = ConnectController.OppoCtrl.Target.Emblem;
            playerdata.DegreeId = ConnectController.OppoCtrl.Target.Degree;
            playerdata.Country = ConnectController.OppoCtrl.Target.Country;
            playerdata.Rank = ConnectController.OppoCtrl.Target.Rank;
            playerdata.Name = ConnectController.OppoCtrl.Target.Name;

            FriendTaskClass.Init(playerdata, RoomResourcePathList);
        }

        /// <summary>
        /// An owner who is not spectating sees one set of texts; everyone else sees another. On
        /// confirm, both leave through ExitOrRelease and then call in_MoveCallBack at once, before
        /// the exit has finished.
        /// </summary>
        public void CreateChangeSceneDialog(UIManager.ViewScene in_NextScene, UIManager.ChangeViewSceneParam in_Param = null, System.Action in_MoveCallBack = null)
        {
            var systemText = Data.SystemText;

            CloseAllDialog();

            if (ConnectController.IsOwner && !ConnectController.IsWatch)
            {
                DialogBase d = CreateDialog(systemText.Get("RoomBattle_0025"), systemText.Get("RoomBattle_0034"));
                d.SetButtonText(systemText.Get("RoomBattle_0038"));
                d.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
                d.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;

                d.onPushButton1 = () =>
                {
                    ExitOrRelease(UIManager.GetInstance().ChangeViewScene, in_NextScene, in_Param);
                    if (in_MoveCallBack != null)
                    {
                        in_MoveCallBack();
                    }
                };
            }
            else
            {
                DialogBase d = CreateDialog(systemText.Get("RoomBattle_0035"), systemText.Get("RoomBattle_0036"));
                d.SetButtonText(systemText.Get("RoomBattle_0037"));
                d.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
                d.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;

                d.onPushButton1 = () =>
                {
                    ExitOrRelease(UIManager.GetInstance().ChangeViewScene, in_NextScene, in_Param);
                    if (in_MoveCallBack != null)
                    {
                        in_MoveCallBack();
                    }
                };
            }
        }

        /// <summary>
        /// Virtual, so subclasses can change what is sent when ready is pressed.
        /// </summary>
        protected virtual void SendReady()
        {
            ConnectController.OwnCtrl.Ready();
        }

        /// <summary>
        /// Sends ready first, then updates the local state and calls the subclass hook.
        /// </summary>
        private void OnBtnReady(GameObject g)
        {
            SendReady();
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            SetReady(true);
            OnClickReadyButton();
        }

        /// <summary>
        /// The cancel sound plays only when an opponent is present. Local state is cleared before
        /// the cancel is sent.
        /// </summary>
        private void OnBtnCancelReady(GameObject g)
        {
            if (IsExistOppo)
            {
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_CANCEL);
            }
            SetReady(false);
            ConnectController.OwnCtrl.CancelReady();
            OnClickCancelReadyButton();
        }

        /// <summary>準備キャンセルボタンを一定時間押せなくする処理</summary>
        IEnumerator WaitCancelReadyCoroutine()
        {
            var timer = 0f;
            UIManager.SetObjectToGrey(m_btnCancelReady.gameObject, true);
            while (timer <= WAIT_CANCEL_READY_TIME)
            {
                timer += Time.deltaTime;
                yield return null;
            }

            UIManager.SetObjectToGrey(m_btnCancelReady.gameObject, false);
        }

        /// <summary>
        /// Before matching starts, a pending room-ready is handed off once no deck load is running.
        /// Otherwise the owner's timeout is counted. The room dialog is refreshed every frame in
        /// all states.
        /// </summary>
        private void Update()
        {
            if (!_isMatchingStart)
            {
                if (_isRoomReady)
                {
                    if (!_existLoadCoroutine)
                    {
                        OnRoomReady();
                    }
                }
                else if (ConnectController != null && ConnectController.IsOwner && _timeoutFlg)
                {
                    // Uses unscaled RealTime.deltaTime, so the 1800-second limit does not depend
                    // on the time scale.
                    _timer += RealTime.deltaTime;

                    if (_timer >= TIMEOUT_TIME)
                    {
                        _timeoutFlg = false;
                        // Passes a null scene change; the dialog's close handler does the move to
                        // MyPage instead.
                        ExitOrRelease(null, UIManager.ViewScene.MyPage, null);
                        DialogBase d = CreateDialog(
                            Data.SystemText.Get("Common_0021"),
                            Data.SystemText.Get("RoomBattle_0026"));
                        d.OnClose = () => UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, CreateBackSceneParam());
                    }
                }
            }

            RoomConnectController.RoomDialog.DispDialog();
        }

        /// <summary>
        /// Closes all dialogs and stops the alive check. It starts the matching with the selected
        /// class and deck, stops the reporter, marks the battle agent offline and removes the ack
        /// handler. The two flags are then flipped so this runs only once.
        /// </summary>
        private void OnRoomReady()
        {
            _timeoutFlg = false;
            CloseAllDialog();
            NetworkUI.GetInstance().CloseErrorDialog();
            FriendTaskClass.DialogStop();

            // ノードへの接続が行われた時、ルーム内の情報で上書きする
            if (ConnectController.Rule == RoomConnectController.eRule.TwoPick)
            {
                // A spectator in a two-pick room has the battle type set to room two-pick.
                if (ConnectController.IsWatch)
                {
                    GameMgr.GetIns().GetDataMgrIns().m_BattleType = DataMgr.BattleType.ROOMTWOPICK;
                }
            }

            _roomConnectChecker.StopAlive();

            UIManager.GetInstance().createInSceneLoadingMatching();
            UIManager.GetInstance().closeInSceneLoading(true);

            int playerClass = GameMgr.GetIns().GetDataMgrIns().GetPlayerClassId();
            int cardDeckId = GameMgr.GetIns().GetDataMgrIns().GetSelectDeckId();
            bool defDeckFlag = GameMgr.GetIns().GetDataMgrIns().GetSelectDefDeck();
            _matching.FirstSetting(playerClass, cardDeckId, defDeckFlag);

            ConnectController.NetworkAgent.connectionReporter.StopReporter();
            if (ToolboxGame.RealTimeNetworkBattle)
            {
                ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.OffLine);
            }

            ConnectController.NetworkAgent.OnAck = null;

            _isRoomReady = false;
            _isMatchingStart = true;

            OnMatchingStart();
        }

        /// <summary>
        /// Makes the next Setup take the reconnect branch.
        /// </summary>
        public static void OnAlreadySetup()
        {
            isAlreadySetup = true;
        }

        /// <summary>シーン移行用に相手情報を保存</summary>
        public static void SettingOpponentDispData(bool isOwner, string name, int Emblem, int degree, string contry, int rank, bool isOfficialUser)
        {
            if (isOwner)
            {
                saveOpponentData = new RoomOwner();
            }
            else
            {
                saveOpponentData = new RoomVisitor();
            }
            saveOpponentData.Name = name;
            saveOpponentData.Emblem = Emblem;
            saveOpponentData.Degree = degree;
            saveOpponentData.Country = contry;
            saveOpponentData.Rank = rank;
            saveOpponentData.IsOfficialUser = isOfficialUser;
        }

        public static void ResetOpponentData()
        {
            saveOpponentData = null;
        }

        /// <summary>
        /// Handlers are assigned with =, so they replace earlier ones. ExitOrRelease later
        /// overwrites own.OnExitRoom and own.OnCloseRoom with its cleanup callback, and
        /// own.OnCloseRoom is cleared here.
        /// </summary>
        private void AttachEvent()
        {
            if (_isEventSetting) return;//プレイヤー情報を渡す為に同じフローで二重登録しているので同時呼び出し不可

            _isEventSetting = true;
            #region 自分のイベント受取
            var own = ConnectController.OwnCtrl.Target;
            // 観戦がスタートをした
            if (ConnectController.IsWatch)
            {
                own.OnStartBattle = () => _matching.GotoBattle();
            }
            own.OnReady = () => OnPlayerEventOwnReady();
            own.OnCancelReady = () => OnPlayerEventOwnReadyCancel();

            // キックされた
            own.OnKickRoom = () =>
            {
                if (ConnectController != null)
                {
                    SetExistOpponent(false);
                    ConnectController.OwnCtrl.CancelReady();
                    GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_ROOM_OUT);
                    CloseAllDialog();
                    string msg;
                    if (_roomConnectChecker.IsDispOpponentDisconnect)
                    {
                        msg = Data.SystemText.Get("RoomBattle_0048");
                    }
                    else
                    {
                        msg = Data.SystemText.Get("RoomBattle_0045");
                    }
                    CreateDialog(Data.SystemText.Get("Common_0021"), msg);
                    OnPlayerEventOwnKick();
                }
            };

            // 退室完了
            own.OnExitRoom = () =>
            {
                // Reads as (guest and disconnect shown) or (guest and self-detected disconnect) or
                // self disconnected. Any other exit is left to ExitOrRelease's callback.
                if (!ConnectController.IsOwner && _roomConnectChecker.IsDispOpponentDisconnect ||
                    !ConnectController.IsOwner && _roomConnectChecker.IsSelfOpponentDisconnect ||
                    ConnectController.IsDisconnectSelf)
                {
                    DialogBase d = ReleaseNetworkAndCreateExitDialog(
                        Data.SystemText.Get("Common_0021"),
                        Data.SystemText.Get("RoomBattle_0049"));
                    SettingDialogCloseToGoHome(d);
                }
            };
            // Non-spectators refresh both win counters from PlayerPrefs.
            own.OnNotifyWin = (received) =>
            {
                if (!ConnectController.IsWatch)
                {
                    UpdatePlayerWinCount(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_WIN_MINE));
                    UpdateEnemyWinCount(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_WIN_ENEMY));
                }
            };
            own.OnForceCloseRoom = () =>
            {
                DialogBase d = ReleaseNetworkAndCreateExitDialog(Data.SystemText.Get("Common_0021"), Data.SystemText.Get("RoomBattle_0026"));
                d.OnClose = () => ForceCloseRoom();
            };
            // Shows and stores the own emote, and records it for resending.
            own.OnEmote = id =>
            {
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                // 自分側のコメント更新
                PlayerCommentChange(id);
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_MINE, id);
                _lastSendComment = id;
            };

            own.OnCloseRoom = null;
            #endregion

            #region 相手のイベント受取
            var opponent = ConnectController.OppoCtrl.Target;
            opponent.OnReady = () => OnPlayerEventOpponentReady();
            opponent.OnCancelReady = () => OnPlayerEventOpponentReadyCancel();
            opponent.OnSelectDeckOpen = () => OnPlayerEventOpponentSelectDeckOpen();

            // 入室した
            opponent.OnEnterRoom = () =>
            {
                // オーナーの時
                if (ConnectController.IsOwner)
                {
                    SetExistOpponent(true);

                    EnemyCommentReset();
                    PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_ENEMY, -1);

                    // 準備中なら準備解除命令を投げる
                    if (IsReady)
                    {
                        ConnectController.OwnCtrl.CancelReady();
                    }

                    GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_ROOM_IN);

                    if (_lastSendComment != -1)
                    {
                        ConnectController.OwnCtrl.Emote(_lastSendComment);
                    }
                    ConnectController.OwnCtrl.NotifyWin();
                    UpdateEnemyWinCount(0);
                    OnPlayerEventOpponentEnterRoom();
                }

                if (ConnectController.OwnCtrl is PlayerControllerForOwn)
                {
                    PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_ENEMY_IS_FRIEND, ConnectController.OppoCtrl.Target.IsFriend ? 1 : 0);
                }
            };

            // 退出した
            opponent.OnExitRoom = () =>
            {
                // Ignored once the room state has been destroyed.
                if (ConnectController == null) return;

                // Marks the opponent gone, which also clears local readiness, then cancels ready
                // on the server.
                SetExistOpponent(false);
                ConnectController.OwnCtrl.CancelReady();

                CreateDialog(Data.SystemText.Get("Common_0021"), Data.SystemText.Get("RoomBattle_0048"));
                OnPlayerEventOpponentExit();
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_ROOM_OUT);
            };

            // キックした
            opponent.OnKickRoom = () =>
            {
                UIManager.GetInstance().closeInSceneCenterLoading(true);
                DialogBase d = ReleaseNetworkAndCreateExitDialog(
                    Data.SystemText.Get("Common_0021"),
                    Data.SystemText.Get("RoomBattle_0046"));
                SettingDialogCloseToGoHome(d);
                Destroy(CardDetail.gameObject);
            };

            // Marks the opponent gone, tears down the network and returns home when the dialog
            // closes, then calls the subclass hook.
            opponent.OnCloseRoom = () =>
            {
                SetExistOpponent(false);

                UIManager.GetInstance().closeInSceneCenterLoading(true);
                DialogBase d = ReleaseNetworkAndCreateExitDialog(
                    Data.SystemText.Get("Common_0021"),
                    Data.SystemText.Get("RoomBattle_0026"));
                SettingDialogCloseToGoHome(d);

                OnCloseRoom();
            };
            opponent.OnForceCloseRoom = () =>
            {
                DialogBase d = ReleaseNetworkAndCreateExitDialog(Data.SystemText.Get("Common_0021"), Data.SystemText.Get("RoomBattle_0026"));
                d.OnClose = () => ForceCloseRoom();
            };
            opponent.OnNotifyWin = (received) =>
            {
                UpdatePlayerWinCount(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_WIN_MINE));
                UpdateEnemyWinCount(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_WIN_ENEMY));
            };
            // Stores the id so that SetupCommentRestore can show it again after a battle.
            opponent.OnEmote = id =>
            {
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_ENEMY, id);

                EnemyCommentChange(id);
            };

            // Only a flag is set here; Update does the handoff so that it can wait for any deck
            // load to finish.
            opponent.OnRoomReady = () => _isRoomReady = true;

            #endregion

            // Subclass handlers are attached last, after all the base handlers.
            AttachPlayerEvent();
        }

        protected abstract void AttachPlayerEvent();
    }
}
