/*
 * Drives the room-match waiting screen where each player brings one deck, for the normal rule and
 * the two-pick rules. Each side's Player from RoomBase.ConnectController goes through
 * PlayerInfo.AttachWithDownload, which loads the player's textures and then fills that side's
 * panel. Deck choice runs from OnBtnSelectDeck's dialog through deckSelectEnd.OnConfirmed to
 * OnConfirmedDeck and SetDeckData, which stores the deck in DataMgr; in the normal rule it also
 * reports the deck through OwnCtrl.SelectDeck. The IsSelectedDeck setter then enables the ready
 * button only while an opponent is present. Under TwoPickBackDraft, extra display prefabs are
 * instantiated, and most updates are mirrored to them through fields that stay null under other
 * rules. SetupSoon sets both base panels to alpha 0 and SetupFinish sets them back to 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// Overrides RoomBase's setup phases, player-event hooks and comment callbacks. It keeps the
	/// two PlayerInfo panels, the two-pick controls and the optional draft displays in step.
	/// </summary>
	public class RoomSingleDeckUI : RoomBase
	{
		/// <summary>
		/// One instance for each side, m_playerInfo and m_enemyInfo, wired from the inspector. It
		/// fills its labels and textures and forwards ready-state text to the room's display
		/// panels.
		/// </summary>
		[Serializable]
		public class PlayerInfo
		{
			/// <summary>
			/// The ready label is given 217 when the deck-count widget is shown and 400 when it is
			/// hidden, so the label takes the freed width.
			/// </summary>
			protected const int STATE_TEXT_WIDTH_DEFAULT = 217;
			protected const int STATE_TEXT_WIDTH_INVITE = 400;

			[SerializeField] private GameObject m_parent = null;
			[SerializeField] public UILabel m_TitleLabel = null;
			[SerializeField] private UITexture m_emblem = null;
			[SerializeField] private UITexture m_degree = null;
			[SerializeField] private UITexture m_country = null;
			[SerializeField] private UILabel m_name = null;
			[SerializeField] private UITexture m_rank = null;
			[SerializeField] private UILabel m_win = null;
			[SerializeField] private UILabel m_ready = null;
			[SerializeField] private UISprite _readyLine = null;
			[SerializeField] private GameObject m_commentbg = null;
			[SerializeField] private UILabel m_comment = null;
			/// <summary>
			/// Toggled only through SetAliveCheckDisp.
			/// </summary>
			[SerializeField] private GameObject _aliveCheckObject = null;

			// 2Pick用

			[SerializeField] private GameObject _deckNumberRoot = null;
			/// <summary>
			/// Show the deck count and the fixed "/30" maximum; both are written by
			/// UpdateDeckCreateNumber.
			/// </summary>
			[SerializeField] private UILabel _deckNumberLabel = null;
			[SerializeField] private UILabel _deckNumberMaxLabel = null;

			// プロパティ
			public GameObject Parent { get { return m_parent; } set { m_parent = value; } }

			// ルームイベント情報
			[SerializeField] private UITexture m_eventEmblem = null;
			[SerializeField] private UITexture m_eventDegree = null;
			[SerializeField] private UITexture m_eventCountry = null;
			[SerializeField] private UILabel m_eventName = null;

			// プライベート変数
			public bool _mineFlg { get; set; }
			/// <summary>
			/// Set true by the own player's OnSelectDeckOpen and false by OnSelectDeckClose. If an
			/// opponent enters while it is true, the selection-open notice is sent again.
			/// </summary>
			public bool _isDeckSelect { get; set; }															// デッキを選んでる途中

			/// <summary>
			/// Private, so no other code, including the enclosing class, can create one with new;
			/// both flags start false.
			/// </summary>
			private PlayerInfo() { _mineFlg = false; _isDeckSelect = false; }

			// リソース削除用
			public List<string> CurrentResourcePathList { get; private set; }

			// 各情報をゲットして要素に張り付け
			public IEnumerator AttachWithDownload(Player player, bool inIsEnemy, RoomSingleDeckUI roomUI)
			{
				// ディグリー
				string emblemPath = player.Emblem.ToString("000000");
				// Ids are zero-padded by their format strings: Emblem 12 becomes "000012", Degree
				// 5 becomes "0005" and Rank 3 becomes "03". Country is used as it stands.
				string degreePath = player.Degree.ToString("0000");
				string countryPath = player.Country;
				string rankPath = player.Rank.ToString("00");

				// The list is kept in CurrentResourcePathList so that RemoveResource can release
				// the same group. A later call replaces the list, so RemoveResource only releases
				// the group from the latest call.
				List<string> pathList = new List<string>()
				{
					Cute.Toolbox.ResourcesManager.GetAssetTypePath(emblemPath, Cute.ResourcesManager.AssetLoadPathType.Emblem_M, false),
					Cute.Toolbox.ResourcesManager.GetAssetTypePath(degreePath, Cute.ResourcesManager.AssetLoadPathType.Degree_S, false),
					Cute.Toolbox.ResourcesManager.GetAssetTypePath(countryPath, Cute.ResourcesManager.AssetLoadPathType.Country_S, false),
					Cute.Toolbox.ResourcesManager.GetAssetTypePath(rankPath, Cute.ResourcesManager.AssetLoadPathType.RankIcon_S, false)
				};

				// 現在の格納アセットにセットしておく
				CurrentResourcePathList = pathList;

				// Waits for the whole group of four assets, so SetPlayerData's LoadObject calls
				// run only after loading ends. The load coroutine is owned by the UIManager
				// instance, not by the caller.
				yield return UIManager.GetInstance().StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(pathList, null, true));

				SetPlayerData(player, inIsEnemy, roomUI);
			}


			// プレイヤーデータをセットする
			public void SetPlayerData(Player player, bool inIsEnemy, RoomSingleDeckUI roomUI)
			{
				UITexture emblem = m_emblem;
				UITexture degree = m_degree;
				UITexture country = m_country;
				UILabel name = m_name;

				// エンブレムのセット
				string path1 = Cute.Toolbox.ResourcesManager.GetAssetTypePath(player.Emblem.ToString("000000"), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true);
				// Same ids and formats as in AttachWithDownload, but built with the last argument
				// true. The group load there must have finished before these LoadObject calls.
				string path2 = Cute.Toolbox.ResourcesManager.GetAssetTypePath(player.Degree.ToString("0000"), Cute.ResourcesManager.AssetLoadPathType.Degree_S, true);
				string path4 = Cute.Toolbox.ResourcesManager.GetAssetTypePath(player.Rank.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_S, true);

				// リソースをセットしておく.
				emblem.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<UnityEngine.Texture>(path1, true, false);
				degree.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<UnityEngine.Texture>(path2, true, false);

				// An empty country string hides the country texture instead of loading it. A null
				// Country is not equal to string.Empty, so it takes the load branch.
				if (player.Country != string.Empty)
				{
					string path3 = Cute.Toolbox.ResourcesManager.GetAssetTypePath(player.Country, Cute.ResourcesManager.AssetLoadPathType.Country_S, true);
					country.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<UnityEngine.Texture>(path3, true, false);
				}
				else
				{
					country.gameObject.SetActive(false);
				} // if

				m_rank.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<UnityEngine.Texture>(path4, true, false);

				// The name is set first; for the enemy it is overwritten just below.
				name.text = player.Name;

				// 相手の場合は、名前を隠す
				if (inIsEnemy == true)
				{
					// Only the label gets the hidden form. The guest display panel is handed the
					// whole Player object.
					name.text = VideoHostingUtil.GetUserNameHidden(player.Name);

					// ルームイベント情報
					if (roomUI.DisplayObjectGuest != null)
					{
						// DisplayObjectGuest and DisplayObjectOwner are only non-null under
						// TwoPickBackDraft, after CreateDisplayPrefabInstance.
						roomUI.DisplayObjectGuest.SetPlayerData(player);
					} // if
				}
				else
				{
					// ルームイベント情報
					if (roomUI.DisplayObjectOwner != null)
					{
						roomUI.DisplayObjectOwner.SetPlayerData(player);
					} // if
				} // if
			}

			// 勝利数を更新する
			public void UpdateWinNum(int win)
			{
				// The count is the only format argument; "" + win turns it into a string, so 5 is
				// passed as "5".
				m_win.text = Data.SystemText.Get("RoomBattle_0024", new string[] { "" + win });
			}

			// デッキ決め枚数を更新
			public void UpdateDeckCreateNumber(int deckNumber)
			{
				// Example: 12 shows "12" and "/30" and is not greyed. Only exactly 30 greys the
				// widget; any other value clears the grey.
				_deckNumberLabel.text = deckNumber.ToString();
				_deckNumberMaxLabel.text = "/" + 30.ToString();

				if (deckNumber == 30)
				{
					UIManager.SetObjectToGrey(_deckNumberRoot, true);
				}
				else
				{
					UIManager.SetObjectToGrey(_deckNumberRoot, false);
				} // if
			}

			// デッキ決め枚数の表示・非表示をセットします
			public void SetDeckCreateNumberDisp(bool inDisp)
			{
				// activeSelf reads back the object's own flag, so the width follows inDisp even
				// when a parent is inactive.
				_deckNumberRoot.SetActive(inDisp);

				if (_deckNumberRoot.activeSelf == true)
				{
					m_ready.width = STATE_TEXT_WIDTH_DEFAULT;
				}
				else
				{
					m_ready.width = STATE_TEXT_WIDTH_INVITE;
				} // if
			}

			// 習得状態を更新する
			public void UpdateState(string state, RoomSingleDeckUI room)
			{
				// The label is null-checked, but the display-panel update below still runs without
				// it.
				if (m_ready != null)
				{
					m_ready.text = state;
				} // if

				// _mineFlg picks the owner or guest panel; SetupPlayerAndEnemyInfo sets it true
				// only for m_playerInfo.
				if (_mineFlg == true)
				{
					if (room.DisplayObjectOwner != null)
					{
						room.DisplayObjectOwner.SetReadyLabel(state);
					} // if
				}
				else
				{
					if (room.DisplayObjectGuest != null)
					{
						room.DisplayObjectGuest.SetReadyLabel(state);
					} // if
				} // if
			}

			// プレイヤーのコメントを更新
			public void UpdateComment(int emoteId)
			{
				// -1 means reset. Any other id indexes RoomBase.COMMENT directly, so it must lie
				// within that array's bounds.
				if (emoteId != -1)
				{
					m_comment.text = RoomBase.COMMENT[emoteId];
				}
				else
				{
					ResetComment();
				} // if
			}

			// プレイヤーのコメントをリセット
			public void ResetComment()
			{
				// A reset leaves the background visible with empty text; it does not hide the
				// background.
				m_commentbg.SetActive(true);
				m_comment.text = string.Empty;
			}

			// アライブチェック状態のセット
			public void SetAliveCheckDisp(bool disp)
			{
				_aliveCheckObject.SetActive(disp);
			}

			// 観戦モードのセット
			public void SetReadyDisp(bool disp)
			{
				m_ready.gameObject.SetActive(disp);
			}

			public void SetReadyLineDisp(bool disp)
			{
				_readyLine.gameObject.SetActive(disp);
			}

			/// <summary>
			/// Moves the ready line and ready label to x = -451, keeping their y. Initialize moves
			/// the stage button to the same x in two-pick watch mode.
			/// </summary>
			public void Set2PickWatchMode()
			{
				// readyライン
				_readyLine.gameObject.transform.localPosition = new Vector3(-451, _readyLine.gameObject.transform.localPosition.y, 0);
				_readyLine.gameObject.GetComponent<UISprite>().width = 135;

				// Ready
				m_ready.transform.localPosition = new Vector3(-451, m_ready.transform.localPosition.y, 0);
				m_ready.width = 147;
			}

			// リソースを削除する
			public void RemoveResource()
			{
				// Null until the first AttachWithDownload. The list is left in place after
				// removal, so a second call passes the same paths again.
				if (CurrentResourcePathList != null)
				{
					Cute.Toolbox.ResourcesManager.RemoveAssetGroup(CurrentResourcePathList);
				}
			}


		}

		// ※ここの数値は『ボタンの状態』を指定するものです
		public enum eButtonMode
		{
			/// <summary>
			/// Selects the layout in SetDeckButton: Normal is deck-select, TwoPickDeckCreate is
			/// used while the draft runs, and TwoPickDeckView is used once a two-pick deck exists.
			/// </summary>
			Normal = 0,
			TwoPickDeckCreate,
			TwoPickDeckView,
		}

		// ※ここの数値は『表示種別』を指定するものです
		private const int NOT_SELECT = 0;
		/// <summary>
		/// Indexes into NguiObjs arrays: objs[0] is the default deck button, objs[1] is the
		/// deck-view button carrying the skin texture, and objs[2] carries the sleeve texture.
		/// </summary>
		private const int VIEW_BUTTON = 1;
		private const int SLEEVE = 2;
		/// <summary>
		/// Indexes labels, not objs; labels[0] receives the deck name.
		/// </summary>
		private const int DECK_NAME_LABEL = 0;

		// 通常通りのPrefabを使用するかどうかを返します
		public bool UseOtherPrefab { get { return (ConnectController != null && ConnectController.Rule == RoomConnectController.eRule.TwoPickBackDraft); } }

		// デッキ選択を行っているかどうか
		private bool m_isSelectedDeck;
		/// <summary>
		/// Assign through this property, not the field, so the side effects run. Ready is enabled
		/// only when a deck is selected and an opponent is present; for example, true with no
		/// opponent keeps ready disabled but still refreshes the deck-view button.
		/// </summary>
		private bool IsSelectedDeck
		{
			get { return m_isSelectedDeck; }
			set
			{
				m_isSelectedDeck = value;
				bool enable = value && IsExistOppo;
				SetReadyButtonEnable(enable);

				_UpdateDeckViewButton(value);
			}
		}

		// プレイヤー情報を表示するパネルを取得します
		RoomPlayerDisplayBase DisplayObjectOwner { get { return _roomDisplayBasePlayer; } }
		/// <summary>
		/// Aliases for the draft displays. They are null unless CreateDisplayPrefabInstance ran
		/// under TwoPickBackDraft, which is why every use is null-checked.
		/// </summary>
		RoomPlayerDisplayBase DisplayObjectGuest { get { return _roomDisplayBaseEnemy; } }

		// <<<<<<<<<<< 2Pick専用変数 >>>>>>>>>>>
		[SerializeField] private RoomTwoPickUI _roomTwoPickUI = null;
		[SerializeField] private TwoPickWatch _twoPickWatchUI = null;
		// 2Pick専用 ピック画面ルート
		[SerializeField] public GameObject RoomIDBaseObject = null;	// ユーザ名部分のGameObjectを渡す
		/// <summary>
		/// Both panels are set to alpha 0 in SetupSoon and back to 1 at the end of SetupFinish.
		/// </summary>
		[SerializeField] public UIPanel RoomBasePanel = null;		// プレイヤー,通常状態
		[SerializeField] public UIPanel TwoPickBasePanel = null;	// 2Pick(自分,敵を除く)
		// 2Pick通常デッキ相手Prefab
		[SerializeField] private GameObject _normalDeckBase = null;
		// 2Pick通常デッキボタン
		[SerializeField] private GameObject _deckView = null;						// 2Pickデッキ決定後デッキビュー表示用
		[SerializeField] private GameObject _deckButton = null;
		[SerializeField] private GameObject _stageButton = null;
		// 2Pickデッキ相手Prefab
		[SerializeField] private GameObject _twoPickDeckBase = null;
		// 2Pickピック用ボタン
		[SerializeField] private GameObject _twoPickDeckCreate = null;				// デッキ作成ボタン
		[SerializeField] private GameObject _twoPickDeckReCreate = null;			// デッキ作り直しボタン
		// 2Pickデッキ表示ボタン
        [SerializeField] private NguiObjs _btnDeckView = null;
        // 2Pickデッキ中(プレイヤー, 敵) 	// 2Pick専用サイズ, 位置
        [SerializeField] private UISprite m_btnShowComments = null;
		/// <summary>
		/// The own side's panel; m_enemyInfo is the other side's panel.
		/// </summary>
		[SerializeField] public PlayerInfo m_playerInfo = null;
		[SerializeField] public PlayerInfo m_enemyInfo = null;
		[SerializeField] public NguiObjs m_messageObjs = null;
		// フレンド状態
		[SerializeField] private GameObject _FriendMark = null;
		[SerializeField] private UIButton _FrinedAddButton = null;
		// KICK機能
		[SerializeField] private UIButton _kickButton = null;
		/// <summary>
		/// In TwoPickBackDraft, Initialize and the TwoPickDeckCreate case turn these windows off,
		/// because the instantiated draft displays take their place.
		/// </summary>
		[SerializeField] private GameObject _playerWindow = null;											// キック機能付きプレイヤー情報ルーム(デッキ作成中)
		[SerializeField] private GameObject _enemyWindow = null;											// キック機能付き相手情報ルーム(デッキ作成中)
		[SerializeField] private GameObject _playerWindowEvent = null;										// キック機能付きプレイヤー情報ルーム(2Pickデッキ作成済み)
		[SerializeField] private GameObject _enemyWindowEvent = null;										// キック機能付き相手情報ルーム(2Pickデッキ作成済み)

		// プレイヤー情報枠（ルームイベント情報部分）のプレイヤー情報
		[SerializeField] private RoomEvent _playerRoomEvent = null;
		// プレイヤー情報枠（ルームイベント情報部分）の対戦相手情報
		[SerializeField] private RoomEvent _enemyRoomEvent = null;

		// 2PickON BGM用 Prefabこの中身には入っているuiを切り替える
		[SerializeField] private GameObject _twoPickDraftPrefab = null;
		/// <summary>
		/// The owner and guest prefabs are used when playing; the Watch pair is used when IsWatch
		/// is true.
		/// </summary>
		[SerializeField] private GameObject _twoPickDraftOwnerPrefab = null;
		[SerializeField] private GameObject _twoPickDraftGuestPrefab = null;
		[SerializeField] private GameObject _twoPickDraftOwnerWatchPrefab = null;
		[SerializeField] private GameObject _twoPickDraftGuestWatchPrefab = null;

		// 2PICK BGOFF用 Prefab
		private RoomPlayerDisplayBase _roomDisplayBasePlayer;
		/// <summary>
		/// Assigned only in CreateDisplayPrefabInstance, so all five stay null outside
		/// TwoPickBackDraft.
		/// </summary>
		private RoomPlayerDisplayBase _roomDisplayBaseEnemy;
		private RoomTwoPickDraftUI _twoPickDraft;
		private RoomTwoPickDraftPlayerDisplay _twoPickDraftPlayer;
		private RoomTwoPickDraftPlayerDisplay _twoPickDraftEnemy;

		public RoomTwoPickDraftUI TwoPickDraftUI { get { return _twoPickDraft; } }

		public RoomTwoPickUI RoomTwoPickUI{get{return _roomTwoPickUI;}}

		//*************************************************************************************
		// 初期化/終了
		//*************************************************************************************
		// 初期化
		public override void Initialize()	// override
		{
			base.Initialize();

			// チャット関連
			UIEventListener.Get(m_btnShowComments.gameObject).onClick += OnBtnShowComments;

			// デッキ決定のボタンをセット
			UIEventListener.Get(_deckButton.gameObject).onClick += OnBtnSelectDeck;

			// ステージ選択ボタンのセット
			UIEventListener.Get(_stageButton).onClick += OnBtnStageSelect;

			// タッチ/クリック時の反応をつけてみる
			UIEventListener.Get(_btnDeckView.objs[NOT_SELECT].gameObject).onClick += OnBtnSelectDeck;
			// Both deck buttons start the same press animation. Clicking objs[NOT_SELECT] opens
			// the deck dialog, just like _deckButton.
			UIEventListener.Get(_btnDeckView.objs[NOT_SELECT].gameObject).onPress += (g,d) => { StartCoroutine(ButtonViewDeckPress(g)); };

			// デッキ情報表示のボタンをセット
            UIEventListener.Get(_btnDeckView.objs[VIEW_BUTTON].gameObject).onClick += OnBtnViewDeck;
			UIEventListener.Get(_btnDeckView.objs[VIEW_BUTTON].gameObject).onPress += (g,d) => { StartCoroutine(ButtonViewDeckPress(g)); };

			// ----- 対抗戦観戦用 -----
			if (RoomBase.ConnectController.IsWatch == true)
			{
				// Watching hides every control that would act on the room.
				m_btnShowComments.gameObject.SetActive(false);
				_deckButton.SetActive(false);
				_btnDeckView.gameObject.SetActive(false);
				_FrinedAddButton.gameObject.SetActive(false);
				_kickButton.gameObject.SetActive(false);
				
				// 決定ボタンの非表示
				m_playerInfo.SetReadyDisp(true);
				m_playerInfo.SetReadyLineDisp(true);

				if (RoomBase.ConnectController.IsTwoPick == true)
				{
					m_playerInfo.Set2PickWatchMode();

					// Aligns the stage button with the ready label that Set2PickWatchMode just
					// moved.
					_stageButton.transform.localPosition = new Vector3(-451, _stageButton.transform.localPosition.y, 0);
					// Started on this component, so it is tied to this component's lifetime.
					StartCoroutine(_twoPickWatchUI.WatchState());
				} // if
			} // if

			// ----- 対抗戦 -----

			// フレンド機能が休止中の場合は「+ フレンド」を押せないようにする.
			MyPage mypage = Data.MyPage;
			if (null != mypage.data)
			{
				// IndexOf returns -1 when the friend maintenance code is absent, so 0 <= ... is
				// true only while it is listed.
				if (0 <= mypage.data.maintenance_code_list.IndexOf(NetworkDefine.MAINTENANCE_TYPE.FRIEND_MAINTENANCE))
				{
					UIManager.SetObjectToGrey(_FrinedAddButton.gameObject, true);
				} // if
			} // if

			// 2PICK(BGOFF)
			if (UseOtherPrefab == true)
			{
				// 表示部分をそれぞれ作る
				CreateDisplayPrefabInstance();

				// キック機能付きの方は処理の関係上、表示をオフにしておく
				_playerWindow.SetActive(false);
				// The kick-capable windows and the normal deck base are hidden because the
				// backdraft display prefabs replace them.
				_enemyWindow.SetActive(false);
				_normalDeckBase.SetActive(false);
			} // #if

			// Removed again in onClose. Without the removal, OnConfirmedDeck could run after
			// close, and a second subscription would run it twice.
			deckSelectEnd.OnConfirmed += OnConfirmedDeck;
		}

		// 表示用Prefabインスタンスを生成します
		private void CreateDisplayPrefabInstance()
		{
			// Same rule as UseOtherPrefab, so the draft fields are only filled when UseOtherPrefab
			// is true.
			if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.TwoPickBackDraft)
			{
				_twoPickDraft = CreateDisplayPrefab(_twoPickDraftPrefab).GetComponent<RoomTwoPickDraftUI>();

				if (RoomBase.ConnectController.IsWatch == false)
				{
					// A player gets the owner and guest prefabs; a watcher gets the Watch
					// variants.
					_twoPickDraftPlayer = CreateDisplayPrefab(_twoPickDraftOwnerPrefab).GetComponent<RoomTwoPickDraftPlayerDisplay>();
					_twoPickDraftEnemy = CreateDisplayPrefab(_twoPickDraftGuestPrefab).GetComponent<RoomTwoPickDraftPlayerDisplay>();
				}
				else
				{
					_twoPickDraftPlayer = CreateDisplayPrefab(_twoPickDraftOwnerWatchPrefab).GetComponent<RoomTwoPickDraftPlayerDisplay>();
					_twoPickDraftEnemy = CreateDisplayPrefab(_twoPickDraftGuestWatchPrefab).GetComponent<RoomTwoPickDraftPlayerDisplay>();
				} // if

				// From here on, the rest of the class feeds the draft displays through these two
				// fields.
				_roomDisplayBasePlayer = _twoPickDraftPlayer;
				_roomDisplayBaseEnemy = _twoPickDraftEnemy;

				// Called only after both displays exist, since it receives them.
				_twoPickDraft.Initialize(this, _twoPickDraftPlayer, _twoPickDraftEnemy);
			}
		}

		// 表示用Prefabのインスタンスを生成します
		private GameObject CreateDisplayPrefab(GameObject prefab)
		{
			// Instantiates the prefab as a child of RoomBasePanel's GameObject and returns the new
			// instance.
			return NGUITools.AddChild(RoomBasePanel.gameObject, prefab);
		}

		// 決定状態が変更された
		protected override void OnChangeReady(bool ready)
		{
			// デッキ選択、KICKボタンをグレーアウトにする
			SetButtonEnable(_deckButton, !ready);
			// While ready, deck change, kick and deck recreation are greyed; cancelling ready
			// re-enables them.
			SetButtonEnable(_kickButton.gameObject, !ready);
			if (_roomDisplayBaseEnemy != null)
			{
				_roomDisplayBaseEnemy.KickButtonEnable = !ready;
			}

			SetTwoPickDeckReCreateButtonToGrey(ready);
		}

		// 初期化：セカンド
		protected override void SetupSecond()		// override
		{
			// デフォルト値としてセットしておく
			SetReady(false);

			// 情報の受け渡し系
			SetupPlayerAndEnemyInfo();
		}

		// 初期化：ルーム復帰時のみ
		protected override IEnumerator SetupOnlyReturnRoom(bool isBattleEnd)
		{
			// Only the room creator reloads the opponent's panel and friend marks here.
			if (RoomBase.ConnectController.OwnCtrl.Target.IsOwner == true)		// 部屋を生成したのが自分の場合.
			{
				m_enemyInfo.UpdateState(Data.SystemText.Get("RoomBattle_0023"), this);
				// inIsEnemy is true here, so SetPlayerData hides the name and feeds
				// DisplayObjectGuest instead of DisplayObjectOwner.
				yield return UIManager.GetInstance().StartCoroutine(m_enemyInfo.AttachWithDownload(RoomBase.ConnectController.OppoCtrl.Target, true, this));
				UpdateFriendUI(RoomBase.ConnectController.OppoCtrl.Target.IsFriend);
			} // if

			// 前回使用したデッキのセット(無ければ使用デッキをデフォに).
			SetLastUseDeck(isBattleEnd);
		}

		// 初期化：ノード接続 後
		protected override IEnumerator SetupAfterNodeConnect(bool isBattleEnd)
		{
			// プレイヤーの情報は取ってくる.
			yield return StartCoroutine(m_playerInfo.AttachWithDownload(RoomBase.ConnectController.OwnCtrl.Target, false, this));

			// 対抗戦観戦時は対抗戦勝利回数を更新しない
			bool isUpdateVictory = (RoomBase.ConnectController != null) && (RoomBase.ConnectController.IsWatch == false);
			
			// 保有勝利数のセットをする.
			if (isUpdateVictory == true)
			{
				// Win counts come from PlayerPrefs and are left untouched while watching.
				UpdatePlayerWinCount(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_WIN_MINE));
				UpdateEnemyWinCount(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_WIN_ENEMY));
			} // if
		}

		// 初期化：直前
		protected override void SetupSoon()
		{
			// 表示バーをしておく
			RoomBasePanel.alpha = 0;
			// Hidden until SetupFinish sets alpha back to 1, so half-filled panels are not seen.
			TwoPickBasePanel.alpha = 0;
		}

		// 初期化終了
		protected override IEnumerator SetupFinish(bool isBattleEnd)
		{
			// ----- 復帰 -----
			if (RoomBase.saveOpponentData != null)		
			{
				// A non-null saveOpponentData marks a return to the room. The opponent's state is
				// reset and the last deck is restored.
				m_enemyInfo.UpdateState(Data.SystemText.Get("RoomBattle_0023"), this);
				RoomBase.ConnectController.isStartBeforeBattle = true;
				
				SetLastUseDeck(isBattleEnd);
			} // if

			// The opponent's panel is only filled when a guest is already waiting.
			if (IsExistOppo == true)						// ゲスト待機していたら
			{
				yield return StartCoroutine(m_enemyInfo.AttachWithDownload(RoomBase.ConnectController.OppoCtrl.Target, true, this));
				UpdateFriendUI(RoomBase.ConnectController.OppoCtrl.Target.IsFriend);
			} // if

			// デッキ作成枚数の再設定(2Pick時)
			if ((isBattleEnd == true) && (RoomBase.ConnectController.IsWatch == false) && (RoomBase.ConnectController.IsTwoPick))
			{
				// After a battle, the own count is sent as 30 so the other side sees a complete
				// deck.
				EmitDeckCreateNumber(30);
			} // if
			
			// Compares Rule to TwoPick exactly, so TwoPickBackDraft also hides the enemy's count
			// widget here.
			if (RoomBase.ConnectController.Rule != RoomConnectController.eRule.TwoPick)
			{
				// 2Pickモードではないのなら
				m_enemyInfo.SetDeckCreateNumberDisp(false);
			}
			else
			{
				// The count is zeroed only on first entry; after a battle the value set below is
				// kept.
				if (isBattleEnd == false)
				{
					m_enemyInfo.UpdateDeckCreateNumber(0);
				} // if
				m_enemyInfo.SetDeckCreateNumberDisp(true);
			} // if

			// Button mode: after a battle or recovery it is TwoPickDeckView in two-pick and Normal
			// otherwise; fresh entry is Normal under the normal rule and TwoPickDeckCreate under
			// the others.
			if (isBattleEnd == true || isRecoveryRoom == true)
			{
				if (RoomBase.ConnectController.IsTwoPick == true)
				{
					SetDeckButton(eButtonMode.TwoPickDeckView);
					if (RoomBase.IsMatchingFinish == true || isRecoveryRoom == true)
					{
						// 一応2PICKの画面でボタンが落ちるのでここで調整しておく。
						SetTwoPickDeckReCreateButtonVisible(true);
					} // if
					m_enemyInfo.UpdateDeckCreateNumber(30);
				}
				else
				{
					// 通常
					SetDeckButton(eButtonMode.Normal);
				} // if
				// Cleared so the recovery branch is not taken again on a later SetupFinish.
				isRecoveryRoom = false;
			}
			else if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.Normal)
			{
				SetDeckButton(eButtonMode.Normal);
			}
			else 
			{
				SetDeckButton(eButtonMode.TwoPickDeckCreate);
			}
			// マッチング終了フラグを下げる
			RoomBase.IsMatchingFinish = false;
			RoomBasePanel.alpha = 1;
			TwoPickBasePanel.alpha = 1;
		}

		// 初期化直前：1回目だけ
		protected override void SetupFirstOnly()		// override
		{
			base.SetupFirstOnly();

			// Uses the setter, so ready is disabled and the deck-view button is reset to its
			// default face.
			IsSelectedDeck = false;
		}

		// 待機プレイヤーの情報を作成／更新をおこなう.
		private void SetupPlayerAndEnemyInfo()
		{
			// Chooses the title text keys by whether this client owns the room.
			if (RoomBase.ConnectController.IsOwner == true)
			{
				m_playerInfo.m_TitleLabel.text = Data.SystemText.Get("RoomBattle_0031");	// 自分
				m_enemyInfo.m_TitleLabel.text = Data.SystemText.Get("RoomBattle_0032");		// 相手
			}
			else
			{
				m_playerInfo.m_TitleLabel.text = Data.SystemText.Get("RoomBattle_0032");	// 相手
				m_enemyInfo.m_TitleLabel.text = Data.SystemText.Get("RoomBattle_0031");		// 自分
			}

			// Must be set before the UpdateState calls below, which route text to a panel by this
			// flag.
			m_playerInfo._mineFlg = true;
			m_enemyInfo._mineFlg = false;

			m_playerInfo.UpdateState(Data.SystemText.Get("RoomBattle_0023"), this);	// 未決定
			m_enemyInfo.UpdateState(Data.SystemText.Get("RoomBattle_0023"), this);	// 未決定
		}

		// 初期化処理（マルチデッキ）
		private void SetupMultiDeck()
		{
			SetDeckButton(eButtonMode.Normal);
		}

		// 終了処理をします（上部クラスによってシーンが閉じられるときに呼ばれます）
		public override void onClose()
		{
			base.onClose();

			// Pairs with the subscription in Initialize.
			deckSelectEnd.OnConfirmed -= OnConfirmedDeck;

			// 相手の枠も削除
			ReleaseRoomResources();

		}

		//*************************************************************************************
		// コールバック系
		//*************************************************************************************
		// 相手がいるかどうか変わった時のコールバック
		protected override void OnChangeExistOpponent(bool exist, bool beforeValue)
		{
			// Without backdraft, the waiting message is shown only while there is no opponent, and
			// the enemy panel only while there is one. With backdraft, the message is always
			// hidden and the draft display is told instead.
			if (UseOtherPrefab == false)
			{
				m_messageObjs.gameObject.SetActive(!exist);
				m_enemyInfo.Parent.SetActive(exist);
			}
			else
			{
				m_messageObjs.gameObject.SetActive(false);

				// 2Pick用パネル
				if (_roomDisplayBaseEnemy != null)
				{
					_roomDisplayBaseEnemy.SetExistEnemy(exist);
				} // if
			} // if

			if (exist == true)
			{
				// 相手が入るとグレーアウトが常に適用された状態で途中復帰出来なくなるので、強制的に元の色に戻しておきます
				RoomInviteFriendClass.SetGrayEnemyInfo(new Wizard.UIFriend.Friend.PlayerData(), false);
			} // if

			// Same rule as the IsSelectedDeck setter: an opponent and a selected deck are both
			// needed.
			SetReadyButtonEnable(exist == true && IsSelectedDeck == true);

			// 相手がいなくなったら、強制的にPlayerが未ReadyにもどるのでKICKボタンも入力不可能にする
			SetButtonEnable(_kickButton.gameObject, exist && IsReady == false);
			if (_roomDisplayBaseEnemy != null)
			{
				_roomDisplayBaseEnemy.KickButtonEnable = exist && IsReady == false;
			}

			// 2Pick 使用モード
			if (RoomBase.ConnectController.IsTwoPick)
			{
				// デッキ作成に進むボタンを状態が変わったら表示、非表示の幅をもたせる
				SetButtonEnable(_twoPickDeckCreate, exist);

				// デッキ作成に進むボタンを状態が変わったら表示、非表示の幅をもたせる
				if (_twoPickDraft != null)
				{
					_twoPickDraft.SetExistOpponent(exist);
				} // if			

				// デッキ作り直しボタンも非表示にする=念のため
				if (exist == false)
				{
					_twoPickDeckReCreate.gameObject.SetActive(false);
				}
			} // if

			// Kick is visible only to the owner who is playing; offline tournaments hide it as
			// well. Whether it is enabled was set above.
			bool kickWindow = (RoomBase.ConnectController.IsOwner == true) &&
							  (RoomBase.ConnectController.IsWatch == false);

			// オフライン大会モードならば相手が入ってもキックボタンを表示しない.
			if( RoomBase.ConnectController.IsOfflineTournament )
			{
				kickWindow	= false;
			}
			_kickButton.gameObject.SetActive(kickWindow);
		}

		// プレイヤーイベントを割り当つける
		protected override void AttachPlayerEvent()
		{
			// 自分
			{
				// Handlers are assigned with =, so each call replaces earlier ones instead of
				// stacking them.
				Player p = RoomBase.ConnectController.OwnCtrl.Target;

				p.OnSelectDeck = () =>
				{
					IsSelectedDeck = true;
				};

				p.OnSelectDeckOpen = () =>
				{
					m_playerInfo._isDeckSelect = true;

					// Under the normal rule the state shows the 0039 text; under any other rule it
					// shows the 0053 text.
					if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.Normal)
					{
						// 通常対抗戦の場合だけ、状態表示をデッキ選択中に変更する
						m_playerInfo.UpdateState(Data.SystemText.Get("RoomBattle_0039"), this);
					}
					else
					{
						// 2pickのデッキ作り中
						m_playerInfo.UpdateState(Data.SystemText.Get("RoomBattle_0053"), this);
					} // if

					// 通信背景をデッキのサイズ(経過メーター)の通信背景もあわせて
					EmitDeckCreateNumber(0);
				};

				p.OnSelectDeckClose = () =>
				{
					m_playerInfo._isDeckSelect = false;

					// 止めたら、未決定状態に戻す
					m_playerInfo.UpdateState(Data.SystemText.Get("RoomBattle_0023"), this);	// 未決定
				};
			}

			// 相手
			{
				// The opponent's OnSelectDeck is replaced with an empty handler.
				Player p = RoomBase.ConnectController.OppoCtrl.Target;

				// イベント登録
				p.OnSelectDeck = () =>
				{
				};

				p.OnSelectDeckClose = () =>
				{
					m_enemyInfo.UpdateState(Data.SystemText.Get("RoomBattle_0023"), this);	// 未決定
				};

				// 相手のデッキ作成枚数の通知を受け取ったときの処理
				p.OnNotifyDeckCreateNumber = delegate(Dictionary<string, object> received)
				{
					// Expects received["notify"] to be a dictionary holding "deckNumber". A
					// missing key throws, and a non-numeric value makes int.Parse throw. Example:
					// a deckNumber of 17 shows "17" and "/30".
					Dictionary<string, object> notify = received["notify"] as Dictionary<string, object>;
					RoomBase.ConnectController.OppoCtrl.Target.DeckCreateNumber = int.Parse(notify["deckNumber"].ToString());
					m_enemyInfo.UpdateDeckCreateNumber(RoomBase.ConnectController.OppoCtrl.Target.DeckCreateNumber);

					// 2pick時はデッキレベルを更新する
					if (_twoPickDraft != null)
					{
						// The draft display receives the same count.
						_twoPickDraft.SetCardCount(RoomBase.ConnectController.OppoCtrl.Target.DeckCreateNumber);
					}
				};
			}
		}
			
		// プレイヤーイベント（自分）：ReadyOwn
		protected override void OnPlayerEventOwnReady()
		{
			// 相手決定中
			m_playerInfo.UpdateState(Data.SystemText.Get("RoomBattle_0022"), this);
		}
		
		// プレイヤーイベント（自分）：ReadyOwn_Cancel
		protected override void OnPlayerEventOwnReadyCancel()
		{
			m_playerInfo.UpdateState(Data.SystemText.Get("RoomBattle_0023"), this);	// 未決定
		}
		
		// プレイヤーイベント（相手）：ReadyOpponent
		protected override void OnPlayerEventOpponentReady()
		{
			m_enemyInfo.UpdateState(Data.SystemText.Get("RoomBattle_0022"), this);
		}

		// プレイヤーイベント（相手）：ReadyOpponent_Cancel
		protected override void OnPlayerEventOpponentReadyCancel()
		{
			m_enemyInfo.UpdateState(Data.SystemText.Get("RoomBattle_0023"), this);	// 未決定
		}

		// プレイヤーイベント（自分）：KICK
		protected override void OnPlayerEventOwnKick()
		{
			_roomTwoPickUI.OnEnemyExitRoom();
			
			// ResultExitClass対応するので終了処理はしない.
		}

		// プレイヤーイベント（相手）：EnterRoom
		protected override void OnPlayerEventOpponentEnterRoom()
		{
			// Notify Ready
			m_enemyInfo.UpdateState(Data.SystemText.Get("RoomBattle_0023"), this);	// 未決定
			
			Player p = RoomBase.ConnectController.OppoCtrl.Target;
			// Not awaited; the code below runs while the textures are still loading.
			StartCoroutine(m_enemyInfo.AttachWithDownload(p, true, this))	; 	// 新しい相手情報を取ってくる.


			// すでにデッキ選択中
			if (m_playerInfo._isDeckSelect == true)
			{
				// Re-sends the selection-open notice so that the new opponent sees that this
				// player is choosing.
				RoomBase.ConnectController.OwnCtrl.SelectDeckOpen();
			}

			if (RoomBase.ConnectController.IsTwoPick == true)
			{
				SetDeckButton(eButtonMode.TwoPickDeckCreate);
			}

			// 相手決定Readyを外す
			SetReady(false);
			UpdateFriendUI(RoomBase.ConnectController.OppoCtrl.Target.IsFriend);
		}

		// プレイヤーイベント（相手）：ExitRoom
		protected override void OnPlayerEventOpponentExit()
		{
			_roomTwoPickUI.OnEnemyExitRoom();
			// Hides both the draft's recreate button and the plain one.
			SetTwoPickDeckReCreateButtonVisible(false);
			// ResultExitClass対応するので終了処理はしない.
		}

		// プレイヤーイベント（相手）：SelectDeck_Open
		protected override void OnPlayerEventOpponentSelectDeckOpen()
		{
			if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.Normal)
			{
				// 通常対抗戦はここに
				m_enemyInfo.UpdateState(Data.SystemText.Get("RoomBattle_0039"), this);	// 決定中
			}
			else
			{
				// Under the two-pick rules, the enemy's count restarts at 0 as soon as they begin
				// building.
				m_enemyInfo.UpdateDeckCreateNumber(0);
				// 2Pickデッキ作成中
				m_enemyInfo.UpdateState(Data.SystemText.Get("RoomBattle_0053"), this);
			}
			// 相手がデッキを作り始めたら枚数を0枚に戻す
			if (_twoPickDraft != null)
			{
				_twoPickDraft.OnOpponentDeckReset();
			}
		}

		// クローズ通知がきたときの処理
		protected override void OnCloseRoom()
		{
			_roomTwoPickUI.OnMyExitRoom();
		}

		// リソース解放
		private void ReleaseRoomResources()
		{
			// プレイヤー情報削除
			m_playerInfo.RemoveResource();

			// 相手のカレントイメージ情報を開放して、リストを空にしておく.
			m_enemyInfo.RemoveResource();
		}

		//*************************************************************************************
		// 取得系
		//*************************************************************************************
		// 現在選択中のデッキを返す.
		public DeckData GetDeckData()
		{
			DeckData resultDeck = null;

			// Returns null without a controller; _UpdateDeckViewButton checks for null before
			// using the result.
			if (RoomBase.ConnectController == null)
			{
				return null;
			} // if

			if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.Normal)
			{
				// 通常試合の場合.
				DataMgr dataMgrIns = GameMgr.GetIns().GetDataMgrIns();
				// The default-deck dictionary is indexed directly, so the selected id must be one
				// of its keys.
				bool defDeck = dataMgrIns.GetSelectDefDeck();				// デフォルトデッキか
				int deckID = dataMgrIns.GetSelectDeckId();					// デッキID

				if( defDeck )
				{
					resultDeck = GameMgr.GetIns().GetDataMgrIns().m_DefaultDeckDataDict[deckID];
				}
				else
				{
					resultDeck = GameMgr.GetIns().GetDataMgrIns().GetCustomDeck_UsingDeckId(deckID, ConnectController.IsOfflineTournament);
				}
			}
			else
			{
				// 2pickの場合.
				resultDeck = new DeckData();

				int classID = Data.RoomTwoPickInfo.deckData.classId;		// デッキのクラスを取得

				// 選択したカードの形に変更する.
				GameMgr.GetIns().GetDataMgrIns().m_BattleType = DataMgr.BattleType.ROOMTWOPICK;
				resultDeck.SetSkinId(Data.RoomTwoPickInfo.deckData.SkinId);
				resultDeck.SetDeckID(Data.RoomTwoPickInfo.deckData.entryId);
				resultDeck.SetDeckClassID(classID);
				resultDeck.SetDeckSleeveID(DeckData.DEFAULT_SLEEVE_ID);
				resultDeck.SetDeckName(GameMgr.GetIns().GetDataMgrIns().GetClanNameByKey(classID));
				// A new list is made from cardIds, so the deck holds its own copy of the list.
				resultDeck.SetCardIdList(new List<int>(Data.RoomTwoPickInfo.deckData.cardIds));
			}

			return resultDeck;
		}

		//*************************************************************************************
		// 操作系
		//*************************************************************************************
		// デッキ選択ボタンの表示切り替え
		public void SetDeckButton(eButtonMode inButtonMode)
		{
			// 対抗戦観戦時にデッキの表示、戦う準備情報の更新は行わない
			if (RoomBase.ConnectController.IsWatch == true &&
				RoomBase.ConnectController.Rule != RoomConnectController.eRule.TwoPick)
			{
				return;
			}

			switch (inButtonMode)
			{
				case eButtonMode.Normal:
				{
					// 通常状態
					_twoPickDeckBase.SetActive(false);
					_stageButton.SetActive(false);		// ステージ選択状態を非表示
					_playerWindowEvent.SetActive(false);	// ルームイベント表示処理を非表示

					// BGOff用処理
					if (UseOtherPrefab == false)
					{
						_normalDeckBase.SetActive(true);		
						_deckButton.SetActive(true);			// デッキ選択ボタンのみ表示
						_playerWindow.SetActive(true);			// 通常状態用のPlayerWindowを表示
					}

					break;
				}
				case eButtonMode.TwoPickDeckCreate:
				{
					// 2Pickデッキ作製中
					if (RoomBase.ConnectController.IsWatch == false)
					{
						_normalDeckBase.SetActive(false);			// 通常対戦用Prefabを非表示

						// Backdraft hides the plain windows and deck base. The TwoPick rule always
						// shows the two-pick base; any remaining rule shows it only while an
						// opponent is present.
						if (UseOtherPrefab == true)
						{
							_playerWindow.SetActive(false);					// ルームイベント表示処理を非表示
							_enemyWindow.SetActive(false);					// ルームイベント表示処理を非表示
							_twoPickDeckBase.SetActive(false);
						}
						else  if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.TwoPick)
						{
							// 2Pick切り替え時は常に表示
							_twoPickDeckBase.SetActive(true);		// 2Pick用Prefabを表示
						}						
						else
						{
							// 2Pickデッキ作成ボタンは対戦相手が見つからなければ非表示
							_twoPickDeckBase.SetActive(IsExistOppo);		// 2Pick用Prefabを表示
						}


						// The draft display is switched to deck creation only once an opponent is
						// present.
						if (_twoPickDraft != null && IsExistOppo == true)
						{
							// 枚数盤面パネルを切り替え
							_twoPickDraft.SetDeckCreateEnable();
						}
					}
					else
					{
						// A TwoPick watcher gets the deck-view button and deck view hidden.
						if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.TwoPick)
						{
							// 観戦時はデッキ情報を非表示
							Set2PickWatchDeckButton(false);
						} // if
					} // if
					
					// 2Pick切り替え時には、デッキ選択状態を切るboolにさせる
					IsSelectedDeck = false;
	
					break;
				} // case
				case eButtonMode.TwoPickDeckView:
				{
					// 2Pickデッキ作成終了後
					if (RoomBase.ConnectController.IsWatch == false)
					{
						// 通常対抗戦のみ使用
						if (UseOtherPrefab == false)
						{
							_normalDeckBase.SetActive(true);				// 通常対戦用Prefabを表示
							_twoPickDeckBase.SetActive(false);				// 2Pick用Prefabを非表示
							_deckButton.SetActive(false);					// デッキ変更ボタンを非表示
							_stageButton.SetActive(true);						// ステージ選択状態を表示
						}

						// GetDeckData here also sets m_BattleType, as it does for every non-normal
						// rule.
						if (_twoPickDraft != null)
						{
							// 枚数盤面パネルを切り替え
							_twoPickDraft.SetDeckView(GetDeckData());
						} // if
					}

					break;
				}
			}
		}

		// 2Pick観戦時のデッキ選択ボタンの表示切り替え
		public void Set2PickWatchDeckButton(bool inDisp)
		{
			// Only acts for watchers; for players the deck view is driven by IsSelectedDeck.
			if (RoomBase.ConnectController != null && RoomBase.ConnectController.IsWatch == true)
			{
				_UpdateDeckViewButton(inDisp);

				// デッキ表示の切り替え
				_deckView.SetActive(inDisp);
			} // if
		}

		// デッキ作成枚数を通知します
		public void EmitDeckCreateNumber(int inNumber)
		{
			// Stores the count on the own Player first, then sends the notice; outside two-pick
			// nothing is stored or sent.
			if (RoomBase.ConnectController.IsTwoPick == true)
			{
				RoomBase.ConnectController.OwnCtrl.Target.DeckCreateNumber = inNumber;
				RoomBase.ConnectController.OwnCtrl.NotifyDeckCreateNumber(null);
			} // if
		}

		// デッキ作り直しボタン表示、非表示
		private void SetTwoPickDeckReCreateButtonVisible(bool visible)
		{
			// The draft display's button and the plain TwoPick button are set separately; either
			// can apply alone.
			if (_twoPickDraft != null)
			{
				_twoPickDraft.SetTwoPickDeckReCreateButtonVisible(visible);
			} // if

			if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.TwoPick)
			{
				_twoPickDeckReCreate.gameObject.SetActive(visible);
			} // if
		}		
		
		// デッキ作り直しボタン表示、非表示
		private void SetTwoPickDeckReCreateButtonToGrey(bool isGrey)
		{
			if (_twoPickDraft != null)
			{
				_twoPickDraft.SetTwoPickDeckReCreateButtonToGrey(isGrey);
			} // if

			if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.TwoPick)
			{
				UIManager.SetObjectToGrey(_twoPickDeckReCreate.gameObject, isGrey);
			} // if
		}
		
		public void DeckCreateCheckDialog()
		{
			// デッキ作り直し表示
			string strComment = Data.SystemText.Get("RoomBattle_0055");

			// Backdraft replaces the message text; the title and confirm-button keys stay the
			// same.
			if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.TwoPickBackDraft)
			{
				// バックドラフトは書き換え
				strComment = Data.SystemText.Get("RoomBattle_0092");
			} // if

			DialogBase diaNotJoin = CreateDialog(Data.SystemText.Get("RoomBattle_0052"), strComment);
			diaNotJoin.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			diaNotJoin.SetButtonText(Data.SystemText.Get("RoomBattle_0097"));

			// On confirm, in order: the buttons reset to Normal, the count is sent as 0, deck
			// creation is retried on the own controller, the selection is closed, the screen moves
			// to class select, and the recreate button is hidden.
			diaNotJoin.onPushButton1 = () =>
			{
				// 2Pickピックボタン表示
				SetDeckButton(eButtonMode.Normal);

				// 2Pickデッキ枚数を初期化
				EmitDeckCreateNumber(0);

				// 再びデッキを作るRPCを呼ぶ
				PlayerControllerForOwn own = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
				// own comes from an as cast, so OwnCtrl must be a PlayerControllerForOwn.
				own.RetryDeckCreate();

				RoomBase.ConnectController.OwnCtrl.SelectDeckClose();

				RoomTwoPickUI.MoveFromRoomToClassSelect();

				SetTwoPickDeckReCreateButtonVisible(false);
			};
		}

		public override void OwnerExitDialog()
		{
			base.OwnerExitDialog();
			
			_roomTwoPickUI.OnMyExitRoom();
		}

		//*************************************************************************************
		// ボタン押下系
		//*************************************************************************************
		// デッキ選択ボタンが押された
		void OnBtnSelectDeck(GameObject g)
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// In offline tournaments disp_cmd is false and the tournament flag is passed on;
			// without a controller both keep their defaults.
			bool disp_cmd = true;	// Defaultはtrue
			bool isOfflineTournament = false;	// オフライン大会モードか.
			if( null != ConnectController )
			{
				// ConnnectControllerが存在する場合のみ値をとる
				isOfflineTournament = RoomBase.ConnectController.IsOfflineTournament;
				if( RoomBase.ConnectController.IsOfflineTournament )
				{
					// オフライン大会モードの場合はCMDなし
					disp_cmd = false;
				}
			}
			_deckDialog = UIManager.GetInstance().CreateDeckDialog(0, false, null, deckSelectEnd.OnSelectDeck, true, null, disp_cmd, isOfflineTournament);

			// キャンセルを押したら終了通知
			_deckDialog.OnCloseStart = () =>
			{
				RoomBase.ConnectController.OwnCtrl.SelectDeckClose();
			};
			
			// 選択中通知
			RoomBase.ConnectController.OwnCtrl.SelectDeckOpen();
		}

		// Readyボタンが押された
		protected override void OnClickReadyButton()
		{
			m_playerInfo.UpdateState(Data.SystemText.Get("RoomBattle_0022"), this);
		}

		// Cancelボタンが押された
		protected override void OnClickCancelReadyButton()
		{
			m_playerInfo.UpdateState(Data.SystemText.Get("RoomBattle_0023"), this);	// 未決定
		}

		// デッキ決定時にコールが帰ってくる
		private void OnConfirmedDeck(int selDeck, bool isDefault, bool isBattleEnd)
		{
			DataMgr dataMgrIns = GameMgr.GetIns().GetDataMgrIns();
			DeckData selDeckData;
			// The deck is resolved the same way GetDeckData does under the normal rule.
			if (isDefault == true)
			{
				selDeckData = dataMgrIns.m_DefaultDeckDataDict[selDeck];
			}
			else
			{
				selDeckData = dataMgrIns.GetCustomDeck_UsingDeckId(selDeck, RoomBase.ConnectController.IsOfflineTournament);
			}
			
			// 選んだデッキをサーバに登録.
			SetDeckData(selDeckData);
		}

		// デッキの情報をセットしておく
		public void SetDeckData(DeckData deck)
		{
			DataMgr instaceDataMgr = GameMgr.GetIns().GetDataMgrIns();

			// 通常対抗戦
			if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.Normal)
			{
				// The normal rule saves the choice in DataMgr and then reports it through
				// OwnCtrl.SelectDeck.
				GameMgr.GetIns().GetDataMgrIns().SetSelectDefDeck(deck.IsDefaultDeck());
				instaceDataMgr.SetSelectDefDeck(deck.IsDefaultDeck());
				instaceDataMgr.SetSelectDeckId(deck.GetDeckID());

				instaceDataMgr.SetPlayerCharaIdBySkinId(deck.GetSkinId());
				instaceDataMgr.SetCurrentDeckData(deck.GetCardIdList());

				instaceDataMgr.SetPlayerSleeveId(deck.GetDeckSleeveID());
					
				// 選択したデッキを通知する
				RoomBase.ConnectController.OwnCtrl.SelectDeck(deck, deck.IsDefaultDeck());
			}
			else
			{
				// A two-pick player stores the deck with the default sleeve and marks it selected
				// through the setter, which enables ready if an opponent is present.
				if (RoomBase.ConnectController.IsWatch == false)
				{
					// 2Pickの時
					instaceDataMgr.SetSelectDeckId(deck.GetDeckID());
					instaceDataMgr.SetSelectDefDeck(false);
					instaceDataMgr.SetPlayerCharaIdBySkinId(deck.GetSkinId());
					instaceDataMgr.SetCurrentDeckData(deck.GetCardIdList());
					instaceDataMgr.SetPlayerSleeveId(DeckData.DEFAULT_SLEEVE_ID);

					GameMgr.GetIns().GetDataMgrIns()._roomTwoPickDeckData = deck;

					// 2Pickデッキ通知
					IsSelectedDeck = true;
				} // if

				// Backdraft stores the deck even when watching, since this check does not look at
				// IsWatch.
				if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.TwoPickBackDraft)
				{
					// 2pickバックドラフト時
					GameMgr.GetIns().GetDataMgrIns()._roomTwoPickDeckData = deck;
				} // if
			}
		}

		// デッキ情報をみるが押された
		private void OnBtnViewDeck(GameObject g)
		{
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            DeckCardListView(GetDeckData());
		}

		// 3.0.7 ボタンのプライオリティを解決するために見た目だけつける
		private IEnumerator ButtonViewDeckPress(GameObject inTweenObject)
		{
			// すでにボタンが押されたのなら
			TweenScale ts = inTweenObject.GetComponent<TweenScale>();

			// Without a TweenScale nothing animates; otherwise the button scales up and reverses
			// once mouse button 0 is released.
			if (!ts)
			{
				yield break;
			}
			ts.PlayForward();

			while (Input.GetMouseButton(0) == true)
			{
				yield return null;
			}
			ts.PlayReverse();
		}

		//------------------------------------------------------------
		// コールバック
		//

		// プレイヤーのコメントを変更するコールバック
		// @param(in) id 変更するコメントのID (-1はリセットする)
		protected override void PlayerCommentChange(int id)
		{
			// The own panel always gets the comment; the draft display gets it only when it
			// exists.
			m_playerInfo.UpdateComment(id);

			if (_roomDisplayBasePlayer != null)
			{
				_roomDisplayBasePlayer.ChangeComment(id);
			} // if
		}

		// 敵プレイヤーのコメントを変更するコールバック
		// @param(in) id 変更する敵コメントのID
		protected override void EnemyCommentChange(int id)
		{
			m_enemyInfo.UpdateComment(id);

			if (_roomDisplayBaseEnemy != null)
			{
				_roomDisplayBaseEnemy.ChangeComment(id);
			} // if
		}

		public override void OnInviteCancel()
		{
			// With no opponent, the invite view is cleared: by the draft UI in backdraft, or by
			// hiding the enemy panel and restoring the waiting message.
			if (IsExistOppo == false)
			{
				if (UseOtherPrefab == true)
				{
					if (TwoPickDraftUI != null)
					{
						TwoPickDraftUI.OnInviteFriendCancel();
					} // if
				}
				else
				{
					// 相手情報を一先ず非表示に...
					m_enemyInfo.Parent.SetActive(false);

					// 「対戦相手を待機しています」の表示を復活させる.
					m_messageObjs.gameObject.SetActive(true);
				} // if
			} // if

			// The grey state is cleared on every cancel outside backdraft, even when an opponent
			// is present.
			if (UseOtherPrefab == false)
			{
				// グレーアウトを解除し、項目内容も初期化しておく
				RoomInviteFriendClass.SetGrayEnemyInfo(new Wizard.UIFriend.Friend.PlayerData(), false);
			} // if
		}

		// フレンドを招待してそのフレンドの情報が届いた
		public override IEnumerator DisplayInviteFriendInfo(RoomVisitor friend)
		{
			yield return m_enemyInfo.AttachWithDownload(friend, true, this);

			// 相手を招待してきた時は、2PICKモードの場合はイベントを複数に飛ばすように変更
			if (UseOtherPrefab == true)
			{
				if (TwoPickDraftUI != null)
				{
					TwoPickDraftUI.OnInviteFriend(friend);
				} // if
			}
			else
			{
				// Shows the invited friend in the enemy panel with the 0062 state, no deck count,
				// the friend mark and no alive check.
				m_enemyInfo.Parent.SetActive(true);
				m_messageObjs.gameObject.SetActive(false);
				m_enemyInfo.UpdateState(Data.SystemText.Get("RoomBattle_0062"), this);	//「招待済みのフレンドです」
				m_enemyInfo.SetDeckCreateNumberDisp(false);
				UpdateFriendUI(true);

				SetOpponentAliveCheckDisp(false);
			} // if
		}

		// プレイヤーのコメントをリセット
		public override void PlayerCommentReset()
		{
			// Resets the draft display first, then the own panel.
			if (_roomDisplayBasePlayer != null)
			{
				_roomDisplayBasePlayer.ResetComment();
			}

			m_playerInfo.ResetComment();	// プレイヤーのコメント情報


		}

		// 敵プレイヤーのコメントをリセット
		public override void EnemyCommentReset()
		{
			if (_roomDisplayBaseEnemy != null)
			{
				_roomDisplayBaseEnemy.ResetComment();
			}

			m_enemyInfo.ResetComment();	// プレイヤーのコメント情報
		}

		// デッキ情報を表示ボタン（ラベル、画像等）を更新
		private void _UpdateDeckViewButton(bool inSelected)
		{
			// True loads the deck's textures and switches the button to its deck face once they
			// arrive. False restores the default face immediately.
			if (inSelected == true)
			{
				DeckData deck = GetDeckData();
				if (deck != null)
				{
					SetDeckViewButtonTextureWithLoad(_btnDeckView, deck);

					// 2Pick時はデッキ情報を更新する
					if (_twoPickDraft != null)
					{
						_twoPickDraft.SetDeckView(deck);
					} // if
				} // if
			}
			else
			{
				_btnDeckView.objs[NOT_SELECT].SetActive(true);	// デッキ表示ボタン（通常）
				_btnDeckView.objs[VIEW_BUTTON].SetActive(false);	// デッキ表示ボタン（選択中）
			} // if
		}

		// デッキ表示中ボタンのデッキ解放
		// inViewButton デッキ表示ボタンのオブジェクトを設定
		// deck 表示に使用するデッキ
		public void SetDeckViewButtonTextureWithLoad(NguiObjs deckview, DeckData deck)
		{
			// The skin and sleeve paths are added to RoomResourcePathList as well as loaded, and
			// the textures are applied in the load callback.
			List<string> loadingPath = new List<string>();
			int skinId = deck.GetSkinId();
			string resSkin = Cute.Toolbox.ResourcesManager.GetAssetTypePath(skinId.ToString(), Cute.ResourcesManager.AssetLoadPathType.DeckListTexture, false);

			int sleeveId = deck.GetDeckSleeveID();
			string resSleeve = Cute.Toolbox.ResourcesManager.GetAssetTypePath(sleeveId.ToString(), Cute.ResourcesManager.AssetLoadPathType.SleeveTexture, false);
			loadingPath.Add(resSkin);
			loadingPath.Add(resSleeve);
			RoomResourcePathList.AddRange(loadingPath);

			StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(loadingPath, () => SetDeckViewButtonTexture(deckview, deck), true));		// 終わったらセットする
		}

		// デッキ表示中ボタンのデッキ解放(外に出ている
		private void SetDeckViewButtonTexture(NguiObjs deckview, DeckData deck)
		{
			// Swaps to the deck-view face before filling its skin texture, sleeve texture and name
			// label.
			deckview.objs[NOT_SELECT].SetActive(false);	// デッキ表示ボタン（通常）
			deckview.objs[VIEW_BUTTON].SetActive(true);	// デッキ表示ボタン（選択中）

			int skinId = deck.GetSkinId();
			string resSkin = Cute.Toolbox.ResourcesManager.GetAssetTypePath(skinId.ToString(), Cute.ResourcesManager.AssetLoadPathType.DeckListTexture, true);
			deckview.objs[VIEW_BUTTON].GetComponent<UITexture>().mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<UnityEngine.Texture>(resSkin, true, false);

			int sleeveId = deck.GetDeckSleeveID();
			string resSleeve =
				Cute.Toolbox.ResourcesManager.GetAssetTypePath(sleeveId.ToString(), Cute.ResourcesManager.AssetLoadPathType.SleeveTexture, true);
			deckview.objs[SLEEVE].GetComponent<UITexture>().mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<UnityEngine.Texture>(resSleeve, true, false);

			deckview.labels[DECK_NAME_LABEL].text = deck.GetDeckName();
		}

		// フレンドUIの表示を切り替える
		public void UpdateFriendUI(bool isFriend)
		{
			// A friend shows the mark and hides the add button; anyone else gets the reverse.
			if (isFriend == true)
			{
				// 相手がフレンドの場合
				_FriendMark.SetActive(true);
				_FrinedAddButton.gameObject.SetActive(false);
			}
			else
			{
				// フレンドではない場合
				_FriendMark.SetActive(false);
				_FrinedAddButton.gameObject.SetActive(true);
			} // if

			// 観戦は対戦では行われないため、非表示にします
			if (RoomBase.ConnectController.IsWatch == true)
			{
				// Watchers never see the add button, whatever isFriend is.
				_FrinedAddButton.gameObject.SetActive(false);
			}
		}


		// ゲスト側が一人でコネクションが落ちて終了した、通信切り用
		public override void GuestSelfDisconnectExitRoom()
		{
			base.GuestSelfDisconnectExitRoom();
			// ResultExitClass対応するので終了処理はしない.
			_roomTwoPickUI.OnMyExitRoom();
		}


		//------------------------------------------------------------
		// 2Pick用
		//

		// プレイヤーもしくは対戦相手のアライブチェックを表示させます
		public override void SetPlayerAliveCheckDisp(bool disp)
		{
			// The own panel, the two-pick UI and, if present, the draft display all get the same
			// flag.
			m_playerInfo.SetAliveCheckDisp(disp);

			// 2pickの場合の処理
			_roomTwoPickUI.SetAliveCheck(RoomTwoPickUI.ePlayer.Mine, disp);

			// 2Pick専用パネルへのフィードバック
			if (_roomDisplayBasePlayer != null)
			{
				_roomDisplayBasePlayer.SetAliveCheckDisp(disp);
			} // if
		}
		
		// 対戦相手のアライブチェックを表示させます
		public override void SetOpponentAliveCheckDisp(bool disp)
		{
			m_enemyInfo.SetAliveCheckDisp(disp);
						
			// 2pickの場合の処理
			_roomTwoPickUI.SetAliveCheck(RoomTwoPickUI.ePlayer.Enemy, disp);

			// 2Pick専用パネルへのフィードバック
			if (_roomDisplayBaseEnemy != null)
			{
				_roomDisplayBaseEnemy.SetAliveCheckDisp(disp);
			} // if
		}

		//------------------------------------------------------------

		// 前回使用したデッキをセット.
		private void SetLastUseDeck(bool isBattleEnd)
		{
			// Backdraft restores its last deck through the draft display and returns before the
			// rule-based lookup.
			if (_twoPickDraft != null)
			{
				// バックドラフト2Pick
				DeckData lastUseDeck = GameMgr.GetIns().GetDataMgrIns()._roomTwoPickDeckData;

				// 復帰時
				_twoPickDraft.RestoreLastBattleDeck(lastUseDeck, isBattleEnd);
				SetDeckData(lastUseDeck);
				return;
			} // if
			
			DeckData deck = null;

			// The normal rule reads the last battle's deck kind and id from PlayerPrefs.
			if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.Normal)
			{
				// 通常の場合は、前回使用デッキ.
				bool defDeck = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_DEFDECK);
				int deckID = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_ID);

				if( defDeck )
				{
					deck = GameMgr.GetIns().GetDataMgrIns().m_DefaultDeckDataDict[deckID];
				}
				else
				{
					deck = GameMgr.GetIns().GetDataMgrIns().GetCustomDeck_UsingDeckId(deckID, RoomBase.ConnectController.IsOfflineTournament);
				}
				// 前回使用デッキが無ければ(観戦しかしていない時など)デフォルトデッキ.
				if( deck == null )
				{
					// Falls back to the first value in the default-deck dictionary's enumeration
					// order.
					deck = new List<DeckData>(GameMgr.GetIns().GetDataMgrIns().m_DefaultDeckDataDict.Values)[0];
				}
			}
			else
			{
				// 2pickの場合は最後に作成されたデッキを使用.
				deck = GameMgr.GetIns().GetDataMgrIns()._roomTwoPickDeckData;
			}

			SetDeckData(deck);
		}

		//
		// 2Pick系関数
		//

		// プレイヤーの勝利数を設定.
		public override void UpdatePlayerWinCount(int win)
		{
			// The own panel always gets the count; the draft display gets it too when present.
			m_playerInfo.UpdateWinNum(win);

			// 2Pick専用パネルへのフィードバック
			if (_roomDisplayBasePlayer != null)
			{
				_roomDisplayBasePlayer.SetWinCount(win);
			} // if
		}

		// 対戦相手の勝利数を設定.
		public override void UpdateEnemyWinCount(int win)
		{
			m_enemyInfo.UpdateWinNum(win);

			// 2Pick専用パネルへのフィードバック
			if (_roomDisplayBaseEnemy != null)
			{
				_roomDisplayBaseEnemy.SetWinCount(win);
			} // if
		}
		
		// 自分と対戦相手のデッキ枚数を相手にあわせて変更します
		public void UpdateDeckCreateNumber(int inNumber)
		{
			// Only the enemy panel is updated; the own count is not touched here.
			m_enemyInfo.UpdateDeckCreateNumber(inNumber);
		}

		// 内部情報の復帰を行いたい場合は、こっちでなんかやりたい
		protected override void SetupRecovery()
		{
			// 2PickをON/OFFにする
			base.SetupRecovery();

			// The base recovery runs first, then the draft display's, when it exists.
			if (_twoPickDraft != null)
			{
				_twoPickDraft.SetupRecovery();
			}
		}

		// Ready、Fight、及びGoが押された後の処理
		protected override void OnMatchingStart()
		{
			// 2Pick専用処理を通す
			base.OnMatchingStart();
			// The draft display's start handling runs after the base class's.
			if (_twoPickDraft != null)
			{
				_twoPickDraft.OnMatchingStart();
			}
		}
	} // class RoomSingleDeckUI
} // namespace Wizard.RoomMatch
