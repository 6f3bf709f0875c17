/*
 * Runs the home screen's menu layer. ChangeMenu takes a footer menu index and calls initIconMenu,
 * which hides every menu card and rebinds their click handlers, then IconMoveMenu, which shows the
 * chosen menu. Tapping a card runs a Click* method that fades the other cards and calls
 * _MoveMenuCardPanel; that method slides the card and its info panel into place and points the top
 * bar's back button at BackHomeMenu, which calls ChangeMenu again. Opening the page runs Setup,
 * which fetches page data and applies counts, invitations, notifications and maintenance overlays,
 * while onMove steps through card loading using the scene field. Room buttons create or enter
 * rooms through the JoinRoom coroutine, and maintenance codes decide through SetMaintenanceButton
 * which buttons are greyed and covered.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Cute;
using Wizard;
using Wizard.RoomMatch;

//--------------------------------------------------------------------------
/// <summary>マイページのトップ画面</summary>
//--------------------------------------------------------------------------
public class MyPageUINew : UIBase {

	// ボタンを戻すTWEEN Y距離
	private const float TWEEN_DISTANCE_Y_MOVE_BACK_BUTTON = 500f;
	// カードパネルを移動させる先のX座標
	private const float TWEEN_POS_X_MOVE_CARD_PANEL = -565f;
	/// <summary>
	/// Distance in local x units that _MoveInfoObj adds to an info panel's x to get the start of
	/// its slide. The 0.3 s time and 0.1 s delay below are shared by the card, info, title and back
	/// button tweens in _MoveMenuCardPanel.
	/// </summary>
	private const float TWEEN_DISTANCE_X_MOVE_CARD_PANEL = 1000f;
	private const float TWEEN_TIME_MOVE_CARD_PANEL = 0.3f;
	private const float TWEEN_DELAY_MOVE_CARD_PANEL = 0.1f;
	// 名前枠の移動
	private const float TWEEN_DISTANCE_X_MOVE_NAME_FRAME = 450f;
	/// <summary>
	/// Name frame tween timing, used both when it slides 450 units left in _MoveMenuCardPanel and
	/// when MoveNameFrame returns it to NameFrameInitX.
	/// </summary>
	private const float TWEEN_TIME_MOVE_NAME_FRAME = 0.3f;
	private const float TWEEN_DELAY_MOVE_NAME_FRAME = 0f;
	// カードのフェード
	private const float TWEEN_ALPHA_CARD_FADE_FROM = 1f;
	/// <summary>
	/// Fade values applied by _FadeOutObject: alpha goes from 1 to 0 over 0.3 s and starts at once.
	/// </summary>
	private const float TWEEN_ALPHA_CARD_FADE_TO = 0f;
	private const float TWEEN_ALPHA_CARD_FADE_DURATION = 0.3f;
	private const float TWEEN_ALPHA_CARD_FADE_DELAY = 0f;

	/// <summary>
	/// Resources path of the RoomCreateUI prefab that CreateRoom instantiates into its dialog.
	/// </summary>
	private const string ROOM_CREATE_PATH = "UI/RoomCreate";

	/// <summary>
	/// Display caps. The count labels further down cut off at the same value, so 150 shows as
	/// "99+".
	/// </summary>
	public const int GIFT_MAX_COUNT = 99;
	public const int MISSION_MAX_COUNT = 99;
	private const int FRIEND_MAX_COUNT = 99;

	/// <summary>
	/// This one curve object is assigned by reference to every UITweenAlpha that has no curve, so
	/// the wrap modes set in _FadeOutObject apply to all of them.
	/// </summary>
	private readonly AnimationCurve TWEEN_ALPHA_ANIM_CURVE = AnimationCurve.Linear(0f, 0f, 1f, 1f);

	// ボタンList
	[SerializeField]
	private GameObject CardBase;
	
	/// <summary>
	/// Layer number passed to every card load call on this page: CardLoadDeck, CardLoadDefaultDeck
	/// and CardLoadSelect.
	/// </summary>
	private const int scene_layer = 29;

	/// <summary>メニューごとのカードテクスチャ名</summary>
	private readonly string[][] ButtonTextureNameList = new string[][] {
		null,
		new string[] { "menu_story_main", "menu_story_practice" },
		new string[] { "menu_battle_free", "menu_battle_rank", "menu_battle_room" },
		new string[] { "menu_arena_2pick", "menu_arena_convention" },
		new string[] { "menu_card_deck", "menu_card_list" },
		new string[] { "menu_shop_sleeve", "menu_shop_pack", "menu_shop_crystal" },
		null
	};
	
	/// <summary>
	/// Set in onFirstStart from ButtonList[0]. IconMoveMenu forces it active while another menu is
	/// shown, and onClose saves its centre card index.
	/// </summary>
	private MyPageCharaMenu myPageCharaMenu;
	
	/// <summary>部屋ID入力ダイアログ</summary>
	private IDInput m_RoomInput = null;
	
    /// <summary>
    /// Menu index and info panel of the card last opened by _MoveMenuCardPanel. BackHomeMenu hides
    /// this panel and rebuilds this menu, so both must be set before the back button can run it.
    /// </summary>
    protected int _menuIndex;
    protected GameObject _infoObject;
    /// <summary>
    /// Menu cards indexed by footer menu. By the code below, 1 is quest, 2 battle, 3 arena, 4 card,
    /// 5 shop and 6 the other buttons, and 0 carries MyPageCharaMenu. Each entry's buttons and objs
    /// arrays are addressed by fixed indices throughout, so reordering them in the inspector
    /// changes which handler each button gets.
    /// </summary>
    [SerializeField]
    private List<NguiObjs> ButtonList = new List<NguiObjs>();
	/// <summary>
	/// True after initIconMenu rebuilds the top menus, and false once _MoveMenuCardPanel has moved
	/// a card into its opened state.
	/// </summary>
	public bool IsTopMenuSelect { get; set; }

	/// <summary>
	/// TopBar rest positions captured by onFirstStartMyPageIconMenu. _MoveMenuCardPanel snaps the
	/// name frame, title and back button back to them before each new tween, so offsets never add
	/// up.
	/// </summary>
	private Vector3 _nameFrameDefaultPosition;
	private Vector3 _titleDefaultPosition;
	private Vector3 _backButtonDefaultPosition;
	/// <summary>
	/// Rest positions of info panels, keyed by menu index plus object name, e.g.
	/// "2RoomCreateButtonBase". A key is filled only the first time its object is reset.
	/// </summary>
	private Dictionary<string, Vector3> _infoDefaultPosition = new Dictionary<string, Vector3>();

	/// <summary>
	/// Sub-panels found next to the room top panel in initIconMenu. One holds the normal and 2Pick
	/// create buttons; the other holds the ID-input and invite buttons.
	/// </summary>
	private NguiObjs _nguiObjRoomCreateBtn;
	private NguiObjs _nguiObjRoomInBtn;
	/// <summary>
	/// True only while the room battle top (menu 2, button 2) is the moved card. While it is set,
	/// InviteIconDisp keeps the card's invite icon hidden.
	/// </summary>
	private bool _isRoomMatchTop;

	// メンテナンス表示
	private NguiObjs _normalBattleMaintenanceObject;
	/// <summary>
	/// Overlays created lazily by SetMaintenanceButton and stored back here. Storing them lets
	/// later calls reuse the same overlay instead of adding another.
	/// </summary>
	private NguiObjs _2pickMaintenanceObject;
	private NguiObjs _watchMaintenanceObject;
	private NguiObjs _shopSleeveMaintenanceObject;
	private NguiObjs _shopSkinMaintenanceObject;
	private NguiObjs _shopItemMaintenanceObject;
	private NguiObjs _shopSupplyMaintenanceObject;
	private NguiObjs _shopCardMaintenanceObject;
	private NguiObjs _shopCardPackMaintenanceObject;
	private NguiObjs _shopBuildDeckMaintenanceObject;

	/// <summary>
	/// Prefab instantiated by CreateInviteFriendDialog after the invite list request returns.
	/// </summary>
	[SerializeField]
	private GameObject _InviteReceveDialog;

	/// <summary>
	/// ClickCreateRoomBattle creates fresh settings each time the create panel opens. The rule
	/// dialogs fill them, and the OnSelect methods pass their Rule and EnableFriendWatch to
	/// JoinRoom.
	/// </summary>
	private RoomRuleSetting _roomCreateSetting;
	private RoomRuleSetting _roomCreateSetting2Pick;

	/// <summary>
	/// Hidden each time initIconMenu rebuilds the arena menu.
	/// </summary>
	[SerializeField]
	private GameObject _conventionMenu;

	public static bool IsResetCardPosition;
	/// <summary>
	/// Set by SetEnableReloadCard. The next Setup then treats the open as not first: it skips
	/// OnReadyViewScene and clears this flag.
	/// </summary>
	public static bool CardUpdateFlag;

	[SerializeField]
	private UILabel _friendNumberLabel;

	[SerializeField]
	private MyPageMaintenanceNotification _maintenanceNotificationPrefab;
	/// <summary>
	/// Current maintenance banner. ShowMaintenanceNotification destroys any existing one before
	/// creating a new one.
	/// </summary>
	private MyPageMaintenanceNotification _maintenanceNotification;

	/// <summary>
	/// Setup places the footer here and tweens its y to 0 over 0.5 s, so the footer rises 300
	/// units.
	/// </summary>
	private readonly Vector3 START_POSITION_FOOTER = new Vector3(0f, -300f, -245f);

	/// <summary>
	/// Set from ReceiveInviteCount &gt; 0 after the page request. It decides whether the room IN
	/// button opens the invite panel or the ID-input dialog.
	/// </summary>
	private bool _isInviteFriend;

	/// <summary>
	/// Indexed by INVITE_ICON, so the list order in the inspector must be CARD, IN_BUTTON,
	/// INVITE_BUTTON.
	/// </summary>
	[SerializeField]
	private List<GameObject> _InviteIconList;

	/// <summary>
	/// One bit per Notification value: Info alone is 1, and Info plus PointSeasonChanged is 3.
	/// showNextNotification consumes the bits lowest first.
	/// </summary>
	private int NotificationMask;
	/// <summary>
	/// Created on the first page response, reused after that, and cleared in OnDestroy.
	/// </summary>
	private MaintenanceView maintenanceIns;
	/// <summary>
	/// Unread mail count from the page response. OnRefleshMailCount lowers it by one per call.
	/// </summary>
	private int _mailCount;
	/// <summary>
	/// Guards firstOpen so its bindings and the static instance are set once per object.
	/// </summary>
	private bool firstOpenFlag;
	/// <summary>
	/// Name frame x captured on first open. MoveNameFrame always tweens back to this value.
	/// </summary>
	private float NameFrameInitX;
	/// <summary>
	/// Card ids picked in onMove step 1, at most three. GetDetailCardCount returns how many there
	/// are.
	/// </summary>
	private IList<int> cards = new List<int>();

	/// <summary>
	/// Tap guide effect shown during the first-visit guide, plus the parent it had when started so
	/// the story click can give it back. While m_isFirstGuid is set, the name window tap is
	/// blocked, and the story click lifts the guide's restrictions.
	/// </summary>
	private Effect m_firstGuidEffect;
	private Transform _firstGuidEffectParent;
	private bool m_isFirstGuid;

	[SerializeField]
	private GameObject _myPageBannerPrefab;
	/// <summary>
	/// Banner instance created in Awake under m_OtherObj. ChangeMenu shows it only on menu 0 and
	/// only outside the guide.
	/// </summary>
	protected GameObject _bannerObject;
	private MyPageBanner _myPageBannerClass;

	/// <summary>
	/// Set in firstOpen, so GetInstance returns null until this page has opened once.
	/// </summary>
	private static MyPageUINew main = null;
	
	//--------------------------------------------------------------------------
	/// <summary>画面最初の初期化</summary>
	//--------------------------------------------------------------------------
	public void onFirstStartMyPageIconMenu()
	{
		// Must run before any _MoveMenuCardPanel call, because that method restores these values.
		// It needs TopBar, which Awake creates.
		_nameFrameDefaultPosition = TopBar.NameWindowObject.transform.localPosition;
		_titleDefaultPosition = TopBar.TitleObject.transform.localPosition;
		_backButtonDefaultPosition = TopBar.BackButton.transform.localPosition;
	}
	private void Update()
	{
		
	}
	//--------------------------------------------------------------------------
	/// <summary>メニューの復元</summary>
	//--------------------------------------------------------------------------
	private void initIconMenu(bool isCutCardMotion)
	{
		// Rebuilds the menu cards from scratch. Every card is hidden and its move state reset,
		// then each menu's buttons get their handlers again. Clear comes before each Add so
		// repeated calls never stack handlers. This also restores handlers that the Click* methods
		// removed when a card was opened, which is how BackHomeMenu makes the cards tappable
		// again.
		IsTopMenuSelect = true;

		// 初期化
		foreach(var obj in ButtonList)
		{
			// 初期化
			var uiMove = obj.GetComponent<MyPageIconMove>();
			// Cards without MyPageIconMove skip the reset.
			if(uiMove != null)
			{
				uiMove.initMove(isCutCardMotion);
			}
			// IconMoveMenu reactivates the chosen menu after this.
			obj.gameObject.SetActive(false);
		}



		{
			// バトル
			const int BTL_MENU_IDX = 2;

			// Battle card buttons by index: 0 free battle, 1 rank match, 2 room battle.
			var data = ButtonList[BTL_MENU_IDX].GetComponent<MyPageIconMove>();
			data.Move = MyPageIconMove.Movement.Card;

			// ルームバトル関連のInfoオブジェクト取得
			var roombattleinfo = GetRoomMenuTopObject();
			// The room panel stays hidden until ClickRoomBattle opens it.
			roombattleinfo.SetActive(false);
			
			// ルームボタン関連オブジェクト取得
			_nguiObjRoomCreateBtn = roombattleinfo.transform.parent.FindChild("RoomCreateButtonBase").gameObject.GetComponent<NguiObjs>();
			_nguiObjRoomInBtn = roombattleinfo.transform.parent.FindChild("RoomInButtonBase").gameObject.GetComponent<NguiObjs>();
			
			// 名前の枠管理の切り替え
			TopBar.ChangeNameWindowMode();

			// お誘い表示
			_InviteIconList[(int)INVITE_ICON.CARD].SetActive(_isInviteFriend);
			_InviteIconList[(int)INVITE_ICON.IN_BUTTON].SetActive(_isInviteFriend);
			_InviteIconList[(int)INVITE_ICON.INVITE_BUTTON].SetActive(_isInviteFriend);

			// From and to alpha are both 1 and the duration is zero, so this tween snaps the room
			// battle card straight back to full opacity, undoing a fade left from an earlier
			// visit.
			TweenColor tweenColor = ButtonList[BTL_MENU_IDX].buttons[2].GetComponent<TweenColor>();
			if(tweenColor != null)
			{
				tweenColor.from.a = 1f;
				tweenColor.to.a = 1f;
				tweenColor.duration = 0f;
				tweenColor.delay = 0f;
				tweenColor.enabled = true;
				tweenColor.ResetToBeginning();
				tweenColor.PlayForward();
			}

			// ランクマッチのパーティクル再生
			ParticleSystem[] particles = ButtonList[BTL_MENU_IDX].buttons[1].gameObject.GetComponentsInChildren<ParticleSystem>(true);
			
			// GetComponentsInChildren was called with true, so particles on inactive children are
			// included, and Play(true) starts their child systems as well.
			foreach(ParticleSystem particle in particles) {
				particle.Play(true);
			}

			// フリーバトル
			ButtonList[BTL_MENU_IDX].buttons[0].onClick.Clear();
			ButtonList[BTL_MENU_IDX].buttons[0].onClick.Add(new EventDelegate(() => {
				// Each card handler returns early while a card move is running, so a second tap
				// cannot start another transition mid-animation.
				if(data.IsCardMoving) { return; }
				// The battle type is written to the shared DataMgr before the deck dialog opens.
				GameMgr.GetIns().GetDataMgrIns().m_BattleType = DataMgr.BattleType.FREEBATTLE;
				UIManager.GetInstance().CreateDeckDialog(0, true, null, deckSelectEnd.OnSelectDeck, true, null, true, false);

				// カード移動設定
				data.OnClicked(0, true);
			}));

			// ランクマッチ
			ButtonList[BTL_MENU_IDX].buttons[1].onClick.Clear();
			ButtonList[BTL_MENU_IDX].buttons[1].onClick.Add(new EventDelegate(() => {
				if(data.IsCardMoving) { return; }

				// カード移動設定
				data.OnClicked(1, true);

				GameMgr.GetIns().GetDataMgrIns().m_BattleType = DataMgr.BattleType.RANKBATTLE;
				UIManager.GetInstance().CreateDeckDialog(0, true, null, deckSelectEnd.OnSelectDeck, true, null, true, false);
			}));

			// ルームバトル
			ButtonList[BTL_MENU_IDX].buttons[2].onClick.Clear();
			ButtonList[BTL_MENU_IDX].buttons[2].onClick.Add(new EventDelegate(() => {
				if(data.IsCardMoving) { return; }

				// カード移動設定
				data.OnClicked(2, true);

				// By this point data.OnClicked already knows which card was tapped.
				// ClickRoomBattle then wires the room panel and moves this card.
				ClickRoomBattle(roombattleinfo);
			}));
		}
		{
			// クエスト
			const int TRP_MENU_IDX = 1;

			// Quest card buttons: 0 story, 1 practice.
			var data = ButtonList[TRP_MENU_IDX].GetComponent<MyPageIconMove>();
			data.Move = MyPageIconMove.Movement.Card;

			// ストーリー
			ButtonList[TRP_MENU_IDX].buttons[0].onClick.Clear();
			ButtonList[TRP_MENU_IDX].buttons[0].onClick.Add(new EventDelegate(() => {
				if(data.IsCardMoving) { return; }

				// カード移動設定
				data.OnClicked(0, true);

				// 初回ガイド中なら制限を解除する
				if(m_isFirstGuid)
				{
					if(m_firstGuidEffect != null)
					{
						// The effect is stopped first, then returned to the parent recorded when
						// it was started, so it no longer follows the card.
						m_firstGuidEffect.Stop();
						m_firstGuidEffect.transform.parent = _firstGuidEffectParent;
					}

					// 下のボタンを有効化
					Wizard.Footer footer = UIManager.GetInstance()._Footer;
					// Every footer button is enabled again, undoing the QUEST-only state from
					// OpenFirstTipsAndGuid.
					for(int i = 0;i < footer._underButtons.Length;i++) {
						footer.SetButtonEnable(i, true);
					}
					// ルビー購入ボタンも有効化
					this.TopBar.BuyCrystalButton.isEnabled = true;
					ButtonList[TRP_MENU_IDX].buttons[1].isEnabled = true;
					m_MypageCardPanelStaticText.ChangeColorPracticeText(true);

					// カードの一番上のボタンを有効化
					UIManager.SetObjectToGrey(MailButton.gameObject, false);
					UIManager.SetObjectToGrey(MissionButton.gameObject, false);
					UIManager.SetObjectToGrey(InfoButton.gameObject, false);
					UIManager.SetObjectToGrey(FriendButton.gameObject, false);
					bool isActive = myPageCharaMenu.EvolutionButton.gameObject.activeSelf;	// 進化ボタン有効/無効判定の結果を取っておく
					UIManager.SetObjectToGrey(myPageCharaMenu.EvolutionButton.gameObject, false);
					myPageCharaMenu.EvolutionButton.gameObject.SetActive(isActive);			// 進化ボタン有効/無効判定の結果を復元

					// フラグをOFFにする
					m_isFirstGuid = false;
				}

				ClassSelectionPage.Mode = ClassSelectionPage.eMode.StorySelect;
				GameMgr.GetIns().GetDataMgrIns().m_BattleType = DataMgr.BattleType.QUEST;
				ChangeViewGo(UIManager.ViewScene.ClassSelectionPage);
			}));
			
			// 特訓
			ButtonList[TRP_MENU_IDX].buttons[1].onClick.Clear();
			ButtonList[TRP_MENU_IDX].buttons[1].onClick.Add(new EventDelegate(() => {
				if(data.IsCardMoving) { return; }

				// カード移動設定
				data.OnClicked(1, true);

				// Practice goes through the deck dialog instead of switching scene directly, and
				// PracticeSelect mode is set first.
				ClassSelectionPage.Mode = ClassSelectionPage.eMode.PracticeSelect;
				GameMgr.GetIns().GetDataMgrIns().m_BattleType = DataMgr.BattleType.PRACTICE;
				UIManager.GetInstance().CreateDeckDialog(0, true, null, deckSelectEnd.OnSelectDeck, true, null, true, false);
			}));
		}
		{
			// カード
			const int CRD_MENU_IDY = 4;

			// Card menu buttons: 0 deck list, 1 card list.
			var data = ButtonList[CRD_MENU_IDY].GetComponent<MyPageIconMove>();
			data.Move = MyPageIconMove.Movement.Card;
			
			// 編成
			ButtonList[CRD_MENU_IDY].buttons[0].onClick.Clear();
			ButtonList[CRD_MENU_IDY].buttons[0].onClick.Add(new EventDelegate(() => {
				if(data.IsCardMoving) { return; }

				// カード移動設定
				data.OnClicked(0, true);

				ChangeViewGo(UIManager.ViewScene.DeckList);
			}));
			
			// 一覧
			ButtonList[CRD_MENU_IDY].buttons[1].onClick.Clear();
			ButtonList[CRD_MENU_IDY].buttons[1].onClick.Add(new EventDelegate(() => {
				if(data.IsCardMoving) { return; }

				// カード移動設定
				data.OnClicked(1, true);

				ChangeViewGo(UIManager.ViewScene.CardAllList);
			}));
		}
		{
			// ショップメニュー
			const int SHOP_MENU_IDY = 5;

			// Shop buttons: 0 supply panel, 1 card purchase panel, 2 crystal purchase.
			var data = ButtonList[SHOP_MENU_IDY].GetComponent<MyPageIconMove>();
			data.Move = MyPageIconMove.Movement.Card;

			// カード購入
			GameObject infoBuyCard = ButtonList[SHOP_MENU_IDY].transform.FindChild("InfoCard").gameObject;
			// The card purchase info panel is hidden until ClickShopCard slides it in.
			infoBuyCard.SetActive(false);
			var nguiObjCard = infoBuyCard.GetComponent<NguiObjs>();

			UIButton buyCardButton = ButtonList[SHOP_MENU_IDY].buttons[1];
			if(Data.MyPage.data != null)
			{
				// Each flag is true when its maintenance code is listed. The top card is greyed
				// only when both codes are listed. For example, pack maintenance alone leaves the
				// card enabled, and ClickShopCard then greys just the pack button inside the
				// panel.
				bool isCardPackValid = Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_CARDPACK_MAINTENANCE);
				bool isBuildDeckValid = Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_BUILDDECK_MAINTENANCE);
				_shopCardMaintenanceObject = SetMaintenanceButton(
					(isCardPackValid && isBuildDeckValid),
					_shopCardMaintenanceObject,
					buyCardButton);
			}

			// Buttons inside the card panel: 0 opens Gacha and 1 opens BuildDeckPurchasePage.
			nguiObjCard.buttons[0].onClick.Clear();
			nguiObjCard.buttons[0].onClick.Add(new EventDelegate(() => 
			{
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

				ChangeViewGo(UIManager.ViewScene.Gacha);
			}));
			
			nguiObjCard.buttons[1].onClick.Clear();
			nguiObjCard.buttons[1].onClick.Add(new EventDelegate(() => 
			{
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

				ChangeViewGo(UIManager.ViewScene.BuildDeckPurchasePage);
			}));
			
			buyCardButton.onClick.Clear();
			buyCardButton.onClick.Add(new EventDelegate(() => 
			{
				if(data.IsCardMoving) { return; }

				// カード移動設定
				data.OnClicked(1, true);

				// ClickShopCard clears this button's own handler, so another tap on the moved card
				// does nothing until initIconMenu runs again.
				ClickShopCard(infoBuyCard);
			}));
			
			// 補充
			GameObject info = ButtonList[SHOP_MENU_IDY].transform.FindChild("InfoSupply").gameObject;
			info.SetActive(false);

			UIButton buyNotCardButton = ButtonList[SHOP_MENU_IDY].buttons[0];
			if(Data.MyPage.data != null)
			{
				bool isSleeveValid = Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_SLEEVE_MAINTENANCE);
				bool isSkinValid = Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_SKIN_MAINTENANCE);
				bool isItemValid = Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_ITEM_MAINTENANCE);
				// Same rule for supply: the card is greyed only when sleeve, skin and item
				// maintenance are all listed.
				_shopSupplyMaintenanceObject = SetMaintenanceButton(
					(isSleeveValid && isSkinValid && isItemValid),
					_shopSupplyMaintenanceObject,
					buyNotCardButton);
			}


			var nguiObjSupply = info.GetComponent<NguiObjs>();
			nguiObjSupply.buttons[0].onClick.Clear();
			nguiObjSupply.buttons[0].onClick.Add(new EventDelegate(() => 
			{
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				
				ChangeViewGo(UIManager.ViewScene.CardSleevePurchasePage);
			}));
			
			nguiObjSupply.buttons[1].onClick.Clear();
			nguiObjSupply.buttons[1].onClick.Add(new EventDelegate(() => 
			{
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				
				ChangeViewGo(UIManager.ViewScene.ClassSkinPurchasePage);
			}));
			
			// The component is fetched once here and captured by the handler below.
			var itemPurchase = nguiObjSupply.buttons[2].GetComponent<DialogItemPurchase>();
			nguiObjSupply.buttons[2].onClick.Clear();
			nguiObjSupply.buttons[2].onClick.Add(new EventDelegate(() => 
			{
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				
				itemPurchase.CreateItemPurcahseDialog();
			}));

			buyNotCardButton.onClick.Clear();
			buyNotCardButton.onClick.Add(new EventDelegate(() => 
			{
				if(data.IsCardMoving) { return; }

				// カード移動設定
				data.OnClicked(0, true);

				ClickShopSupply(info);
			}));
			
			// ルビー購入
			ButtonList[SHOP_MENU_IDY].buttons[2].onClick.Clear();
			ButtonList[SHOP_MENU_IDY].buttons[2].onClick.Add(new EventDelegate(() => 
			{
				if(data.IsCardMoving) { return; }

				// カード移動設定
				data.OnClicked(2, true);

				// Passes false here, while the top bar crystal button bound in firstOpen passes
				// true.
				UIManager.GetInstance().creatBuyCrysytal(false);
			}));
		}

		{
			// アリーナ
			const int BTL_MENU_IDX = 3;

			// Button 0 of the arena card opens the 2Pick panel. SetConventionMenu then hands the
			// same card to ConventionCardButton.
			var data = ButtonList[BTL_MENU_IDX].GetComponent<MyPageIconMove>();
			data.Move = MyPageIconMove.Movement.Card;

			GameObject cardBase = ButtonList[BTL_MENU_IDX].gameObject;
			GameObject info = cardBase.transform.FindChild("2PickBase").gameObject;

			_conventionMenu.SetActive(false);
			info.SetActive(false);
			TopBar.ChangeNameWindowMode();

			// 2Pick
			ButtonList[BTL_MENU_IDX].buttons[0].onClick.Clear();
			ButtonList[BTL_MENU_IDX].buttons[0].onClick.Add(new EventDelegate(() =>
			{
				if (data.IsCardMoving) { return; }

				// カード移動設定
				if (!Data.ArenaActiveList.FreeConvention.Participant) {
					data.OnClicked(1, true);
				} else {
					data.OnClicked(0, true);
				}

				ClickArena(info);
			}));
		}

		// フリー大会用のベース
		GameObject InfoCardBase = ButtonList[3].transform.FindChild("FreeConventionBase").gameObject;
		InfoCardBase.SetActive(false);

		SetConventionMenu(isCutCardMotion);
	}

	/// <summary>
	/// Passes this page, the arena card's MyPageIconMove and the skip-motion flag to the
	/// ConventionCardButton on the same object.
	/// </summary>
	private void SetConventionMenu(bool isCutCardMotion)
	{
		MyPageIconMove iconMove = ButtonList[3].GetComponent<MyPageIconMove>();
		ConventionCardButton cardButton = iconMove.GetComponent<ConventionCardButton>();

		cardButton.SetCardButton(this, iconMove, isCutCardMotion);
	}

	/// <summary>
	/// Lets ConventionCardButton move the arena card to the same x (-565) used for every other
	/// opened card.
	/// </summary>
	public void GotoConventionTop()
	{
		MyPageIconMove iconMove = ButtonList[3].GetComponent<MyPageIconMove>();
		ConventionCardButton cardButton = iconMove.GetComponent<ConventionCardButton>();

		cardButton.GotoConventionTop(iconMove, TWEEN_POS_X_MOVE_CARD_PANEL);
	}

	/// <summary>
	/// Closes with a fade, clears the resources load count, then hands the rest to
	/// StartDownloadData.
	/// </summary>
	private void DownLoadDataAll(){
		UIManager.GetInstance().CreatFadeClose(null);
		Toolbox.ResourcesManager.ClearLoadCount();
		StartCoroutine(StartDownloadData());
	}
	
	/// <summary>
	/// Waits 1 s, shows the loading indicator and fades back in, then downloads every asset bundle.
	/// The completion callback removes the loading indicator and shows an OK dialog.
	/// </summary>
	private IEnumerator StartDownloadData() {
		yield return new WaitForSeconds(1f);
		
		UIManager.GetInstance().createLoding();
		UIManager.GetInstance().CreatFadeOpen(null);
		
		StartCoroutine(Toolbox.AssetManager.DownloadAssetBundleAll(delegate() {
			UIManager.GetInstance().closeLoding();
			UIManager.GetInstance().CreatFadeOpen(null);
			var st = Data.SystemText;
			DialogBase dia = UIManager.GetInstance().CreateDialogClose(false);
			dia.SetTitleLabel(st.Get("OtherTop_0017"));
			dia.SetText(st.Get("OtherTop_0019"), false);
			dia.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		}));
	}
	
	/// <summary>
	/// Index 6 is the menu card that holds MyPageOtherButtons.
	/// </summary>
	public MyPageOtherButtons GetOtherBtns()
	{
		return ButtonList[6].GetComponent<Wizard.MyPageOtherButtons>();
	}
	
	//--------------------------------------------------------------------------
	/// <summary>ルーム作成ダイアログを開く</summary>
	//--------------------------------------------------------------------------
	private void CreateRoom(RoomConnectController.eRule rule)
	{
		// Builds an OK dialog around a new RoomCreateUI that shows the rule name; rules other than
		// Normal and TwoPick leave the name empty. Pressing OK creates a room as owner with room
		// id 0, using the watch permission saved in PlayerPrefs.
		SystemText st = Data.SystemText;
		
		DialogBase dia = UIManager.GetInstance().CreateDialogClose(false);
		dia.SetTitleLabel(st.Get("Dia_Room_001_Title"));
		dia.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dia.SetPanelDepth(15);
		
		string ruleName = string.Empty;
		switch(rule)
		{
		case RoomConnectController.eRule.Normal:
			ruleName = st.Get("Battle_0463");
			break;
		case RoomConnectController.eRule.TwoPick:
			ruleName = st.Get("Battle_0464");
			break;
		}

		RoomCreateUI roomCreate = Instantiate<RoomCreateUI>(Toolbox.ResourcesManager.LoadObject<RoomCreateUI>(ROOM_CREATE_PATH, false, false));
		dia.SetObj(roomCreate.gameObject);
		roomCreate.RuleName = ruleName;
		roomCreate.IsShowCheckBox = true;
		
		dia.onPushButton1 = delegate() {
			bool enablePermitWatch = Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.ROOM_MATCH_FRIEND_WATCH_PERMIT);
			StartCoroutine(JoinRoom(RoomConnectController.eMODE.OWNER, rule, 0, enablePermitWatch, false));
		};
	}
	
	//--------------------------------------------------------------------------
	/// <summary>ルームの作成・入室を行う</summary>
	//--------------------------------------------------------------------------
	public IEnumerator JoinRoom(RoomConnectController.eMODE mode, RoomConnectController.eRule rule, int roomId, bool isPermitWatch, bool isInvite, bool isConvention = false) {
		// Creates or enters a room and waits for RoomConnectController.Create to finish. On
		// success the footer invite icon is cleared and the view moves to Room. On any other
		// result, and only when entering from an invite with at most one pending invite and no
		// deck-count error, the invite icons go, the entry buttons fade and the room battle top is
		// reopened. The loading overlay closes in every case.
		UIManager.GetInstance().createInSceneCenterLoading(true, false, true);

		// The battle type is set before connecting, so it stays set even when the room attempt
		// fails.
		GameMgr.GetIns().GetDataMgrIns().m_BattleType = DataMgr.BattleType.ROOMBATTLE;
		
		RoomConnectController room = new RoomConnectController(roomId, mode, rule, isPermitWatch, isConvention);
		yield return UIManager.GetInstance().StartCoroutine(room.Create());
		
		switch(room.Result)
		{
			// ルーム作成
			case RoomConnectController.eRESULT.SUCCESS:
				UIManager.GetInstance()._Footer.InviteIconDisp(false);	// フッターのお誘いICONを消しておく
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Room, null);
			break;
			// お誘いの場合はお誘いボタンを非表示にする
			default:
				// Data.MyPage.data is read here only when isInvite is true, because &&
				// short-circuits.
				if(isInvite && Data.MyPage.data.ReceiveInviteCount <= 1 && !room.IsEnterErrorDeckCount){
					InviteIconDisp(false);
					FadeOutRoomInButton();
					GoToRoomMatch();
				}
				break;
		}

		UIManager.GetInstance().closeInSceneCenterLoading(true);
	}
	
	//--------------------------------------------------------------------------
	/// <summary>メニュー操作</summary>
	//--------------------------------------------------------------------------
	private void IconMoveMenu(int index)
    {
        // Shows one menu. Index 0 shows the card display objects. Any other index hides them but
        // keeps ButtonList[0] active with MyPageCharaMenu forced active. initIconMenu must have
        // run first, because the room sub-panels it finds are used here.
        if (index == 0)
        {
            CardBase.SetActive(true);
            cardManager.CardOyaObj.SetActive(true);
            cardManager.CardDetailOya.SetActive(true);
        }
        else
        {
            CardBase.SetActive(false);
            cardManager.CardOyaObj.SetActive(false);
            cardManager.CardDetailOya.SetActive(false);
        }

        // Reset first, so IsForceActive ends true only for a non-zero index.
        myPageCharaMenu.IsForceActive = false;
        ButtonList[index].gameObject.SetActive(true);
        if (index != 0)
        {
            myPageCharaMenu.IsForceActive = true;
            ButtonList[0].gameObject.SetActive(true);
        }
        switch (index)
        {
            // アリーナの場合
            case 3:
                ButtonList[index].objs[0].SetActive(true);
                ButtonList[index].objs[1].SetActive(true);
                break;
            // ルームバトルの場合
            // ノーマル / 2ピック
            case 2:
                ButtonList[2].objs[0].SetActive(true);
                ButtonList[2].objs[1].SetActive(true);
                
                // The room sub-panels start hidden; ClickCreateRoomBattle and ClickInRoomBattle
                // open them.
                _nguiObjRoomCreateBtn.gameObject.SetActive(false);
                _nguiObjRoomInBtn.gameObject.SetActive(false);
                break;
            // 補充 / カード購入
            case 5:
                ButtonList[5].objs[1].SetActive(true);
                ButtonList[5].objs[2].SetActive(true);
                break;
            default:
                break;
        }
    }
	
	//--------------------------------------------------------------------------
	/// <summary>カード購入カードを開く時の処理</summary>
	//--------------------------------------------------------------------------
	private void ClickShopCard(GameObject info)
	{
		// Refreshes the two purchase buttons inside the panel from the current maintenance codes,
		// removes the tapped card's handler, fades shop cards 0 and 2, and moves card 1 with its
		// panel. initIconMenu later puts the handler back.
		if(Data.MyPage.data != null) {
			bool isValid = Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_CARDPACK_MAINTENANCE);
			_shopCardPackMaintenanceObject = SetMaintenanceButton(isValid, _shopCardPackMaintenanceObject, GetBuyCardPackBtn());

			isValid =  Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_BUILDDECK_MAINTENANCE);
			_shopBuildDeckMaintenanceObject = SetMaintenanceButton(isValid, _shopBuildDeckMaintenanceObject, GetBuyBuildDeckBtn());
		}
		
		// 一時的に違うボタンをリスポンできるようにしておく。
		ButtonList[5].buttons[1].onClick.Clear();
		
		// カード詳細を開く時の処理
		TopBar.BackButtonTitleLabel.text = Data.SystemText.Get("MyPage_0016");
		_FadeOutCardPanel(5, 0);
		_FadeOutCardPanel(5, 2);
		
		// カードを移動させるメニュー選択時の処理
		_MoveMenuCardPanel(5, ButtonList[5].buttons[1].gameObject, info);
	}
	
	//--------------------------------------------------------------------------
	/// <summary>補充カードを開く時の処理</summary>
	//--------------------------------------------------------------------------
	private void ClickShopSupply(GameObject info)
	{
		// Same flow as ClickShopCard, for card 0: the sleeve, skin and item buttons are refreshed,
		// cards 1 and 2 fade, and card 0 moves with the supply panel.
		if(Data.MyPage.data != null) {
			bool isValid =  Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_SLEEVE_MAINTENANCE);
			_shopSleeveMaintenanceObject = SetMaintenanceButton(isValid, _shopSleeveMaintenanceObject, GetBuySleeveBtn());

			isValid = Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_SKIN_MAINTENANCE);
			_shopSkinMaintenanceObject = SetMaintenanceButton(isValid, _shopSkinMaintenanceObject, GetBuySkinBtn());

			isValid =  Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_ITEM_MAINTENANCE);
			_shopItemMaintenanceObject = SetMaintenanceButton(isValid, _shopItemMaintenanceObject, GetBuyItemBtn());
		}
		// 一時的に違うボタンをリスポンできるようにしておく。
		ButtonList[5].buttons[0].onClick.Clear();
		
		// カード詳細を開く時の処理
		TopBar.BackButtonTitleLabel.text = Data.SystemText.Get("MyPage_0017");
		_FadeOutCardPanel(5, 1);
		_FadeOutCardPanel(5, 2);
		
		// カードを移動させるメニュー選択時の処理
		_MoveMenuCardPanel(5, ButtonList[5].buttons[0].gameObject, info);
	}
	
	//--------------------------------------------------------------------------
	/// <summary>2Pickを開く時の処理</summary>
	//--------------------------------------------------------------------------
	private void ClickArena(GameObject info)
	{
		// Removes the 2Pick card's handler, sets the back bar title, and moves card 0 with the
		// 2Pick panel. Card 1 fades only for free convention participants, and then CheckFirstTips
		// is called for 2Pick.
		ButtonList[3].buttons[0].onClick.Clear();

		TopBar.BackButtonTitleLabel.text = Data.SystemText.Get("Arena_0001");

		// カードを移動させるメニュー選択時の処理
		_MoveMenuCardPanel(3, ButtonList[3].buttons[0].gameObject, info);

		if(Data.ArenaActiveList.FreeConvention.Participant)
		{
			_FadeOutCardPanel(3, 1);
		}

		UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.TwoPick);
	}
	//--------------------------------------------------------------------------
	/// <summary>ルームバトルを開く時の処理</summary>
	//--------------------------------------------------------------------------
	private void ClickRoomBattle(GameObject info)
	{
		// Prepares the room panel each time it opens. The three buttons are shown again at full
		// alpha, enabled unless all-room maintenance is listed, labelled and bound. Then cards 0
		// and 1 fade and card 2 moves with the panel.
		ButtonList[2].objs[0].SetActive(true);
		ButtonList[2].objs[1].SetActive(true);
		ButtonList[2].buttons[2].onClick.Clear();

		SystemText st = Data.SystemText;
		NguiObjs InfoNguiobj = info.GetComponent<NguiObjs>();
		InfoNguiobj.buttons[(int)ROOM_MENU_BUTTON.CREATE].gameObject.SetActive(true);
		// An earlier ClickCreateRoomBattle or ClickInRoomBattle may have faded this button and
		// left a UITweenAlpha on it.
		_ResetAlphaAndRemoveTween(InfoNguiobj.buttons[(int)ROOM_MENU_BUTTON.CREATE].GetComponent<UISprite>());
		
		InfoNguiobj.buttons[(int)ROOM_MENU_BUTTON.IN].gameObject.SetActive(true);
		_ResetAlphaAndRemoveTween(InfoNguiobj.buttons[(int)ROOM_MENU_BUTTON.IN].GetComponent<UISprite>());
		
		InfoNguiobj.buttons[(int)ROOM_MENU_BUTTON.WATCH].gameObject.SetActive(true);
		_ResetAlphaAndRemoveTween(InfoNguiobj.buttons[(int)ROOM_MENU_BUTTON.WATCH].GetComponent<UISprite>());
		
		// With no page data, or under all-room maintenance, the enabled states are left as they
		// were.
		if(Data.MyPage.data != null && !Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_ALL_MAINTENANCE)) {
			InfoNguiobj.buttons[(int)ROOM_MENU_BUTTON.CREATE].isEnabled = true;
			InfoNguiobj.buttons[(int)ROOM_MENU_BUTTON.IN].isEnabled     = true;
			InfoNguiobj.buttons[(int)ROOM_MENU_BUTTON.WATCH].isEnabled  = true;
		}
		_ResetAlphaAndRemoveTween(_InviteIconList[(int)INVITE_ICON.IN_BUTTON].GetComponent<UISprite>());
		
		InfoNguiobj.labels[1].text = st.Get("RoomBattle_0002");
		InfoNguiobj.labels[2].text = st.Get("RoomBattle_0003");
		InfoNguiobj.labels[3].text = st.Get("RoomBattle_0004");
		
		
		Vector3 pos = InfoNguiobj.buttons[(int)ROOM_MENU_BUTTON.CREATE].transform.localPosition;
		// The create button is placed at local y 145 on every open.
		pos.y = 145f;
		InfoNguiobj.buttons[(int)ROOM_MENU_BUTTON.CREATE].transform.localPosition = pos;
		
		_InviteIconList[(int)INVITE_ICON.CARD].SetActive(false);
		
		// 観戦のメンテナンス表示
		if(Data.MyPage.data != null) {
			bool isMaintenance = false;
			if(Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_WATCHING_MAINTENANCE)) {
				isMaintenance = true;
			}
			// Under all-room maintenance the watch overlay is not touched.
			if(!Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_ALL_MAINTENANCE)) {
				_watchMaintenanceObject = SetMaintenanceButton(isMaintenance, _watchMaintenanceObject, GetWatchButton());
			}
		}

		InfoNguiobj.buttons[(int)ROOM_MENU_BUTTON.CREATE].onClick.Clear();
		InfoNguiobj.buttons[(int)ROOM_MENU_BUTTON.CREATE].onClick.Add(new EventDelegate(() =>
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			ClickCreateRoomBattle(InfoNguiobj, true);
		}));
		InfoNguiobj.buttons[(int)ROOM_MENU_BUTTON.IN].onClick.Clear();
		InfoNguiobj.buttons[(int)ROOM_MENU_BUTTON.IN].onClick.Add(new EventDelegate(() => 
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// The flag is read at tap time, so an invitation that arrives after the panel opened
			// changes which path runs.
			if(_isInviteFriend){
				ClickInRoomBattle(InfoNguiobj, true);
			}else{
				StartRoomIDInput(false);
			}
		}));
		
		InfoNguiobj.buttons[(int)ROOM_MENU_BUTTON.WATCH].onClick.Clear();
		InfoNguiobj.buttons[(int)ROOM_MENU_BUTTON.WATCH].onClick.Add(new EventDelegate(() => 
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			StartRoomIDInput(true);
		}));

		TopBar.BackButtonTitleLabel.text = st.Get("RoomBattle_0001");
		_FadeOutCardPanel(2, 0);
		_FadeOutCardPanel(2, 1);
		// Card 2 is passed as the moved object, which makes _MoveMenuCardPanel set
		// _isRoomMatchTop.
		_MoveMenuCardPanel(2, ButtonList[2].buttons[2].gameObject, info);
	}
	
	private void OnClickRoomCreateNormalRule(NguiObjs nguiObjRoomBtn)
	{
		// Expects _roomCreateSetting to have been created by ClickCreateRoomBattle; otherwise null
		// is passed. OnDecide is attached after the dialog is created and before the player can
		// decide.
		RoomRuleSelectDialog create = null;
		RoomRuleSelectDialog.Create(_roomCreateSetting, out create);
		_roomCreateSetting.OnDecide = OnSelectRoomCreateNormalRule;
	}
	
	private void OnClickRoomCreateTwoPick()
	{
		RoomRuleSelectDialog create = null;
		RoomRuleSelectDialog.Create(_roomCreateSetting2Pick, out create);
		_roomCreateSetting2Pick.OnDecide = OnSelectRoomCreateRule2Pick;
		// Same as the normal case, then the dialog is switched to 2Pick mode.
		create.Set2PickMode();
	}
	
	private void OnSelectRoomCreateNormalRule()
	{
		// Owner mode with room id 0, using the rule and friend-watch choice made in the dialog.
		StartCoroutine(JoinRoom(RoomConnectController.eMODE.OWNER, _roomCreateSetting.Rule, 0, _roomCreateSetting.EnableFriendWatch, false));
	}
	
	private void OnSelectRoomCreateRule2Pick()
	{
		StartCoroutine(JoinRoom(RoomConnectController.eMODE.OWNER, _roomCreateSetting2Pick.Rule, 0, _roomCreateSetting2Pick.EnableFriendWatch, false));
	}
	
	private void ClickCreateRoomBattle(NguiObjs nguiObjRoomBtn, bool isFadeOut)
	{
		// Opens the create sub-panel over the room top panel. New settings replace any from an
		// earlier visit. The three top buttons are disabled and faded, or hidden at once when
		// isFadeOut is false, and the create panel slides in. The back button is temporarily
		// pointed at a handler that reverses all of this and then restores the previous back
		// handler.
		nguiObjRoomBtn.gameObject.SetActive(true);
		
		UIButton btnCreateRoom = nguiObjRoomBtn.buttons[0];
		UIButton btnEnterRoom = nguiObjRoomBtn.buttons[1];
		UIButton btnWatchRoom = nguiObjRoomBtn.buttons[2];
		UIButton btnNormalBtl = _nguiObjRoomCreateBtn.buttons[0];
		UIButton btn2PickBtl = _nguiObjRoomCreateBtn.buttons[1];
		
		// Because the settings are new each time, choices from an earlier dialog are not carried
		// over. 2Pick gets its rule here; the normal setting keeps its default.
		_roomCreateSetting = new RoomRuleSetting();
		_roomCreateSetting2Pick = new RoomRuleSetting();
		_roomCreateSetting2Pick.Rule = RoomConnectController.eRule.TwoPick;
		
		RefreshRoomBattleButton();
		
		btnCreateRoom.isEnabled = false;
		btnEnterRoom.isEnabled = false;
		btnWatchRoom.isEnabled = false;
		
		if(isFadeOut)
		{
			btnCreateRoom.gameObject.SetActive(true);
			_FadeOutObject((btnCreateRoom.gameObject.AddMissingComponent<UITweenAlpha>()), delegate() {
				btnCreateRoom.gameObject.SetActive(false);
			});
			btnEnterRoom.gameObject.SetActive(true);
			_FadeOutObject((btnEnterRoom.gameObject.AddMissingComponent<UITweenAlpha>()), delegate() {
				btnEnterRoom.gameObject.SetActive(false);
			});
			btnWatchRoom.gameObject.SetActive(true);
			_FadeOutObject((btnWatchRoom.gameObject.AddMissingComponent<UITweenAlpha>()), delegate() {
				btnWatchRoom.gameObject.SetActive(false);
			});
		}
		else
		{
			btnCreateRoom.gameObject.SetActive(false);
			btnEnterRoom.gameObject.SetActive(false);
			btnWatchRoom.gameObject.SetActive(false);
		}
		
		_ResetInfoPosition(2, _nguiObjRoomCreateBtn.gameObject);
		_MoveInfoObj(_nguiObjRoomCreateBtn.gameObject);
		
		// Copy of the current listeners, taken before SetBackButtonEvent installs the new handler,
		// so the handler can put them back.
		var tempBackButtonEvent = new List<EventDelegate>(TopBar.BackButton.onClick);
		UIManager.GetInstance().SetBackButtonEvent(
			null, UIManager.ViewScene.None,
			new EventDelegate(() => {

				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

				// ボタン情報を戻す処理
				_ResetInfoPosition(2, nguiObjRoomBtn.gameObject);
				
				btnCreateRoom.gameObject.SetActive(true);
				_ResetAlphaAndRemoveTween(btnCreateRoom.GetComponent<UISprite>());
				btnEnterRoom.gameObject.SetActive(true);
				_ResetAlphaAndRemoveTween(btnEnterRoom.GetComponent<UISprite>());
				btnWatchRoom.gameObject.SetActive(true);
				_ResetAlphaAndRemoveTween(btnWatchRoom.GetComponent<UISprite>());
				
				if(Data.MyPage.data != null && !Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_ALL_MAINTENANCE)) {
					btnCreateRoom.isEnabled = true;
					btnEnterRoom.isEnabled = true;
					btnWatchRoom.isEnabled = true;
					
					// Watch maintenance is applied again because the buttons were just re-enabled.
					if(Data.MyPage.data != null && Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_WATCHING_MAINTENANCE)) {
						_watchMaintenanceObject = SetMaintenanceButton(true, _watchMaintenanceObject, GetWatchButton());
					}
				}
				
				_MoveInfoObj(nguiObjRoomBtn.gameObject);
				
				_FadeOutObject((btnNormalBtl.gameObject.AddMissingComponent<UITweenAlpha>()), delegate() {
					btnNormalBtl.gameObject.SetActive(false);
				});
				_FadeOutObject((btn2PickBtl.gameObject.AddMissingComponent<UITweenAlpha>()), delegate() {
					btn2PickBtl.gameObject.SetActive(false);
				});
				// Restores the listeners captured above, normally BackHomeMenu bound by
				// _MoveMenuCardPanel, so the next back tap leaves the room panel.
				TopBar.BackButton.onClick = tempBackButtonEvent;
			})
		);
	}
	
	private void RefreshRoomBattleButton()
	{
		// Shows both create buttons again at full alpha, rebinds them to the rule dialogs and
		// applies each button's own maintenance code. isNormalValid and is2PickValid are true when
		// the code is listed, which greys that button.
		UIButton btnNormal = _nguiObjRoomCreateBtn.buttons[0];
		btnNormal.gameObject.SetActive(true);
		_ResetAlphaAndRemoveTween(btnNormal.GetComponent<UISprite>());
		btnNormal.onClick.Clear();
		btnNormal.onClick.Add(new EventDelegate(() => {

			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			OnClickRoomCreateNormalRule(ButtonList[2]);
		}));
		
		
		bool isNormalValid = false;
		if(Data.MyPage.data != null && Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_BATTLE_MAINTENANCE)) {
			isNormalValid = true;
		}

		_normalBattleMaintenanceObject = SetMaintenanceButton(isNormalValid, _normalBattleMaintenanceObject, btnNormal);



		UIButton btn2Pick = _nguiObjRoomCreateBtn.buttons[1];
		btn2Pick.gameObject.SetActive(true);
		_ResetAlphaAndRemoveTween(btn2Pick.GetComponent<UISprite>());
		btn2Pick.onClick.Clear();
		btn2Pick.onClick.Add(new EventDelegate(() => {

			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			OnClickRoomCreateTwoPick();
		}));


		bool is2PickValid = false;
		if(Data.MyPage.data != null && Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_TWOPICK_MAINTENANCE)) {
			is2PickValid = true;
		}

		_2pickMaintenanceObject = SetMaintenanceButton(is2PickValid, _2pickMaintenanceObject, btn2Pick);
	}

	/// <summary>
	/// Toggles the maintenance overlay on one button and returns the overlay for the caller to
	/// store. With isMaintenance true, the button is greyed and disabled and its overlay shown; the
	/// overlay is created from the MaintenancePanel prefab the first time it is needed. For
	/// example, a button label at depth 10 gets overlay sprite depth 11 and text depth 12, so the
	/// overlay draws above it. With false, the overlay (if any) is hidden and the button is
	/// un-greyed and enabled, and a null currentButton stays null.
	/// </summary>
	private NguiObjs SetMaintenanceButton(bool isMaintenance, NguiObjs currentButton, UIButton baseButton)
	{
		if(isMaintenance) {
			UIManager.SetObjectToGrey(baseButton.gameObject, true);

			if(currentButton == null) {
				UILabel baseLabel = baseButton.GetComponentInChildren<UILabel>();

				GameObject prefab = GameMgr.GetIns().GetPrefabMgrIns().Get("Prefab/UI/Menu/MaintenancePanel");
				currentButton = NGUITools.AddChild(baseButton.gameObject, prefab).GetComponent<NguiObjs>();
				currentButton.GetComponentInChildren<UISprite>().depth = baseLabel.depth + 1;
				currentButton.GetComponentInChildren<UILabel>().depth = baseLabel.depth + 2;
				currentButton.labels[0].text = Data.SystemText.Get("System_0022");
			}
			currentButton.gameObject.SetActive(true);
			// The overlay is a child of the button greyed just above, so it is un-greyed on its
			// own here.
			UIManager.SetObjectToGrey(currentButton.gameObject, false);
			baseButton.isEnabled = false;
		}
		else {
			if(currentButton != null) {
				currentButton.gameObject.SetActive(false);
			}
			UIManager.SetObjectToGrey(baseButton.gameObject, false);
			baseButton.isEnabled = true;
		}
		
		return currentButton;
	}
	
	//--------------------------------------------------------------------------
	/// <summary>ルーム入室のボタンを押下した時の処理</summary>
	//--------------------------------------------------------------------------
	private void ClickInRoomBattle(NguiObjs nguiObjRoomBtn, bool isFadeOut)
	{
		// Opens the entry sub-panel. The ID-input and invite-list buttons are shown and bound, and
		// the three top buttons are disabled and faded or hidden. The panel slides in, and back is
		// pointed at a handler that restores the top buttons and the previous back listeners.
		nguiObjRoomBtn.gameObject.SetActive(true);
		
		UIButton btnCreateRoom = nguiObjRoomBtn.buttons[0];
		UIButton btnEnterRoom = nguiObjRoomBtn.buttons[1];
		UIButton btnWatchRoom = nguiObjRoomBtn.buttons[2];
		UIButton btnIdInputBtn = _nguiObjRoomInBtn.buttons[0];
		UIButton btnInviteBtn = _nguiObjRoomInBtn.buttons[1];
		
		btnIdInputBtn.gameObject.SetActive(true);
		_ResetAlphaAndRemoveTween(btnIdInputBtn.GetComponent<UISprite>());
		btnIdInputBtn.onClick.Clear();
		btnIdInputBtn.onClick.Add(new EventDelegate(() => {

			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			StartRoomIDInput(false);
		}));
		
		btnInviteBtn.gameObject.SetActive(true);
		_ResetAlphaAndRemoveTween(btnInviteBtn.GetComponent<UISprite>());
		_ResetAlphaAndRemoveTween(_InviteIconList[(int)INVITE_ICON.INVITE_BUTTON].GetComponent<UISprite>());
		btnInviteBtn.onClick.Clear();
		btnInviteBtn.onClick.Add(new EventDelegate(() => {

			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			InviteGetListTask task = new InviteGetListTask();
			// Error popups for this request are skipped; CreateInviteFriendDialog then opens the
			// list.
			task.SetParameter();
			task.SkipAllCuteResultCodeCheckErrorPopup();
			StartCoroutine(Toolbox.NetworkManager.Connect(task, CreateInviteFriendDialog));
		}));
		
		btnCreateRoom.isEnabled = false;
		btnEnterRoom.isEnabled = false;
		btnWatchRoom.isEnabled = false;
		
		if(isFadeOut)
		{
			btnCreateRoom.gameObject.SetActive(true);
			_FadeOutObject((btnCreateRoom.gameObject.AddMissingComponent<UITweenAlpha>()), delegate() {
				btnCreateRoom.gameObject.SetActive(false);
			});
			btnEnterRoom.gameObject.SetActive(true);
			_FadeOutObject((btnEnterRoom.gameObject.AddMissingComponent<UITweenAlpha>()), delegate() {
				btnEnterRoom.gameObject.SetActive(false);
			});
			btnWatchRoom.gameObject.SetActive(true);
			_FadeOutObject((btnWatchRoom.gameObject.AddMissingComponent<UITweenAlpha>()), delegate() {
				btnWatchRoom.gameObject.SetActive(false);
			});
		}
		else
		{
			btnCreateRoom.gameObject.SetActive(false);
			btnEnterRoom.gameObject.SetActive(false);
			btnWatchRoom.gameObject.SetActive(false);
		}
		
		_ResetInfoPosition(2, _nguiObjRoomInBtn.gameObject);
		_MoveInfoObj(_nguiObjRoomInBtn.gameObject);
		
		var tempBackButtonEvent = new List<EventDelegate>(TopBar.BackButton.onClick);
		UIManager.GetInstance().SetBackButtonEvent(
			null, UIManager.ViewScene.None,
			new EventDelegate(() => {

				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

				// ボタン情報を戻す処理
				_ResetInfoPosition(2, nguiObjRoomBtn.gameObject);
				
				btnCreateRoom.gameObject.SetActive(true);
				_ResetAlphaAndRemoveTween(btnCreateRoom.GetComponent<UISprite>());
				btnEnterRoom.gameObject.SetActive(true);
				_ResetAlphaAndRemoveTween(btnEnterRoom.GetComponent<UISprite>());
				btnWatchRoom.gameObject.SetActive(true);
				_ResetAlphaAndRemoveTween(btnWatchRoom.GetComponent<UISprite>());
				
				if(Data.MyPage.data != null && !Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_ALL_MAINTENANCE)) {
					btnCreateRoom.isEnabled = true;
					btnEnterRoom.isEnabled = true;
					btnWatchRoom.isEnabled = true;
				}
				
				_MoveInfoObj(nguiObjRoomBtn.gameObject);
				
				// The entry buttons fade out and are deactivated when the fade ends.
				FadeOutRoomInButton();
				TopBar.BackButton.onClick = tempBackButtonEvent;
			})
		);
		
	}
	
	protected void CreateInviteFriendDialog(Cute.NetworkTask.ResultCode inResultCode)
    {
        // Instantiates the receive dialog, gives it this page and fills its friend list. The
        // result code is not examined here.
        RoomInviteReceiveDialog inviteReceiveDlg = Instantiate(_InviteReceveDialog).GetComponent<RoomInviteReceiveDialog>();
        inviteReceiveDlg.MyPageUINewClass = this;
        inviteReceiveDlg.SetFriendList();
    }
	
	//--------------------------------------------------------------------------
	/// <summary>ルーム入室のメニューをフェードさせる処理</summary>
	//--------------------------------------------------------------------------
	public void FadeOutRoomInButton()
	{
		// Both entry buttons fade to alpha 0 and are deactivated in the fade's finish callback.
		// _ResetAlphaAndRemoveTween must be called before they are shown again.
		UIButton btnIdInputBtn = _nguiObjRoomInBtn.buttons[0];
		UIButton btnInviteBtn = _nguiObjRoomInBtn.buttons[1];
		
		_FadeOutObject((btnIdInputBtn.gameObject.AddMissingComponent<UITweenAlpha>()), delegate() {
			btnIdInputBtn.gameObject.SetActive(false);
		});
		_FadeOutObject((btnInviteBtn.gameObject.AddMissingComponent<UITweenAlpha>()), delegate() {
			btnInviteBtn.gameObject.SetActive(false);
		});
	}
	
	//--------------------------------------------------------------------------
	/// <summary>ルーム作成のメニューをフェードさせる処理</summary>
	//--------------------------------------------------------------------------
	public void FadeOutRoomCreateButton()
	{
		// Same fade-and-deactivate for the normal and 2Pick create buttons.
		UIButton btnNormal = _nguiObjRoomCreateBtn.buttons[0];
		UIButton btnTwoPick = _nguiObjRoomCreateBtn.buttons[1];
		
		_FadeOutObject((btnNormal.gameObject.AddMissingComponent<UITweenAlpha>()), delegate() {
			btnNormal.gameObject.SetActive(false);
		});
		_FadeOutObject((btnTwoPick.gameObject.AddMissingComponent<UITweenAlpha>()), delegate() {
			btnTwoPick.gameObject.SetActive(false);
		});
	}
	
	//--------------------------------------------------------------------------
	/// <summary>表示されている情報を初期化する処理</summary>
	/// <remarks>初回の座標を保存しておき、以降はその座標に戻す</remarks>
	//--------------------------------------------------------------------------
	private void _ResetInfoPosition(int menuIndex, GameObject infoObj)
	{
		// The first call for a key records the object's current position, so it must happen while
		// the object is at rest; later calls return the object there. A running iTween is
		// destroyed first so it cannot keep moving the object.
		string ObjName = menuIndex.ToString()+infoObj.name;
		
		if(!_infoDefaultPosition.ContainsKey(ObjName))
		{
			_infoDefaultPosition.Add(ObjName, infoObj.transform.localPosition);
		}
		
		iTween tween = infoObj.GetComponent<iTween>();
		if(tween != null)
		{
			GameObject.Destroy(tween);
		}
		
		infoObj.transform.localPosition = _infoDefaultPosition[ObjName];
	}

	public void _ResetAlphaAndRemoveTween(UISprite spriteObj)
	{
		// Removing the alpha tween and forcing alpha to 1 undoes _FadeOutObject, whose tween
		// otherwise stays on the object.
		UITweenAlpha tweenAlpha = spriteObj.GetComponent<UITweenAlpha>();
		
		if(tweenAlpha != null)
		{
			GameObject.Destroy(tweenAlpha);
		}
		spriteObj.alpha = 1.0f;
	}
	
	//--------------------------------------------------------------------------
	/// <summary>部屋ID入力画面開始。ルーム入室、観戦はここから開く</summary>
	//--------------------------------------------------------------------------
	public void StartRoomIDInput(bool isWatch, bool isConvention = false)
	{
		// Opens an XL decision dialog with a room ID field. The ID is read from m_RoomInput only
		// when the button is pressed, so the handler can be set before the input exists. The mode
		// is WATCHER when watching and VISITOR otherwise, with rule None and watch permission
		// false.
		SystemText st = Data.SystemText;
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
		dialog.SetSize(DialogBase.Size.XL);
		dialog.SetTitleLabel(st.Get("RoomBattle_0006"));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);
		
		dialog.onPushButton1 = delegate() {
			RoomConnectController.eMODE mode = (isWatch) ? RoomConnectController.eMODE.WATCHER : RoomConnectController.eMODE.VISITOR;
			StartCoroutine(JoinRoom(mode, RoomConnectController.eRule.None, m_RoomInput.InputID, false, false, isConvention));
		};
		
		m_RoomInput = UIManager.GetInstance().CreateRoomIDInput(dialog.gameObject);
		m_RoomInput.CurrentDialogBase = dialog;
		m_RoomInput.InitInputID();
	}
	
	//--------------------------------------------------------------------------
	/// <summary>カードパネルをFADEさせる処理</summary>
	/// <remarks>buttonとobjsにおけるObject取得が順番を守っている前提</remarks>
	//--------------------------------------------------------------------------
	public void _FadeOutCardPanel(int menuIndex, int buttonIndex)
	{
		// The button fades over 0.3 s while its paired objs entry is hidden at once.
		UITweenAlpha tweenAlpha = ButtonList[menuIndex].buttons[buttonIndex].gameObject.AddMissingComponent<UITweenAlpha>();
		_FadeOutObject(tweenAlpha);
		
		ButtonList[menuIndex].objs[buttonIndex].SetActive(false);
	}
	
	//--------------------------------------------------------------------------
	/// <summary>オブジェクトをFadeさせるときの処理</summary>
	//--------------------------------------------------------------------------
	private void _FadeOutObject(UITweenAlpha tweenAlpha, Action onFinish = null)
	{
		// A missing tween returns without calling onFinish. A curve is assigned only when absent,
		// with Clamp wrap so times outside 0–1 hold the end values. The finish callback is
		// replaced on each call, so only the latest onFinish runs.
		if(tweenAlpha == null)
		{
			return;
		}
		
		// Curveが未設定なら
		if(tweenAlpha._curve == null)
		{
			// CurveをLinearに。
			tweenAlpha._curve = TWEEN_ALPHA_ANIM_CURVE;
			tweenAlpha._curve.postWrapMode = WrapMode.Clamp;
			tweenAlpha._curve.preWrapMode = WrapMode.Clamp;
		}
		
		tweenAlpha._from = TWEEN_ALPHA_CARD_FADE_FROM;
		tweenAlpha._to = TWEEN_ALPHA_CARD_FADE_TO;
		tweenAlpha._endTime = TWEEN_ALPHA_CARD_FADE_DURATION;
		tweenAlpha._delayTime = TWEEN_ALPHA_CARD_FADE_DELAY;
		tweenAlpha._finishCallBack = delegate(UITweenAlpha ta) {
			Cute.EventExtension.Call(onFinish);
		};

		tweenAlpha.PlayForward(true);
	}
	
	//--------------------------------------------------------------------------
	/// <summary>メニュー情報をスライドさせる処理</summary>
	//--------------------------------------------------------------------------
	private void _MoveInfoObj(GameObject info)
	{
		// Activated first, because an inactive object does not run its tween. MoveFrom starts the
		// panel 1000 units right of where it stands and eases it back; for example, a panel at x
		// 200 starts at 1200 and reaches 200 after the 0.1 s delay and 0.3 s run.
		info.SetActive(true);
		iTween.MoveFrom(info, iTween.Hash(
																			"x", info.transform.localPosition.x + TWEEN_DISTANCE_X_MOVE_CARD_PANEL,
																			"time", TWEEN_TIME_MOVE_CARD_PANEL,
																			"delay", TWEEN_DELAY_MOVE_CARD_PANEL,
																			"islocal", true,
																			"easetype", iTween.EaseType.easeOutExpo
																		 ));
	}
	//--------------------------------------------------------------------------
	/// <summary>カードを移動させるメニュー選択時の処理</summary>
	//--------------------------------------------------------------------------
	public void _MoveMenuCardPanel(int menuIndex, GameObject moveObj, GameObject info)
	{
		// Puts one menu card into its opened state and records what BackHomeMenu needs. Old tweens
		// are destroyed and positions reset first, so repeated opens start from the same place.
		// Then the card moves to x -565, its panel slides in from the right, the name frame slides
		// 450 left, the title and back button drop in from 500 above, and back is bound to
		// BackHomeMenu.
		_menuIndex = menuIndex;
		_infoObject = info;
		
		IsTopMenuSelect = false;

		// 名前枠を原位置に
		TopBar.NameWindowObject.transform.localPosition = _nameFrameDefaultPosition;
		
		// 前の処理の影響が残らないように一度TWEENの停止を行なう
		GameObject[] tweenList = {TopBar.NameWindowObject, TopBar.TitleObject, moveObj, TopBar.BackButton.gameObject};
		
		foreach(GameObject obj in tweenList)
		{
			iTween tween = obj.GetComponent<iTween>();
			if(tween != null){
				GameObject.Destroy(tween);
			}
		}
		
		// 動かすオブジェクトの初期化
		_ResetInfoPosition(menuIndex, info);
		
		// 毎回位置がずれないように初期化
		TopBar.NameWindowObject.transform.localPosition = _nameFrameDefaultPosition;
		TopBar.TitleObject.transform.localPosition = _titleDefaultPosition;
		TopBar.BackButton.transform.localPosition = _backButtonDefaultPosition;
		
		iTween.MoveTo(moveObj, iTween.Hash(
			"x", TWEEN_POS_X_MOVE_CARD_PANEL,
			"time", TWEEN_TIME_MOVE_CARD_PANEL,
			"delay", TWEEN_DELAY_MOVE_CARD_PANEL,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutExpo
		));
		
		_MoveInfoObj(info);
		
		// The target is computed after the frame was reset, so it is always the default x minus
		// 450; a default of 100 gives -350.
		iTween.MoveTo(TopBar.NameWindowObject, iTween.Hash(
			"x", TopBar.NameWindowObject.transform.localPosition.x - TWEEN_DISTANCE_X_MOVE_NAME_FRAME,
			"time", TWEEN_TIME_MOVE_NAME_FRAME,
			"delay", TWEEN_DELAY_MOVE_NAME_FRAME,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutExpo
		));
		
		TopBar.SetBackButtonActive(true);
		UIManager.GetInstance().SetBackButtonEvent(null, UIManager.ViewScene.None, new EventDelegate(() => {
			BackHomeMenu();
		}));
		
		// 戻るボタンをMove
		iTween.MoveFrom(TopBar.TitleObject, iTween.Hash(
			"y", TopBar.TitleObject.transform.localPosition.y + TWEEN_DISTANCE_Y_MOVE_BACK_BUTTON,
			"time", TWEEN_TIME_MOVE_CARD_PANEL,
			"delay", TWEEN_DELAY_MOVE_CARD_PANEL,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutExpo
		));
		
		iTween.MoveFrom(TopBar.BackButton.gameObject, iTween.Hash(
			"y", TopBar.BackButton.transform.localPosition.y + TWEEN_DISTANCE_Y_MOVE_BACK_BUTTON,
			"time", TWEEN_TIME_MOVE_CARD_PANEL,
			"delay", TWEEN_DELAY_MOVE_CARD_PANEL,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutExpo
		));
		
		// ルームバトルのトップを開いているかを_isRoomMatchTopで管理する
		if(menuIndex == 2 && moveObj == ButtonList[2].buttons[2].gameObject){
			_isRoomMatchTop = true;
		}else{
			_isRoomMatchTop = false;
		}
	}
	
	//--------------------------------------------------------------------------
	/// <summary>前メニューに戻る処理</summary>
	//--------------------------------------------------------------------------
	protected void BackHomeMenu()
	{
		// Undoes an opened card. It hides the info panel, rebuilds the menu with ChangeMenu (which
		// restores the cleared card handlers), plays the menu switch sound, clears _isRoomMatchTop
		// and returns the name frame to NameFrameInitX.
		_infoObject.SetActive(false);
		TopBar.ChangeNameWindowMode();
		ChangeMenu(_menuIndex);
		
		buttonSoundMenu();
		
		_isRoomMatchTop = false;

		// 名前枠を原位置に
		MoveNameFrame();
	}

	public override List<NguiObjs> GetButtonList()
	{
		return ButtonList;
	}
	
	public void GoTo2Pick()
	{
		// Only sets the flag on the arena card's ConventionCardButton; the move itself happens
		// there.
		MyPageIconMove iconMove = ButtonList[3].GetComponent<MyPageIconMove>();
		ConventionCardButton cardButton = iconMove.GetComponent<ConventionCardButton>();

		cardButton.IsGoto2PickTop = true;
	}
	
	public void GoTo2PickSub()
	{
		// Opens the 2Pick panel directly. The panel is hidden, the arena card's motion is stopped,
		// then ClickArena runs as if the card had been tapped.
		GameObject iconMove = ButtonList[3].gameObject;
		GameObject objRankFree = iconMove.transform.FindChild("2PickBase").gameObject;
		objRankFree.SetActive(false);
		MyPageIconMove data = iconMove.GetComponent<MyPageIconMove>();
		data.StopMove();
		
		ClickArena(objRankFree);
	}


	protected GameObject GetRoomMenuTopObject()
	{
		// The room top panel is the child "RoomButtonBase" of the battle card.
		GameObject iconMove = ButtonList[2].gameObject;
		return iconMove.transform.FindChild("RoomButtonBase").gameObject;
	}
	
	//--------------------------------------------------------------------------
	/// <summary>ルームを開始させる時の処理</summary>
	//--------------------------------------------------------------------------
	public void GoToRoomMatch()
	{
		// Same direct-open pattern, for the room battle top.
		GameObject iconMove = ButtonList[2].gameObject;
		GameObject info = GetRoomMenuTopObject();
		info.SetActive(false);
		MyPageIconMove data = iconMove.GetComponent<MyPageIconMove>();
		data.StopMove();
		
		ClickRoomBattle(info);
	}
	
	//--------------------------------------------------------------------------
	/// <summary>ルーム作成メニューを直接開く処理</summary>
	//--------------------------------------------------------------------------
	public void GoToRoomMatchCreate()
	{
		// Opens the create sub-panel without the user passing through the top. The sub-panel
		// reference is found here if initIconMenu has not set it. isFadeOut false hides the top
		// buttons at once instead of fading them.
		GameObject iconMove = ButtonList[2].gameObject;
		GameObject info = GetRoomMenuTopObject();
		
		if(_nguiObjRoomCreateBtn == null)
		{
			_nguiObjRoomCreateBtn = info.transform.parent.FindChild("RoomCreateButtonBase").gameObject.GetComponent<NguiObjs>();
		}
		
		// データの初期化
		MyPageIconMove data = iconMove.GetComponent<MyPageIconMove>();
		data.StopMove();
		ClickRoomBattle(info);
		ClickCreateRoomBattle(info.GetComponent<NguiObjs>(), false);
		
	}

	/// <summary>
	/// Same direct-open pattern, for the shop card purchase panel.
	/// </summary>
	public void GoToShopCard()
	{
		GameObject iconMove = ButtonList[5].gameObject;
		GameObject info = GetShopMenuCardTopObject();
		info.SetActive(false);
		MyPageIconMove data = iconMove.GetComponent<MyPageIconMove>();
		data.StopMove();

		ClickShopCard(info);
	}
	
	public void GoToShopSupply()
	{
		GameObject info = GetShopMenuSupplyTopObject();
		info.SetActive(false);
		MyPageIconMove data = ButtonList[5].gameObject.GetComponent<MyPageIconMove>();
		data.StopMove();
		ClickShopSupply(info);
	}
	
	private GameObject GetShopMenuCardTopObject()
	{
		GameObject iconMove = ButtonList[5].gameObject;
		return(iconMove.transform.FindChild("InfoCard").gameObject);
	}
	
	private GameObject GetShopMenuSupplyTopObject()
	{
		GameObject iconMove = ButtonList[5].gameObject;
		return(iconMove.transform.FindChild("InfoSupply").gameObject);
	}

	/// <summary>ルーム作成ボタンを返す</summary>
	public UIButton GetRoomCreateBtn()
	{
		// Button indices 0, 1 and 2 of the room top panel match ROOM_MENU_BUTTON CREATE, IN and
		// WATCH.
		GameObject info = GetRoomMenuTopObject();
		NguiObjs btnRoom = info.GetComponent<NguiObjs>();
		return btnRoom.buttons[0];
	}

	/// <summary>ルーム入室ボタンを返す</summary>
	public UIButton GetRoomInBtn()
	{
		GameObject info = GetRoomMenuTopObject();
		NguiObjs btnRoom = info.GetComponent<NguiObjs>();
		return btnRoom.buttons[1];
	}

	/// <summary>ルーム観戦ボタンを返す</summary>
	public UIButton GetWatchButton()
	{
		GameObject info = GetRoomMenuTopObject();
		NguiObjs btnRoom = info.GetComponent<NguiObjs>();
		return btnRoom.buttons[2];
	}

	/// <summary>カードパック購入ボタンを返す</summary>
	public UIButton GetBuyCardPackBtn()
	{
		// Inside the card purchase panel, 0 is packs and 1 is build decks, matching the handlers
		// bound in initIconMenu.
		GameObject info = GetShopMenuCardTopObject();
		NguiObjs card = info.GetComponent<NguiObjs>();
		return card.buttons[0];
	}

	/// <summary>構築済みデッキ購入ボタンを返す</summary>
	public UIButton GetBuyBuildDeckBtn()
	{
		GameObject info = GetShopMenuCardTopObject();
		NguiObjs card = info.GetComponent<NguiObjs>();
		return card.buttons[1];
	}

	/// <summary>カード補充:スリーブボタンを返す</summary>
	public UIButton GetBuySleeveBtn()
	{
		// Inside the supply panel, 0 is sleeves, 1 skins and 2 items.
		GameObject info = GetShopMenuSupplyTopObject();
		NguiObjs card = info.GetComponent<NguiObjs>();
		return card.buttons[0];
	}
	
	/// <summary>カード補充:スキンボタンを返す</summary>
	public UIButton GetBuySkinBtn()
	{
		GameObject info = GetShopMenuSupplyTopObject();
		NguiObjs card = info.GetComponent<NguiObjs>();
		return card.buttons[1];
	}
	
	/// <summary>カード補充:購入ボタンを返す</summary>
	public UIButton GetBuyItemBtn()
	{
		GameObject info = GetShopMenuSupplyTopObject();
		NguiObjs card = info.GetComponent<NguiObjs>();
		return card.buttons[2];
	}

    //--------------------------------------------------------------------------
	/// <summary>マイページの通信が完了したかどうか</summary>
	//--------------------------------------------------------------------------
	public static bool IsMyPageRequestEnd { get; set; }

	#region GAMEOBJECT

	/// <summary>トップ画面で画面上部に表示されているバー</summary>
	public TopBar TopBar { get; set; }

	#endregion

	#region LIFE_CYCLE_METHODS

	private void Awake() {
		// Creates the top bar and puts it and its children on the MyPage layer. Then instantiates
		// the banner under m_OtherObj and hands it to MyPageCardDetail with its first-tips flag
		// off. TopBar is set here and used by almost every later method.
		GameObject topBar = UIManager.GetInstance().CreateTopBar(gameObject, string.Empty, UIManager.ViewScene.None, true, null);
		// 生成したトップバーに強制的にレイヤーセットを行う
		UIManager.GetInstance().SetLayerRecursive(topBar.transform, LayerMask.NameToLayer("MyPage"));
		TopBar = topBar.GetComponent<TopBar>();
		TopBar.BackButtonLabel.text = Data.SystemText.Get("Common_0137");
		
		_bannerObject = UnityEngine.Object.Instantiate<GameObject>(_myPageBannerPrefab);
		_bannerObject.transform.SetParent(m_OtherObj.transform);
		_bannerObject.transform.localScale = Vector3.one;

		var btl = GetComponent<MyPageCardDetail>();
		btl.MyPageBannerClass = _bannerObject.GetComponent<MyPageBanner>();
		btl.MyPageBannerClass._isFirstTips = false;
		
		_myPageBannerClass = btl.MyPageBannerClass;
	}

	/// <summary>オブジェクト生成の初回時の処理</summary>
	public override void onFirstStart() {
		// Wires the anchors to the MyPage UI camera, starts loading the menu textures and binds
		// the name window background. Then finds MyPageCharaMenu and records the top bar rest
		// positions before the base start runs.
		Camera ca=UIManager.GetInstance().MyPageUICameraObj.GetComponent<Camera>();
		m_TopAnchor.uiCamera = ca;
		m_RightAnchor.uiCamera = ca;
		
		LoadCardMenuTexture();
		
		// Nameウィンドウは背景部分もタップ対象とするため、ListenerをつけるGOを変更します。
		UIEventListener.Get(TopBar.NameWindowBg).onClick = delegate(GameObject g){
			// Ignored during the first-visit guide.
			if(m_isFirstGuid) {
				return;
			}

			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			
			UIManager.ChangeViewSceneParam changeViewSceneParam = new UIManager.ChangeViewSceneParam();
			changeViewSceneParam.IsUpdateFooterMenuTexture = true;
			changeViewSceneParam.OnChange = delegate() {
				MyPageUI.GetInstance().SetMagicCircle(true);
			};
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Profile, changeViewSceneParam);
			
		};
		
		myPageCharaMenu = ButtonList[0].gameObject.GetComponent<MyPageCharaMenu>();
		
		onFirstStartMyPageIconMenu();
		
		base.onFirstStart();
	}
	
	protected override void OnDestroy() {
		// Releases the menu textures loaded by LoadCardMenuTexture, and clears the maintenance
		// view if one was made.
		UnloadCardMenuTexture();
		if(maintenanceIns != null) {
			maintenanceIns.ClearMaintenanceView();
		}
		
		base.OnDestroy();
	}
	
	/// <summary>
	/// Every path requested by LoadCardMenuTexture, so UnloadCardMenuTexture releases the same
	/// group.
	/// </summary>
	private List<string> m_LoadFileList = new List<string>();
	
	/// <summary>
	/// Collects one asset path per named texture slot, raises the view-change lock once per slot,
	/// and loads the whole group. The callback assigns each texture and lowers the lock once per
	/// slot, so the count ends balanced. The three lists are created only at the first name found,
	/// and stay null when there is none.
	/// </summary>
	private void LoadCardMenuTexture() {
		UIManager uiMgr = UIManager.GetInstance();
		ResourcesManager resMgr = Toolbox.ResourcesManager;
		List<string> filePathes = null;
		List<UITexture> texList = null;
		List<string> texnameList = null;
		for(int lbgIdx = 0, lbgCnt = ButtonList.Count;lbgIdx < lbgCnt;lbgIdx++) {
			NguiObjs lbg = ButtonList[lbgIdx];
			UITexture[] texture_list = lbg.textures;
			if(texture_list == null) {
				continue;
			}
			
			for(int texIdx = 0, texCnt = texture_list.Length;texIdx < texCnt;texIdx++) {
				UITexture tex = texture_list[texIdx];
				// ButtonTextureNameList is indexed by the same menu index. Its rows 0 and 6 are
				// null, so those cards must have no textures or this line throws; a row shorter
				// than a card's texture array also throws.
				string texName = ButtonTextureNameList[lbgIdx][texIdx];
				if(texName == null) {
					continue;
				}
				string label = resMgr.GetAssetTypePath(texName, ResourcesManager.AssetLoadPathType.CardMenu, false);
				m_LoadFileList.Add(label);
				if(filePathes == null) {
					filePathes = new List<string>();
					texnameList = new List<string>();
					texList = new List<UITexture>();
				}
				filePathes.Add(label);
				texnameList.Add(texName);
				texList.Add(tex);
				
				uiMgr.Force_Increment_LockCountChangeView();
			}
		}
		resMgr.StartCoroutine_LoadAssetGroupSync(filePathes, () => {
			for(int i = 0, end = texList.Count;i < end;i++) {
				UITexture tex = texList[i];
				string texName = texnameList[i];
				// The path is built again here with the last argument true, for loading.
				tex.mainTexture = resMgr.LoadObject(resMgr.GetAssetTypePath(texName, ResourcesManager.AssetLoadPathType.CardMenu, true), true, false) as UnityEngine.Texture;
				uiMgr.Force_Decrement_LockCountChangeView();
			}
		}, true);
	}
	private void UnloadCardMenuTexture() {
		// The list is then emptied so the same paths are not removed twice.
		Toolbox.ResourcesManager.RemoveAssetGroup(m_LoadFileList);
		m_LoadFileList.Clear();
	}

	#endregion



	/// <summary>インスタンスを返す</summary>
	public static MyPageUINew GetInstance() {
		return main;
	}
	private MyPageCardMoveNew cardManager;
	private void firstOpen() {
		// Runs once per object. It shows loading, sets the static instance and cardManager,
		// records the name frame x, and binds the mail, info, mission, friend and crystal buttons.
		if(!firstOpenFlag) {
			UIManager.GetInstance().createInSceneLoading(false, false, true);
			
			main = this;
			cardManager = GetComponent<MyPageCardMoveNew>();
			firstOpenFlag = true;
			
			NameFrameInitX = TopBar.NameWindowObject.transform.localPosition.x;
			
			// メールのボタン
			MailButton.onClick.Clear();
			MailButton.onClick.Add(new EventDelegate(()=>{
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				MailTopTask task = GameMgr.GetIns().GetMailTopTask();
				task.SetParameter();
				// Mail is fetched first; OnRequestMail then switches to the Mail scene whatever
				// the result code.
				StartCoroutine(Toolbox.NetworkManager.Connect(task, OnRequestMail));
			}));

			// お知らせのボタン
			InfoButton.onClick.Clear();
			InfoButton.onClick.Add(new EventDelegate(()=>{
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

				UIManager.GetInstance().OpenWebView(UIManager.WebViewType.INFO, null, null);
			}));

			// ミッションのボタン
			MissionButton.onClick.Clear();
			MissionButton.onClick.Add(new EventDelegate(()=>{
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				
				MissionInfoTask task = GameMgr.GetIns().GetMissionInfoTask();
				task.SetParameter();
				StartCoroutine(Toolbox.NetworkManager.Connect(task, OpenMission));
			}));

			// フレンド
			FriendButton.onClick.Clear();
			FriendButton.onClick.Add(new EventDelegate(()=>{
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Friend, null);
			}));

			TopBar.BuyCrystalButton.onClick.Clear();
			TopBar.BuyCrystalButton.onClick.Add(new EventDelegate(()=>{
				UIManager.GetInstance().creatBuyCrysytal(true);
			}));
		}
	}
	private void buttonSoundMenu() {
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_SWITCH_MENU);
	}
	
	private void OnRequestMail(NetworkTask.ResultCode error){
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Mail, null);
	}
	
	private void OpenMission(NetworkTask.ResultCode error){
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Mission, null);
		// Opens Mission and passes the request result to Mission.UpdateMissions.
		Mission.UpdateMissions(error);
	}

	/// <summary>カードを削除し、カードの読み込みをやり直す</summary>
	public void ReloadCardCircle() {
		// Deletes the shown cards and sets scene to 0, so onMove starts loading from its first
		// step again.
		cardManager.cardAllDelete();
		scene = 0;
	}

	/// <summary>オブジェクト削除時の処理</summary>
	public override void deleteAction(){
		// カードが消える処理
		cardManager.cardAllDelete();
		
		base.deleteAction();
	}
	
	/// <summary>
	/// Loads the deck used in the last battle, as saved in PlayerPrefs. A default deck only needs
	/// its id in the default list; a custom deck must exist and be complete and available. Returns
	/// false when nothing was loaded, so onMove picks a fallback.
	/// </summary>
	private bool LoadLastBattleDeck()
	{
		DataMgr dataMgr = GameMgr.GetIns().GetDataMgrIns();
		bool lastBattleDeckIsDefDeck = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_DEFDECK);
		int lastBattleDeckId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_ID);
		
		if(lastBattleDeckIsDefDeck)
		{
			if (dataMgr.GetDefaultDeckList().ContainsKey(lastBattleDeckId))
			{
				UIManager.GetInstance().CardLoadDefaultDeck(this.gameObject, lastBattleDeckId, scene_layer, false, false);
				return true;
			}
		}
		else
		{
			if(dataMgr.HasCustomDeckById(lastBattleDeckId))
			{
				DeckData deck = dataMgr.GetCustomDeck_UsingDeckId(lastBattleDeckId, false);
				if(deck.GetDeckIsComplete() && deck.GetDeckIsAvailable())
				{
					UIManager.GetInstance().CardLoadDeck(this.gameObject, lastBattleDeckId, scene_layer, false, false, null);
					return true;
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Step of the card loading sequence in onMove: 0 waits for the first card load, 1 for the deck
	/// cards, 2 for the selected cards, and 3 means done.
	/// </summary>
	private int scene;
	/// <summary>毎フレームの更新処理。カードの読み込みを段階的に進める</summary>
	public override void onMove() {
		// Advances at most one step per frame, and only when UIManager reports the previous load
		// finished. In step 0 the black fade is requested every frame until the first card load
		// ends.
		switch(scene) {	
		case 0:
			UIManager.GetInstance().CreatFadeBlack();
			if(UIManager.GetInstance().isCardFirstLoadEnd()) {
				scene++;

				DataMgr dataMgr = GameMgr.GetIns().GetDataMgrIns();
				if(!LoadLastBattleDeck())
				{
					// Fallback when the last battle deck can't be used. It takes the first
					// complete, available custom deck by offset; failing that, the first default
					// deck id found counting up from 0, below the default list's count.
					int load_deck_id = -1;
					for(int i = 0; i < dataMgr.GetCustomDeckNum(false);i ++) {
						DeckData data_deck = dataMgr.GetCustomDeck_UsingOffset(i, false);
						if(data_deck.GetDeckIsComplete() && data_deck.GetDeckIsAvailable()) {
							load_deck_id = data_deck.GetDeckID();
							break;
						}
					}
					if(load_deck_id != -1) {
						UIManager.GetInstance().CardLoadDeck(this.gameObject, load_deck_id, scene_layer, false, false, null);
					} else {
						for(int i = 0; i < dataMgr.GetDefaultDeckList().Count;i ++) {
							if(dataMgr.GetDefaultDeckList().ContainsKey(i))
							{
								UIManager.GetInstance().CardLoadDefaultDeck(this.gameObject, i, scene_layer, false, false);
								break;
							}
						}
					}
				}
			}
			break;
		case 1:
			if(UIManager.GetInstance().isCardCreatEnd()) {
				scene++;
				// Picks up to three card ids from the loaded list, one each for the first SPELL,
				// first NORMAL and first FIELD or CHANT_FIELD card, and stops once all three are
				// found. For example, normal A, normal B, spell C gives [A, C]. These ids are then
				// loaded as the shown cards.
				cardManager.initCard();

				List<UIBase_CardManager.CardObjData> datas = UIManager.GetInstance().getCardListObjs();
				cards = new List<int>();
				bool isSpell = false;
				bool isNormal = false;
				bool isField = false;
				for(int i = 0;i < datas.Count;i ++) {
					CardBasePrm.CharaType charaType = GameMgr.GetIns().GetDataMgrIns().GetAllPrm(datas[i].ids).GetCharaType();
					
					if(!isSpell && charaType == CardBasePrm.CharaType.SPELL)
					{
						cards.Add(datas[i].ids);
						isSpell = true;
					}
					
					if(!isNormal && charaType == CardBasePrm.CharaType.NORMAL)
					{
						cards.Add(datas[i].ids);
						isNormal = true;
					}

					if(!isField)
					{
						if(charaType == CardBasePrm.CharaType.FIELD || charaType == CardBasePrm.CharaType.CHANT_FIELD)
						{
							cards.Add(datas[i].ids);
							isField = true;
						}
					}
					
					if(isNormal && isSpell && isField)
					{
						break;
					}
				}
				UIManager.GetInstance().CardLoadSelect(this.gameObject, cards, scene_layer,false, null, true);
			}
			break;
		case 2:
			if(UIManager.GetInstance().isCardCreatEnd()) {
				scene++;
				
				// カードの詳細表示
				StartCoroutine(cardManager.DetailInit(myPageCharaMenu.getNowSelIndex()));

				// 表示を更新するため一度非アクティブにしてから元の状態に戻す
				GameObject mailButton = MailButton.gameObject.transform.parent.gameObject;
				// The off-on toggle refreshes the mail bar, and restoring the previous state
				// afterwards keeps a hidden bar hidden.
				bool activeSelf = mailButton.activeSelf;
				mailButton.SetActive(false);mailButton.SetActive(true);
				mailButton.SetActive(activeSelf);
			}
			break;
		}
		
		base.onMove();
	}

	protected override void onOpen()
	{
		// Base open first, then the data setup runs as a coroutine.
		base.onOpen();
		
		StartCoroutine(Setup());
	}

	private IEnumerator Setup()
	{
		UIManager.GetInstance().SetBackButtonEnable(TopBar.GetComponent<NguiObjs>(), true);

		// Read before firstOpen sets firstOpenFlag, so isFirst is false on the very first open,
		// true on later opens, and false on any open after SetEnableReloadCard. OnReadyViewScene
		// is called only when it is true, and CardUpdateFlag is cleared whenever it is false.
		bool isFirst = firstOpenFlag && !CardUpdateFlag;
		if(!isFirst)
		{
			CardUpdateFlag = false;
		}

		firstOpen();
		
		ShowAll(true);
		// The footer is placed at START_POSITION_FOOTER, then eased to y 0 over 0.5 s.
		UIManager.GetInstance()._Footer._footerMenuObj.transform.localPosition = START_POSITION_FOOTER;
		iTween.MoveTo(UIManager.GetInstance()._Footer._footerMenuObj, iTween.Hash(
			"islocal", true,
			"y", 0f,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeInOutCirc
		));
		
		MainPageUpdate();
		UpdateCrystalCount();
		UpdateRupyCount();
		
		FirstTips.TipsType type = FirstTips.TipsType.MyPage;
		
		_friendNumberLabel.gameObject.SetActive(false);
		
		// 初めてマイページを開いた場合
		if(FirstTips.IsFirstTipsOpen( type )){

			// 初回ガイド中は他の操作を制限する
			m_isFirstGuid = true;

			// In this branch the guide and the page request start only after the tutorial effects
			// load, and Setup does not wait for them. The else branch waits for the page request.
			_myPageBannerClass._isFirstTips = true;
			
			// 初回ガイドで使うエフェクトを読み込んでから開始する
			EffectMgr effectMgr = GameMgr.GetIns().GetEffectMgrIns();
			System.Action FirstOpenTips = delegate()
			{
				StartCoroutine(OpenFirstTipsAndGuid(type));
				StartCoroutine(GetMyPageInfo());
			};
			effectMgr.InitCommonEffect( "Json/EffectTutorialData", true, false, false, FirstOpenTips );
			
			_bannerObject.GetComponent<MyPageBanner>().SetActive( false );
		}
		else{
			_myPageBannerClass._isFirstTips = false;
			yield return StartCoroutine(GetMyPageInfo());
		}

		VideoHostingUtil.SetHUDScene( VideoHostingUtil.HUDScene.Home );
		
		if(isFirst)
		{
			UIManager.GetInstance().OnReadyViewScene();
		}
	}

	protected override void onClose()
	{
		base.onClose();
		
		// Saves the centre card index on every close.
		myPageCharaMenu.SaveCenterCardIndex();
	}

	private IEnumerator OpenFirstTipsAndGuid (FirstTips.TipsType type)
	{
		// ガイド対象以外のボタンを無効化する
		Wizard.Footer footer = UIManager.GetInstance()._Footer;
		// Only the QUEST footer button stays enabled; the story click in initIconMenu undoes this.
		for(int i = 0;i < footer._underButtons.Length;i++) {
			if(i == (int)Footer.FooterUI.QUEST)
			{
				footer.SetButtonEnable(i, true);
			}
			else
			{
				footer.SetButtonEnable(i, false);
			}
		}

		this.TopBar.BuyCrystalButton.isEnabled = false;
		// The practice button on the quest card is disabled and its text colour changed.
		ButtonList[1].buttons[1].isEnabled = false;
		m_MypageCardPanelStaticText.ChangeColorPracticeText(false);

		UIManager.SetObjectToGrey(MailButton.gameObject, true);
		UIManager.SetObjectToGrey(MissionButton.gameObject, true);
		UIManager.SetObjectToGrey(InfoButton.gameObject, true);
		UIManager.SetObjectToGrey(FriendButton.gameObject, true);
		UIManager.SetObjectToGrey(myPageCharaMenu.EvolutionButton.gameObject, true);
		
		UIManager.GetInstance().CheckFirstTips(type);

		// Polls every frame until the tips close, then shows the guide dialog and the tap effect.
		while (FirstTips.IsFirstTipsOpen(type))
		{
			yield return null;
		}

		DialogBase dia = UIManager.GetInstance().CreateDialogClose(false);
		dia.SetTitleLabel(Data.SystemText.Get("Dia_Home_001_Title"));
		dia.SetText(Data.SystemText.Get("Tutorial_0010"), false);
		dia.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dia.SetPanelDepth(3000);
		// The effect sits 0.06 world units above the QUEST button, turned 180 degrees, and is then
		// parented to it. ChangeMenu moves it to the story card when menu 1 opens.
		Vector3 guidPos = footer._underButtons[(int)Footer.FooterUI.QUEST].transform.position + Vector3.up * 0.06f;
		m_firstGuidEffect = GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_TUTORIAL_TAP_1, guidPos, Quaternion.Euler(0f, 0f, 180f));
		_firstGuidEffectParent = m_firstGuidEffect.transform.parent;
		m_firstGuidEffect.transform.parent = footer._underButtons[(int)Footer.FooterUI.QUEST].transform;
	}

	private IEnumerator GetMyPageInfo()
	{
		// Continues as soon as NetworkManager exists or all loading is done.
		while(Toolbox.NetworkManager == null && !Global.IS_LOAD_ALLDONE)
		{
			yield return null;
		}
		
		TopBar.NameLabel.text = PlayerStaticData.UserName;
		// Currency, rank and battle point stay hidden until the request finishes.
		TopBar.RupyLabel.gameObject.SetActive(false);
		TopBar.CrystalLabel.gameObject.SetActive(false);
		
		TopBar.RankTexture.gameObject.SetActive(false);
		TopBar.SetActiveBattlePoint(false);
		
		UIManager uiMgr = UIManager.GetInstance();
		uiMgr.createInSceneCenterLoading(false, false, true);
		if(TaskManager.GetInstance().IsMyPageSend()) {
			LocalLog.SendLastTraceLog(null);
		}
		MyPageTask task = GameMgr.GetIns().GetMyPageTask();
		task.SetParameter();
		// OnRequestMyPageLoad applies the response, and the loop then waits for an OK server
		// result code before going on.
		yield return StartCoroutine(Toolbox.NetworkManager.Connect(task, OnRequestMyPageLoad));
		while(!task.isServerResultCodeOK()) {
			yield return null;
		}
		
		TopBar.RupyLabel.gameObject.SetActive(true);
		TopBar.CrystalLabel.gameObject.SetActive(true);
		
		// 未終了のバトルがあれば待ってから終了させる
		if(Data.MyPage.data.IsExistUnfinishedBattle)
		{
			DateTime startTime = System.DateTime.Now;
			// Waits BattleFinishWaitTime milliseconds of wall-clock time (1500 means 1.5 s) before
			// sending the finish request.
			while((System.DateTime.Now - startTime).TotalMilliseconds < Data.MyPage.data.BattleFinishWaitTime)
			{
				yield return null;
			}

			MyPageFinishBattleTask battleFinishTask = new MyPageFinishBattleTask();
			battleFinishTask.SetParameter();
			yield return StartCoroutine(Toolbox.NetworkManager.Connect(battleFinishTask));
			
			while (!task.isServerResultCodeOK())
			{
				yield return null;
			}
		}

		uiMgr.closeInSceneCenterLoading(true);
		
		TopBar.RankTexture.gameObject.SetActive(true);
		TopBar.SetActiveBattlePoint(true);
		
		PlayerStaticData.LoadUserRankTexture();
		PlayerStaticData.AttachUserRankTexture(_RankMatchCardMenuIcon, PlayerStaticData.RankTexSize.L);
		PlayerStaticData.AttachUserEmblemTexture(TopBar.EmblemTexture, PlayerStaticData.EmblemTexSize.M);
		PlayerStaticData.AttachUserRankTexture(TopBar.RankTexture, PlayerStaticData.RankTexSize.S);
		// Master rank shows master points; any other rank shows battle points.
		if(PlayerStaticData.IsMasterRank())
		{
			TopBar.SetBattlePoint(PlayerStaticData.UserMasterPoint, PlayerStaticData.IsMasterRank());
		}
		else
		{
			TopBar.SetBattlePoint(PlayerStaticData.UserBattlePoint, PlayerStaticData.IsMasterRank());
		}

		// The banner is built last, after the page data has arrived.
		_bannerObject.GetComponent<MyPageBanner>().CreateMyPageBanner();
	}
	
	private void OnRequestMyPageLoad(NetworkTask.ResultCode error){
		
		// Applies a page response: currency, mail and mission counts, notifications, friend
		// requests, invite icons, then the maintenance display. IsMyPageRequestEnd becomes true
		// once this runs.
		UpdateCrystalCount();
		UpdateRupyCount();
		
		_mailCount = Data.MyPage.data.unread_mail_count;
		SetUnreadGiftCount(_mailCount);
		
		refreshMissionCount();
		
		// 通知のOn/OffはMaskで行います。
		NotificationMask = 0;
		
		// 通知があるかどうか最終お知らせ時刻で確認します。
		System.DateTime lastAnnTime = Data.MyPage.data.last_announce_time;
		// Notifications are raised only when the announcement is newer than the last one seen, the
		// footer is on MY_PAGE and the first tips are not open. The stored time is moved forward
		// so the same announcement won't trigger again.
		if((lastAnnTime > GameMgr.GetIns().AnnounceTime) && UIManager.GetInstance()._Footer.CurrentIndex == (int)Footer.FooterUI.MY_PAGE &&
			!FirstTips.IsFirstTipsOpen(FirstTips.TipsType.MyPage)){
			GameMgr.GetIns().AnnounceTime = lastAnnTime;
			// Info is bit 0, so this sets mask value 1; PointSeasonChanged adds 2.
			NotificationMask |= 1 << (int)Notification.Info;

			// ポイント期間の切り替えが未通知なら通知する
			if(!Data.TotalBpPeriodInfo.data.isNotified)
			{
				NotificationMask |= 1 << (int)Notification.PointSeasonChanged;
			}

			if(NotificationMask != 0) {
				StartCoroutine(showNextNotification());
			}
		}
		
		FriendNumberUpdate();
		
		_isInviteFriend = false;
		if(Data.MyPage.data.ReceiveInviteCount > 0) {
			_isInviteFriend = true;
		}
		Debug.Log("[MyPage] room invitations: " + Data.MyPage.data.ReceiveInviteCount);
		UIManager.GetInstance()._Footer.InviteIconDisp(_isInviteFriend);

		_InviteIconList[(int)INVITE_ICON.CARD].SetActive(_isInviteFriend);
		_InviteIconList[(int)INVITE_ICON.IN_BUTTON].SetActive(_isInviteFriend);
		_InviteIconList[(int)INVITE_ICON.INVITE_BUTTON].SetActive(_isInviteFriend);
		IsMyPageRequestEnd = true;

		// Made once and reused; each response restarts its display coroutine.
		if(maintenanceIns == null) {
			maintenanceIns = new MaintenanceView(this, MailButton, MissionButton);
		}
		StartCoroutine(maintenanceIns.SetMaintenanceDisplay());
	}
	
	public void UpdateCrystalCount()
	{
		UIManager.GetInstance().UpDateCrystalNum();
	}
	
	public void UpdateRupyCount()
	{
		UIManager.GetInstance().UpDateRupyNum();
	}
	
	public void OnRefleshMailCount()
	{
		// Called once per mail handled. The label hides when the count reaches 0 or below.
		_mailCount--;
		SetUnreadGiftCount(_mailCount);
	}
	
	/// <summary>アセット読み込み完了時の処理</summary>
	public override void assetBundleEnd() {
		
		// 現在のフッターのメニューに切り替える
		ChangeMenu(UIManager.GetInstance()._Footer.CurrentIndex);
		
		// Rebuilds the menu for the footer's current index before the base handler runs.
		base.assetBundleEnd();
	}

	/// <summary>
	/// blackObj covers the page whenever the current scene is not MyPage.
	/// </summary>
	private void MainPageUpdate() {
		if(UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.MyPage)){
			// マイページを開きました。
			blackObj.gameObject.SetActive(false);
		}else{
			blackObj.gameObject.SetActive(true);
		}
	}
	
	/// <summary>画面遷移</summary>
	private void ChangeViewGo(UIManager.ViewScene scene) {
		UIManager.GetInstance().ChangeViewScene(scene, null);
	}

	/// <summary>
	/// Current onMove step; it is 3 once loading is complete.
	/// </summary>
	public int getScene() {
		return scene;
	}
	
	private void MoveNameFrame()
	{
		// Returns the name frame to the x recorded on first open.
		iTween.MoveTo(TopBar.NameWindowObject, iTween.Hash(
			"x", NameFrameInitX,
			"time", TWEEN_TIME_MOVE_NAME_FRAME,
			"delay", TWEEN_DELAY_MOVE_NAME_FRAME,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutExpo
		));
	}
	
	/// <summary>画面に表示しているカード枚数を返す</summary>
	public int GetDetailCardCount()
	{
		return cards.Count;
	}
	
	[SerializeField]
	private GameObject m_OtherObj = null;
	
	[SerializeField]
	private UIAnchor m_TopAnchor = null;
	[SerializeField]
	private UIAnchor m_RightAnchor = null;
	
	//---------------------------------------------
	// プロパティー
	//---------------------------------------------
	//左上のメールボタン
	[SerializeField]
	private UIButton MailButton;

    [SerializeField]
    private UIButton InfoButton;

	[SerializeField]
	private UIButton MissionButton;
	
	[SerializeField]
	public UIButton FriendButton;

	[SerializeField]
	private UISprite blackObj;

	//左上のメールボタンに着ける数
	[SerializeField]
	private UILabel MailNumberLabel;

	[SerializeField]
	private UILabel MissionNumberLabel;

	[SerializeField]
	private UITexture _RankMatchCardMenuIcon;

	[SerializeField] MyPageCardPanelStaticTexts m_MypageCardPanelStaticText;
	
	private void ShowAll(bool isShow)
	{
		// Each target is null-checked, so this can run before the top bar or footer exist.
		if(m_OtherObj != null){
			m_OtherObj.SetActive(isShow);
		}
		
		if(TopBar != null){
			TopBar.gameObject.SetActive(isShow);
		}
		if(UIManager.GetInstance() != null && UIManager.GetInstance()._Footer != null){
			UIManager.GetInstance()._Footer.ShowFooterMenu(isShow);
		}
	}
	
	public bool IsShowOther()
	{
		return m_OtherObj.activeInHierarchy;
	}
	
	/// <summary>
	/// カードをMyPageに戻った時に強制リロードさせるようにセットする
	/// </summary>
	public static void SetEnableReloadCard()
	{
		CardUpdateFlag = true;
	}
	
	/// <summary>メニュー切替でメニューのボタンを復元する</summary>
	public void ChangeMenu(int index, bool isCutCardMotion = false)
	{
		// Switches menus. Index 6 fades in the other buttons unless motion is cut. initIconMenu
		// then hides and rebinds every card before IconMoveMenu shows the chosen one; in the other
		// order the chosen card would be hidden again. The footer index then follows.
		if(index == 6)
		{
			MyPageOtherButtonMove mypageOtherButtonMove = ButtonList[6].GetComponent<MyPageOtherButtonMove>();
			if(!isCutCardMotion && mypageOtherButtonMove != null)
			{
				mypageOtherButtonMove.FadeInOtherBtns();
			}
		}

		initIconMenu(isCutCardMotion);
		IconMoveMenu(index);
		UIManager.GetInstance()._Footer.UpdateCurrentIndex(index);


		if(m_isFirstGuid)
		{
			// During the guide, opening menu 1 moves the tap effect onto the story card, at the
			// point CARD_POS_X_2 gives in its parent's space, turned -38 degrees.
			if(index == 1)
			{
				if(m_firstGuidEffect != null)
				{
					m_firstGuidEffect.Stop();

					Transform parent = ButtonList[1].buttons[0].transform.parent;
					Vector3 pos = parent.TransformPoint(MyPageIconMove.CARD_POS_X_2[0], MyPageIconMove.CARD_POS_X_2[1], 0f);
					m_firstGuidEffect.Play(pos, Quaternion.Euler(0f, 0f, -38f));
					m_firstGuidEffect.transform.parent = parent;
				}
			}
		}


		// Menu 0 hides the magic circle and shows the mail bar; every other menu does the reverse.
		if(index == 0)
		{
			MyPageUI.GetInstance().SetMagicCircle(false);
			MailButton.gameObject.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			MyPageUI.GetInstance().SetMagicCircle(true);
			MailButton.gameObject.transform.parent.gameObject.SetActive(false);
		}
		
		TopBar.ChangeNameWindowMode();
		MoveNameFrame();

		switch(index)
		{
			case 2:
				UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.Battle);
				break;
			case 4:
				UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.Card);
				break;
		}

		// During the guide the banner keeps the hidden state set in Setup.
		if(!m_isFirstGuid)
		{
			if(index == 0)
			{
				_bannerObject.GetComponent<MyPageBanner>().SetActive(true);
			}
			else
			{
				_bannerObject.GetComponent<MyPageBanner>().SetActive(false);
			}
		}
	}
	
	/// <summary>未受取のミッション報酬数を更新する</summary>
	public void refreshMissionCount()
	{
		// A count of 0 hides the label, 42 shows "42", and 150 shows "99+".
		int missionNum = Data.MyPage.data.unreceived_mission_reward_count;
		MissionNumberLabel.gameObject.SetActive(missionNum > 0);
		if(missionNum > 99){
			MissionNumberLabel.text = 99.ToString()+"+";
		}else{
			MissionNumberLabel.text = missionNum.ToString();
		}
	}
	
	
	private void SetUnreadGiftCount(int count)
	{
		// Same rule for the unread mail label.
		MailNumberLabel.gameObject.SetActive((count > 0));
		if(count > 99){
			MailNumberLabel.text = 99.ToString()+"+";
		}else{
			MailNumberLabel.text = count.ToString();
		}
	}
	
	/// <summary>
	/// Shows one pending notification per call, after fades and dialogs have finished. The lowest
	/// set bit is found and cleared with XOR; Info has no dialog and starts the next check at once.
	/// For example, with mask 3 this call clears bit 0 (mask 2) and starts another call, which
	/// clears bit 1 (mask 0) and shows the season dialog, with nothing left to chain.
	/// </summary>
	private IEnumerator showNextNotification()
	{
		while(UIManager.GetInstance().isFading() || UIManager.GetInstance().isOpenDialog()) {
			yield return null;
		}
		
		// A mask emptied while waiting ends the call.
		if(NotificationMask == 0){
			yield break;
		}
		
		int noticeTarget = 0;
		
		// 立っている最下位のビットを探す
		while((NotificationMask & (1 << noticeTarget)) == 0){
			noticeTarget ++;
		}

		NotificationMask ^= (1 << noticeTarget);
		
		DialogBase dia = null;
		bool isCheckNextNotification = true;
		switch((Notification)noticeTarget) {
		case Notification.Info:
			StartCoroutine(showNextNotification());
			break;
		case Notification.PointSeasonChanged:
			dia = UIManager.GetInstance().CreateDialogClose(false);
			dia.SetTitleLabel(Data.SystemText.Get("Common_0021"));
			dia.SetText(Data.SystemText.Get("Mission_0043"), false);
			dia.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			break;
		}

		// When a dialog is opened here, the next notification is chained through its OnClose. It
		// runs only while bits remain, and it starts after the player closes the current dialog.
		if(isCheckNextNotification && NotificationMask > 0 && dia != null){
			dia.OnClose = delegate() {
				StartCoroutine(showNextNotification());
			};
		}
	}
	
	private void FriendNumberUpdate()
	{
		// A count of 0 hides the label; over 99 shows "99+".
		int friendNum = Data.MyPage.data.ReceiveFriendApplyCount;
		
		if(friendNum == 0){
			_friendNumberLabel.gameObject.SetActive(false);
		}else{
			_friendNumberLabel.gameObject.SetActive(true);
			if(friendNum > 99){
				_friendNumberLabel.text = 99.ToString()+"+";
			}else{
				_friendNumberLabel.text = friendNum.ToString();
			}
		}
	}
	
	/// <summary>お誘いの通知</summary>
	public void ReceivedInvite(bool isInvite)
	{
		// Updates the icons, then sets the flag, and rebinds the room IN button to read it. The
		// order matters because InviteIconDisp clears the flag.
		InviteIconDisp(isInvite);
		_isInviteFriend = isInvite;

		GameObject info = GetRoomMenuTopObject();
		NguiObjs InfoNguiobj = info.GetComponent<NguiObjs>();
		InfoNguiobj.buttons[1].onClick.Clear();
		InfoNguiobj.buttons[1].onClick.Add(new EventDelegate(() => {

			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			if(_isInviteFriend){
				ClickInRoomBattle(InfoNguiobj, true);
			}else{
				StartRoomIDInput(false);
			}
		}));
	}

	/// <summary>
	/// お誘いアイコンの表示
	/// </summary>
	public void InviteIconDisp(bool isDisp)
	{
		// マイページにいる場合のみ表示を切り替える
		if(UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.MyPage){
			
			// Acts only while MyPage is the current scene. On the room top the card icon stays
			// hidden; otherwise all icons follow isDisp. The footer icon follows too, the flag is
			// cleared and ReceiveInviteCount is reset to 0, so showing the icons also consumes the
			// pending count.
			if(_isRoomMatchTop){
				_InviteIconList[(int)INVITE_ICON.CARD].SetActive(false);
				_InviteIconList[(int)INVITE_ICON.IN_BUTTON].SetActive(isDisp);
				_InviteIconList[(int)INVITE_ICON.INVITE_BUTTON].SetActive(isDisp);
			}else{
				for(int i = 0; i < _InviteIconList.Count; i++)
				{
					_InviteIconList[i].SetActive(isDisp);
				}
			}
			UIManager.GetInstance()._Footer.InviteIconDisp(isDisp);
			_isInviteFriend = false;
			Data.MyPage.data.ReceiveInviteCount = 0;
		}
	}
	
	public UIButton GetBuyCrystalButton()
	{
		return TopBar.BuyCrystalButton;
	}

	public void ShowMaintenanceNotification(DateTime startDateTime)
	{
		// すでに表示しているものは破棄してから表示する
		if (_maintenanceNotification != null)
		{
			// Any banner already shown is destroyed first, so only one exists.
			Destroy(_maintenanceNotification.gameObject);
			_maintenanceNotification = null;
		}

		// The message includes the start time converted to local time in the long time-date
		// format.
		_maintenanceNotification = NGUITools.AddChild(gameObject, _maintenanceNotificationPrefab.gameObject).GetComponent<MyPageMaintenanceNotification>();
		_maintenanceNotification.gameObject.layer = LayerMask.NameToLayer("SystemUI");
		NotificatonAnimation.Param param = new NotificatonAnimation.Param(NotificatonAnimation.Param.Type.MaintenanceOnHome,
			Data.SystemText.Get("System_0044", new string[] { ConvertTime.ToLocal(startDateTime, ConvertTime.FORMAT.TIME_DATE_LONG) }));
		StartCoroutine(_maintenanceNotification.Show(param));
	}
	
	/// <summary>
	/// Refreshes on focus gain only while MyPage is the current scene, the crystal dialog isn't
	/// running and the network manager is idle with no timeout or error. InviteRefresh runs
	/// whatever result code comes back.
	/// </summary>
	protected void OnApplicationFocus(bool focusStatus)
	{
		// マイページ表示中かつクリスタルダイアログ以外の場合に更新させる
		if (!UIManager.GetInstance().IsCrystalDialogExe && UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.MyPage
			&& focusStatus && !Toolbox.NetworkManager.isConnect && !Toolbox.NetworkManager.isTimeOut && !Toolbox.NetworkManager.isError)
		{
			MyPageRefreshTask task = new MyPageRefreshTask();
			task.SetParameter();
			StartCoroutine(Toolbox.NetworkManager.Connect(task, delegate(NetworkTask.ResultCode code) {
				InviteRefresh();
			}));
		}
	}

	/// <summary>
	/// アプリにフォーカスが戻った時にお誘いの表示を更新する
	/// </summary>
	protected void InviteRefresh(){
		// Turns the refreshed invite count into the flag passed to ReceivedInvite.
		bool isInvite = false;
		if(Data.MyPage.data.ReceiveInviteCount > 0) {
			isInvite = true;
		}

		ReceivedInvite(isInvite);
	}
	
	#region ENUM
    /// <summary>
    /// Indices into _InviteIconList.
    /// </summary>
    private enum INVITE_ICON : int
	{
		CARD,
		IN_BUTTON,
		INVITE_BUTTON
	}

	/// <summary>
	/// ルームマッチメニュー内のボタンを管理する
	/// </summary>
	protected enum ROOM_MENU_BUTTON : int
	{
		/// <summary>
		/// Indices into the room top panel's buttons, matching GetRoomCreateBtn, GetRoomInBtn and
		/// GetWatchButton.
		/// </summary>
		CREATE,
		IN,
		WATCH
	}
	
	/// <summary>
	/// The local notification type
	/// </summary>
	private enum Notification
	{
		/// <summary>
		/// Values are bit positions in NotificationMask, handled lowest first.
		/// </summary>
		Info = 0, // お知らせの通知
		PointSeasonChanged,
		Max
	}

	/// <summary>The footer menus as ChangeMenu and MyPageMenuIndex number them.</summary>
	public enum ButtonAction : int
	{
		/// <summary>
		/// Same index as the shop card in ButtonList.
		/// </summary>
		ACTION_SHOP = 5
	}
    #endregion
}
