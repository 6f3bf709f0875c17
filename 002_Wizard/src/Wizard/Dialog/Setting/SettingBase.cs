/*
 * Builds a scrollable settings panel whose rows are cloned from prefabs, and saves or applies each
 * setting as the user changes it. Create(type) picks which rows to build. Each row is cloned as a
 * child of the scroll view (or of a given parent), named after its ID and stored in m_dicItems.
 * Each row then takes its start value from PlayerPrefs, the loaded user_config, the sound manager
 * or the video hosting helper, and gets change callbacks that write the value back. Rows that
 * depend on each other look one another up through FindItem to grey out or relabel them. OnDestroy
 * frees the preloaded test voice and sends the invite flags to the server if they changed while
 * the panel was open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard.Dialog.Setting;

namespace Wizard.Dialog.Setting
{
	public class SettingBase : MonoBehaviour
	{
		/// <summary>
		/// Keys for m_dicItems and, through ToString, the GameObject name of each row. SetShortcut
		/// tells the play and evolution selects apart by comparing item.name with these member
		/// names. Each ID can be registered only once per panel, because the Create helpers use
		/// Dictionary.Add.
		/// </summary>
		public enum ID
		{
			SOUND,					//!< サウンド <usage>GameMgr</usage>
			BGM,					//!< BGM音量 <usage>GameMgr</usage>
			SE,						//!< SE音量 <usage>GameMgr</usage>
			VOICE,					//!< ボイス音量 <usage>GameMgr</usage>
			BATTLE_EFFECT_DISPLAY,	//!< バトルエフェクト表示 <usage>GameMgr</usage>
			LEADER_ANIMATION_DISPLAY,	//!< リーダー会話アニメーション表示 <usage>GameMgr</usage>
			PREDICTION_ICONS_DISPLAY,//!< 予測結果表示 <usage>GameMgr</usage>
			TURN_END_CONFIRM,		//!< ターン終了確認 <usage>GameMgr</usage>
			EVOLVE_CONFIRM,			//!< 必殺技確認 <usage>GameMgr</usage>
			FIXEDUSE_COST_INFO,		//!< カードマナ情報表示 <usage>GameMgr</usage>
			OPPONENT_MESSAGE_DISPLAY,	//!< 対象吹き出し表示 <usage>GameMgr</usage>
			SELECT_WSS,				//!< フル画質選択 <usage>GameMgr</usage>
			SCREEN_FIX,				//!< 画面固定 <usage>GameMgr</usage>
			INVITATION_FRIEND_ROOM,	//!< フレンドルームへの招待を受け付ける <usage>GameMgr</usage>
			INVITATION_IN_BATTLE,	//!< 対戦中にきた招待を受け付ける <usage>GameMgr</usage>
			INVITATION_IN_OFFLINE,	//!< 対人戦オフライン時に招待を受け付ける <usage>GameMgr</usage>
			AUTO_MESSAGE,			//!< 全文表示 <usage>ScenePlayback</usage>
			SIMPLE_STAGE,			//!< ステージ表示なし <usage>ScenePlayback</usage>
			ENEMYNAME_DISPLAY,		//!< 対戦相手の名前表示 <usage>VEDIO HOSTING RECORD/PUBLISHMODE</usage>

			RECORD_MODE,			//!< 録画モード<usage>VEDIO HOSTING RECORD</usage>
			RECORD_UPLOAD,			//!< アップロード <usage>VEDIO HOSTING RECORD</usage>
			RECORD_WATCH,			//!< 動画を見る <usage>VEDIO HOSTING RECORD</usage>
			RECORD_PAUSE,			//!< 録画停止 <usage>VEDIO HOSTING RECORD</usage>
			RECORD_RESUME,			//!< 録画再開 <usage>VEDIO HOSTING RECORD</usage>
			RECORD_STOP,			//!< 録画終了 <usage>VEDIO HOSTING RECORD</usage>
			RECORD_FACECAMERA,		//!< フェイスカメラを使用 <usage>VEDIO HOSTING RECORD</usage>
			RECORD_MICROPHONE,		//!< マイクを使用 <usage>VEDIO HOSTING RECORD</usage>
			RECORD_MICROPHONE_GAIN,	//!< マイクの受音レベル<usage>VEDIO HOSTING RECORD</usage>
			RECORD_PAUSE_IN_MENU,	//!< 設定画面表示中の録画停止 <usage>VEDIO HOSTING RECORD/PUBLISHMODE</usage>
			RECORD_BUTTON_GRID,		//!< 録画操作ボタングリッド<usage>VEDIO HOSTING RECORD</usage>

			PUBLISH_MODE,			//!< 実況配信モード<usage>VEDIO HOSTING PUBLISHMODE</usage>

			PLAY_SOUND_IN_BG,		//!< バックグラウンドで音を再生する

			FULLSCREEN,				//!< フルスクリーン
			RESOLUTION,				//!< 解像度
			FPS,					//!< FPS

			MOUSE_CONTROL,					//!< マウスでの操作を有効にする
			MOUSE_SHORTCUT_PLAY,			//!< カードのプレイをマウスで <usage>MOUSE CONTROL</usage>
			MOUSE_SHORTCUT_EVOLUTION,		//!< カードの必殺技をマウスで<usage>MOUSE CONTROL</usage>
			MOUSE_SHORTCUT_DETAIL,			//!< 詳細情報パネルをマウスで<usage>MOUSE CONTROL</usage>
			BATTLE_DETAIL_PANEL_SIZE,		//!< 詳細情報パネルの大きさ<usage>MOUSE CONTROL</usage>
			KEYBOARD_CONTROL,				//!< キーボードでの操作を有効にする
			KEYBOARD_SHORTCUT_EVOLUTION,	//!< 表示パネルの必殺技ボタンをキーボードの「E」で<usage>KEYBOARD CONTROL</usage>
			KEYBOARD_SHORTCUT_SPACE,		//!< ターン終了/JUSTボタンをキーボードの「スペースキー」で<usage>KEYBOARD CONTROL</usage>
		}

		/// <summary>
		/// Chooses the branch taken in Create. VIDEOHOSTING_MENU_RECORD builds no rows, and
		/// VIDEOHOSTING_MENU_PUBLISH only asks VideoHostingManager to show its publishing menu.
		/// </summary>
		public enum Type
		{
			NORMAL,
			SCENARIO,
			VIDEOHOSTING_SETTING_RECORD,
			VIDEOHOSTING_SETTING_PUBLISH,
			VIDEOHOSTING_MENU_RECORD,
			VIDEOHOSTING_MENU_PUBLISH,
		}
		
		/// <summary>
		/// Saved in PlayerPrefs as an int and used as an index into the select's PossibleValues,
		/// which are filled from the four _mouseShortcuts keys. The selected text's position is
		/// cast back to this enum, so the list order must match the member order.
		/// </summary>
		public enum Shortcut
		{
			Off,
			RightClick,
			DoubleClick,
			MiddleClick,
			
		}
		
		/// <summary>
		/// Used like Shortcut, but with the four _mouseShortcutsDetail keys. Auto has the value 3,
		/// which is the last of those four, so SetShortcutDetail's onAuto = Count - 1 = 3 selects
		/// the Auto entry.
		/// </summary>
		public enum ShortcutDetail
		{
			RightClick,
			MiddleClick,
			LongPress,
			Auto,
			DoubleClick,
		}

		/// <summary>
		/// Static lazy caches of the three mouse shortcut preferences, shared by every panel
		/// instance. Null means the value has not yet been read from PlayerPrefs.
		/// </summary>
		private static Shortcut? _shortcutPlay;
		private static Shortcut? _shortcutEvolution;
		private static ShortcutDetail? _shortcutDetail;

		/// <summary>
		/// The getter reads PlayerPrefs once and then serves the cache. The private setter writes
		/// PlayerPrefs and the cache together, so the two stay equal while only this class changes
		/// the value.
		/// </summary>
		public static Shortcut ShortcutPlay 
		{
			get
			{
				// A cast of the stored int, with no range check, fills the cache on first access.
				if (_shortcutPlay == null)
				{
					_shortcutPlay = (Shortcut)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.MOUSE_SHORTCUT_PLAY);
				}
				return (Shortcut)_shortcutPlay;
			}
			private set
			{
				// PlayerPrefs is written before the cache, and both hold the same value
				// afterwards.
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.MOUSE_SHORTCUT_PLAY, (int)value);
				_shortcutPlay = value;
			}
		}
		
		/// <summary>
		/// Same lazy-cache pattern as ShortcutPlay, for the evolution shortcut.
		/// </summary>
		public static Shortcut ShortcutEvolution 
		{
			get
			{
				if (_shortcutEvolution == null)
				{
					_shortcutEvolution = (Shortcut)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.MOUSE_SHORTCUT_EVOLUTION);
				}
				return (Shortcut)_shortcutEvolution;
			}
			private set
			{
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.MOUSE_SHORTCUT_EVOLUTION, (int)value);
				_shortcutEvolution = value;
			}
		}

		/// <summary>
		/// Same lazy-cache pattern, for the detail panel shortcut, using the ShortcutDetail enum.
		/// </summary>
		public static ShortcutDetail ShortcutDetailPanel 
		{
			get
			{
				if (_shortcutDetail == null)
				{
					_shortcutDetail = (ShortcutDetail)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.MOUSE_SHORTCUT_DETAIL);
				}
				return (ShortcutDetail)_shortcutDetail;
			}
			
			private set
			{
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.MOUSE_SHORTCUT_DETAIL, (int)value);
				_shortcutDetail = value;
			}
		}

		/// <summary>
		/// Prefabs for each row kind, plus the scroll view that toggles, sliders, labels and
		/// selects are parented under. Grids and buttons take an explicit parent instead.
		/// </summary>
		[SerializeField] private GameObject m_scrollView;
		[SerializeField] private GameObject m_itemToggle;
		[SerializeField] private GameObject m_itemSlider;
		[SerializeField] private GameObject m_itemGrid;
		[SerializeField] private GameObject m_itemLabel;
		[SerializeField] private GameObject m_itemButton;
		[SerializeField] private GameObject _itemSelect;

		/// <summary>
		/// One entry per built row. FindItem reads it to link dependent rows.
		/// </summary>
		private Dictionary<ID, Item> m_dicItems = new Dictionary<ID, Item>();

		/// <summary>
		/// Seeded with one entry, which CreateSelectResolution also parses as the minimum width and
		/// height. The seed always stays first in the offered list.
		/// </summary>
		private List<string> _resolutions = new List<string>() { "1024×768" };
		/// <summary>
		/// The size the fullscreen toggle keeps when it switches mode. It starts as the screen size
		/// at construction, is reset in CreateSelectResolution and is replaced whenever the user
		/// picks a resolution.
		/// </summary>
		private float _wantedScreenWidth = Screen.width;
		private float _wantedScreenHeight = Screen.height;
		/// <summary>
		/// Text keys for the FPS select. Index 0 maps to 30 frames per second and any other index
		/// to 60. The index is saved under FRAMERATE.
		/// </summary>
		private List<string> _fpsOptions = new List<string>() { "OtherConfig_0046", "OtherConfig_0047" };
		/// <summary>
		/// Text keys for the play and evolution shortcut selects, in Shortcut enum order.
		/// </summary>
		private List<string> _mouseShortcuts = new List<string>() { "OtherConfig_0042", "OtherConfig_0043", "OtherConfig_0044", "OtherConfig_0052" };
		/// <summary>
		/// Text keys for the detail panel shortcut select. Index 3 is the entry SetShortcutDetail
		/// falls back to.
		/// </summary>
		private List<string> _mouseShortcutsDetail = new List<string>() { "OtherConfig_0043", "OtherConfig_0052", "OtherConfig_0053", "OtherConfig_0054" };
		
		/// <summary>
		/// Local positions for the mode toggles' state labels and check boxes, and for the record
		/// buttons' icons and labels.
		/// </summary>
		private static readonly Vector3 PUBLISHMODE_STATELABEL_POS = new Vector3(80.0f, 0.0f, 0.0f);
		private static readonly Vector3 PUBLISHMODE_TOGGLE_POS = new Vector3(275.0f, 0.0f, 0.0f);
		private static readonly Vector3 RECORDMODE_STATELABEL_POS = new Vector3(80.0f, 0.0f, 0.0f);
		private static readonly Vector3 RECORDMODE_TOGGLE_POS = new Vector3(275.0f, 0.0f, 0.0f);
		private static readonly Vector3 SPRITE_POS_RECORD_PLAYPAUSE = new Vector3(-93.0f, 0.0f, 0.0f);
		private static readonly Vector3 SPRITE_POS_RECORD_STOP = new Vector3(-93.0f, 0.0f, 0.0f);
		private static readonly Vector3 LABEL_POS_RECORD_PLAYPAUSE = new Vector3(20.0f, 0.0f, 0.0f);
		private static readonly Vector3 LABEL_POS_RECORD_STOP = new Vector3(20.0f, 0.0f, 0.0f);
		/// <summary>
		/// Shifts a child row's title so it sits as a sub-item under its parent setting.
		/// </summary>
		private static readonly Vector3 CHILD_STATE_LABEL_POS = new Vector3(-297.0f, 0.0f, 0.0f);

		/// <summary>
		/// The type passed to Create. It is kept for the life of the panel.
		/// </summary>
		private Type m_type;
		
		/// <summary>
		/// Snapshot of the three invite flags, taken at the end of Create. OnDestroy compares
		/// against it to decide whether to send an update.
		/// </summary>
		private bool _startInvitationFriendRoom;
		private bool _startInvitationInBattle;
		private bool _startInvitationInOffline;

		/// <summary>
		/// Percent strings for the detail panel size. The saved index selects one, and
		/// GetBattleDetailPanelSizePercent strips the trailing percent sign, e.g. "80%" gives 80.
		/// </summary>
		private static List<string> _battleDetailSizes = new List<string> { "100%", "90%", "80%", "70%", "60%", "50%" };

		/// <summary>
		/// Preloads VOICE_NAME so the voice slider can play it when a drag ends. OnDestroy unloads
		/// it again.
		/// </summary>
		void Start()
		{
			// 音量確認用のボイスをあらかじめロードしておく
			GameMgr.GetIns().GetSoundMgrIns().LoadVoice(VOICE_NAME, null);
		}
		
		/// <summary>
		/// The voice played as a volume sample after the voice slider is dragged.
		/// </summary>
		private const string VOICE_NAME = "vo_test_01";
		/// <summary>
		/// Resolutions wider than this are not offered by CreateSelectResolution.
		/// </summary>
		private const int RES_MAX_WIDTH = 1920;

		/**
		 * 作成
		 * @param	type	表示内容タイプ
		 */
		public void Create(Type type)
		{
			// Call once per panel, after instantiation. A second call would register the same IDs
			// again, and Dictionary.Add would throw on the duplicate key.
			m_type = type;
			
			// NORMAL builds the general settings. Rows are added under the scroll view in the
			// order they are created, and each dependent select is created after the toggle that
			// greys it.
			if (m_type == Type.NORMAL)
			{
				// 解像度
				this.CreateSelectResolution(true);
				// ウインドウ/フルスクリーン
				this.CreateToggle_Fullscreen(true);
				// FPS制限
				this.CreateSelect_Fps(true);
				// 詳細情報パネルをサイズ
				this.CreateBattleDetailPanelSize(true);
				//バトルエフェクト ON/OFF
				this.CreateToggle_BattleEffectDisplay(true);
				//リーダーアニメーションの再生 ON/OFF
				this.CreateToggle_LeaderAnimation(true);
				//ターン終了確認 ON/OFF
				this.CreateToggle_TurnEndConfirm(true);
				//必殺技確認 ON/OFF
				this.CreateToggle_EvolveConfirm(true);
				//カードマナの常時表示切り替え
				this.CreateToggle_FixedUseCostInfo(true);
				//対戦相手発言吹き出し ON/OFF
				this.CreateToggle_OpponentMessageDisplay(true);
				// mywizメニューの場合のみ
				if (ToolboxGame.UIManager.IsCurrentScene(UIManager.ViewScene.MyPage))
				{
					//フル画質の画像でダウンロードする
					CreateToggle_Wss(true);
				}
				//マウスでの操作 ON/OFF
				CreateMouseControl(true);
				//カードのプレイをマウスで ON/OFF
				CreateMouseShortcutPlay(false);
				//カードの必殺技をマウスで ON/OFF
				CreateMouseShortcutEvolution(false);
				// 詳細情報パネルをマウスで ON/OFF
				CreateMouseShortcutDetail(true);
				
				//フレンドルームへの招待 ON/OFF
				if (false == (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Battle))
				{
					// Skipped in the Battle scene, so neither invite row exists there. The
					// snapshot then matches user_config and no update is sent.
					CreateToggle_InvitationFriendRoom(true);
				}
				//対戦中の招待受付け設定 ON/OFF
				if (false == (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Battle))
				{
					// The in-battle invite row is built after the friend room row.
					// SetRelationFriendRoomToggleLook therefore finds it only when the friend
					// room's forced action runs at Start. When no row exists for an ID,
					// _SetItemToggleLooks returns without effect.
					CreateToggle_InvitationInBattle(true);
				}

				// バックグラウンドで音を再生する ON/OFF
				this.CreateToggle_PlayMusicInBackground(true);

				// Sound rows come last. The mute toggle is built before its three volume sliders.
				this.CreateSoundItem();
			}
			else if (m_type == Type.SCENARIO)
			{
				// オート送り　ON/OFF
				this.CreateToggle_AutoMessage(true);
				//BGM/SE/ボイスの音量
				this.CreateSoundItem();
			}
			else if (m_type == Type.VIDEOHOSTING_SETTING_RECORD)
			{
				// The record settings: record mode, face camera, microphone, pause in menu and
				// enemy name.
				this.CreateVideoHostingSettingRecord();
			}
			else if (m_type == Type.VIDEOHOSTING_SETTING_PUBLISH)
			{
				// The publish settings: publish mode and enemy name.
				this.CreateVideoHostingSettingPublish();
			}
			else if (m_type == Type.VIDEOHOSTING_MENU_RECORD)
			{
				// Builds nothing, so this type yields an empty list.
				this.CreateVideoHostingMenuRecord();
			}
			else if (m_type == Type.VIDEOHOSTING_MENU_PUBLISH)
			{
				// Adds no rows and only opens the publishing menu through VideoHostingManager.
				this.CreateVideoHostingMenuPublish();
			}
			
			// The snapshot is taken after the items are built. Their forced initial actions run at
			// the items' Start and write back the same values, so the snapshot equals the loaded
			// user_config.
			_startInvitationFriendRoom		= Data.Load.data.user_config.ReceivedInvite;
			_startInvitationInBattle		= Data.Load.data.user_config.ReceivedInviteInBattle;
			_startInvitationInOffline		= Data.Load.data.user_config.ReceivedInviteInOffline;
		}

		/// <summary>
		/// Unloads the preloaded voice, then sends the invite flags only if at least one differs
		/// from the snapshot taken in Create.
		/// </summary>
		void OnDestroy()
		{
			// ボイスを解放
			GameMgr.GetIns().GetSoundMgrIns().UnloadVoice(VOICE_NAME);
			
			// All three current values are sent together, even if only one of them changed.
			if(_startInvitationFriendRoom	!= Data.Load.data.user_config.ReceivedInvite		||
			   _startInvitationInBattle		!= Data.Load.data.user_config.ReceivedInviteInBattle||
			   _startInvitationInOffline	!= Data.Load.data.user_config.ReceivedInviteInOffline)
			{
				//通信
				InviteConfigUpdateTask task = new InviteConfigUpdateTask();
                task.SetParameter(
				    receiveInvite: Data.Load.data.user_config.ReceivedInvite,
				    receiveInviteInBattle: Data.Load.data.user_config.ReceivedInviteInBattle,
				    receiveInviteInOffline: Data.Load.data.user_config.ReceivedInviteInOffline
				);
				// The coroutine runs on ToolboxGame.UIManager instead of this component, because a
				// coroutine started on a MonoBehaviour that is being destroyed would stop.
				ToolboxGame.UIManager.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, null, null, null, true, false, true));
			}
		}

		/// <summary>
		/// Builds the mute toggle and the BGM, SE and voice sliders, and links their looks to the
		/// toggle.
		/// </summary>
		private void CreateSoundItem()
		{
			// 全消し
			ItemToggle soundToggle = this.CreateToggle_Sound(true);

			// BGM音量
			ItemSlider bgmSlider = this.AddSlider_BGM(false);
			// SE音量
			ItemSlider seSlider = this.AddSlider_SE(false);
			// ボイス音量
			ItemSlider voiceSlider = this.AddSlider_Voice(false);

			// Runs in addition to the toggle's own save callback. When sound is off, all three
			// sliders are greyed via SetLooks(false), but their values are left unchanged.
			soundToggle.AddChangeCallback(()=>{
				bool value = soundToggle.GetValue();
				bgmSlider.SetLooks(value);
				seSlider.SetLooks(value);
				voiceSlider.SetLooks(value);
			});
		}

		/// <summary>
		/// 設定項目アイテムを探す
		/// </summary>
		/// <returns>アイテム。なければnull</returns>
		/// <param name="id">ID指定</param>
		/// <remarks>他の項目に依存してコントロールしたい時に取得して制御する</remarks>
		public Item FindItem(ID id)
		{
			// Returns null when the ID was not built for this panel type. Callers that cast with
			// (ItemSelect) or (ItemToggle) and then use the result need the row to exist, while
			// _SetItemToggleLooks uses "as" and checks for null.
			if (m_dicItems.ContainsKey(id))
			{
				return m_dicItems[id];
			}

			return null;
		}

		/// <summary>
		/// トグルボタンを追加.
		/// </summary>
		private ItemToggle CreateToggle(ID id, bool isDispSeparatorLine)
		{
			// Clones the toggle prefab under the scroll view and hands the item the UIScrollView.
			// The GameObject is named after the ID, and the item is registered under that ID.
			ItemToggle item = NGUITools.AddChild(m_scrollView, m_itemToggle).GetComponent<ItemToggle>();
			item.SetScrollView(m_scrollView.GetComponent<UIScrollView>());
			item.name = id.ToString();
			item.SetActive_SeparatorLine(isDispSeparatorLine);
			// Dictionary.Add throws if this ID was already built on this panel.
			m_dicItems.Add(id, (Item)item);
			return item;
		}

		/// <summary>
		/// スライダーを追加.
		/// </summary>
		private ItemSlider CreateSlider(ID id, bool isDispSeparatorLine)
		{
			ItemSlider item = NGUITools.AddChild(m_scrollView, m_itemSlider).GetComponent<ItemSlider>();
			item.SetScrollView(m_scrollView.GetComponent<UIScrollView>());
			item.name = id.ToString();
			item.SetActive_SeparatorLine(isDispSeparatorLine);
			m_dicItems.Add(id, (Item)item);
			return item;
		}

		/// <summary>
		/// グリッドを追加.
		/// </summary>
		private ItemGrid CreateGrid(ID id, bool isDispSeparatorLine, GameObject parent)
		{
			// Unlike toggles, the grid is parented to the given object and gets no scroll view
			// reference.
			ItemGrid item = NGUITools.AddChild(parent, m_itemGrid).GetComponent<ItemGrid>();
			item.name = id.ToString();
			item.SetActive_SeparatorLine(isDispSeparatorLine);
			m_dicItems.Add(id, (Item)item);
			return item;
		}

		/// <summary>
		/// ボタンを追加.
		/// </summary>
		private ItemButton CreateButton(ID id, bool isDispSeparatorLine, GameObject parent)
		{
			// Buttons take a parent so they can be placed inside a grid's UIGrid, as the record
			// menus do.
			ItemButton item = NGUITools.AddChild(parent, m_itemButton).GetComponent<ItemButton>();
			item.name = id.ToString();
			item.SetActive_SeparatorLine(isDispSeparatorLine);
			m_dicItems.Add(id, (Item)item);
			return item;
		}
		
		/// <summary>
		/// ラベルを追加.
		/// </summary>
		private ItemLabel CreateLabel(ID id, bool isDispSeparatorLine)
		{
			// Labels are parented to the scroll view but, unlike toggles, get no scroll view
			// reference.
			ItemLabel item = NGUITools.AddChild(m_scrollView, m_itemLabel).GetComponent<ItemLabel>();
			item.name = id.ToString();
			item.SetActive_SeparatorLine(isDispSeparatorLine);
			m_dicItems.Add(id, (Item)item);
			return item;
		}
		
		/// <summary>
		/// UIGridで制作されたセレクトを追加.
		/// </summary>
		private ItemSelect CreateSelect(ID id, bool isDispSeparatorLine)
		{
			// Same steps as CreateToggle, but using the _itemSelect prefab.
			ItemSelect item = NGUITools.AddChild(m_scrollView, _itemSelect).GetComponent<ItemSelect>();
			item.SetScrollView(m_scrollView.GetComponent<UIScrollView>());
			item.name = id.ToString();
			item.SetActive_SeparatorLine(isDispSeparatorLine);
			m_dicItems.Add(id, (Item)item);
			return item;
		}

		/// <summary>
		/// バトルエフェクト表示 ON/OFF
		/// </summary>
		/// <param name="isDispSeparatorLine">セパレーターラインを表示するか</param>
		private ItemToggle CreateToggle_BattleEffectDisplay( bool isDispSeparatorLine )
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = this.CreateToggle(ID.BATTLE_EFFECT_DISPLAY, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0010"));
			// forceAction makes the change callback run with the loaded value as well. Per the
			// note in Create, that happens at the item's Start and writes the same value back.
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT), forceAction: true);
			// Each change saves the flag at once. There is no confirm step.
			item.AddChangeCallback(() => {
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT, item.GetValue());
			});
			return item;
		}

		/// <summary>
		/// リーダーアニメーションの再生 ON/OFF
		/// </summary>
		/// <param name="isDispSeparatorLine">セパレーターラインを表示するか</param>
		private ItemToggle CreateToggle_LeaderAnimation(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = this.CreateToggle(ID.LEADER_ANIMATION_DISPLAY, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0031"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION), forceAction: true);
			item.AddChangeCallback(() => {
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION, item.GetValue());
				// Outside a battle the flag is only saved. Inside a battle, both leaders'
				// character animations are switched at once from the value just saved.
				if(UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Battle))
				{
					// Assumes both battle players' Class is a ClassBattleCardBase. The cast throws
					// otherwise.
					var playerClassBattleCardBase = (ClassBattleCardBase)BattleMgrBase.GetIns().BattlePlayer.Class;
					playerClassBattleCardBase.ClassBattleCardView.ClassCharacter.SetAnimationEnable(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION));
					var enemyClassBattleCardBase = (ClassBattleCardBase)BattleMgrBase.GetIns().BattleEnemy.Class;
					enemyClassBattleCardBase.ClassBattleCardView.ClassCharacter.SetAnimationEnable(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION));
				}
			});
			return item;
		}
		
		/// <summary>
		/// ターン終了確認を行う ON/OFF
		/// </summary>
		private ItemToggle CreateToggle_TurnEndConfirm(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = this.CreateToggle(ID.TURN_END_CONFIRM, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0004"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.CONFIRM_TURN_END), forceAction: true);
			item.AddChangeCallback(() => {
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.CONFIRM_TURN_END, item.GetValue());
			});
			return item;
		}

		/// <summary>
		/// 必殺技確認を行う ON/OFF
		/// </summary>
		private ItemToggle CreateToggle_EvolveConfirm(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = this.CreateToggle(ID.EVOLVE_CONFIRM, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0025"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.CONFIRM_EVOLVE), forceAction: true);
			item.AddChangeCallback(() => {
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.CONFIRM_EVOLVE, item.GetValue());
			});
			return item;
		}
		
		private ItemToggle CreateToggle_FixedUseCostInfo(bool isDispSeparatorLine)
		{
			var systemText = Data.SystemText;
			ItemToggle item = this.CreateToggle(ID.FIXEDUSE_COST_INFO, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0059"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.FIXEDUSE_COST_INFO), forceAction: true);
			item.AddChangeCallback(() =>
			{
				// Leaves early when the toggle matches the saved flag. Because of this, the forced
				// initial callback does not rebuild the hand layout.
				if (item.GetValue() == PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.FIXEDUSE_COST_INFO))
				{
					return;
				}
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.FIXEDUSE_COST_INFO, item.GetValue());
				// Hand views are changed only while a battle manager exists. Otherwise the
				// preference is only saved.
				if (BattleMgrBase.GetIns() != null)
				{
					this.ApplyFixedUseCostInfo(BattleMgrBase.GetIns().BattlePlayer);
					this.ApplyFixedUseCostInfo(BattleMgrBase.GetIns().BattleEnemy);
				}
			});
			return item;
		}

		/// <summary>
		/// Rebuilds one player's hand display for the current preference. A null player is skipped,
		/// so a missing side in the battle manager is ignored.
		/// </summary>
		private void ApplyFixedUseCostInfo(BattlePlayerBase battlePlayer)
		{
			if (battlePlayer == null)
			{
				return;
			}

			// Both choices read the saved preference just written by the caller. When it is on,
			// the layout is FixedUse and the arrangement is Flat. When it is off, they are Simple
			// and Fan.
			var widgetLayout = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.FIXEDUSE_COST_INFO)
				? HandParameter.IconLayout.FixedUse
				: HandParameter.IconLayout.Simple;
			var arrangeType = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.FIXEDUSE_COST_INFO)
				? HandControl.ArrangeType.Flat
				: HandControl.ArrangeType.Fan;
			// Steps run in this order: refresh the cost view strategy, reset the icon positions
			// for the chosen layout, switch the hand arrangement, then queue the refreshed card
			// costs as an immediate effect on the battle's VfxMgr.
			battlePlayer.UpdateHandCostViewStrategy();
			battlePlayer.InitHandParameterIconPos(widgetLayout);
			battlePlayer.BattleView.HandView.ChangeArrangeType(arrangeType);
			battlePlayer._battleMgr.VfxMgr.RegisterImmediateVfx(battlePlayer.UpdateHandCardsCost());
		}

		private ItemToggle CreateToggle_OpponentMessageDisplay(bool isDispSeparatorLine)
		{
			var systemText = Data.SystemText;
			ItemToggle item = this.CreateToggle(ID.OPPONENT_MESSAGE_DISPLAY, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0005"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_OPPONENT_EMOTE), forceAction: true);
			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_OPPONENT_EMOTE, item.GetValue());
			});
			return item;
		}

		private ItemToggle CreateToggle_Wss(bool isDispSeparatorLine)
		{
			var systemText = Data.SystemText;
			ItemToggle item = this.CreateToggle(ID.SELECT_WSS, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0060"));
			// This row is added only on the MyPage scene; see Create.
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.IS_SELECT_WSS), forceAction: true);
			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.IS_SELECT_WSS, item.GetValue());
				// After the flag is saved, CustomPreference.SetOptionalNodeSceme is called so the
				// change takes effect.
				CustomPreference.SetOptionalNodeSceme();
			});
			return item;
		}

		/// <summary>
		/// Same save-on-change pattern for prediction icons.
		/// </summary>
		private ItemToggle CreateToggle_PredictionIconDisplay(bool isDispSeparatorLine)
		{
			var systemText = Data.SystemText;
			ItemToggle item = this.CreateToggle(ID.PREDICTION_ICONS_DISPLAY, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0028"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_PREDICTION_ICONS), forceAction: true);
			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_PREDICTION_ICONS, item.GetValue());
			});
			return item;
		}

		/// <summary>
		/// 画面固定を行う ON/OFF
		/// </summary>
		/// <remarks>画面トグルボタンを追加</remarks>
		/// <param name="isDispSeparatorLine">表示用セパレーターラインを描くフラグ</param>
		private ItemToggle CreateToggle_ScreenFix(bool isDispSeparatorLine)
		{
			var systemText = Data.SystemText;
			ItemToggle item = this.CreateToggle(ID.SCREEN_FIX, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0011"));
			// The saved flag is applied by UIManager.SetDeviceOrientation right after each change.
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.DEVICE_ORIENTATION), forceAction: true);
			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.DEVICE_ORIENTATION, item.GetValue());
				UIManager.GetInstance().SetDeviceOrientation();
			});
			return item;
		}

		/// <summary>
		/// フレンドルームへの招待を受け付ける
		/// </summary>
		private ItemToggle CreateToggle_InvitationFriendRoom(bool isDispSeparatorLine)
		{
			var systemText = Data.SystemText;
			ItemToggle item = this.CreateToggle(ID.INVITATION_FRIEND_ROOM, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0037"));

			// Unlike most rows, the value comes from the loaded user_config and is changed only in
			// memory. OnDestroy sends it to the server.
			item.SetValue(Data.Load.data.user_config.ReceivedInvite, forceAction: true);
			item.AddChangeCallback(() => {
				Data.Load.data.user_config.ReceivedInvite = item.GetValue();
				// Greys or restores the child invite rows to match this toggle, without changing
				// their values.
				SetRelationFriendRoomToggleLook(item);
			});
			
			// Applies the child looks right away. The in-battle row is created later, so it is
			// reached only by the forced callback at Start.
			SetRelationFriendRoomToggleLook(item);
			
			return item;
		}

		/// <summary>
		/// The in-battle and offline invite rows look active only while friend room invites are on.
		/// Absent rows are skipped.
		/// </summary>
		private void SetRelationFriendRoomToggleLook(ItemToggle friendRoomToggle)
		{
			_SetItemToggleLooks(ID.INVITATION_IN_BATTLE, friendRoomToggle.GetValue());
			_SetItemToggleLooks(ID.INVITATION_IN_OFFLINE, friendRoomToggle.GetValue());
		}
		
		private ItemToggle CreateToggle_InvitationInBattle(bool isDispSeparatorLine)
		{
			var systemText = Data.SystemText;
			ItemToggle item = this.CreateToggle(ID.INVITATION_IN_BATTLE, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0038"));
			item.SetValue(Data.Load.data.user_config.ReceivedInviteInBattle, forceAction: true);
			// Indents the title to CHILD_STATE_LABEL_POS so the row reads as a child of the friend
			// room toggle.
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			// The button is disabled when the row is created.
			item.SetButtonEnable(false);
			item.AddChangeCallback(() => {
				Data.Load.data.user_config.ReceivedInviteInBattle = item.GetValue();
			});
			return item;
		}
		
		private ItemToggle CreateToggle_InvitationInOffline(bool isDispSeparatorLine)
		{
			var systemText = Data.SystemText;
			ItemToggle item = this.CreateToggle(ID.INVITATION_IN_OFFLINE, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0039"));
			// Same as the in-battle row, but for ReceivedInviteInOffline.
			item.SetValue(Data.Load.data.user_config.ReceivedInviteInOffline, forceAction: true);
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			item.SetButtonEnable(false);
			item.AddChangeCallback(() => {
				Data.Load.data.user_config.ReceivedInviteInOffline = item.GetValue();
			});
			return item;
		}
		
		/// <summary>
		/// サウンド(オフ(キャンセル))
		/// </summary>
		/// <remarks>ゲームで使用されているサウンドをすべて聞こえないように設定。
		/// オプションでBGM, SE, ボイスの音量が0に設定されている時とは違い、
		/// このオプションは保存され、次回もミュートの状態が維持される</remarks>
		/// <remarks>trueにしたい時はfalseを入れる</remarks>
		private ItemToggle CreateToggle_Sound(bool isDispSeparatorLine)
		{
			var systemText = Data.SystemText;
			ItemToggle item = this.CreateToggle(ID.SOUND, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0017"));
			// The toggle shows "sound on", so it stores the inverse of SOUND_MUTE. A saved mute of
			// true shows the toggle as off.
			item.SetValue(!PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SOUND_MUTE), forceAction: true);
			item.AddChangeCallback(() =>
			{
				// Mute is saved first, then applied to every channel through the sound manager.
				bool mute = !item.GetValue();
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SOUND_MUTE, mute);
				GameMgr.GetIns().GetSoundMgrIns().AllMute(mute);
			});
			return item;
		}

		/// <summary>
		/// BGM音量の調整
		/// </summary>
		/// <remarks>スケールスライダーを追加</remarks>
		private ItemSlider AddSlider_BGM(bool isDispSeparatorLine)
		{
			var systemText = Data.SystemText;
			var soundMgr = GameMgr.GetIns().GetSoundMgrIns();
			ItemSlider item = this.CreateSlider(ID.BGM, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0001"));
			// Starts from the sound manager's current volume, not from PlayerPrefs, and without a
			// forced action.
			item.SetValue(soundMgr.GetBgmVolume());
			// Every change both saves the volume and applies it, so dragging updates playback
			// live.
			item.AddChangeCallback(() =>
			{
				float value = item.GetValue();
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.BGM_VOLUME, value);
				soundMgr.SetBgmVolume(value);
			});
			return item;
		}

		/// <summary>
		/// SE音量の調整
		/// </summary>
		/// <remarks>スケールスライダーを追加</remarks>
		private ItemSlider AddSlider_SE(bool isDispSeparatorLine)
		{
			var systemText = Data.SystemText;
			var soundMgr = GameMgr.GetIns().GetSoundMgrIns();
			ItemSlider item = this.CreateSlider(ID.SE, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0002"));
			item.SetValue(soundMgr.GetSeVolume());
			item.AddChangeCallback(() =>
			{
				float value = item.GetValue();
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.SE_VOLUME, value);
				soundMgr.SetSeVolume(value);
			});
			return item;
		}

		/// <summary>
		/// ボイス音量の調整
		/// </summary>
		/// <remarks>スケールスライダーを追加</remarks>
		private ItemSlider AddSlider_Voice(bool isDispSeparatorLine)
		{
			var systemText = Data.SystemText;
			var soundMgr = GameMgr.GetIns().GetSoundMgrIns();
			ItemSlider item = this.CreateSlider(ID.VOICE, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0003"));
			item.SetValue(soundMgr.GetVoiceVolume());
			item.AddChangeCallback(() =>
			{
				float value = item.GetValue();
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.VOICE_VOLUME, value);
				soundMgr.SetVoiceVolume(value);
			});
			// Plays the sample voice once when a drag ends rather than on every step, so the new
			// voice volume can be heard.
			item.AddDragFinishedCallback(()=>{
				soundMgr.PlayVoiceScenario(VOICE_NAME, 0.5f);
				});
			return item;
		}


		/// <summary>
		/// シナリオの全文表示モードを追加
		/// </summary>
		private ItemToggle CreateToggle_AutoMessage( bool isDispSeparatorLine )
		{

			var systemText = Data.SystemText;

			ItemToggle item = this.CreateToggle(ID.AUTO_MESSAGE, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0014"));

			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.AUTO_MESSAGE), forceAction: true);
			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.AUTO_MESSAGE, item.GetValue());
			});

			return item;
		}

		private ItemToggle CreateToggle_PlayMusicInBackground( bool isDispSeparatorLine )
		{
			var systemText = Data.SystemText;
			ItemToggle item = this.CreateToggle(ID.PLAY_SOUND_IN_BG, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0036"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.PLAY_SOUND_IN_BACKGROUND), forceAction: true);
			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.PLAY_SOUND_IN_BACKGROUND, item.GetValue());
			});

			return item;
		}

		private ItemToggle CreateToggle_Fullscreen( bool isDispSeparatorLine )
		{
			var systemText = Data.SystemText;
			ItemToggle item = this.CreateToggle(ID.FULLSCREEN, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0035"));
			// Starts from the actual Screen.fullScreen state, not from a saved preference.
			item.SetValue(Screen.fullScreen, forceAction: true);
			item.AddChangeCallback(() =>
			{
				var isFullscreen = item.GetValue();
				// Passes the last chosen size, so switching mode keeps the resolution picked in
				// the resolution select.
				QualityManager.ChangeResolution( _wantedScreenWidth, _wantedScreenHeight, isFullscreen );
			});

			return item;
		}

		private ItemSelect CreateSelect_Fps( bool isDispSeparatorLine )
		{
			var systemText = Data.SystemText;
			ItemSelect item = this.CreateSelect( ID.FPS, isDispSeparatorLine );
			item.SetTitleLabel(systemText.Get("OtherConfig_0045"));
			item.SetPossibleIdValues(_fpsOptions, needSort: true);
			// The saved FRAMERATE index picks a text key, and the localized text of that key
			// becomes the selected value.
			item.SetValue(systemText.Get(_fpsOptions[PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.FRAMERATE)]));
			item.AddChangeCallback( () =>
			{
				var selectedValue = item.GetValue();
				var index = 0;
				for (index = 0; index < _fpsOptions.Count; index++)
				{
					if (selectedValue == systemText.Get(_fpsOptions[index]))
					{
						break;
					}
				}

				// Finds the index by comparing localized texts, e.g. a match at index 1 gives 60
				// and index 0 gives 30. The rate is applied to Application.targetFrameRate and
				// QualityManager, and the index is saved.
				var frameRate = index == 0 ? 30 : 60;
				Application.targetFrameRate = frameRate;
				QualityManager.SetFrameRate( frameRate );
				PlayerPrefsWrapper.SetValue( PlayerPrefsWrapper.FRAMERATE, index );
			});
			return item;
		}

		private ItemSelect CreateSelectResolution( bool isDispSeparatorLine )
		{
			var systemText = Data.SystemText;
			ItemSelect item = this.CreateSelect( ID.RESOLUTION, isDispSeparatorLine );
			item.SetTitleLabel(systemText.Get("OtherConfig_0034"));
			// Aspect ratio of the monitor's current resolution, e.g. 1920×1080 gives about 1.778.
			var screenAspect = (float)Screen.currentResolution.width / (float)Screen.currentResolution.height;
			var list = _resolutions;
			// list refers to the _resolutions field itself, so the entries added below are kept in
			// it.
			var minS = list[0].Split('×');
			var minWidth = int.Parse(minS[0]);
			var minHeight = int.Parse(minS[1]);
			
			foreach (var r in Screen.resolutions)
			{
				// Modes narrower than the seed width are dropped, e.g. 800×600 against a 1024×768
				// seed.
				if (r.width < minWidth)
				{
					continue;
				}
				
				// The seed size itself is skipped, because it is already first in the list.
				if (r.width == minWidth && r.height == minHeight)
				{
					continue;
				}
				// 最大幅を超える解像度は除外
				if (r.width > SettingBase.RES_MAX_WIDTH)
				{
					// e.g. 2560×1440 is dropped because its width exceeds RES_MAX_WIDTH.
					continue;
				}
				var resAspect = (float)r.width / (float)r.height;
				// Only modes within 0.1 of the screen aspect are kept. On a 1.778 screen, 1280×720
				// (1.778) stays and 1280×1024 (1.25, off by 0.53) is dropped.
				if (Mathf.Abs(screenAspect - resAspect) > 0.1f)
				{
					continue;
				}
				string s = r.width + "×" + r.height;
				// Screen.resolutions can list one size several times, e.g. at different refresh
				// rates. Contains keeps one string per size.
				if (!list.Contains(s))
				{
					list.Add(s);
				}
			}
			item.SetPossibleResolutionValues(list, true);
			
			// The current window size is selected, even if that size is not in the offered list.
			string t = Screen.width + "×" + Screen.height;
			item.SetResolutionValue(t);
			// Resets the wanted size to the real window, so the fullscreen toggle starts from it.
			this._wantedScreenWidth = Screen.width;
			this._wantedScreenHeight = Screen.height;
			item.AddChangeCallback( () =>
			{
				string value = item.GetValue();
				var resolution = value.Split('×');
				// Splits the "W×H" text on the × character, e.g. "1280×720" gives 1280 and 720.
				var width = float.Parse(resolution[0]);
				var height = float.Parse(resolution[1]);
				
				this._wantedScreenWidth = width;
				this._wantedScreenHeight = height;
				
				// The wanted size is stored before resizing, so a later fullscreen switch uses it.
				WindowResize.SetResolution( (int)width, (int)height );
				
			});
			return item;
		}

		//マウスでの操作 ON/OFF
		private ItemToggle CreateMouseControl( bool isDispSeparatorLine )
		{
			var systemText = Data.SystemText;
			var item = this.CreateToggle( ID.MOUSE_CONTROL, isDispSeparatorLine );
			item.SetTitleLabel( systemText.Get( "OtherConfig_0040" ) );
			// The callback applies the flag to InputMgr.MouseControl and greys all three shortcut
			// selects when mouse control is off.
			item.SetValue( PlayerPrefsWrapper.GetBool( PlayerPrefsWrapper.MOUSE_CONTROL ), forceAction: true );
			item.AddChangeCallback( () =>
			{
				var value = item.GetValue();
				PlayerPrefsWrapper.SetBool( PlayerPrefsWrapper.MOUSE_CONTROL, value );
				InputMgr.MouseControl = value;
				// The forced initial action runs at the item's Start, once Create has built the
				// three shortcut selects; that matters because the casts below have no null check.
				ItemSelect itemSelect = ( ItemSelect )this.FindItem( ID.MOUSE_SHORTCUT_PLAY );
				itemSelect.SetToGrey( !value );
				itemSelect = ( ItemSelect )this.FindItem( ID.MOUSE_SHORTCUT_EVOLUTION );
				itemSelect.SetToGrey( !value );
				itemSelect = ( ItemSelect )this.FindItem( ID.MOUSE_SHORTCUT_DETAIL );
				itemSelect.SetToGrey( !value );
			} );
			return item;
		}
		
		//カードのプレイをマウスで ON/OFF
		private ItemSelect CreateMouseShortcutPlay( bool isDispSeparatorLine )
		{
			var systemText = Data.SystemText;
			var item = this.CreateSelect( ID.MOUSE_SHORTCUT_PLAY, isDispSeparatorLine );
			item.SetTitleLabel( systemText.Get( "OtherConfig_0049" ) );
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			// Fills the options and, if the detail panel already uses the same button, resets the
			// play shortcut to Off. Only then is the saved value selected.
			this.SetShortcut(item);
			// The Shortcut value is used directly as an index into PossibleValues.
			item.SetValue( item.PossibleValues[(int)ShortcutPlay] );
			item.AddChangeCallback( () =>
			{
				var value = item.GetValue();
				var index = 0;
				for (index = 0; index < item.PossibleValues.Count; index++)
				{
					if (value == item.PossibleValues[index])
					{
						break;
					}
				}
				// The position of the chosen text in PossibleValues becomes the Shortcut value,
				// and the property setter saves it.
				ShortcutPlay = (Shortcut)index;
				
				// Rebuilds the detail select so its conflict rule runs again against the new play
				// shortcut.
				ItemSelect itemSelect = ( ItemSelect )this.FindItem( ID.MOUSE_SHORTCUT_DETAIL);
				SetShortcutDetail(itemSelect);
			} );
			return item;
		}
		
		//カードの必殺技をマウスで ON/OFF
		private ItemSelect CreateMouseShortcutEvolution( bool isDispSeparatorLine )
		{
			var systemText = Data.SystemText;
			var item = this.CreateSelect( ID.MOUSE_SHORTCUT_EVOLUTION, isDispSeparatorLine );
			item.SetTitleLabel( systemText.Get( "OtherConfig_0050" ) );
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			this.SetShortcut(item);
			// Same as the play select: conflicts are cleared in SetShortcut before the saved index
			// is selected.
			item.SetValue( item.PossibleValues[(int)ShortcutEvolution] );
			item.AddChangeCallback( () =>
			{
				var value = item.GetValue();
				var index = 0;
				for (index = 0; index < item.PossibleValues.Count; index++)
				{
					if (value == item.PossibleValues[index])
					{
						break;
					}
				}
				// Saved through the property, then the detail select is checked for a clash, as
				// with the play select.
				ShortcutEvolution = (Shortcut)index;
				ItemSelect itemSelect = ( ItemSelect )this.FindItem( ID.MOUSE_SHORTCUT_DETAIL);
				SetShortcutDetail(itemSelect);
			} );
			return item;
		}

		private ItemSelect CreateBattleDetailPanelSize(bool isDispSeparatorLine)
		{
			var systemText = Data.SystemText;
			var item = this.CreateSelect(ID.BATTLE_DETAIL_PANEL_SIZE, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0055"));
			// The percent strings are shown as they are; no text lookup is passed.
			item.SetPossibleValues(_battleDetailSizes, true, null);
			// The saved index picks the displayed percent string directly.
			item.SetValue(_battleDetailSizes[PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.BATTLE_DETAIL_PANEL_SIZE)]);
			item.AddChangeCallback( () =>
			{
				var value = item.GetValue();
				var index = 0;

				for (index = 0; index < _battleDetailSizes.Count; index++)
				{
					if (value == _battleDetailSizes[index])
					{
						break;
					}
				}
				
				// Saves the position of the chosen string, e.g. "70%" is saved as 3.
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.BATTLE_DETAIL_PANEL_SIZE, index);

				// The live detail panel is resized only inside a battle scene with a battle
				// manager. Elsewhere the new size is only saved.
				if (UIManager.GetInstance() != null && UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Battle && BattleMgrBase.GetIns() != null)
				{
					BattleMgrBase.GetIns().m_DetailMgr.m_DetailPanelControl.SetSize(GetBattleDetailPanelSizePercent());
				}
			} );
			
			return item;
		}
		
		/// <summary>
		/// 詳細情報パネルをマウスで ON/OFF
		/// </summary>
		private ItemSelect CreateMouseShortcutDetail( bool isDispSeparatorLine )
		{
			var systemText = Data.SystemText;
			var item = this.CreateSelect( ID.MOUSE_SHORTCUT_DETAIL, isDispSeparatorLine );
			item.SetTitleLabel( systemText.Get( "OtherConfig_0051" ) );
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			// Options and conflicts are set before the saved value is selected, so an Auto
			// fallback is applied first.
			this.SetShortcutDetail(item);
			item.SetValue( item.PossibleValues[(int)ShortcutDetailPanel] );
			item.AddChangeCallback( () =>
			{
				var value = item.GetValue();
				var index = 0;
				for (index = 0; index < item.PossibleValues.Count; index++)
				{
					if (value == item.PossibleValues[index])
					{
						break;
					}
				}
				// The detail side changed, so the play and evolution selects are rebuilt. Any of
				// them using the same button drops to Off.
				ShortcutDetailPanel = (ShortcutDetail)index;
				ItemSelect itemSelectPlay = ( ItemSelect )this.FindItem( ID.MOUSE_SHORTCUT_PLAY);
				SetShortcut(itemSelectPlay);				
				ItemSelect itemSelectEvolution = ( ItemSelect )this.FindItem( ID.MOUSE_SHORTCUT_EVOLUTION);
				SetShortcut(itemSelectEvolution);				
			} );
			return item;
		}

		/// <summary>
		/// Reloads the shortcut options into a play or evolution select and clears a clash with the
		/// detail panel button. Conflicts resolve toward the row not being edited.
		/// </summary>
		private void SetShortcut( ItemSelect item ) 
		{
			item.SetPossibleValues( _mouseShortcuts, true, (string t) => Data.SystemText.Get(t) );
			// Example: detail on RightClick with play also on RightClick sets ShortcutPlay to Off
			// and selects index 0. Evolution is left alone when this item is the play select.
			if (ShortcutDetailPanel == ShortcutDetail.RightClick)
			{
				if (item.name == (ID.MOUSE_SHORTCUT_PLAY).ToString() && ShortcutPlay == Shortcut.RightClick)
				{
					ShortcutPlay = Shortcut.Off;
					item.SetValue( item.PossibleValues[0] );
				}
				else if (item.name == (ID.MOUSE_SHORTCUT_EVOLUTION).ToString() && ShortcutEvolution == Shortcut.RightClick)
				{
					ShortcutEvolution = Shortcut.Off;
					item.SetValue( item.PossibleValues[0] );
				}
			}
			// The same clash rule for MiddleClick.
			if (ShortcutDetailPanel == ShortcutDetail.MiddleClick)
			{
				if (item.name == (ID.MOUSE_SHORTCUT_PLAY).ToString() && ShortcutPlay == Shortcut.MiddleClick)
				{
					ShortcutPlay = Shortcut.Off;
					item.SetValue( item.PossibleValues[0] );
				}
				else if (item.name == (ID.MOUSE_SHORTCUT_EVOLUTION).ToString() && ShortcutEvolution == Shortcut.MiddleClick)
				{
					ShortcutEvolution = Shortcut.Off;
					item.SetValue( item.PossibleValues[0] );
				}
			}
			
			// The same clash rule for DoubleClick. Only the shortcut of the row passed in is
			// reset.
			if (ShortcutDetailPanel == ShortcutDetail.DoubleClick)
			{
				if (item.name == (ID.MOUSE_SHORTCUT_PLAY).ToString() && ShortcutPlay == Shortcut.DoubleClick)
				{
					ShortcutPlay = Shortcut.Off;
					item.SetValue( item.PossibleValues[0] );
				}
				else if (item.name == (ID.MOUSE_SHORTCUT_EVOLUTION).ToString() && ShortcutEvolution == Shortcut.DoubleClick)
				{
					ShortcutEvolution = Shortcut.Off;
					item.SetValue( item.PossibleValues[0] );
				}
			}
		}
		
		/// <summary>
		/// Reloads the detail options and moves the detail shortcut to Auto if play or evolution
		/// already uses its button.
		/// </summary>
		private void SetShortcutDetail( ItemSelect item )
		{
			item.SetPossibleValues( _mouseShortcutsDetail, true, (string t) => Data.SystemText.Get(t) );
			// Index of the last detail entry, 3 for the four keys, which lines up with
			// ShortcutDetail.Auto.
			var onAuto = item.PossibleValues.Count - 1;
			// Example: play on RightClick and detail on RightClick sets detail to Auto and selects
			// entry 3. A DoubleClick clash is not checked here.
			if (ShortcutPlay == Shortcut.RightClick || ShortcutEvolution == Shortcut.RightClick)
			{
				if (ShortcutDetailPanel == ShortcutDetail.RightClick)
				{
					ShortcutDetailPanel = ShortcutDetail.Auto;
					item.SetValue( item.PossibleValues[onAuto] );
				}
			}
			// The same rule for MiddleClick.
			if (ShortcutPlay == Shortcut.MiddleClick || ShortcutEvolution == Shortcut.MiddleClick)
			{
				if (ShortcutDetailPanel == ShortcutDetail.MiddleClick)
				{
					ShortcutDetailPanel = ShortcutDetail.Auto;
					item.SetValue( item.PossibleValues[onAuto] );
				}
			}
		}
		
		//キーボードの操作 ON/OFF
		private ItemToggle CreateKeyboardControl( bool isDispSeparatorLine )
		{
			var systemText = Data.SystemText;
			var item = this.CreateToggle( ID.KEYBOARD_CONTROL, isDispSeparatorLine );
			item.SetTitleLabel( systemText.Get( "OtherConfig_0056" ) );
			// The saved value is read before the forced SetValue(true), because that forced
			// callback writes true into KEYBOARD_CONTROL.
			var playerPrefsVal = PlayerPrefsWrapper.GetBool( PlayerPrefsWrapper.KEYBOARD_CONTROL );
			//ForceActionを呼ばないと必殺ボタンのチェックボックスが消えるので
			item.SetValue(true, true);
			item.AddChangeCallback( () =>
			{
				var value = item.GetValue();
				PlayerPrefsWrapper.SetBool( PlayerPrefsWrapper.KEYBOARD_CONTROL, value );
				
				// Both keyboard shortcut rows must already be built, because these casts are used
				// without a null check. Their looks, button and toggle are all enabled or disabled
				// with the master flag.
				ItemToggle itemToggleEvolve = ( ItemToggle )FindItem( ID.KEYBOARD_SHORTCUT_EVOLUTION );
				itemToggleEvolve.SetLabelLooks( value == true );
				itemToggleEvolve.SetToggleLooks( value == true );
				itemToggleEvolve.SetButtonEnable( value == true );
				itemToggleEvolve.SetToggleEnable( value == true );
				
				ItemToggle itemToggleSpace = ( ItemToggle )FindItem(  ID.KEYBOARD_SHORTCUT_SPACE );
				itemToggleSpace.SetToggleLooks( value == true );
				itemToggleSpace.SetLabelLooks( value == true );
				itemToggleSpace.SetButtonEnable( value == true );
				itemToggleSpace.SetToggleEnable( value == true );
				
				InputMgr.KeyboardControl = value;
			} );
			
			//必殺ボタンのチェックボックスが消えちゃうので
			StartCoroutine(InitializeKeyboardControlToggle(item, playerPrefsVal));
			return item;
		}
		
		/// <summary>
		/// Waits one frame, then applies the saved keyboard flag with a forced callback. This
		/// replaces the temporary true set during creation.
		/// </summary>
		private IEnumerator InitializeKeyboardControlToggle(ItemToggle item, bool value)
		{
			// Started on this component, so it stops if the panel is destroyed before the next
			// frame.
			yield return null;
			item.SetValue(value, true);
		}

		//表示パネルの必殺ボタンをキーボードの「E」で ON/OFF
		private ItemToggle CreateKeyboardShortcutEvolution( bool isDispSeparatorLine )
		{
			var systemText = Data.SystemText;
			var item = this.CreateToggle( ID.KEYBOARD_SHORTCUT_EVOLUTION, isDispSeparatorLine );
			item.SetTitleLabel( systemText.Get( "OtherConfig_0057" ) );
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			// Same load, force and save-on-change pattern, also mirrored into
			// InputMgr.KeyboardControlEvolution.
			item.SetValue( PlayerPrefsWrapper.GetBool( PlayerPrefsWrapper.KEYBOARD_SHORTCUT_EVOLUTION ), forceAction: true );
			item.AddChangeCallback( () =>
			{
				var value = item.GetValue();
				PlayerPrefsWrapper.SetBool( PlayerPrefsWrapper.KEYBOARD_SHORTCUT_EVOLUTION, value );
				InputMgr.KeyboardControlEvolution = value;
			} );
			return item;
		}
		
		//ターン終了/JUSTボタンをキーボードの「スペースキー」で ON/OFF
		private ItemToggle CreateKeyboardShortcutSpace( bool isDispSeparatorLine )
		{
			var systemText = Data.SystemText;
			var item = this.CreateToggle( ID.KEYBOARD_SHORTCUT_SPACE, isDispSeparatorLine );
			item.SetTitleLabel( systemText.Get( "OtherConfig_0058" ) );
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			// Also mirrored into InputMgr.KeyboardControlSpace on each change.
			item.SetValue( PlayerPrefsWrapper.GetBool( PlayerPrefsWrapper.KEYBOARD_SHORTCUT_SPACE ), forceAction: true );
			item.AddChangeCallback( () =>
			{
				var value = item.GetValue();
				PlayerPrefsWrapper.SetBool( PlayerPrefsWrapper.KEYBOARD_SHORTCUT_SPACE, value );
				InputMgr.KeyboardControlSpace = value;
			} );
			return item;
		}
		
		/// <summary>
		/// Static, so battle code can read the saved size without a panel.
		/// </summary>
		public static int GetBattleDetailPanelSizePercent()
		{
			var percent = _battleDetailSizes[PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.BATTLE_DETAIL_PANEL_SIZE)];
			// Drops the last character, e.g. "60%" becomes "60", then parses it to 60.
			percent = percent.Remove(percent.Length - 1);
			return int.Parse(percent);
		}

		//! VEDIO HOSTING RECORDINGSETTING のオブジェクト生成
		private void CreateVideoHostingSettingRecord()
		{
			// The record settings list is built by a single builder.
			CreateSetting_Record_NicoNico();
		}

		//! VEDIO HOSTING PUBLISHSETTING のオブジェクト生成
		private void CreateVideoHostingSettingPublish()
		{
			// The publish settings list is built by a single builder.
			CreateSetting_Publish_NicoNico();
		}

		//! VEDIO HOSTING RECORDINGMENU のオブジェクト生成
		private void CreateVideoHostingMenuRecord()
		{
		}

		//! VEDIO HOSTING PUBLISHMENU のオブジェクト生成
		private void CreateVideoHostingMenuPublish()
		{
			// 配信中
			SingletonMonoBehaviour<VideoHostingManager>.instance.ShowPublishingMenu();
		}

		//! VEDIO HOSTING PUBLISHSETTING niconico
		private void CreateSetting_Publish_NicoNico()
		{
			// The publish toggle and the enemy name row. The enemy name row's looks follow publish
			// mode through the toggle's callback.
			this.CreateToggle_PublishMode(true);
			this.CreateToggle_EnemyNameDisplay(true);
		}
		//! VEDIO HOSTING RECORDINGSETTING niconico
		private void CreateSetting_Record_NicoNico()
		{
			//! 録画モード
			this.CreateToggle_RecordMode(true);
			//! フェイスカメラ
			this.CreateToggle_RecordFaceCamera(true);
			//! マイク
			this.CreateToggle_RecordMicrophone(true);
			//! 設定画面表示中の録画一時停止
			this.CreateToggle_RecordPauseInMenu(true);
			//! 対戦相手の名前表示
			this.CreateToggle_EnemyNameDisplay(true);
		}

		//! VEDIO HOSTING RECORDINGMENU iOS
		private void CreateMenu_Record_NicoNico_iOS()
		{
			// The grid is created first. Both buttons are then parented to its UIGrid so they sit
			// side by side, and the remaining rows go under the scroll view.
			ItemGrid	itemGrid								= this.CreateGrid_RecordButton(true);
			//! 録画一時停止/再開ボタン
			this.CreateButton_RecordPlayPause(false, itemGrid.GetUIGrid().gameObject);
			//! 録画終了ボタン
			this.CreateButton_RecordStop(false, itemGrid.GetUIGrid().gameObject);
			//! 設定画面表示中の録画一時停止
			this.CreateToggle_RecordPauseInMenu(true);
			//! 対戦相手の名前表示
			this.CreateToggle_EnemyNameDisplay(true);
			//! マイク入力レベル
			this.CreateSlider_RecordMicrophoneGain(false);
		}

		//! VEDIO HOSTING RECORDINGSETTING everyplayios
		private void CreateSetting_Record_EveryPlay_iOS()
		{
			//! 録画モード
			this.CreateToggle_RecordMode(true);
			//! フェイスカメラ
			this.CreateToggle_RecordFaceCamera(true);
			//! マイク
			this.CreateToggle_RecordMicrophone(true);
			//! 設定画面表示中の録画一時停止
			this.CreateToggle_RecordPauseInMenu(true);
			//! 対戦相手の名前表示
			this.CreateToggle_EnemyNameDisplay(true);
		}
		//! VEDIO HOSTING RECORDINGSETTING everyplayandroid
		private void CreateSetting_Record_EveryPlay_Android()
		{
			//! 録画モード
			this.CreateToggle_RecordMode(true);
			//! 設定画面表示中の録画一時停止
			this.CreateToggle_RecordPauseInMenu(true);
			//! 対戦相手の名前表示
			this.CreateToggle_EnemyNameDisplay(true);
		}

		//! VEDIO HOSTING RECORDINGMENU everyplay iOS
		private void CreateMenu_Record_EveryPlay_iOS()
		{
			// Same layout as the other record menu builders, without the microphone gain slider.
			ItemGrid	itemGrid								= this.CreateGrid_RecordButton(true);
			//! 録画一時停止/再開ボタン
			this.CreateButton_RecordPlayPause(false, itemGrid.GetUIGrid().gameObject);
			//! 録画終了ボタン
			this.CreateButton_RecordStop(false, itemGrid.GetUIGrid().gameObject);
			//! 設定画面表示中の録画一時停止
			this.CreateToggle_RecordPauseInMenu(true);
			//! 対戦相手の名前表示
			this.CreateToggle_EnemyNameDisplay(true);
		}
		//! VEDIO HOSTING RECORDINGMENU everyplay Android
		private void CreateMenu_Record_EveryPlay_Android()
		{
			// Same rows as the builder above.
			ItemGrid	itemGrid								= this.CreateGrid_RecordButton(true);
			//! 録画一時停止/再開ボタン
			this.CreateButton_RecordPlayPause(false, itemGrid.GetUIGrid().gameObject);
			//! 録画終了ボタン
			this.CreateButton_RecordStop(false, itemGrid.GetUIGrid().gameObject);
			//! 設定画面表示中の録画一時停止
			this.CreateToggle_RecordPauseInMenu(true);
			//! 対戦相手の名前表示
			this.CreateToggle_EnemyNameDisplay(true);
		}
		
		//! 録画時の対戦相手の名前表示生成
		private ItemToggle CreateToggle_EnemyNameDisplay(bool isDispSeparatorLine)
		{
			SystemText	systemText	= Data.SystemText;
			ItemToggle	item		= this.CreateToggle(ID.ENEMYNAME_DISPLAY, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("VideoHosting_0013"));
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			// The button starts disabled. Its looks are driven by the record or publish mode
			// toggle's callback through _SetItemToggleLooks.
			item.SetButtonEnable(false);
			item.SetValue(VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.EnemyNameDisplay), forceAction: true);
			item.AddChangeCallback(
				() =>
				{
					VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.EnemyNameDisplay, item.GetValue());
				});
			return	item;
		}

		//! 録画モードに移行 生成
		private ItemToggle CreateToggle_RecordMode(bool isDispSeparatorLine)
		{
			SystemText	systemText	= Data.SystemText;
			ItemToggle	item		= this.CreateToggle(ID.RECORD_MODE, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("VideoHosting_0006"));
			// Adds a state text beside the toggle, with the check box and label moved to the mode
			// toggle positions.
			item.SetStateText(systemText.Get("VideoHosting_0010"), systemText.Get("VideoHosting_0011"));
			item.SetActive_StateText(true);
			item.SetButtonEnable(false);
			item.SetToggleLocalPos(RECORDMODE_TOGGLE_POS);
			item.SetStateTextLocalPos(RECORDMODE_STATELABEL_POS);
			item.SetSpriteONName("btn_check_03_on", update: true);
			item.SetSpriteOFFName("btn_check_03_off", update: true);
			// The start value comes from VideoHostingUtil, not from PlayerPrefsWrapper keys.
			item.SetValue(VideoHostingUtil.GetRecordModeEnable(), forceAction: true);
			item.AddChangeCallback(
				() =>
				{
					bool value = item.GetValue();
					VideoHostingUtil.SetRecordModeEnable(value);
					// Turning record mode on turns publish mode off, so the two modes exclude each
					// other. Turning it off leaves publish mode unchanged.
					if(value)
					{
						VideoHostingUtil.SetPublishModeEnable(false);
					}
					// The four record option rows look active only while record mode is on. Rows
					// not built on this panel are skipped.
					this._SetItemToggleLooks(ID.RECORD_FACECAMERA, value);
					this._SetItemToggleLooks(ID.RECORD_MICROPHONE, value);
					this._SetItemToggleLooks(ID.ENEMYNAME_DISPLAY, value);
					this._SetItemToggleLooks(ID.RECORD_PAUSE_IN_MENU, value);
					// The home HUD is rechecked after every change, because the active mode
					// changed.
					VideoHostingUtil.CheckAndCreateHUD(VideoHostingUtil.HUDScene.Home);
					// Face camera and microphone both depend on record mode, so they are
					// recomputed here.
					this.UpdateRecordingFaceCameraStatus();
				});
			return	item;
		}

		//! 録画ボタン 録画一時停止/再開 生成
		private ItemButton CreateButton_RecordPlayPause(bool isDispSeparatorLine, GameObject parent)
		{
			ItemButton	item		= this.CreateButton(ID.RECORD_PAUSE, isDispSeparatorLine, parent);
			item.SetSpriteName("btn_common_04_m_off", isMakePixelPerfect: true, isCollisionResize: true);
			item.SetSpriteNameOnPress("btn_common_04_m_on");
			item.SetActive_SpriteOnButton(true);
			// Sets the label and icon from the current recording state before any press.
			this.ChangeSpriteNameRecordPlayPause(item);
			item.SetLabelPos(LABEL_POS_RECORD_PLAYPAUSE);
			item.SetSpriteOnButtonPos(SPRITE_POS_RECORD_PLAYPAUSE);
			item.AddChangeCallback(
			() =>
			{
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				// Counts as recording only when a recording exists and is not paused. Pressing
				// pauses an active recording and otherwise resumes.
				bool isRecording = SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording() && !SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecordingPause();
				if(isRecording)
				{
					SingletonMonoBehaviour<VideoHostingManager>.instance.PauseRecording();
				}
				else
				{
					SingletonMonoBehaviour<VideoHostingManager>.instance.ResumeRecording();
					// Resuming also closes the top dialog, while pausing leaves it open.
					UIManager.GetInstance().CloseLatestDialog();
				}
				// Relabels the button after the state change, so it shows the next action.
				this.ChangeSpriteNameRecordPlayPause(item);
			});
			return	item;
		}
		//! 録画ボタン 録画一時停止/再開 変更
		private void ChangeSpriteNameRecordPlayPause(ItemButton item)
		{
			SystemText	systemText	= Data.SystemText;
			// Example: recording and paused gives false, so the button offers the resume text and
			// icon.
			bool isRecording = SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording() && !SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecordingPause();
			if(isRecording)
			{
				item.SetValue(systemText.Get("VideoHosting_0030"));
				item.SetSpriteOnButtonName("icon_button_rec_stop", isMakePixelPerfect: true);
			}
			else
			{
				item.SetValue(systemText.Get("VideoHosting_0031"));
				item.SetSpriteOnButtonName("icon_button_rec_resume", isMakePixelPerfect: true);
			}
		}

		//! 録画ボタン 録画終了 生成
		private ItemButton CreateButton_RecordStop(bool isDispSeparatorLine, GameObject parent)
		{
			SystemText	systemText	= Data.SystemText;
			ItemButton	item		= this.CreateButton(ID.RECORD_STOP, isDispSeparatorLine, parent);
			item.SetValue(systemText.Get("VideoHosting_0032"));
			item.SetSpriteName("btn_common_02_m_off", isMakePixelPerfect: true, isCollisionResize: true);
			item.SetSpriteNameOnPress("btn_common_02_m_on");
			item.SetSpriteOnButtonName("icon_button_rec_end", isMakePixelPerfect: true);
			item.SetActive_SpriteOnButton(true);
			item.SetLabelPos(LABEL_POS_RECORD_STOP);
			item.SetSpriteOnButtonPos(SPRITE_POS_RECORD_STOP);
			item.AddChangeCallback(
				() =>
				{
					// Acts only if a recording exists, paused or not. Otherwise the press does
					// nothing and no sound plays.
					bool isRecording = SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording();
					if(isRecording)
					{
						GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
						SingletonMonoBehaviour<VideoHostingManager>.instance.StopRecording();
						
						// 録画停止ダイアログを表示
						bool isHudSceneUploadEnalbe = VideoHostingUtil.CheckHUDSceneUploadEnable(VideoHostingUtil.GetHUDScene());
						// Shows the stop dialog, with upload allowed according to the current HUD
						// scene, then closes the settings menu dialog.
						VideoHostingUtil.CreateDialogStopRecording(isHudSceneUploadEnalbe, isTimeOut: false);
						// この場合は録画終了ボタン表示ダイアログは不要
						UIManager.GetInstance().GetVideoHostingHUD().CloseSettingMenuDialog();
					}
				});
			return	item;
		}

		//! フェイスカメラトグルボタン 生成
		private ItemToggle CreateToggle_RecordFaceCamera(bool isDispSeparatorLine)
		{
			SystemText	systemText	= Data.SystemText;
			ItemToggle	item		= this.CreateToggle(ID.RECORD_FACECAMERA, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("VideoHosting_0015"));
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			item.SetButtonEnable(false);
			item.SetValue(VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.UseRecordingFaceCamera), forceAction: true);
			item.AddChangeCallback(
				() =>
				{
					VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.UseRecordingFaceCamera, item.GetValue());
					UpdateRecordingFaceCameraStatus();
				});
			return	item;
		}

		//! マイクトグルボタン 生成
		private ItemToggle CreateToggle_RecordMicrophone(bool isDispSeparatorLine)
		{
			SystemText	systemText	= Data.SystemText;
			ItemToggle	item		= this.CreateToggle(ID.RECORD_MICROPHONE, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("VideoHosting_0016"));
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			item.SetButtonEnable(false);
			item.SetValue(VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.UseRecordingMicrophone), forceAction: true);
			item.AddChangeCallback(
				() =>
				{
					VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.UseRecordingMicrophone, item.GetValue());
					UpdateRecordingFaceCameraStatus();
				});
			return	item;
		}
		
		//! フェイスカメラ・マイクトグルボタン連携メソッド
		private void UpdateRecordingFaceCameraStatus()
		{
			// Both flags require record mode, e.g. record mode off gives false for each whatever
			// the saved options say.
			bool isFaceCamera = VideoHostingUtil.GetRecordModeEnable() && VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.UseRecordingFaceCamera);
			bool isMicroPhone = VideoHostingUtil.GetRecordModeEnable() && VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.UseRecordingMicrophone);
			// Sends the combined flags to VideoHostingManager and then hides the face camera
			// window.
			SingletonMonoBehaviour<VideoHostingManager>.instance.SetRecordingFaceCameraMicrophoneStatus(isFaceCamera, isMicroPhone);
			// フェイスカメラウィンドウは非表示にする
			SingletonMonoBehaviour<VideoHostingManager>.instance.SetFaceCameraWindowVisible(false);
		}

		//! マイク入力レベルスライダー 生成(NicoNicoLive専用)
		private ItemSlider CreateSlider_RecordMicrophoneGain(bool isDispSeparatorLine)
		{
			SystemText	systemText	= Data.SystemText;
			ItemSlider	item		= this.CreateSlider(ID.RECORD_MICROPHONE_GAIN, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("VideoHosting_0033"));
			// The slider is shown in its normal look at once, with no mute toggle linked to it.
			item.SetLooks(true);
			item.SetValue(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.VIDEOHOSTING_MICROPHONE_GAIN));
			item.AddChangeCallback(
				() =>
				{
					var value = item.GetValue();
					// Each change is saved and applied to the recording microphone gain at once.
					PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.VIDEOHOSTING_MICROPHONE_GAIN, value);
					SingletonMonoBehaviour<VideoHostingManager>.instance.SetRecordingMicrophoneGain(value);
				});
			return	item;
		}
		
		//! 設定画面表示中の録画一時停止 生成
		private ItemToggle CreateToggle_RecordPauseInMenu(bool isDispSeparatorLine)
		{
			SystemText	systemText	= Data.SystemText;
			ItemToggle	item		= this.CreateToggle(ID.RECORD_PAUSE_IN_MENU, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("VideoHosting_0017"));
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			item.SetButtonEnable(false);
			item.SetValue(VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.RecordPauseInMenu), forceAction: true);
			item.AddChangeCallback(
				() =>
				{
					VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.RecordPauseInMenu, item.GetValue());
				});
			return	item;
		}

		//! 録画ボタングリッド 生成
		private ItemGrid CreateGrid_RecordButton(bool isDispSeparatorLine)
		{
			// Parented to the scroll view, with buttons laid out horizontally 300 units apart.
			ItemGrid	item	= this.CreateGrid(ID.RECORD_BUTTON_GRID, isDispSeparatorLine, m_scrollView);
			item.SetArangement(UIGrid.Arrangement.Horizontal);
			item.SetCellWidth(300.0f);
			return	item;
		}
		
		//! 実況配信モードに移行 生成
		private ItemToggle CreateToggle_PublishMode(bool isDispSeparatorLine)
		{
			SystemText	systemText	= Data.SystemText;
			// Same layout as the record mode toggle, using the publish mode positions and
			// VideoHostingUtil's publish flag.
			ItemToggle	item		= this.CreateToggle(ID.PUBLISH_MODE, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("VideoHosting_0009"));
			item.SetStateText(systemText.Get("VideoHosting_0010"), systemText.Get("VideoHosting_0011"));
			item.SetActive_StateText(true);
			item.SetButtonEnable(false);
			item.SetToggleLocalPos(PUBLISHMODE_TOGGLE_POS);
			item.SetStateTextLocalPos(PUBLISHMODE_STATELABEL_POS);
			item.SetSpriteONName("btn_check_03_on", update: true);
			item.SetSpriteOFFName("btn_check_03_off", update: true);
			item.SetValue(VideoHostingUtil.GetPublishModeEnable(), forceAction: true);
			item.AddChangeCallback(
				() =>
				{
					bool value = item.GetValue();
					VideoHostingUtil.SetPublishModeEnable(value);
					// Turning publish on turns record mode off, and the camera and microphone
					// status is recomputed, which gives false for both.
					if(value)
					{
						VideoHostingUtil.SetRecordModeEnable(false);
						UpdateRecordingFaceCameraStatus();
					}
					// Only the enemy name row follows publish mode, and the HUD is rechecked after
					// each change.
					this._SetItemToggleLooks(ID.ENEMYNAME_DISPLAY, value);
					VideoHostingUtil.CheckAndCreateHUD(VideoHostingUtil.HUDScene.Home); });
			return	item;
		}
		
		/// <summary>
		/// Greys or restores a toggle row's check box and label without changing its value.
		/// </summary>
		private void _SetItemToggleLooks(ID id, bool isNormal)
		{
			// Does nothing when the ID was not built or is not a toggle, so callers can name rows
			// that a panel type lacks.
			ItemToggle	item		= FindItem(id) as ItemToggle;
			if(null == item)
			{
				return;
			}
			item.SetToggleLooks(isNormal);
			item.SetLabelLooks(isNormal);
		}
	}
}
