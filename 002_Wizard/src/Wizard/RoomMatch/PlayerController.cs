/*
 * Wraps a room-match player so each room action (ready, deck selection, entering, leaving,
 * kicking, closing, emotes, win and deck-count notices) forwards to the held Player, and
 * subclasses override the virtual steps to add network work. ConnectAPI runs a server task on the
 * battle coroutine runner. It keeps IsConnect true while the task is in flight and holds back room
 * dialog creation until the task succeeds or fails with a server error. ServerError clears the
 * loading indicators and lets a non-owner skip the dialog for two recoverable errors. Otherwise it
 * records an error result on the room and queues an error dialog. The notify enum and the URI
 * table pair each request kind with a server request name.
 */
using System.Collections.Generic;
using Cute;

namespace Wizard.RoomMatch
{
    public abstract class PlayerController 
    {
        /// <summary>
        /// Kinds of room request or notice; several of them share the RoomNotify name in
        /// NOTIFY_TO_URI.
        /// </summary>
        protected enum eNOTIFY
        {
            NONE,
            INIT,
            CREATE,
            ENTER,
            READY,
            CANCEL_READY,
            KICK_APPLY,
            EXIT_ROOM,
            CLOSE_ROOM,
            FORCE_CLOSE_ROOM,
            DECK_OPEN,
            DECK_CLOSE,
            NOTIFY_WIN,
            NOTIFY_DECK_CREATE,
            PICK_INIT_ROOM_OWNER,
            PICK_INIT_ROOM,
            PICK_BEGIN_CREATE_DECK,
            PICK_SELECT_CLASS,
            PICK_SELECT_CARD,
            PICK_DECK_RESET,
            MULTI_DECK_DECIDE,
            MULTI_DECK_REMATCH,
            ROOM_NOTIFY,
            DRAFT_DECK,
        }

		/// <summary>
		/// Set true when ConnectAPI starts a task and cleared on success, on a network error or on
		/// a server error.
		/// </summary>
		public bool IsConnect;

        /// <summary>
        /// Room this controller belongs to; ServerError reads its owner flag and writes its result
        /// and deck-count error flag.
        /// </summary>
        protected RoomConnectController m_room;
		/// <summary>
		/// The 24 entries line up one for one, in order, with the 24 eNOTIFY members, e.g. the
		/// fifth member READY sits beside SetupComplete and NOTIFY_WIN, NOTIFY_DECK_CREATE,
		/// PICK_DECK_RESET and ROOM_NOTIFY all pair with RoomNotify.
		/// </summary>
		protected static readonly string[] NOTIFY_TO_URI = new[]{
			string.Empty,
			"InitRoom",
			"RoomCreate",
			"RoomEntry",
			"SetupComplete",
			"SetupCancel",
			"Kick",
			"Leave",
			"Release",
			"ForceRelease",
			"DeckSelect",
			"DeckConfirm",
			"RoomNotify",
			"RoomNotify",
			"InitPlaylistRoomOwner",
			"InitPlaylistRoom",
			"BeginCreateDeck",
			"SelectClass",
			"SelectCardSet",
			"RoomNotify",
            "DeckEntry",
            "Rematch",
			"RoomNotify",
			"DraftDeckCreate"
		};

		public Dictionary<int, Dictionary<int, EventBattleResult>> MyResultMap {get; protected set;}
		public Dictionary<int, Dictionary<int, EventBattleResult>> OppoResultMap {get; protected set;}

		public Player Target { get; private set; }

        protected const string IS_NEED_REPLY_KEY = "isNeedReply";

        /// <summary>
        /// エモートURI
        /// </summary>
        protected const string EMOTE_URI = "ChatStamp";
        protected const string EMOTE_ID_KEY = "stamp";

        /// <summary>
        /// For a non-owner these two server errors end ServerError early with no dialog and no
        /// error result.
        /// </summary>
        private const int ERROR_KICK_AND_DECK_ENTRY_SAME_TIME = 1761;
        private const int ERROR_DECK_RESET = 1757;

		/// <summary>
		/// Raises the room's IsEnterErrorDeckCount flag, then takes the normal error-dialog path.
		/// </summary>
		private const int ERROR_BO3_DECK_COUNT = 4002;
        /// <summary>
        /// Target and room are kept as given; every default action below forwards to Target.
        /// </summary>
        public PlayerController(Player target, RoomConnectController room)
        {
            Target = target;
            m_room = room;
        }
        /// <summary>
        /// 準備完了
        /// </summary>
        public virtual void ReadyRoom()
        {
            Target.ReadyRoom();
        }
        /// <summary>
        /// バトル開始
        /// </summary>
        public virtual void StartBattle()
        {
            Target.StartBattle();
        }

        /// <summary>
        /// 準備完了状態にする
        /// </summary>
        public virtual void Ready()
        {
            Target.Ready();
        }

        /// <summary>
        /// 準備完了を解除する
        /// </summary>
        public virtual void CancelReady()
        {
            Target.CancelReady();
        }

        /// <summary>
        /// デッキを選択する
        /// </summary>
        /// <param name="deck">デッキ</param>
        /// <param name="isDefaultDeck">デフォルトデッキかどうか</param>
        public virtual void SelectDeck(DeckData deck, bool isDefaultDeck)
        {
            // isDefaultDeck is not used here, so only an override can act on it.
            Target.SelectDeck(deck);
        }

        /// <summary>
        /// デッキ選択中にする
        /// </summary>
        public virtual void SelectDeckOpen()
        {
            Target.SelectDeckOpen();
        }

        /// <summary>
        /// デッキ選択終了
        /// </summary>
        public virtual void SelectDeckClose()
        {
            Target.SelectDeckClose();
        }

        /// <summary>
        /// ルームを作る
        /// </summary>
        public virtual void CreateRoomBattleServer(RoomConnectController room)
        {
            Target.CreateRoom();
        }

        /// <summary>
        /// ルームに入る
        /// </summary>
        public virtual void EnterRoomServer(int roomId)
        {
            // roomId is ignored here; only Target's state changes, as in ExitRoom below.
            Target.EnterRoom();
        }

        /// <summary>
        /// ルームに入る
        /// </summary>
        public virtual void EnterRoomBattleServer()
        {
            Target.EnterRoom();
        }

        /// <summary>
        /// ルームを出る
        /// </summary>
        public virtual void ExitRoom(int roomId)
        {
            Target.ExitRoom();
        }

        /// <summary>
        /// キックする
        /// </summary>
        public virtual void KickRoom()
        {
            Target.KickRoom();
        }

        /// <summary>
        /// ルームを解放する
        /// </summary>
        public virtual void CloseRoom()
        {
            Target.CloseRoom();
        }

        /// <summary>
        /// ルームを強制解放する
        /// </summary>
        public virtual void ForceCloseRoom()
        {
            Target.ForceCloseRoom();
        }

        /// <summary>
        /// エモートする
        /// </summary>
        /// <param name="id">エモートで使用するID</param>
        public virtual void Emote(int id)
        {
            Target.Emote(id);
        }

        /// <summary>
        /// 勝利報告
        /// </summary>
		public virtual void NotifyWin(Dictionary<string, object> received = null)
        {
			Target.NotifyWin(received);
        }

        /// <summary>
        /// デッキ作成個数報告
        /// </summary>
		public virtual void NotifyDeckCreateNumber(Dictionary<string, object> received)
        {
			Target.NotifyDeckCreateNumber(received);
        }

        public abstract void Init();

        public abstract void CreateRoomServer(RoomConnectController room);

		/// <summary>
		/// Starts the task at once; callback runs only on success, never on a network or server
		/// error.
		/// </summary>
		public void ConnectAPI(BaseTask task, System.Action callback = null)
        {
			IsConnect = true;

            // Adapts the parameterless callback to the result-code signature; the code itself is
            // discarded.
            System.Action<Cute.NetworkTask.ResultCode> argCallBack = (Cute.NetworkTask.ResultCode code) =>
            {
                callback.Call();
            };

            // The flag is static on RoomConnectController, so every controller's requests share
            // it; dialogs stay blocked until this request ends.
            RoomConnectController.RoomDialog.PermissionDialogCreate = false;
            
			// Server errors for this task surface through ServerError and the room dialog stack
			// instead of the library's result-code popup.
			task.SkipAllCuteResultCodeCheckErrorPopup();
            BattleCoroutine.GetInstance().StartCoroutine(
				Cute.Toolbox.NetworkManager.Connect(
					task, //通信タスク
					(Cute.NetworkTask.ResultCode code) =>
					{
						// IsConnect is cleared before the callback so the callback sees the
						// request as finished; dialogs are re-allowed only after the callback
						// returns.
						IsConnect = false;
                        argCallBack(code);
						RoomConnectController.RoomDialog.PermissionDialogCreate = true;
					},
                    NetWorkConnectError,//エラーコールバック
					ServerError,//サーバーエラーコールバック
					true,
					false,
                    true));
        }

		/// <summary>
		/// Called with the server's error number; every path ends with IsConnect false and dialog
		/// creation allowed again.
		/// </summary>
		private void ServerError(int in_ErrorNo)
		{
            //インゲームローディング表示を削除
            UIManager.GetInstance().closeInSceneCenterLoading(true);
            UIManager.GetInstance().closeInSceneLoading(true);

            // The owner never takes this early return; for a guest with error 1761 or 1757,
            // m_room.Result is left unchanged and no dialog appears.
            if (!m_room.IsOwner)
            {
                //台詞回し系、セットアップキャンセルのサーバーエラーはRETRYプロトコルで復帰を図るため、
                //エラーダイアログを発生させない
                if (in_ErrorNo == ERROR_KICK_AND_DECK_ENTRY_SAME_TIME 
                    || in_ErrorNo == ERROR_DECK_RESET)
                {
                    IsConnect = false;
                    RoomConnectController.RoomDialog.PermissionDialogCreate = true;
                    return;
                }
            }

			if (in_ErrorNo == ERROR_BO3_DECK_COUNT)
			{
				m_room.IsEnterErrorDeckCount = true;
			}

            IsConnect = false;
            // From here every remaining error marks the room result as ERROR.
            m_room.Result = RoomConnectController.eRESULT.ERROR;
            DialogBase dialog;
            // Error 1751 outside MyPage gets a one-button dialog whose press discards stored room
            // info and returns to MyPage; on MyPage, or for any other number, the plain error
            // dialog is used.
            if (in_ErrorNo == 1751 && UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.MyPage)
            {
                dialog = Wizard.ErrorDialog.Dialog.Create(in_ErrorNo);
                dialog.SetButtonText(Data.SystemText.Get("System_0010"), null, null);
                dialog.onPushButton1 = () =>
                {
                    RoomBase.DestroyMyRoomInfo();
                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, null);
                };
            }
            else
            {
                dialog = Wizard.ErrorDialog.Dialog.Create(in_ErrorNo);
			}
            // The dialog is queued on the room's stack rather than shown directly, and dialog
            // creation is re-enabled last.
            RoomConnectController.RoomDialog.PushDialogStack(dialog);
            RoomConnectController.RoomDialog.PermissionDialogCreate = true;
		}
		
        /// <summary>
        /// A transport failure only clears IsConnect; no dialog is queued, the room result is
        /// unchanged, the success callback does not run and dialog creation is not re-enabled here.
        /// </summary>
        private void NetWorkConnectError(Cute.NetworkTask.ResultCode error)
        {
            IsConnect = false;
        }


		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="roomId">Room identifier.</param>
		public abstract void InitilizeRoomBattleServer(int roomId);
    }
}
