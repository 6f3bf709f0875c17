/*
 * Runs the game's UI: the cached screen views, the scene-change sequence, every dialog it builds,
 * the loading overlays, fades, the top bar and footer, atlas bundle loading, and the account,
 * payment and URL dialogs. A scene change runs in this order: ChangeViewScene, then an optional
 * fade-out and music swap, then ChangeViewScene_OnFinishWait after a delay (hide or destroy old
 * views, release bundles, clear dialogs, show loading), then ChangeViewScene_Main (set the current
 * scene, reload atlases, open the view). A lock counter decides when the change ends. The change
 * itself, each music load or stop, and the new screen's OnReadyViewScene each hold a lock, and the
 * queued finish callbacks, the loading close and the new music run only when the last lock is
 * released. Views are cached by ViewScene in UIBaseList, and dialogs go into dialogObjList so a
 * scene change can destroy them all. Awake registers this instance with ToolboxGame, and
 * GetInstance and the static helpers reach it from there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard;
using Wizard.Battle.Recovery;
using Wizard.RoomMatch;

/// <summary>
/// There is one instance of this MonoBehaviour. Awake makes it the object GetInstance returns, and
/// Update runs the escape-key menu and the window resize step every frame.
/// </summary>
public class UIManager : MonoBehaviour, Cute.IManager
{
	/// <summary>
	/// Options for one ChangeViewScene call. The constructor's defaults give a full change: a 0.5 s
	/// wait, a fade-out, the loading icon, every view hidden, the current view destroyed and every
	/// dialog cleared.
	/// </summary>
	public class ChangeViewSceneParam
	{
		public Action OnChange { get; set; }

		public float WaitTime { get; set; }

		public bool IsFadeout { get; set; }

		/// <summary>
		/// When true, IsInactive_CurrentView and InactiveViewList are ignored, because
		/// ChangeViewScene_OnFinishWait checks this flag first.
		/// </summary>
		public bool IsInactive_AllView { get; set; }

		public bool IsInactive_CurrentView { get; set; }

		/// <summary>
		/// Extra views to hide during the change. It is read only when IsInactive_AllView is false,
		/// and null means none.
		/// </summary>
		public List<ViewScene> InactiveViewList { get; set; }

		/// <summary>
		/// Destroying the current view also releases the atlas bundles the next scene does not
		/// need. It is skipped when the current scene is MyPage, which stays resident.
		/// </summary>
		public bool IsDestroy_CurrentView { get; set; }

		public bool IsDestroy_AllDialog { get; set; }

		/// <summary>
		/// When both loading flags are true, IsShow_CardIntroduction wins and the battle loading
		/// screen is shown instead of the plain icon.
		/// </summary>
		public bool IsShow_LoadingIcon { get; set; }

		public bool IsShow_CardIntroduction { get; set; }

		/// <summary>
		/// A simple change skips the wait, fade, music swap, hiding, destroying and loading
		/// overlay, and takes no change lock. Only ChangeViewScene_Main runs.
		/// </summary>
		public bool IsSimpleChange { get; set; }

		/// <summary>
		/// Menu tab picked when the next scene is MyPage. Other scenes ignore it.
		/// </summary>
		public int MyPageMenuIndex { get; set; }

		public bool IsCutCardMotion { get; set; }

		/// <summary>
		/// Read only for scenes other than MyPage. It maps the next scene to a footer index through
		/// UpdateFooterMenuTexture.
		/// </summary>
		public bool IsUpdateFooterMenuTexture { get; set; }

		/// <summary>
		/// Gets the view's GameObject. A cached view gets it after being activated and before Open
		/// runs; a new view gets it right after it is instantiated.
		/// </summary>
		public Action<GameObject> BeforeOpening { get; set; }

		/// <summary>
		/// Queued with the change's finish callbacks, so it runs only after every change lock has
		/// been released.
		/// </summary>
		public Action OnFinishChangeView { get; set; }

		/// <summary>
		/// These defaults are used whenever ChangeViewScene gets a null param.
		/// </summary>
		public ChangeViewSceneParam()
		{
			OnChange = null;
			IsInactive_CurrentView = false;
			InactiveViewList = null;
			IsDestroy_CurrentView = true;
			IsSimpleChange = false;
			MyPageMenuIndex = 0;
			IsCutCardMotion = false;
			IsUpdateFooterMenuTexture = false;
			OnFinishChangeView = null;
			WaitTime = CHANGEVIEWSCENE_WAITTIME;
			IsFadeout = true;
			IsShow_LoadingIcon = true;
			IsShow_CardIntroduction = false;
			IsInactive_AllView = true;
			IsDestroy_AllDialog = true;
		}

		/// <summary>
		/// Starts the teardown with zero delay, no fade-out and no loading icon. The other flags
		/// keep their values.
		/// </summary>
		public void NotWait()
		{
			WaitTime = 0f;
			IsFadeout = false;
			IsShow_LoadingIcon = false;
		}
	}

	/// <summary>
	/// Level progress filled in by GetClassCharaExps. The Exp fields count from the start of the
	/// current level, not from zero.
	/// </summary>
	public class CharaExps
	{
		public int ClassLv;

		public int ExpInCurrentLv;

		public int MaxExpInCurrentLv;

		public float ExpRatioInCurrentLv;

		public int ExpRequiredInLvUp;
	}

	/// <summary>
	/// Callback type that receives the dialog standing in for a web view, so callers can change its
	/// buttons.
	/// </summary>
	public delegate void ActionWebviewOpen(DialogBase webviewDialog);

	/// <summary>
	/// Atlas bundle ids. GetSceneAssetPath builds file names from ToString().ToLower(), so renaming
	/// a member changes the bundle it loads. Max equals the number of members above it.
	/// </summary>
	public enum AssetBundleNames
	{
		MypageComon = 0,
		Battle = 1,
		BattleLang = 2,
		RoomMatch = 3,
		AreaSelect = 4,
		DeckEdit = 5,
		Arena = 6,
		Gacha = 7,
		Profile = 8,
		Ranking = 9,
		Friend = 10,
		Max = 11
	}

	private enum LayerType
	{
		Debug = 0,
		Fade = 1,
		System = 2,
		Talk = 3,
		Front = 4,
		BackGround = 5,
		GachaUI = 6,
		Max = 7
	}

	public enum UrlType
	{
		POLICY = 0,
		FACEBOOK = 1,
		RECOMMENDED_DEVICE = 2,
		GAME_GUIDE = 3,
		NICONICO = 4,
		NICONICO_PUBLISH = 5
	}

	/// <summary>
	/// Each member's name is also the prefab CreateView loads from Resources as "UI/" plus the
	/// name, so renaming a member breaks its view.
	/// </summary>
	public enum ViewScene
	{
		None = 0,
		Splash = 1,
		Title = 2,
		MyPage = 3,
		MyPageSub = 4,
		Battle = 5,
		Room = 6,
		RankMatch = 7,
		ClassSelectionPage = 8,
		AreaSelect = 9,
		SubStory = 10,
		Scenario = 11,
		Prologue = 12,
		Ending = 13,
		DeckList = 14,
		DeckCardEdit = 15,
		CardAllList = 16,
		CardDestruct = 17,
		TwoPick = 18,
		Convention = 19,
		Gacha = 20,
		BuildDeckPurchasePage = 21,
		CardSleevePurchasePage = 22,
		ClassSkinPurchasePage = 23,
		Profile = 24,
		Ranking = 25,
		Mission = 26,
		Mail = 27,
		Tutorial1 = 28,
		Tutorial2 = 29,
		Tutorial3 = 30,
		StoryTutorialElf = 31,
		StoryTutorialRoyal = 32,
		StoryTutorialWitch = 33,
		StoryTutorialDragon = 34,
		StoryTutorialNecromancer = 35,
		StoryTutorialVampire = 36,
		StoryTutorialBishop = 37,
		Friend = 38,
		LoginBonus = 39,
		Max = 40
	}

	/// <summary>
	/// Picks both the dialog title key in GetWebViewDialogTitleId and the URL text key in
	/// GetBrowserUrl. NONE has no entry in either switch.
	/// </summary>
	public enum WebViewType
	{
		NONE = 0,
		INFO = 1,
		HELP = 2,
		COPYRIGHT = 3,
		TOS = 4,
		PRIVACY_POLICY = 5,
		GACHARATE = 6,
		LEGALTEXT = 7,
		FUND_SETTLEMENT = 8
	}

	/// <summary>
	/// Alpha and fade-in duration in seconds that createInSceneLoading passes to FadeIn. The other
	/// overlays use their own literal values.
	/// </summary>
	private const float LOADINGINSCENE_ALPHA = 1f;

	private const float LOADINGINSCENE_PANELFADEINDUR = 0.1f;

	/// <summary>
	/// Sorting order given to the quit confirmation in OnApplicationQuit, together with panel depth
	/// 7000.
	/// </summary>
	private const int QUIT_DIALOG_SORTING_ORDER = 3;

	/// <summary>
	/// NGUI label color tags, placed inline in text to switch the color of what follows.
	/// </summary>
	public const string YELLOW_COLOR = "[ffca45]";

	public const string WHITE_COLOR = "[ffffff]";

	/// <summary>
	/// Each INPUT limit goes to UIInput.characterLimit in CreateInputDialogClose. The matching FIX
	/// limit is what OnTouchScreenKeyboardClose trims to on submit or deselect, so a deck name can
	/// be typed up to 30 characters but only 24 are kept. A FIX value of 0 skips the trim.
	/// </summary>
	public const int CHARALIMIT_INPUT_USERNAME = 24;

	public const int CHARALIMIT_INPUT_DECKNAME = 30;

	public const int CHARALIMIT_INPUT_TRANSITIONCODE = 16;

	public const int CHARALIMIT_INPUT_ACCOUNT = 0;

	public const int CHARALIMIT_INPUT_DECKCODE = 16;

	public const int CHARALIMIT_FIX_USERNAME = 12;

	public const int CHARALIMIT_FIX_DECKNAME = 24;

	public const int CHARALIMIT_FIX_TRANSITIONCODE = 16;

	public const int CHARALIMIT_FIX_ACCOUNT = 0;

	public const int CHARALIMIT_FIX_DECKCODE = 16;

	/// <summary>
	/// Keyboard types meant to be passed with the matching limits to CreateInputDialogClose.
	/// </summary>
	public const UIInput.KeyboardType KEYBOARD_USERNAME = UIInput.KeyboardType.Default;

	public const UIInput.KeyboardType KEYBOARD_DECKNAME = UIInput.KeyboardType.Default;

	public const UIInput.KeyboardType KEYBOARD_DECKCODE = UIInput.KeyboardType.EmailAddress;

	public const UIInput.KeyboardType KEYBOARD_TRANSITIONCODE = UIInput.KeyboardType.EmailAddress;

	public const UIInput.KeyboardType KEYBOARD_ACCOUNT = UIInput.KeyboardType.EmailAddress;

	private const float FLICK_THRESHOLD = 50f;

	private const float TOUCH_INVALID_TIME = 1f;

	private const int NICONICO_NOTIFICATION_URLDIALOG_DEPTH = 3000;

	private const int URL_DIALOG_DEPTH = 3000;

	/// <summary>
	/// Default WaitTime of ChangeViewSceneParam: the seconds between starting the fade-out and
	/// tearing down the old view.
	/// </summary>
	private const float CHANGEVIEWSCENE_WAITTIME = 0.5f;

	[SerializeField]
	private Wizard.Footer prefabFooter;

	/// <summary>
	/// Created on first access through the _Footer property. DisposeFooterMenu sets it back to
	/// null, and the next access builds a new footer.
	/// </summary>
	private Wizard.Footer m_Footer;

	[SerializeField]
	private GameObject m_myPageUICameraObj;

	[SerializeField]
	private DialogBase dialogOriginalClose;

	[SerializeField]
	private NguiObjs dialogInputOriginalClose;

	[SerializeField]
	private Wizard.DrumrollDialog _dialogDrumrollOriginal;

	[SerializeField]
	private GameObject roomIdInputObj;

	/// <summary>
	/// Every dialog built here, in creation order. An entry compares equal to null once destroyed
	/// elsewhere, so readers skip or prune such entries. dialogAllClear replaces the whole list.
	/// </summary>
	private List<DialogBase> dialogObjList;

	[SerializeField]
	private GameObject frontLayer;

	[SerializeField]
	private GameObject SystemLayer;

	private Camera frontCamera;

	[SerializeField]
	private LoadingBase LoadingInDownLoad;

	/// <summary>
	/// Each *Obj overlay field holds an instance of the matching prefab. It is created on first
	/// show, parented to LoadingLayer, and then reused by fading it in and out.
	/// </summary>
	private LoadingBase LoadingObjInDownLoad;

	[SerializeField]
	private LoadingInScene lodingInScene;

	private LoadingInScene lodingInSceneObj;

	/// <summary>
	/// Set by any createInSceneLoading call that passes force. While it is set,
	/// closeInSceneLoading(false) leaves the overlay up. It is cleared when the overlay actually
	/// closes.
	/// </summary>
	private bool lodingInSceneForce;

	/// <summary>
	/// Same force rule for the center overlay, applied by createInSceneCenterLoading and
	/// closeInSceneCenterLoading.
	/// </summary>
	private bool lodingInSceneCenterForce;

	[SerializeField]
	private LoadingInScene lodingInSceneCenter;

	private LoadingInScene lodingInSceneCenterObj;

	[SerializeField]
	private LoadingInScene lodingInSceneMatching;

	private LoadingInScene lodingInSceneMatchingObj;

	[SerializeField]
	private LoadingInScene lodingInSceneBattle;

	private LoadingInScene lodingInSceneBattleObj;

	[SerializeField]
	private LoadingInScene notNetwork;

	private LoadingInScene notNetworkObj;

	[SerializeField]
	private GameObject LoadingLayer;

	[SerializeField]
	private GameObject NotTouchOriginal;

	/// <summary>
	/// Full-screen blocker, created on the first OpenNotTouch or offNotTouch. IsTouchable reads its
	/// active state.
	/// </summary>
	private GameObject NotTouch;

	[SerializeField]
	private FadeManager feadOriginal;

	/// <summary>
	/// Single fade overlay shared by all fade calls, created on first use by CreatFadeObj.
	/// </summary>
	private FadeManager nowFadeObj;

	[SerializeField]
	private MyPageUINew myPageOriginal;

	private MyPageUINew mypageObj;

	[SerializeField]
	private GameObject MyPageLayer;

	[SerializeField]
	public UIRoot UIManagerRoot;

	[SerializeField]
	public Transform UIRootLoadingTransform;

	[SerializeField]
	public Camera UIRootLoadingCamera;

	[SerializeField]
	private GameObject _support;

	[SerializeField]
	private Wizard.UI.ReportToManagement.DialogReportToManagement _reportToManagementDialogParts;

	[SerializeField]
	private Wizard.RewardBase _rewardBase;

	[SerializeField]
	private Wizard.RankWinnerReward _rankWinnerReward;

	[SerializeField]
	private GameObject _preventTouchCollider;

	/// <summary>
	/// Kept from AddAccountBySocialAccountExecute so that ShowAccountChainResult can read the
	/// rewards earned by linking.
	/// </summary>
	private UpdateSocialAccountTask _updateSocialAccountTask;

	private UIBase_CardManager uiCardManager;

	[SerializeField]
	private NguiObjs OriginalTopBar;

	private NguiObjs TopBar;

	[SerializeField]
	private GameObject FirstTipsPrefab;

	private GameObject FirstTipsObject;

	[SerializeField]
	private GameObject VideoHostingSettingRootPrefab;

	[SerializeField]
	private GameObject VideoHostingHUDPrefab;

	private VideoHostingHUD VideoHostingHUDObject;

	private WindowResize _windowResize;

	/// <summary>
	/// True while the crystal purchase dialog built by openItemList is open. Its OnClose sets it
	/// back to false.
	/// </summary>
	public bool IsCrystalDialogExe;

	/// <summary>
	/// The escape-key menu currently shown, kept so a second Escape press can close it.
	/// </summary>
	private DialogBase _keyOpenMenuDialog;

	/// <summary>
	/// Static, so it lasts for the whole process. Once it is true, OnApplicationQuit lets the quit
	/// go through.
	/// </summary>
	private static bool _canQuit;

	private DialogBase _quitDialog;

	/// <summary>
	/// Makes DestroyWebView run once per web view dialog. OpenWebView_Inner resets it to false.
	/// </summary>
	private bool _isDestroyedWebView;

	private DialogBase _webViewDialog;

	private GameObject[] RootObjects;

	/// <summary>
	/// Last percent given to UpdateLoadingNum, used as the start of the next tween. createLoding
	/// resets it to 0.
	/// </summary>
	private int LoadingCnt;

	/// <summary>
	/// Money labels of every top bar, added by CreateTopBar and refreshed by UpDateCrystalNum and
	/// UpDateRupyNum. Labels that have been destroyed stay in the lists and are skipped.
	/// </summary>
	public IList<UILabel> m_CrystalLabelList = new List<UILabel>();

	public IList<UILabel> m_RupyLabelList = new List<UILabel>();

	private Transform creatSceneUIPoint;

	/// <summary>
	/// Cache of instantiated views by scene. CreateView uses Add, which throws on a duplicate key,
	/// so each scene has at most one entry.
	/// </summary>
	private IDictionary<ViewScene, UIBase> UIBaseList;

	/// <summary>
	/// Changed only in ChangeViewScene_Main. During ChangeViewScene_OnFinishWait it still names the
	/// scene being left.
	/// </summary>
	private ViewScene nowScene;

	/// <summary>
	/// Keyed by the scene that was current when setBackScene ran, not by the view's own scene.
	/// </summary>
	public Dictionary<ViewScene, UIBase> BackSceneDict = new Dictionary<ViewScene, UIBase>();

	/// <summary>
	/// Parameter used by the top bar back button, stored per current scene. The first value set for
	/// a scene stays until RemoveNowSceneBackButtonParameter removes it.
	/// </summary>
	public Dictionary<ViewScene, ChangeViewSceneParam> TopBarBackParameterDict = new Dictionary<ViewScene, ChangeViewSceneParam>();

	[SerializeField]
	private DeckListMenuUI DeckSelectOriginal;

	private DeckListMenuUI DeckListClone;

	/// <summary>
	/// Open deck dialogs, newest first. Each one removes itself when it closes.
	/// </summary>
	private List<DialogBase> deckDialogList;

	[SerializeField]
	private DeckCreateMenuUI _deckCreateMenuOriginal;

	[SerializeField]
	private SwitchLanguage _switchLanguageOriginal;

	[SerializeField]
	private Wizard.Dialog.Setting.SettingBase settingBaseOriginal;

	[SerializeField]
	private Wizard.Dialog.Setting.SettingFirstBattle _firstSettingOriginal;

	[SerializeField]
	private BuyCrystal buyCrystalOriginal;

	[SerializeField]
	private Wizard.AccountBase accountBaseOriginal;

	[SerializeField]
	private FriendBase friendBaseOriginal;

	[SerializeField]
	private GameObject replayDialogPrefab;

	private List<UIAtlas> Asset_Atlas = new List<UIAtlas>();

	/// <summary>
	/// Locks still held by the scene change in progress. Each ChangeViewScene sets it back to zero.
	/// </summary>
	private int m_LockCountOnChangeView;

	/// <summary>
	/// Music to start when the last lock is released. It stays NONE when ChangeViewScene_Bgm leaves
	/// the music unchanged.
	/// </summary>
	private Bgm.BGM_TYPE m_BgmOnChangeView;

	/// <summary>
	/// Callbacks that run once, in queue order, when the lock count drops to zero or below; the
	/// field is then cleared.
	/// </summary>
	private Action m_OnFinishChangeView;

	private List<UnityEngine.Object[]> assetBundleDatas;

	/// <summary>
	/// True once AssetBundleLoad has loaded the atlas set. ChangeViewScene_Main sets it to false
	/// before reloading and then polls it.
	/// </summary>
	private bool isAsseBundleEnd;

	/// <summary>
	/// File names of the current bundle load group. AssetBundleLoad rebuilds it from the target set
	/// on each call.
	/// </summary>
	private List<string> UIAssetPath;

	/// <summary>
	/// Bundles loaded and not yet released. AssetBundleLeaveRemove compares it with what the next
	/// scene needs.
	/// </summary>
	protected HashSet<AssetBundleNames> _loadedAtlasHash = new HashSet<AssetBundleNames>();

	/// <summary>
	/// Set by createAccount. The social-account confirm dialogs take different branches when it is
	/// None_Transition.
	/// </summary>
	private AccountBase.TransitionOriginalScreen TransitionFromScreen;

	/// <summary>
	/// Account type the player picked. It selects the texts, the sign-out call and the request
	/// parameters used by the account methods.
	/// </summary>
	public CuteNetworkDefine.ACCOUNT_TYPE PressedTransitongButton;

	/// <summary>
	/// GetBgmList returns these arrays by reference, and ChangeViewScene_Bgm compares them by
	/// reference, so scenes that share a list keep the music playing. The first element of each
	/// list is the track played after the change.
	/// </summary>
	private Bgm.BGM_TYPE[] m_BattleBgmList = new Bgm.BGM_TYPE[2]
	{
		Bgm.BGM_TYPE.BATTLE,
		Bgm.BGM_TYPE.SYS_WIN_LOOP
	};

	private Bgm.BGM_TYPE[] m_ArenaBgmList = new Bgm.BGM_TYPE[1]
	{
		Bgm.BGM_TYPE.BATTLE_STANDBY
	};

	private Bgm.BGM_TYPE[] m_TitleBgmList = new Bgm.BGM_TYPE[1]
	{
		Bgm.BGM_TYPE.TITLE
	};

	private Bgm.BGM_TYPE[] m_HomeBgmList = new Bgm.BGM_TYPE[1]
	{
		Bgm.BGM_TYPE.HOME
	};

	/// <summary>
	/// Error flags set by CommonRetry and CommonResetGame. When isNoAvailMemory is true, the dialog
	/// and loading creators that check it return without building anything.
	/// </summary>
	public bool isErrorProc;

	public bool isRetryProc;

	public bool isNoAvailMemory;

	private static Action ims;

	/// <summary>
	/// Static backing for ApplicationHasFocus, updated by OnApplicationFocus.
	/// </summary>
	private static bool _applicationHasFocus = true;

	/// <summary>
	/// First access instantiates the footer prefab under the MyPage UI camera object, with its menu
	/// hidden.
	/// </summary>
	public Wizard.Footer _Footer
	{
		get
		{
			if (m_Footer == null)
			{
				m_Footer = NGUITools.AddChild(m_myPageUICameraObj, prefabFooter.gameObject).GetComponent<Wizard.Footer>();
				m_Footer._footerMenuObj.SetActive(false);
			}
			return m_Footer;
		}
	}

	public void DisposeFooterMenu()
	{
		if (m_Footer != null)
		{
			UnityEngine.Object.Destroy(m_Footer.gameObject);
			m_Footer = null;
		}
	}

	public GameObject MyPageUICameraObj => m_myPageUICameraObj;

	/// <summary>
	/// Returns the newest dialog that is still alive, and removes destroyed entries from
	/// dialogObjList while scanning. Returns null if none remain. Example: [A, destroyed, B]
	/// becomes [A, B] and B is returned.
	/// </summary>
	public DialogBase NowOpenDialog
	{
		get
		{
			int count = dialogObjList.Count;
			for (int i = 0; i < count; i++)
			{
				// Stepping i and count back one keeps the scan on the element that shifted into
				// slot i.
				if (dialogObjList[i] == null)
				{
					dialogObjList.RemoveAt(i);
					i--;
					count--;
				}
			}
			if (count <= 0)
			{
				return null;
			}
			return dialogObjList[count - 1];
		}
	}

	/// <summary>
	/// True if any tracked dialog is active in the hierarchy. A dialog that wraps a card detail is
	/// judged by the card detail's object, because CreateDialogBaseOpenCardDetail leaves the dialog
	/// itself inactive.
	/// </summary>
	public bool IsNowOpenActiveDialog()
	{
		int count = dialogObjList.Count;
		for (int i = 0; i < count; i++)
		{
			if (dialogObjList[i] == null)
			{
				continue;
			}
			if (dialogObjList[i].cardDetailDialog == null)
			{
				if (dialogObjList[i].gameObject.activeInHierarchy)
				{
					return true;
				}
			}
			else if (dialogObjList[i].cardDetailDialog.gameObject.activeInHierarchy)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Makes an inactive, unparented dialog that stands for a card detail view. Registering it lets
	/// IsNowOpenActiveDialog see the card detail and lets dialogAllClear destroy it.
	/// </summary>
	public DialogBase CreateDialogBaseOpenCardDetail(CardDetailUI detailUI)
	{
		DialogBase dialogBase = UnityEngine.Object.Instantiate(dialogOriginalClose);
		dialogBase.cardDetailDialog = detailUI;
		dialogBase.InactiveBackView();
		dialogBase.gameObject.SetActive(value: false);
		dialogObjList.Add(dialogBase);
		return dialogBase;
	}

	/// <summary>
	/// The dialog from the most recent CreateDeckDialog call.
	/// </summary>
	public DialogBase DeckDialog { get; protected set; }

	public DialogBase QuitDialog => _quitDialog;

	public static bool CanQuit => _canQuit;

	/// <summary>
	/// _canQuit is set first so that OnApplicationQuit returns early instead of cancelling the quit
	/// to ask for confirmation.
	/// </summary>
	public static void ApplicationQuit()
	{
		_canQuit = true;
		Application.Quit();
	}

	public bool ApplicationHasFocus
	{
		get
		{
			return _applicationHasFocus;
		}
		private set
		{
			_applicationHasFocus = value;
		}
	}

	public bool isBattleRecovery { get; set; }

	public bool isRecoveryRetire { get; set; }

	/// <summary>
	/// The escape-key check runs before the window resize step, every frame.
	/// </summary>
	private void Update()
	{
		HandleEscapeDialog();
		_windowResize.Update();
	}

	/// <summary>
	/// With isload false it returns a bundle file name: the prefix ui_ or uilang_, the lower-cased
	/// name, then .unity3d. Battle gives ui_battle.unity3d and BattleLang gives
	/// uilang_battlelang.unity3d. With isload true it returns the resource path of the atlas object
	/// inside the loaded group: a folder chosen by assetname plus the enum name or
	/// singlebundlename. A case with no match returns the empty string.
	/// </summary>
	public string GetSceneAssetPath(AssetBundleNames assetname, string singlebundlename = "", bool isload = false)
	{
		string text = string.Empty;
		if (isload)
		{
			// A null or empty singlebundlename uses the enum name as the asset name: Arena gives
			// Ui/TextureAtlas/ArenaTextureAtlas/Arena.
			if (string.IsNullOrEmpty(singlebundlename))
			{
				switch (assetname)
				{
				case AssetBundleNames.MypageComon:
					text = "Ui/TextureAtlas/MyPageSubTextureAtlas/" + assetname;
					break;
				case AssetBundleNames.Battle:
					text = "Ui/TextureAtlas/BattleTextureAtlas/" + assetname;
					break;
				case AssetBundleNames.BattleLang:
					text = "Uilang/TextureAtlas/BattleLangTextureAtlas/" + assetname;
					break;
				case AssetBundleNames.Arena:
					text = "Ui/TextureAtlas/ArenaTextureAtlas/" + assetname;
					break;
				case AssetBundleNames.Gacha:
					text = "Ui/TextureAtlas/GachaTextureAtlas/" + assetname;
					break;
				case AssetBundleNames.RoomMatch:
					text = "Ui/TextureAtlas/RoomMatchAtlas/" + assetname;
					break;
				case AssetBundleNames.AreaSelect:
					text = "Ui/TextureAtlas/AreaSelectTextureAtlas/" + assetname;
					break;
				case AssetBundleNames.DeckEdit:
					text = "Ui/TextureAtlas/DeckEditTextureAtlas/" + assetname;
					break;
				case AssetBundleNames.Profile:
					text = "Ui/TextureAtlas/Profile/" + assetname;
					break;
				case AssetBundleNames.Ranking:
					text = "Ui/TextureAtlas/Ranking/" + assetname;
					break;
				case AssetBundleNames.Friend:
					text = "Ui/TextureAtlas/Friend/" + assetname;
					break;
				}
			}
			else
			{
				switch (assetname)
				{
				case AssetBundleNames.MypageComon:
					text = "Ui/TextureAtlas/MyPageSubTextureAtlas/" + singlebundlename;
					break;
				case AssetBundleNames.Battle:
					text = "Ui/TextureAtlas/BattleTextureAtlas/" + singlebundlename;
					break;
				case AssetBundleNames.BattleLang:
					text = "Uilang/TextureAtlas/BattleLangTextureAtlas/" + singlebundlename;
					break;
				case AssetBundleNames.Arena:
					text = "Ui/TextureAtlas/ArenaTextureAtlas/" + singlebundlename;
					break;
				case AssetBundleNames.Gacha:
					text = "Ui/TextureAtlas/GachaTextureAtlas/" + singlebundlename;
					break;
				case AssetBundleNames.RoomMatch:
					text = "Ui/TextureAtlas/RoomMatchAtlas/" + singlebundlename;
					break;
				case AssetBundleNames.AreaSelect:
					text = "Ui/TextureAtlas/AreaSelectTextureAtlas/" + singlebundlename;
					break;
				case AssetBundleNames.Profile:
					text = "Ui/TextureAtlas/Profile/" + singlebundlename;
					break;
				case AssetBundleNames.Ranking:
					text = "Ui/TextureAtlas/Ranking/" + singlebundlename;
					break;
				case AssetBundleNames.Friend:
					text = "Ui/TextureAtlas/Friend/" + singlebundlename;
					break;
				}
			}
		}
		else
		{
			string text2 = "ui_";
			string text3 = string.Empty;
			if (string.IsNullOrEmpty(singlebundlename))
			{
				if (assetname == AssetBundleNames.BattleLang)
				{
					text2 = "uilang_";
				}
				text3 = assetname.ToString().ToLower();
			}
			else
			{
				// With a custom name, the uilang_ prefix depends on that name containing
				// battlelang in any letter case, not on assetname.
				if (singlebundlename.ToString().ToLower().Contains("battlelang"))
				{
					text2 = "uilang_";
				}
				text3 = singlebundlename.ToString().ToLower();
			}
			text = text2 + text3 + ".unity3d";
		}
		return text;
	}

	/// <summary>
	/// Order matters here. creatSceneUIPoint and UIBaseList must exist before any view opens, and
	/// registering with ToolboxGame is what makes GetInstance return this object. The dialog list,
	/// front camera, card manager and window resizer are set up here too.
	/// </summary>
	private void Awake()
	{
		Global.GAME_FONT = null;
		Global.GAME_FONT_NAME = "A-OTF-KaiminTuStd-Bold";
		// Views, the touch blocker, first tips and the video hosting HUD are all parented to this
		// child.
		creatSceneUIPoint = base.transform.FindChild("UIRoot/CameraUI");
		UIBaseList = new Dictionary<ViewScene, UIBase>();
		Wizard.ToolboxGame.UIManager = this;
		Wizard.ToolboxGame.DestroyNetworkAgent();
		SetDeviceOrientation();
		dialogObjList = new List<DialogBase>();
		frontCamera = frontLayer.GetComponent<Camera>();
		uiCardManager = GetComponent<UIBase_CardManager>();
		lodingInSceneObj = null;
		_windowResize = new WindowResize();
		StartCoroutine(WaitUntilLoadComplete());
	}

	private void Start()
	{
	}

	private void OnDestroy()
	{
	}

	public Camera getCamera()
	{
		return frontCamera;
	}

	public static UIManager GetInstance()
	{
		return Wizard.ToolboxGame.UIManager;
	}

	/// <summary>
	/// Yields every frame until Global.IS_LOAD_ALLDONE is true, then ends.
	/// </summary>
	private IEnumerator WaitUntilLoadComplete()
	{
		while (!Global.IS_LOAD_ALLDONE)
		{
			yield return null;
		}
	}

	/// <summary>
	/// True while a scene change still holds locks.
	/// </summary>
	public bool IsLocked()
	{
		return m_LockCountOnChangeView > 0;
	}

	/// <summary>
	/// Loads the current scene's atlas bundles as one async group, then pulls out each atlas object
	/// and records it in Asset_Atlas and _loadedAtlasHash. If an earlier load finished and a
	/// callback is given, the callback runs at once and nothing is reloaded; with no callback a
	/// load always runs. While tutorial_step is not 100, the AreaSelect and Battle atlases are
	/// added whatever the scene.
	/// </summary>
	public void AssetBundleLoad(Action callback = null)
	{
		if (isAsseBundleEnd && callback != null)
		{
			callback();
			return;
		}
		// The first call creates the lists; later calls clear them before rebuilding.
		if (UIAssetPath == null)
		{
			UIAssetPath = new List<string>();
			Asset_Atlas = new List<UIAtlas>();
		}
		else
		{
			UIAssetPath.Clear();
			Asset_Atlas.Clear();
			Toolbox.ResourcesManager.RemoveAssetGroup(UIAssetPath);
		}
		HashSet<AssetBundleNames> loadTargetAssetBundleSet = GetLoadTargetAssetBundleSet(GetCurrentScene());
		if (Wizard.Data.Load != null && Wizard.Data.Load.data != null && Wizard.Data.Load.data.user_tutorial.tutorial_step != 100)
		{
			loadTargetAssetBundleSet.Add(AssetBundleNames.AreaSelect);
			loadTargetAssetBundleSet.Add(AssetBundleNames.Battle);
		}
		UpdateAssetPathFromAssetBundleNames(loadTargetAssetBundleSet);
		// The delegate runs once the group has loaded. The end flag is set only after Asset_Atlas
		// is filled, so anything polling getAssetBundleEnd sees a complete list.
		StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(UIAssetPath, delegate
		{
			foreach (AssetBundleNames item in loadTargetAssetBundleSet)
			{
				UnityEngine.Object obj = Toolbox.ResourcesManager.LoadObject<GameObject>(GetSceneAssetPath(item, null, isload: true));
				AddAssetObjList(obj);
			}
			isAsseBundleEnd = true;
			foreach (AssetBundleNames item2 in loadTargetAssetBundleSet)
			{
				_loadedAtlasHash.Add(item2);
			}
			if (callback != null)
			{
				callback();
			}
		}, isMultiAtlas: true));
	}

	/// <summary>
	/// Releases loaded atlas bundles that inLeaveScene does not use. The scene passed in is the one
	/// whose bundles stay, and ChangeViewScene_OnFinishWait passes the scene being entered.
	/// MyPage's bundles are kept unless inResidentMenuFileDelete is true. Example: loaded
	/// {MypageComon, Gacha}, entering Battle, which needs {Battle, BattleLang, Arena}; MypageComon
	/// is kept as resident, so only ui_gacha.unity3d is removed and unmarked.
	/// </summary>
	public void AssetBundleLeaveRemove(ViewScene inLeaveScene, bool inResidentMenuFileDelete = false)
	{
		HashSet<AssetBundleNames> loadTargetAssetBundleSet = GetLoadTargetAssetBundleSet(inLeaveScene);
		HashSet<AssetBundleNames> removeSet = new HashSet<AssetBundleNames>(_loadedAtlasHash);
		removeSet.ExceptWith(loadTargetAssetBundleSet);
		List<string> list = new List<string>(removeSet.ToList().Count);
		if (!inResidentMenuFileDelete)
		{
			HashSet<AssetBundleNames> residentAssetBundleSet = GetLoadTargetAssetBundleSet(GetFileResidentInMenu());
			removeSet.ExceptWith(residentAssetBundleSet);
		}
		foreach (AssetBundleNames item in removeSet)
		{
			list.Add(GetSceneAssetPath(item, null));
		}
		if (list.Count != 0)
		{
			Toolbox.ResourcesManager.RemoveAssetGroup(list);
		}
		foreach (AssetBundleNames item in removeSet)
		{
			AssetBundleNames loop_name = item;
			// Each released bundle is taken out of _loadedAtlasHash so later comparisons no longer
			// count it.
			_loadedAtlasHash.RemoveWhere((AssetBundleNames x) => (x == loop_name) ? true : false);
		}
	}

	/// <summary>
	/// MyPage is the resident scene. A scene change never destroys its view, and by default
	/// AssetBundleLeaveRemove keeps its bundles.
	/// </summary>
	private ViewScene GetFileResidentInMenu()
	{
		return ViewScene.MyPage;
	}

	/// <summary>
	/// Maps a scene to the atlas bundles it needs. Scenes not listed, and those in the final empty
	/// case group, get an empty set. Battle and RankMatch need three bundles each.
	/// </summary>
	private HashSet<AssetBundleNames> GetLoadTargetAssetBundleSet(ViewScene scene)
	{
		HashSet<AssetBundleNames> hashSet = new HashSet<AssetBundleNames>();
		switch (scene)
		{
		case ViewScene.MyPage:
		case ViewScene.MyPageSub:
			hashSet.Add(AssetBundleNames.MypageComon);
			break;
		case ViewScene.Battle:
		case ViewScene.RankMatch:
			hashSet.Add(AssetBundleNames.Battle);
			hashSet.Add(AssetBundleNames.BattleLang);
			hashSet.Add(AssetBundleNames.Arena);
			break;
		case ViewScene.Room:
			hashSet.Add(AssetBundleNames.RoomMatch);
			break;
		case ViewScene.DeckCardEdit:
		case ViewScene.CardAllList:
		case ViewScene.CardDestruct:
			hashSet.Add(AssetBundleNames.DeckEdit);
			break;
		case ViewScene.AreaSelect:
			hashSet.Add(AssetBundleNames.AreaSelect);
			break;
		case ViewScene.Gacha:
		case ViewScene.BuildDeckPurchasePage:
		case ViewScene.CardSleevePurchasePage:
		case ViewScene.ClassSkinPurchasePage:
			hashSet.Add(AssetBundleNames.Gacha);
			break;
		case ViewScene.TwoPick:
			hashSet.Add(AssetBundleNames.Arena);
			break;
		case ViewScene.Ranking:
			hashSet.Add(AssetBundleNames.Ranking);
			break;
		case ViewScene.Profile:
			hashSet.Add(AssetBundleNames.Profile);
			break;
		case ViewScene.Friend:
			hashSet.Add(AssetBundleNames.Friend);
			break;
		case ViewScene.DeckList:
		case ViewScene.SubStory:
		case ViewScene.Scenario:
		case ViewScene.Prologue:
		case ViewScene.Ending:
		case ViewScene.Mission:
		case ViewScene.Mail:
			break;
		}
		return hashSet;
	}

	private void UpdateAssetPathFromAssetBundleNames(HashSet<AssetBundleNames> assetBundleNameSet)
	{
		UIAssetPath.Clear();
		foreach (AssetBundleNames item in assetBundleNameSet)
		{
			string sceneAssetPath = GetSceneAssetPath(item);
			UIAssetPath.Add(sceneAssetPath);
		}
	}

	/// <summary>
	/// Adds the UIAtlas on a loaded GameObject to Asset_Atlas. A null object, or one that is not a
	/// GameObject, throws inside the try and is dropped. An object without a UIAtlas is also
	/// skipped.
	/// </summary>
	private void AddAssetObjList(UnityEngine.Object listData)
	{
		UnityEngine.Object @object = listData;
		try
		{
			GameObject gameObject = (GameObject)(object)@object;
			UIAtlas component = gameObject.GetComponent<UIAtlas>();
			if (component != null)
			{
				Asset_Atlas.Add(component);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Returns the live list, not a copy. AssetBundleLoad clears and refills it.
	/// </summary>
	public List<UIAtlas> GetAtlasList()
	{
		return Asset_Atlas;
	}

	public bool getAssetBundleEnd()
	{
		return isAsseBundleEnd;
	}

	public void setAssetBundleEnd(bool flag)
	{
		isAsseBundleEnd = flag;
	}

	/// <summary>
	/// A cached view is activated, handed to beforeOpening, then opened. An uncached scene goes to
	/// CreateView, which does not call Open.
	/// </summary>
	private UIBase ViewOpen(ViewScene openScene, Action<GameObject> beforeOpening = null)
	{
		if (UIBaseList.ContainsKey(openScene))
		{
			UIBaseList[openScene].gameObject.SetActive(value: true);
			beforeOpening?.Invoke(UIBaseList[openScene].gameObject);
			UIBaseList[openScene].Open();
			return UIBaseList[openScene];
		}
		return CreateView(openScene, beforeOpening);
	}

	/// <summary>
	/// Instantiates the Resources prefab UI/ plus the scene name (ViewScene.DeckList loads
	/// UI/DeckList) under creatSceneUIPoint, at zero position and unit scale. It runs
	/// beforeOpening, then activates the view and caches it. Logs an error and returns null if the
	/// prefab is not found.
	/// </summary>
	private UIBase CreateView(ViewScene scene, Action<GameObject> beforeOpening = null)
	{
		string text = scene.ToString();
		GameObject original = (GameObject)Resources.Load("UI/" + text);
		if (original == null)
		{
			Debug.LogError(string.Empty + text + " そのようなUIシーンプレハブは存在しません ");
			return null;
		}
		GameObject gameObject = UnityEngine.Object.Instantiate(original);
		gameObject.transform.parent = creatSceneUIPoint;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject.name = text;
		beforeOpening?.Invoke(gameObject);
		UIBase component = gameObject.GetComponent<UIBase>();
		component.gameObject.SetActive(value: true);
		UIBaseList.Add(scene, component);
		return component;
	}

	/// <summary>
	/// The entry is removed first, so GetUIBase and isViewOpen already report the view gone while
	/// deleteAction and Close run. Then the object is destroyed and the scene's bundle files are
	/// unloaded through AssetManager. Unknown scenes are ignored.
	/// </summary>
	public void DestroyView(ViewScene scene)
	{
		if (UIBaseList.ContainsKey(scene))
		{
			UIBase uIBase = UIBaseList[scene];
			UIBaseList.Remove(scene);
			uIBase.deleteAction();
			uIBase.Close();
			UnityEngine.Object.Destroy(uIBase.gameObject);
			HashSet<AssetBundleNames> loadTargetAssetBundleSet = GetLoadTargetAssetBundleSet(scene);
			foreach (AssetBundleNames item in loadTargetAssetBundleSet)
			{
				string sceneAssetPath = GetSceneAssetPath(item);
				Toolbox.AssetManager.UnloadAsset(sceneAssetPath);
			}
		}
	}

	private void DestroyView(List<ViewScene> sceneList)
	{
		for (int i = 0; i < sceneList.Count; i++)
		{
			DestroyView(sceneList[i]);
		}
	}

	/// <summary>
	/// The keys are copied first because DestroyView removes entries from UIBaseList during the
	/// loop.
	/// </summary>
	public void DestroyViewAll()
	{
		DestroyView(new List<ViewScene>(UIBaseList.Keys));
	}

	/// <summary>
	/// For MyPageSub the answer comes from MyPageUINew.IsShowOther, not from the object's active
	/// state.
	/// </summary>
	public bool isViewOpen(ViewScene scene)
	{
		if (UIBaseList.ContainsKey(scene))
		{
			if (scene == ViewScene.MyPageSub)
			{
				return IsShowMyPageSubOther();
			}
			if (UIBaseList[scene].gameObject.activeSelf)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Calls Close, then deactivates the object only if the scene is still registered, because the
	/// entry may have been removed during Close.
	/// </summary>
	public void OffView(ViewScene scene)
	{
		if (UIBaseList.ContainsKey(scene))
		{
			UIBase uIBase = UIBaseList[scene];
			uIBase.Close();
			if (UIBaseList.ContainsKey(scene))
			{
				uIBase.gameObject.SetActive(value: false);
			}
		}
	}

	private void OffView(List<ViewScene> sceneList)
	{
		for (int i = 0; i < sceneList.Count; i++)
		{
			OffView(sceneList[i]);
		}
	}

	/// <summary>
	/// The keys are copied because each OffView call may change UIBaseList.
	/// </summary>
	public void OffViewAll()
	{
		OffView(new List<ViewScene>(UIBaseList.Keys));
	}

	/// <summary>
	/// Hides every cached view except the given scene.
	/// </summary>
	public void OffViewAllOutside(ViewScene scene)
	{
		OffView(new List<ViewScene>(from x in UIBaseList.Keys
			where x != scene
			select x));
	}

	public UIBase GetUIBase(ViewScene scene)
	{
		if (UIBaseList.ContainsKey(scene))
		{
			return UIBaseList[scene];
		}
		return null;
	}

	/// <summary>
	/// Waits for the view's assetSetting coroutine, then calls callback. The scene must be
	/// registered, or the indexer throws.
	/// </summary>
	public IEnumerator SetUIAtlas(ViewScene scene, Action callback)
	{
		yield return (StartCoroutine(UIBaseList[scene].assetSetting()));
		callback();
	}

	/// <summary>
	/// Starts a scene change. It first zeroes the lock count, the pending music and the finish
	/// callbacks, dropping any state left by a change still in progress; a None target then
	/// returns. A full change takes one lock for the new screen, starts the fade-out, lets
	/// ChangeViewScene_Bgm add its locks, takes one more lock for the teardown, and runs
	/// ChangeViewScene_OnFinishWait after WaitTime. Example, home to battle: 1 + 2 music loads + 1
	/// stop + 1 = 5 locks.
	/// </summary>
	public void ChangeViewScene(ViewScene nextScene, ChangeViewSceneParam param = null)
	{
		m_LockCountOnChangeView = 0;
		m_BgmOnChangeView = Bgm.BGM_TYPE.NONE;
		m_OnFinishChangeView = null;
		if (nextScene == ViewScene.None)
		{
			return;
		}
		if (param == null)
		{
			param = new ChangeViewSceneParam();
		}
		// The caller's finish callback is queued first, ahead of any fade-in or callbacks that
		// OnReadyViewScene adds later.
		m_OnFinishChangeView = (Action)Delegate.Combine(m_OnFinishChangeView, param.OnFinishChangeView);
		// A simple change takes no lock. A later OnReadyViewScene then brings the count to -1,
		// which is still at or below zero, so the queued callbacks run at once.
		if (param.IsSimpleChange)
		{
			StartCoroutine(ChangeViewScene_Main(nextScene, param));
			return;
		}
		Increment_LockCountChangeView();
		if (param.IsFadeout)
		{
			CreatFadeClose();
		}
		ChangeViewScene_Bgm(nextScene, param);
		Increment_LockCountChangeView();
		// The teardown starts only after WaitTime, so the fade-out started above plays before the
		// old view is removed.
		StartCoroutine(Timer.DelayMethod(param.WaitTime, delegate
		{
			StartCoroutine(ChangeViewScene_OnFinishWait(nextScene, param));
		}));
	}

	/// <summary>
	/// The new screen calls this once it is ready. It releases the second lock taken by
	/// ChangeViewScene. With isFadein, the fade-in is queued as a finish callback, so it starts
	/// only after every other lock has been released. Screens that call it without arguments fade in.
	/// </summary>
	public void OnReadyViewScene(bool isFadein = true, Action onFinishChangeView = null, Action onFinishFadeIn = null)
	{
		if (isFadein)
		{
			m_OnFinishChangeView = (Action)Delegate.Combine(m_OnFinishChangeView, (Action)delegate
			{
				CreatFadeOpen(onFinishFadeIn);
			});
		}
		m_OnFinishChangeView = (Action)Delegate.Combine(m_OnFinishChangeView, onFinishChangeView);
		Decrement_LockCountChangeView();
	}

	public void Force_Increment_LockCountChangeView()
	{
		Increment_LockCountChangeView();
	}

	public void Force_Decrement_LockCountChangeView()
	{
		Decrement_LockCountChangeView();
	}

	private void Increment_LockCountChangeView()
	{
		m_LockCountOnChangeView++;
	}

	/// <summary>
	/// Nothing happens until the count falls to zero or below. Then the queued callbacks run and
	/// are cleared, the in-scene loading is closed with force, the battle loading is closed unless
	/// a battle is being recovered, and m_BgmOnChangeView starts. Releases after that still close
	/// the overlays and play the music again, but do not run the cleared callbacks.
	/// </summary>
	private void Decrement_LockCountChangeView()
	{
		if (--m_LockCountOnChangeView > 0)
		{
			return;
		}
		if (m_OnFinishChangeView != null)
		{
			m_OnFinishChangeView();
			m_OnFinishChangeView = null;
		}
		closeInSceneLoading(true);
		if (BattleMgrBase.GetIns() != null && !BattleMgrBase.GetIns().IsRecovery)
		{
			closeInSceneLoadingBattle();
		}
		GameMgr.GetIns().GetSoundMgrIns().PlayBGM(m_BgmOnChangeView, 0f);
	}

	/// <summary>
	/// Sets the current scene first, so AssetBundleLoad picks this scene's atlases. Setting the end
	/// flag to false makes AssetBundleLoad load again and lets the loop below wait for it.
	/// </summary>
	private IEnumerator ChangeViewScene_Main(ViewScene nextScene, ChangeViewSceneParam param)
	{
		SetCurrentScene(nextScene);
		setAssetBundleEnd(false);
		AssetBundleLoad();
		while (!getAssetBundleEnd())
		{
			yield return null;
		}
		// MyPage always opens its MyPageSub view too, reloading the card circle first when
		// CardUpdateFlag is set. The menu is switched through MyPageUINew when it exists;
		// otherwise only the footer index is updated.
		if (IsCurrentScene(ViewScene.MyPage))
		{
			MyPageUINew.IsMyPageRequestEnd = false;
			if (MyPageUINew.CardUpdateFlag)
			{
				if (MyPageUINew.GetInstance() != null)
				{
					MyPageUINew.GetInstance().ReloadCardCircle();
				}
				ViewOpen(ViewScene.MyPageSub);
			}
			else
			{
				ViewOpen(ViewScene.MyPageSub);
			}
			if (MyPageUINew.GetInstance() != null)
			{
				MyPageUINew.GetInstance().ChangeMenu(param.MyPageMenuIndex, param.IsCutCardMotion);
			}
			else
			{
				_Footer.UpdateCurrentIndex(param.MyPageMenuIndex);
			}
		}
		else
		{
			if (param.IsUpdateFooterMenuTexture)
			{
				UpdateFooterMenuTexture(nextScene);
			}
			// Entering a battle that is not two-pick stores the chosen deck and leader in player
			// prefs for the next deck selection. A quest in chapter 1 sets the selected deck id to
			// 0 instead.
			if (IsCurrentScene(ViewScene.Battle))
			{
				DataMgr dataMgrIns = GameMgr.GetIns().GetDataMgrIns();
				if (!dataMgrIns.IsTwoPickBattleType())
				{
					if (dataMgrIns.m_BattleType == DataMgr.BattleType.QUEST && AreaSelectUI.SELECT_CHAPTER == 1)
					{
						GameMgr.GetIns().GetDataMgrIns().SetSelectDeckId(0);
					}
					else
					{
						PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_DEFDECK, dataMgrIns.GetSelectDefDeck());
						PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_ID, dataMgrIns.GetSelectDeckId());
						PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_LEADER_ID, dataMgrIns.GetPlayerCharaId());
						PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.LAST_SELECT_IS_DEFDECK, dataMgrIns.GetSelectDefDeck());
						PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_ID, dataMgrIns.GetSelectDeckId());
					}
				}
			}
		}
		// A view that is already open is closed and opened again, so its Open runs again.
		if (isViewOpen(nextScene))
		{
			OffView(nextScene);
		}
		UIBase ui = ViewOpen(nextScene, param.BeforeOpening);
		// Views that use the common background also open the MyPage view behind them.
		if (ui.IsUseCommonBackground())
		{
			ViewOpen(ViewScene.MyPage);
		}
		yield return null;
	}

	/// <summary>
	/// Runs after WaitTime while the old scene is still current, so OffView and DestroyView act on
	/// the view being left. Order: hide views, destroy the old view and release unneeded bundles
	/// (never for MyPage), clear dialogs, show a loading overlay, run ChangeViewScene_Main, call
	/// OnChange, then release the teardown lock.
	/// </summary>
	private IEnumerator ChangeViewScene_OnFinishWait(ViewScene nextScene, ChangeViewSceneParam param)
	{
		if (param.IsInactive_AllView)
		{
			OffViewAll();
		}
		else
		{
			if (param.IsInactive_CurrentView)
			{
				OffView(GetCurrentScene());
			}
			if (param.InactiveViewList != null)
			{
				OffView(param.InactiveViewList);
			}
		}
		if (param.IsDestroy_CurrentView && GetCurrentScene() != GetFileResidentInMenu())
		{
			DestroyView(GetCurrentScene());
			AssetBundleLeaveRemove(nextScene);
		}
		if (param.IsDestroy_AllDialog)
		{
			dialogAllClear();
		}
		if (param.IsShow_CardIntroduction)
		{
			createInSceneLoadingBattle();
		}
		else if (param.IsShow_LoadingIcon)
		{
			createInSceneLoading();
		}
		yield return (StartCoroutine(ChangeViewScene_Main(nextScene, param)));
		if (param.OnChange != null)
		{
			param.OnChange();
		}
		Decrement_LockCountChangeView();
	}

	/// <summary>
	/// Leaves the music alone when both scenes return the same list object and neither scene is
	/// Battle; MyPage to DeckList share the home list, for example. Otherwise the first track of
	/// the next list becomes m_BgmOnChangeView, and each of its tracks loads under its own lock.
	/// The old tracks are stopped (with 2f as the StopBGM argument) and unloaded in the stop
	/// callback, which releases one more lock. Scenario returns no list, so nothing loads and the
	/// pending music stays NONE.
	/// </summary>
	private void ChangeViewScene_Bgm(ViewScene nextScene, ChangeViewSceneParam param)
	{
		Bgm.BGM_TYPE[] bgmList = GetBgmList(GetCurrentScene());
		Bgm.BGM_TYPE[] bgmList2 = GetBgmList(nextScene);
		if (bgmList == bgmList2 && GetCurrentScene() != ViewScene.Battle && nextScene != ViewScene.Battle)
		{
			return;
		}
		SoundMgr soundMgrIns = GameMgr.GetIns().GetSoundMgrIns();
		if (bgmList2 != null)
		{
			m_BgmOnChangeView = bgmList2[0];
			int num = 0;
			while (num < bgmList2.Length)
			{
				Increment_LockCountChangeView();
				Bgm.BGM_TYPE bgmType = bgmList2[num];
				soundMgrIns.LoadBGM(bgmType, delegate
				{
					Decrement_LockCountChangeView();
				});
				num++;
			}
		}
		if (bgmList != null)
		{
			Increment_LockCountChangeView();
			soundMgrIns.StopBGM(delegate
			{
				for (int j = 0; j < bgmList.Length; j++)
				{
					soundMgrIns.UnloadBGM(bgmList[j]);
				}
				Decrement_LockCountChangeView();
			}, 2f);
		}
	}

	/// <summary>
	/// Battle gets the battle list, TwoPick the arena list, and Title, Prologue, Ending and
	/// LoginBonus the title list. Scenario gets null and every other scene the shared home list.
	/// The battle list's first slot is reset to BATTLE on each call because the array is shared and
	/// can be changed through the returned reference.
	/// </summary>
	private Bgm.BGM_TYPE[] GetBgmList(ViewScene scene)
	{
		if (scene == ViewScene.Battle)
		{
			m_BattleBgmList[0] = Bgm.BGM_TYPE.BATTLE;
			return m_BattleBgmList;
		}
		if (scene == ViewScene.TwoPick)
		{
			return m_ArenaBgmList;
		}
		if (scene == ViewScene.Title || scene == ViewScene.Prologue || scene == ViewScene.Ending || scene == ViewScene.LoginBonus)
		{
			return m_TitleBgmList;
		}
		if (scene == ViewScene.Scenario)
		{
			return null;
		}
		return m_HomeBgmList;
	}

	/// <summary>
	/// Gacha and the purchase pages select footer index 5, ClassSelectionPage 1, the deck screens 4
	/// and Profile 6. Any other scene selects 0.
	/// </summary>
	public void UpdateFooterMenuTexture(ViewScene scene)
	{
		int inCurrentIndex = 0;
		switch (scene)
		{
		case ViewScene.Gacha:
		case ViewScene.BuildDeckPurchasePage:
		case ViewScene.CardSleevePurchasePage:
		case ViewScene.ClassSkinPurchasePage:
			inCurrentIndex = 5;
			break;
		case ViewScene.ClassSelectionPage:
			inCurrentIndex = 1;
			break;
		case ViewScene.DeckList:
		case ViewScene.DeckCardEdit:
		case ViewScene.CardAllList:
		case ViewScene.CardDestruct:
			inCurrentIndex = 4;
			break;
		case ViewScene.Profile:
			inCurrentIndex = 6;
			break;
		}
		_Footer.UpdateCurrentIndex(inCurrentIndex);
	}

	public ViewScene GetCurrentScene()
	{
		return nowScene;
	}

	private void SetCurrentScene(ViewScene scene)
	{
		nowScene = scene;
	}

	public bool IsCurrentScene(ViewScene scene)
	{
		return GetCurrentScene() == scene;
	}

	public UIBase GetUiBaseOfCurrentScene()
	{
		return GetUIBase(GetCurrentScene());
	}

	/// <summary>
	/// True on MyPage when no MyPageUINew exists yet or the footer is on index 0.
	/// </summary>
	public bool IsHome()
	{
		if (IsCurrentScene(ViewScene.MyPage))
		{
			return MyPageUINew.GetInstance() == null || _Footer.CurrentIndex == 0;
		}
		return false;
	}

	/// <summary>
	/// Reads NotTouch directly, and NotTouch is assigned only by the first OpenNotTouch or
	/// offNotTouch.
	/// </summary>
	public bool IsTouchable => !NotTouch.activeSelf;

	public void OpenNotTouch()
	{
		creatNotTouch();
		NotTouch.SetActive(value: true);
	}

	public void offNotTouch()
	{
		creatNotTouch();
		NotTouch.SetActive(value: false);
	}

	/// <summary>
	/// Instantiates the blocker once under creatSceneUIPoint. Both toggles call this first.
	/// </summary>
	private void creatNotTouch()
	{
		if (NotTouch == null)
		{
			NotTouch = UnityEngine.Object.Instantiate(NotTouchOriginal);
			NotTouch.transform.parent = creatSceneUIPoint.transform;
			NotTouch.transform.localPosition = new Vector3(0f, 0f, 0f);
			NotTouch.transform.localScale = new Vector3(1f, 1f, 1f);
		}
	}

	/// <summary>
	/// animation false opens the dialog without its opening effect and sound. isUseScene is taken
	/// from callers that build dialogs outside a scene's screen; every dialog is cleared on a scene
	/// change either way.
	/// </summary>
	public DialogBase CreateDialogClose(bool isSystem = false, bool animation = true, bool isUseScene = true)
	{
		// Callers must handle null, because under low memory no dialog is built.
		if (isNoAvailMemory)
		{
			return null;
		}
		DialogBase dialogBase = UnityEngine.Object.Instantiate(dialogOriginalClose);
		// System dialogs go on SystemLayer and the rest on frontLayer. OnApplicationQuit and the
		// escape menu ask for the system layer.
		if (isSystem)
		{
			dialogBase.transform.parent = SystemLayer.transform;
		}
		else
		{
			dialogBase.transform.parent = frontLayer.transform;
		}
		dialogBase.transform.localPosition = new Vector3(0f, 0f, 0f);
		dialogObjList.Add(dialogBase);
		dialogBase.transform.localScale = new Vector3(1f, 1f, 1f);
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.NONE);
		if (!animation)
		{
			dialogBase.OpenSe = Se.TYPE.NONE;
		}
		return dialogBase;
	}

	public DialogBase CreateConfirmationDialog(string message)
	{
		SystemText systemText = Wizard.Data.SystemText;
		DialogBase dialogBase = GetInstance().CreateDialogClose();
		dialogBase.SetTitleLabel(systemText.Get("Common_0021"));
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dialogBase.SetText(message);
		return dialogBase;
	}

	/// <summary>
	/// Destroys every tracked dialog that is still alive and starts an empty list. Unity carries
	/// out Destroy at the end of the frame.
	/// </summary>
	public void dialogAllClear()
	{
		foreach (DialogBase dialogObj in dialogObjList)
		{
			if (!(dialogObj == null))
			{
				UnityEngine.Object.Destroy(dialogObj.gameObject);
			}
		}
		dialogObjList = new List<DialogBase>();
	}

	/// <summary>
	/// Shows or hides all tracked dialogs without removing them from the list.
	/// </summary>
	public void ActiveChangeDialogAll(bool active)
	{
		foreach (DialogBase dialogObj in dialogObjList)
		{
			if (!(dialogObj == null))
			{
				dialogObj.gameObject.SetActive(active);
			}
		}
	}

	/// <summary>
	/// Closes the newest tracked dialog without a selection and removes it from the list. Returns
	/// true whenever the list is non-empty; if the last entry was already destroyed, nothing is
	/// closed or removed.
	/// </summary>
	public bool CloseLatestDialog()
	{
		if (dialogObjList.Count > 0)
		{
			DialogBase dialogBase = dialogObjList[dialogObjList.Count - 1];
			if ((bool)dialogBase)
			{
				dialogBase.CloseWithoutSelect();
				dialogObjList.Remove(dialogBase);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// True if any tracked dialog reports IsOpen. Unlike IsNowOpenActiveDialog, it does not look at
	/// active state.
	/// </summary>
	public bool isOpenDialog()
	{
		foreach (DialogBase dialogObj in dialogObjList)
		{
			if (dialogObj != null && dialogObj.IsOpen())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True if any overlay other than notNetworkObj exists and is active. HandleEscapeDialog uses
	/// it to ignore Escape while loading.
	/// </summary>
	public bool isOpenLoading()
	{
		if (LoadingObjInDownLoad != null && LoadingObjInDownLoad.gameObject.activeSelf)
		{
			return true;
		}
		if (lodingInSceneObj != null && lodingInSceneObj.gameObject.activeSelf)
		{
			return true;
		}
		if (lodingInSceneCenterObj != null && lodingInSceneCenterObj.gameObject.activeSelf)
		{
			return true;
		}
		if (lodingInSceneMatchingObj != null && lodingInSceneMatchingObj.gameObject.activeSelf)
		{
			return true;
		}
		if (lodingInSceneBattleObj != null && lodingInSceneBattleObj.gameObject.activeSelf)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Creates the download loading screen once under LoadingLayer, loading its prefab from
	/// Resources if the serialized reference is empty, and makes sure the fade object exists. Each
	/// call resets LoadingCnt to 0.
	/// </summary>
	public void createLoding()
	{
		if (!isNoAvailMemory)
		{
			LoadingCnt = 0;
			if (LoadingInDownLoad == null)
			{
				LoadingInDownLoad = (Resources.Load("UI/layoutParts/LoadingInDownload", typeof(LoadingBase)) as LoadingBase);
			}
			if (LoadingObjInDownLoad == null)
			{
				LoadingObjInDownLoad = UnityEngine.Object.Instantiate(LoadingInDownLoad);
				LoadingObjInDownLoad.transform.parent = LoadingLayer.transform;
				LoadingObjInDownLoad.transform.localPosition = Vector3.zero;
				LoadingObjInDownLoad.transform.localScale = Vector3.one;
				CreatFadeObj();
			}
		}
	}

	/// <summary>
	/// A new overlay fades in. An existing one fades in again only when it is inactive or fading
	/// out, so calls made while it is shown only add to the force flag. Example: create(force:
	/// true) then closeInSceneLoading(false) keeps it up; closeInSceneLoading() with the default
	/// true closes it and clears the flag.
	/// </summary>
	public void createInSceneLoading(bool notBlack = false, bool notCollider = false, bool force = true)
	{
		if (!isNoAvailMemory)
		{
			lodingInSceneForce |= force;
			if (lodingInSceneObj == null)
			{
				lodingInSceneObj = UnityEngine.Object.Instantiate(lodingInScene);
				lodingInSceneObj.transform.parent = LoadingLayer.transform;
				lodingInSceneObj.transform.localScale = Vector3.one;
				lodingInSceneObj.FadeIn(notBlack, notCollider, LOADINGINSCENE_ALPHA, LOADINGINSCENE_PANELFADEINDUR);
			}
			else if (!lodingInSceneObj.isActiveAndEnabled || lodingInSceneObj.IsFadeout)
			{
				lodingInSceneObj.gameObject.SetActive(value: true);
				lodingInSceneObj.FadeIn(notBlack, notCollider, LOADINGINSCENE_ALPHA, LOADINGINSCENE_PANELFADEINDUR);
			}
		}
	}

	/// <summary>
	/// Fades out unless force is false and a forced request is pending.
	/// </summary>
	public void closeInSceneLoading(bool force = true)
	{
		if (!isNoAvailMemory && lodingInSceneObj != null && (force || !lodingInSceneForce))
		{
			lodingInSceneObj.FadeOut();
			lodingInSceneForce = false;
		}
	}

	/// <summary>
	/// notBlack is always overridden to false. Unlike createInSceneLoading, this activates the
	/// overlay and restarts the fade-in on every call, even when it is already shown.
	/// </summary>
	public void createInSceneCenterLoading(bool notBlack = false, bool notCollider = false, bool force = true)
	{
		notBlack = false;
		if (!isNoAvailMemory)
		{
			if (lodingInSceneCenterObj == null)
			{
				lodingInSceneCenterObj = UnityEngine.Object.Instantiate(lodingInSceneCenter);
				lodingInSceneCenterObj.transform.parent = LoadingLayer.transform;
				lodingInSceneCenterObj.transform.localScale = Vector3.one;
			}
			lodingInSceneCenterForce |= force;
			lodingInSceneCenterObj.gameObject.SetActive(value: true);
			lodingInSceneCenterObj.FadeIn(notBlack, notCollider, 1f, 0.5f);
		}
	}

	public void closeInSceneCenterLoading(bool force = true)
	{
		if (!isNoAvailMemory && lodingInSceneCenterObj != null && (force || !lodingInSceneCenterForce))
		{
			lodingInSceneCenterObj.FadeOut();
			lodingInSceneCenterForce = false;
		}
	}

	/// <summary>
	/// True when the center overlay exists and is active in the hierarchy.
	/// </summary>
	public bool IsEnableLodingInSceneCenterObj()
	{
		if (lodingInSceneCenterObj != null)
		{
			return lodingInSceneCenterObj.gameObject.activeInHierarchy;
		}
		return false;
	}

	/// <summary>
	/// Same reuse rule as createInSceneLoading, with fixed alpha 1 and 0.5 s. Returns the overlay,
	/// or null under low memory.
	/// </summary>
	public LoadingInScene createInSceneLoadingMatching(bool notBlack = false, bool notCollider = false)
	{
		if (isNoAvailMemory)
		{
			return null;
		}
		if (lodingInSceneMatchingObj == null)
		{
			lodingInSceneMatchingObj = UnityEngine.Object.Instantiate(lodingInSceneMatching);
			lodingInSceneMatchingObj.transform.parent = LoadingLayer.transform;
			lodingInSceneMatchingObj.transform.localScale = Vector3.one;
			lodingInSceneMatchingObj.FadeIn(notBlack, notCollider, 1f, 0.5f);
		}
		else if (!lodingInSceneMatchingObj.isActiveAndEnabled || lodingInSceneMatchingObj.IsFadeout)
		{
			lodingInSceneMatchingObj.gameObject.SetActive(value: true);
			lodingInSceneMatchingObj.FadeIn(notBlack, notCollider, 1f, 0.5f);
		}
		return lodingInSceneMatchingObj;
	}

	public LoadingInScene closeInSceneLoadingMatching()
	{
		if (isNoAvailMemory)
		{
			return null;
		}
		if (lodingInSceneMatchingObj != null)
		{
			lodingInSceneMatchingObj.FadeOut();
		}
		return lodingInSceneMatchingObj;
	}

	/// <summary>
	/// When the overlay is newly shown or shown again, the resource load counter is cleared and the
	/// progress display is enabled with a loading comment and a fixed maximum asset count, so
	/// progress restarts for each battle load. A call while it is already showing changes nothing.
	/// </summary>
	public LoadingInScene createInSceneLoadingBattle(bool notBlack = false, bool notCollider = false)
	{
		if (isNoAvailMemory)
		{
			return null;
		}
		bool flag = false;
		if (lodingInSceneBattleObj == null)
		{
			lodingInSceneBattleObj = UnityEngine.Object.Instantiate(lodingInSceneBattle);
			lodingInSceneBattleObj.transform.parent = LoadingLayer.transform;
			lodingInSceneBattleObj.transform.localScale = Vector3.one;
			lodingInSceneBattleObj.FadeIn(notBlack, notCollider, 1f, 0.5f);
			flag = true;
		}
		else if (!lodingInSceneBattleObj.isActiveAndEnabled || lodingInSceneBattleObj.IsFadeout)
		{
			lodingInSceneBattleObj.gameObject.SetActive(value: true);
			lodingInSceneBattleObj.FadeIn(notBlack, notCollider, 1f, 0.5f);
			flag = true;
		}
		if (flag)
		{
			Toolbox.ResourcesManager.ClearLoadCount();
			lodingInSceneBattleObj.SetShowProgress(true, true);
			if ((bool)lodingInSceneBattleObj.ProgressObj)
			{
				lodingInSceneBattleObj.ProgressObj.setLoadingComment(Wizard.Data.SystemText.Get("System_0001"));
				lodingInSceneBattleObj.ProgressObj.setMaxAssetsNum(true, 145);
			}
		}
		return lodingInSceneBattleObj;
	}

	public LoadingInScene closeInSceneLoadingBattle()
	{
		if (isNoAvailMemory)
		{
			return null;
		}
		if (lodingInSceneBattleObj != null)
		{
			lodingInSceneBattleObj.FadeOut();
		}
		return lodingInSceneBattleObj;
	}

	/// <summary>
	/// Always activates the overlay and restarts its fade-in. isOpenLoading does not count it.
	/// </summary>
	public void createInSceneNotNetwork()
	{
		if (!isNoAvailMemory)
		{
			if (notNetworkObj == null)
			{
				notNetworkObj = UnityEngine.Object.Instantiate(notNetwork);
				notNetworkObj.transform.parent = LoadingLayer.transform;
				notNetworkObj.transform.localScale = Vector3.one;
			}
			notNetworkObj.gameObject.SetActive(value: true);
			notNetworkObj.FadeIn(false, true, 0.5f, 0.5f);
		}
	}

	public void closeInSceneNotNetwork()
	{
		if (!isNoAvailMemory)
		{
			if (notNetworkObj != null)
			{
				notNetworkObj.FadeOut();
			}
		}
	}

	/// <summary>
	/// Builds a decision-button dialog with an input area copied from the template. A single
	/// EventDelegate, bound by name to OnTouchScreenKeyboardClose with charalimitfix as its
	/// argument, is added to every input's submit and deselect lists, so that method must keep its
	/// name and its int parameter. Unlike CreateDialogClose, this does not check isNoAvailMemory.
	/// </summary>
	public DialogBase CreateInputDialogClose(int charalimitinput, int charalimitfix, UIInput.KeyboardType keyboard = UIInput.KeyboardType.Default)
	{
		DialogBase dialogBase = UnityEngine.Object.Instantiate(dialogOriginalClose);
		dialogBase.transform.parent = frontLayer.transform;
		dialogBase.transform.localPosition = new Vector3(0f, 0f, 0f);
		dialogObjList.Add(dialogBase);
		dialogBase.transform.localScale = new Vector3(1f, 1f, 1f);
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);
		dialogBase.InputAreaObjs = NGUITools.AddChild(dialogBase.gameObject, dialogInputOriginalClose.gameObject).GetComponent<NguiObjs>();
		dialogBase.InputAreaObjs.transform.localPosition = dialogInputOriginalClose.transform.localPosition;
		UIInputWizard[] componentsInChildren = dialogBase.InputAreaObjs.GetComponentsInChildren<UIInputWizard>(includeInactive: true);
		if (componentsInChildren != null)
		{
			EventDelegate eventDelegate = new EventDelegate(this, "OnTouchScreenKeyboardClose");
			eventDelegate.parameters[0].value = charalimitfix;
			UIInputWizard[] array = componentsInChildren;
			foreach (UIInputWizard uIInputWizard in array)
			{
				uIInputWizard.keyboardType = keyboard;
				uIInputWizard.characterLimit = charalimitinput;
				uIInputWizard.onSubmit.Add(eventDelegate);
				uIInputWizard.onDeselect.Add(eventDelegate);
			}
		}
		return dialogBase;
	}

	/// <summary>
	/// Trims the focused input (UIInput.current) to charalimitfix characters and copies the value
	/// to its label: with a limit of 24 and 28 typed characters, the first 24 remain. A limit of
	/// zero or less, or no current input, does nothing.
	/// </summary>
	public void OnTouchScreenKeyboardClose(int charalimitfix)
	{
		if (charalimitfix <= 0 || null == UIInput.current)
		{
			return;
		}
		if (charalimitfix < UIInput.current.value.Length)
		{
			UIInput.current.value = UIInput.current.value.Substring(0, charalimitfix);
			UIInput.current.label.text = UIInput.current.value;
		}
	}

	/// <summary>
	/// All four fade calls share nowFadeObj and create it on first use.
	/// </summary>
	public void CreatFadeOpen(Action onFinishCallback = null)
	{
		CreatFadeObj();
		nowFadeObj.setFadeOpen(onFinishCallback);
	}

	public void CreatFadeClose(Action onFinishCallback = null)
	{
		CreatFadeObj();
		nowFadeObj.setFadeClose(onFinishCallback);
	}

	public void CreatFadeStop()
	{
		CreatFadeObj();
		nowFadeObj.Close();
	}

	public void CreatFadeBlack()
	{
		CreatFadeObj();
		nowFadeObj.setBlack();
	}

	private void CreatFadeObj()
	{
		if (nowFadeObj == null)
		{
			nowFadeObj = UnityEngine.Object.Instantiate(feadOriginal);
			nowFadeObj.transform.parent = LoadingLayer.transform;
		}
	}

	/// <summary>
	/// True while the fade object exists and its scene is not NONE. FirstTipsStart and the escape
	/// handler wait on it.
	/// </summary>
	public bool isFading()
	{
		if (nowFadeObj != null)
		{
			return nowFadeObj.getFadeScene() != FadeManager.FadeScene.NONE;
		}
		return false;
	}

	/// <summary>
	/// Tweens from the previous percent to the new one over 0.25 s. iTween sends each step's value
	/// to a method named UpdateHandler on this GameObject.
	/// </summary>
	public void UpdateLoadingNum(int percent)
	{
		int from = LoadingCnt;
		LoadingCnt = percent;
		iTween.ValueTo(base.gameObject, iTween.Hash("from", from, "to", LoadingCnt, "time", 0.25f, "onupdate", "UpdateHandler"));
	}

	public void fadeOutLoading()
	{
		if (LoadingObjInDownLoad != null)
		{
			LoadingObjInDownLoad.fadeOutLoading();
		}
	}

	public void closeLoding()
	{
		if (LoadingObjInDownLoad != null)
		{
			LoadingObjInDownLoad.closeLoading();
		}
	}

	/// <summary>
	/// Always returns true. The dialog appears inside the action handed to VideoHostingUtil.
	/// </summary>
	public bool OpenWebView(WebViewType webviewtype, ActionWebviewOpen cbWebviewOpen = null, Action cbWebviewClose = null)
	{
		_OpenWebView(webviewtype, cbWebviewOpen, cbWebviewClose);
		return true;
	}

	public void OpenGachaRateWebView(int ratePackId)
	{
		_OpenWebView(WebViewType.GACHARATE, null, null, ratePackId);
	}

	/// <summary>
	/// ratePackId is passed on as text for the URL; it is 0 unless the call comes from
	/// OpenGachaRateWebView.
	/// </summary>
	private void _OpenWebView(WebViewType webviewtype, ActionWebviewOpen cbWebviewOpen = null, Action cbWebviewClose = null, int ratePackId = 0)
	{
		// Every web view type is shown as a browser link dialog; the open callback gets that
		// dialog (the agreements set their own buttons on it) and the close callback runs as it
		// closes.
		VideoHostingUtil.CheckVideoHostingAndExecAction(delegate
		{
			DialogBase dialog = OpenBrowserInsteadOfWebView(webviewtype, ratePackId.ToString());
			cbWebviewOpen?.Invoke(dialog);
			if (cbWebviewClose != null)
			{
				dialog.OnClose = cbWebviewClose;
			}
		});
	}

	/// <summary>
	/// Builds an XL dialog for an in-app web view, and every button sends its message to
	/// DestroyWebView. A type with no title key gets no title line and no close button. INFO gets
	/// the large collider size and pivot; every other type gets the normal size, centred.
	/// </summary>
	private DialogBase OpenWebView_Inner(WebViewType webviewtype)
	{
		_isDestroyedWebView = false;
		string webViewDialogTitleId = GetWebViewDialogTitleId(webviewtype);
		DialogBase dialog = _webViewDialog = CreateDialogClose();
		dialog.SetSize(DialogBase.Size.XL);
		if (webViewDialogTitleId != null)
		{
			dialog.SetTitleLabel(Wizard.Data.SystemText.Get(webViewDialogTitleId));
		}
		else
		{
			dialog.SetTitleLabel(string.Empty);
			dialog.SetTitleLineVisible(visible: false);
			dialog.CloseOnOff(onoff: false);
		}
		dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
		dialog.SetReturnMsg(base.gameObject, "DestroyWebView", "DestroyWebView", "DestroyWebView", "DestroyWebView");
		dialog.SetAnchors();
		dialog.SetPanelDepth(3000);
		WebViewScreen webViewScreen = WebViewManager.getInstance().m_WebViewScreen;
		if (webviewtype == WebViewType.INFO)
		{
			webViewScreen.CurBoxCollider.size = Global.WEBVIEW_LARGE_SIZE;
			webViewScreen.CurBoxCollider.center = Global.WEBVIEW_LARGE_PIBOT;
		}
		else
		{
			webViewScreen.CurBoxCollider.size = Global.WEBVIEW_NORMAL_SIZE;
			webViewScreen.CurBoxCollider.center = Vector2.zero;
		}
		return dialog;
	}

	/// <summary>
	/// TOS and privacy policy switch to their _Update title keys when the agreement state is Reset.
	/// NONE returns null.
	/// </summary>
	private string GetWebViewDialogTitleId(WebViewType webviewtype)
	{
		string text = null;
		switch (webviewtype)
		{
		case WebViewType.INFO:
			text = "Common_0036";
			break;
		case WebViewType.HELP:
			text = "OtherTop_0006";
			break;
		case WebViewType.TOS:
			text = ((PlayerStaticData._tosAgreementState != PlayerStaticData.AgreementState.Reset) ? "OtherTop_0010" : "OtherTop_0010_Update");
			break;
		case WebViewType.PRIVACY_POLICY:
			text = ((PlayerStaticData._privacyPolicyAgreementState != PlayerStaticData.AgreementState.Reset) ? "OtherTop_0009" : "OtherTop_0009_Update");
			break;
		case WebViewType.COPYRIGHT:
			text = "OtherTop_0022";
			break;
		case WebViewType.GACHARATE:
			text = "Shop_0004";
			break;
		case WebViewType.LEGALTEXT:
			text = "Shop_0005";
			break;
		case WebViewType.FUND_SETTLEMENT:
			text = "Shop_0077";
			break;
		}
		return text;
	}

	/// <summary>
	/// Returns a SystemText key, not a URL. A fixed suffix picks this platform's variant of the
	/// key, so NONE yields the suffix alone.
	/// </summary>
	private string GetBrowserUrl(WebViewType webviewtype)
	{
		string text = null;
		switch (webviewtype)
		{
		case WebViewType.INFO:
			text = "URL_0004";
			break;
		case WebViewType.HELP:
			text = "URL_0011";
			break;
		case WebViewType.TOS:
			text = "URL_0005";
			break;
		case WebViewType.PRIVACY_POLICY:
			text = "URL_0007";
			break;
		case WebViewType.COPYRIGHT:
			text = "URL_0006";
			break;
		case WebViewType.GACHARATE:
			text = "URL_0010";
			break;
		case WebViewType.LEGALTEXT:
			text = "URL_0009";
			break;
		case WebViewType.FUND_SETTLEMENT:
			text = "URL_0008";
			break;
		}
		text += "_steam";
		return text;
	}

	/// <summary>
	/// param is passed to SystemText.Get together with the URL key, which is how the gacha rate
	/// pack id reaches the link text.
	/// </summary>
	private DialogBase OpenBrowserInsteadOfWebView(WebViewType webviewtype, string param)
	{
		string webViewDialogTitleId = GetWebViewDialogTitleId(webviewtype);
		string text = GetBrowserUrl(webviewtype);
		SystemText systemText = Wizard.Data.SystemText;
		return ShowDialogUrl(systemText.Get(webViewDialogTitleId), systemText.Get(text, param));
	}

	/// <summary>
	/// Runs once per dialog. The flag blocks the repeat calls that come from several return
	/// messages pointing here.
	/// </summary>
	public void DestroyWebView()
	{
		if (!_isDestroyedWebView)
		{
			_isDestroyedWebView = true;
			WebViewManager instance = WebViewManager.getInstance();
			instance.DestroyWebView();
			instance.SetCallback(null);
		}
	}

	/// <summary>
	/// Acts only while the dialog is open: it closes the dialog, forgets it and tears down the web
	/// view.
	/// </summary>
	public void CloseWebViewDialog()
	{
		if (IsOpenWebViewDialog())
		{
			_webViewDialog.Close();
			_webViewDialog = null;
			DestroyWebView();
		}
	}

	public bool IsOpenWebViewDialog()
	{
		if (_webViewDialog != null)
		{
			return _webViewDialog.IsOpen();
		}
		return false;
	}

	/// <summary>
	/// On OK the URL comes from DialogSupport, which was given errorCode. The last trace log is
	/// sent just before the browser opens.
	/// </summary>
	public DialogBase CreateSupportDialog(string errorCode = null)
	{
		DialogBase dialog = CreateDialogClose();
		dialog.SetSize(DialogBase.Size.XL);
		SystemText systemText = Wizard.Data.SystemText;
		dialog.SetTitleLabel(systemText.Get("Contact_Dialog_001_Header"));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dialog.SetButtonText(systemText.Get("Contact_Dialog_001_Button"));
		GameObject buttonObj = UnityEngine.Object.Instantiate(_support);
		dialog.SetObj(buttonObj);
		DialogSupport ds = buttonObj.GetComponent<DialogSupport>();
		ds.ErrorCode = errorCode;
		dialog.onPushButton1 = delegate
		{
			string url = ds.GetUrl();
			PrepareOpenUrl(delegate
			{
				LocalLog.SendLastTraceLog();
				Application.OpenURL(url);
			});
		};
		return dialog;
	}

	/// <summary>
	/// isNotCloseWindowButton1 keeps the dialog open after the confirm button, so
	/// DialogReportToManagement handles closing. battleId defaults to -1 when no battle is given.
	/// </summary>
	public DialogBase CreateReportToManagementDialog(long battleId = -1L)
	{
		SystemText systemText = Wizard.Data.SystemText;
		DialogBase dialog = CreateDialogClose();
		dialog.SetSize(DialogBase.Size.XL);
		dialog.SetTitleLabel(systemText.Get("Con_Management_002_Title"));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialog.SetButtonText(systemText.Get("Con_Management_005_Button"));
		GameObject gameObject = UnityEngine.Object.Instantiate(_reportToManagementDialogParts.gameObject);
		// Focusing the field leaves its existing text unselected.
		gameObject.GetComponentInChildren<UIInput>().selectAllTextOnFocus = false;
		Wizard.UI.ReportToManagement.DialogReportToManagement dialogScript = gameObject.GetComponent<Wizard.UI.ReportToManagement.DialogReportToManagement>();
		dialogScript.Init(dialog, battleId);
		dialog.SetObj(gameObject);
		dialog.onPushButton1 = delegate
		{
			dialogScript.OnPushConfirmButton();
		};
		dialog.isNotCloseWindowButton1 = true;
		return dialog;
	}

	/// <summary>
	/// Runs onFinish at once and synchronously. Every URL opening in this class goes through it.
	/// </summary>
	private void PrepareOpenUrl(Action onFinish)
	{
		onFinish();
	}

	public void OpenUrl(string url)
	{
		PrepareOpenUrl(delegate
		{
			Application.OpenURL(url);
		});
	}

	/// <summary>
	/// The title key and URL depend on type. The policy URL is the application server URL plus the
	/// policy path and a lang query. FACEBOOK has no URL; its confirm button starts
	/// DataTransferByFaceBook instead. POLICY and the two video hosting types raise the panel depth
	/// to 3000.
	/// </summary>
	public DialogBase CreateOpenURLWindow(UrlType type)
	{
		string text = CustomPreference.GetApplicationServerURL();
		string text2 = "?lang=" + CustomPreference.GetLanguage();
		string openUrl = null;
		string textId = null;
		DialogBase dialogBase = CreateDialogClose();
		SystemText systemText = Wizard.Data.SystemText;
		switch (type)
		{
		case UrlType.POLICY:
			dialogBase.SetPanelDepth(3000);
			openUrl = text + "information/policy" + text2;
			textId = "OtherTop_0009";
			break;
		case UrlType.FACEBOOK:
			textId = "Account_0038";
			break;
		case UrlType.RECOMMENDED_DEVICE:
			textId = "Common_0134";
			openUrl = "https://game.example/device.php";
			break;
		case UrlType.GAME_GUIDE:
			openUrl = systemText.Get("URL_0012_steam");
			textId = "OtherTop_0021";
			break;
		case UrlType.NICONICO:
			dialogBase.SetPanelDepth(3000);
			textId = "VideoHosting_0034";
			openUrl = "https://account.nicovideo.jp/rules/account";
			break;
		case UrlType.NICONICO_PUBLISH:
			dialogBase.SetPanelDepth(3000);
			textId = "VideoHosting_0035";
			openUrl = "http://live.nicovideo.jp/static/rule.html";
			break;
		}
		dialogBase.SetTitleLabel(systemText.Get(textId));
		dialogBase.SetText(systemText.Get("Common_0208"));
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialogBase.SetButtonText(systemText.Get("Dia_Web_001_Button"));
		dialogBase.onPushButton1 = delegate
		{
			PrepareOpenUrl(delegate
			{
				if (type == UrlType.FACEBOOK)
				{
					DataTransferByFaceBook();
				}
				else
				{
					Application.OpenURL(openUrl);
				}
			});
		};
		return dialogBase;
	}

	/// <summary>
	/// Card loading is passed to the UIBase_CardManager that Awake found on this GameObject.
	/// </summary>
	public bool isCardFirstLoadEnd()
	{
		return uiCardManager.getLoadEnd();
	}

	public IEnumerator CardLoadResident()
	{
		return uiCardManager.LoadResident();
	}

	public bool CardLoadDeck(GameObject returnObj, int deckNum, int layer, bool is2D, bool isOverlap = false, Action onFinish = null)
	{
		return uiCardManager.CreateDeckCard(returnObj, deckNum, layer, is2D, isOverlap, onFinish);
	}

	public bool CardLoadDefaultDeck(GameObject returnObj, int deckNum, int layer, bool is2D, bool isOverlap = false)
	{
		return uiCardManager.CreateDefaultDeckCard(returnObj, deckNum, layer, is2D, isOverlap, null);
	}

	public void CardLoadSelect(GameObject returnObj, IList<int> CardNums, int layer, bool is2D, Action onFinish = null, bool isDefaultSleeve = false)
	{
		uiCardManager.CrateSelectCard(returnObj, CardNums, layer, is2D, onFinish, isDefaultSleeve);
	}

	/// <summary>
	/// Runs as a coroutine on this object.
	/// </summary>
	public void CardLoadGachaPack(GameObject returnObj, IList<int> CardNums, int layer, bool is2D, int sleeveId = DeckData.DEFAULT_SLEEVE_ID)
	{
		StartCoroutine(uiCardManager.CreateGachaCardPack(returnObj, CardNums, layer, is2D, sleeveId));
	}

	public bool isCardCreatEnd()
	{
		return uiCardManager.getCreateEndFlag();
	}

	public List<UIBase_CardManager.CardObjData> getCardListObjs()
	{
		return uiCardManager.getCardListObjs();
	}

	public List<UIBase_CardManager.CardObjData> getSelectCardListObjs()
	{
		return uiCardManager.getSelectCardListObjs();
	}

	public List<UIBase_CardManager.CardObjData> getCardList2DObjs()
	{
		return uiCardManager.getCardList2DObjs();
	}

	public UIBase_CardManager getUIBase_CardManager()
	{
		return uiCardManager;
	}

	/// <summary>
	/// Each call makes a new DeckListMenuUI and dialog. DeckListClone always points at the newest
	/// one, which is what DeckDialogCustomHandlerRefresh refreshes. The deck list is set up only
	/// after Load completes. The dialog is inserted at the front of deckDialogList and removes
	/// itself when it closes.
	/// </summary>
	public DialogBase CreateDeckDialog(int clanID = 0, bool isVisibleCreateNew = true, string dialogTitle = null, Action<DeckData> OnSelectDeck = null, bool isDisplayCurrentChara = true, Func<DeckData, DeckListMenuUI.DeckFrameCustomise> customDisplayHandler = null, bool isVisibleDefaultDeck = true, bool isConvention = false)
	{
		if (deckDialogList == null)
		{
			deckDialogList = new List<DialogBase>();
		}
		DeckListClone = UnityEngine.Object.Instantiate(DeckSelectOriginal);
		DeckListClone.ActiveClassID = clanID;
		DeckListClone.DeckDisplayCustomise = customDisplayHandler;
		DeckListClone.IsActiveIncompleteDeck = isVisibleCreateNew;
		DeckListClone.Load(delegate
		{
			DeckListClone.SetupDeckList(isVisibleCreateNew, isVisibleDefaultDeck, isConvention);
		});
		DeckListClone.OnSelectDeck += OnSelectDeck;
		DeckListClone.IsDisplayCurrentChara = isDisplayCurrentChara;
		DialogBase dialog = CreateDialogClose();
		deckDialogList.Insert(0, dialog);
		dialog.SetSize(DialogBase.Size.XL);
		dialog.SetObj(DeckListClone.gameObject);
		SystemText systemText = Wizard.Data.SystemText;
		// Without a title, one is picked from the battle type; battle types not listed leave the
		// title null.
		if (dialogTitle == null)
		{
			switch (GameMgr.GetIns().GetDataMgrIns().m_BattleType)
			{
			case DataMgr.BattleType.FREEBATTLE:
				dialogTitle = systemText.Get("Battle_0005");
				break;
			case DataMgr.BattleType.RANKBATTLE:
				dialogTitle = systemText.Get("Battle_0006");
				break;
			case DataMgr.BattleType.QUEST:
				dialogTitle = systemText.Get("Story_0018");
				break;
			case DataMgr.BattleType.PRACTICE:
				dialogTitle = systemText.Get("Story_0017");
				break;
			case DataMgr.BattleType.ROOMBATTLE:
			case DataMgr.BattleType.ROOMTWOPICK:
				dialogTitle = systemText.Get("Battle_0007");
				break;
			}
		}
		dialog.SetTitleLabel(dialogTitle);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.NONE);
		dialog.OnClose = delegate
		{
			deckDialogList.Remove(dialog);
		};
		DeckDialog = dialog;
		return dialog;
	}

	public void DeckDialogCustomHandlerRefresh()
	{
		if (DeckListClone != null)
		{
			DeckListClone.RefreshDeckSelectable();
		}
	}

	/// <summary>
	/// Closes the newest deck dialog, because new ones are inserted at index 0.
	/// </summary>
	public void closeDeckWindow()
	{
		if (deckDialogList != null && deckDialogList.Count > 0)
		{
			deckDialogList[0].CloseWithoutSelect();
		}
	}

	/// <summary>
	/// Choosing a final entry clears the current deck name and closes the dialog.
	/// </summary>
	public void ShowDeckCreateMenu()
	{
		DeckCreateMenuUI deckCreateMenu = UnityEngine.Object.Instantiate(_deckCreateMenuOriginal);
		DialogBase dialog = GetInstance().CreateDialogClose();
		dialog.SetTitleLabel(Wizard.Data.SystemText.Get("Card_0108"));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
		dialog.SetPanelDepth(10);
		dialog.SetObj(deckCreateMenu.gameObject);
		deckCreateMenu.OnSelectFinally = delegate
		{
			Wizard.DeckCardEdit.DeckCardEditUI.CurrentDeckName = null;
			dialog.CloseWithoutSelect();
		};
	}

	/// <summary>
	/// Tells the view where its back button leads, and records the view under the current scene,
	/// replacing any earlier entry.
	/// </summary>
	public void setBackScene(GameObject obj, ViewScene backScene)
	{
		UIBase component = obj.GetComponent<UIBase>();
		component.setBackScene(backScene);
		if (BackSceneDict.ContainsKey(nowScene))
		{
			BackSceneDict[nowScene] = component;
		}
		else
		{
			BackSceneDict.Add(nowScene, component);
		}
	}

	/// <summary>
	/// Instantiates a top bar under obj and makes it the TopBar that SetBackButtonEvent and
	/// SetBackButtonEnable use, replacing the previous one. Label slots are 0 title, 1 rupy, 2
	/// crystal, 3 fixed text; the two money labels are registered for later refreshes. Returns null
	/// when GameMgr is not available.
	/// </summary>
	public GameObject CreateTopBar(GameObject obj, string titleMsg, ViewScene backScene = ViewScene.None, bool MoneyDraw = true, ChangeViewSceneParam Param = null)
	{
		if (GameMgr.GetIns() == null)
		{
			return null;
		}
		TopBar = UnityEngine.Object.Instantiate(OriginalTopBar);
		TopBar.transform.parent = obj.transform;
		TopBar.transform.localPosition = new Vector3(0f, 0f, 0f);
		TopBar.transform.localScale = new Vector3(1f, 1f, 1f);
		setBackScene(obj, backScene);
		// Stores Param for the current scene only if none is stored yet.
		SetBackButtonParameter(Param);
		TopBar.objs[1].SetActive(titleMsg != null);
		TopBar.labels[0].text = titleMsg;
		TopBar.labels[1].text = PlayerStaticData.UserRupyCount.ToString();
		m_RupyLabelList.Add(TopBar.labels[1]);
		TopBar.labels[2].text = PlayerStaticData.UserCrystalCount.ToString();
		m_CrystalLabelList.Add(TopBar.labels[2]);
		TopBar.labels[3].text = Wizard.Data.SystemText.Get("Common_0137");
		SetBackButtonEvent(obj, backScene, null);
		// During payment maintenance the crystal button loses its handlers and is greyed;
		// otherwise it opens the purchase flow. With no MyPage data, the prefab's own handlers
		// stay in place.
		if (Wizard.Data.MyPage.data != null)
		{
			if (Wizard.Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.PAYMENT_MAINTENANCE_STEAM))
			{
				TopBar.buttons[1].onClick.Clear();
				SetObjectToGrey(TopBar.buttons[1].gameObject, true);
			}
			else
			{
				TopBar.buttons[1].onClick.Clear();
				TopBar.buttons[1].onClick.Add(new EventDelegate(delegate
				{
					creatBuyCrysytal();
				}));
			}
		}
		if (!MoneyDraw)
		{
			TopBar.objs[0].gameObject.SetActive(value: false);
		}
		return TopBar.gameObject;
	}

	/// <summary>
	/// inEvent replaces the default handler. The default asks the view through IsGetOutOfScene and
	/// runs the back action only when that returns true. With backScene None the view's
	/// PushTurnButton handles it, in Room a confirmation dialog is shown, and otherwise the scene
	/// changes using the parameter stored for nowScene, looked up at click time.
	/// </summary>
	public void SetBackButtonEvent(GameObject obj, ViewScene backScene, EventDelegate inEvent)
	{
		TopBar.buttons[0].onClick.Clear();
		if (inEvent != null)
		{
			TopBar.buttons[0].onClick.Add(inEvent);
		}
		else
		{
			TopBar.buttons[0].onClick.Add(new EventDelegate(delegate
			{
				UIBase uiBase = obj.GetComponent<UIBase>();
				Action action = delegate
				{
					if (backScene == ViewScene.None)
					{
						GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_CANCEL_TRANS);
						uiBase.PushTurnButton();
					}
					else if (GetInstance().IsCurrentScene(ViewScene.Room))
					{
						RoomRoot roomRoot = GetInstance().GetUIBase(ViewScene.Room) as RoomRoot;
						roomRoot.CreateChangeSceneDialog(uiBase.getBackScene(), TopBarBackParameterDict[nowScene]);
					}
					else
					{
						GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_CANCEL_TRANS);
						GetInstance().ChangeViewScene(uiBase.getBackScene(), TopBarBackParameterDict[nowScene]);
					}
				};
				if (uiBase.IsGetOutOfScene(action))
				{
					action();
				}
			}));
		}
	}

	public void SetBackButtonParameter(ChangeViewSceneParam in_Param)
	{
		if (!TopBarBackParameterDict.ContainsKey(nowScene))
		{
			TopBarBackParameterDict.Add(nowScene, in_Param);
		}
	}

	public void RemoveNowSceneBackButtonParameter()
	{
		TopBarBackParameterDict.Remove(nowScene);
	}

	/// <summary>
	/// Replaces the tracked TopBar with inTopBar, then turns its back button and the hardware back
	/// key on or off together, greying the button when off.
	/// </summary>
	public void SetBackButtonEnable(NguiObjs inTopBar, bool inEnable)
	{
		TopBar = inTopBar;
		GameMgr.InputMgrIns().isBackKeyEnable = inEnable;
		TopBar.buttons[0].enabled = inEnable;
		SetObjectToGrey(TopBar.buttons[0].gameObject, !inEnable);
	}

	/// <summary>
	/// Writes the current count into every registered label that is still alive.
	/// </summary>
	public void UpDateCrystalNum()
	{
		for (int i = 0; i < m_CrystalLabelList.Count; i++)
		{
			if (!(m_CrystalLabelList[i] == null))
			{
				m_CrystalLabelList[i].text = PlayerStaticData.UserCrystalCount.ToString();
			}
		}
	}

	public void UpDateRupyNum()
	{
		for (int i = 0; i < m_RupyLabelList.Count; i++)
		{
			if (!(m_RupyLabelList[i] == null))
			{
				m_RupyLabelList[i].text = PlayerStaticData.UserRupyCount.ToString();
			}
		}
	}

	/// <summary>
	/// On any result except Error, copies the selected quest enemy's class and AI deck settings
	/// from AreaSelectUI into DataMgr.
	/// </summary>
	private void OnRequestFinished2(NetworkTask.ResultCode error)
	{
		if (error != NetworkTask.ResultCode.Error)
		{
			DataMgr dataMgrIns = GameMgr.GetIns().GetDataMgrIns();
			dataMgrIns.SetEnemyCharaId(AreaSelectUI.SELECT_QUEST_ENEMY_CLASS_ID);
			dataMgrIns.SetCurrentEnemyDeckDataFromAIDeck(AreaSelectUI.SELECT_QUEST_ENEMY_CLAN_ID, AreaSelectUI.SELECT_QUEST_ENEMY_AI_DECK_LEVEL, AreaSelectUI.SELECT_QUEST_ENEMY_AI_LOGIC_LEVEL, AreaSelectUI.SELECT_QUEST_ENEMY_AI_MAX_LIFE);
		}
	}

	/// <summary>
	/// The settings panel is built for the given type before being placed in an M dialog.
	/// </summary>
	public DialogBase createSetting(Wizard.Dialog.Setting.SettingBase.Type type = Wizard.Dialog.Setting.SettingBase.Type.NORMAL)
	{
		Wizard.Dialog.Setting.SettingBase settingBase = UnityEngine.Object.Instantiate(settingBaseOriginal);
		settingBase.Create(type);
		DialogBase dialog = GetInstance().CreateDialogClose();
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetTitleLabel(Wizard.Data.SystemText.Get("OtherTop_0003"));
		dialog.SetObj(settingBase.gameObject, settingBase.transform.localPosition);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		return dialog;
	}

	/// <summary>
	/// The fade button is disabled and the OK click sound muted. onClose runs when the dialog
	/// closes.
	/// </summary>
	public void CreateFirstSetting(Action onClose)
	{
		Wizard.Dialog.Setting.SettingFirstBattle component = UnityEngine.Object.Instantiate(_firstSettingOriginal);
		DialogBase dialog = GetInstance().CreateDialogClose();
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetTitleLabel(Wizard.Data.SystemText.Get("OtherTop_0034"));
		dialog.SetObj(component.gameObject, component.transform.localPosition);
		dialog.SetFadeButtonEnabled(enabled: false);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dialog.ClickSe_Btn1 = Se.TYPE.NONE;
		dialog.OnClose = onClose;
	}

	public IDInput CreateRoomIDInput(GameObject parentObj)
	{
		GameObject gameObject = NGUITools.AddChild(parentObj, roomIdInputObj);
		return gameObject.GetComponent<IDInput>();
	}

	/// <summary>
	/// Initialises the PC payment instance. The product list result decides the next dialog:
	/// openItemList on success, PaymentListErrorDialog on failure.
	/// </summary>
	public void creatBuyCrysytal(bool isPlaySe = true)
	{
		if (isPlaySe)
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		}
		PaymentPC instance = PaymentPC.GetInstance();
		instance.initialize();
		instance.ProductListFailed += PaymentListErrorDialog;
		instance.ProductListSucceeded += openItemList;
	}

	/// <summary>
	/// The dialog is built only in the callback from SetupContents, once the replay list is ready.
	/// Pressing a replay button closes it.
	/// </summary>
	public void CreateReplayDialog()
	{
		GameObject replay = UnityEngine.Object.Instantiate(replayDialogPrefab);
		Wizard.ReplayDialog script = replay.GetComponent<Wizard.ReplayDialog>();
		script.SetupContents(Wizard.Data.ReplayInfo.Items, delegate
		{
			DialogBase dialog = GetInstance().CreateDialogClose();
			dialog.SetSize(DialogBase.Size.XL);
			dialog.SetTitleLabel(Wizard.Data.SystemText.Get("OtherTop_0033"));
			dialog.SetObj(replay);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			script.OnClickReplayButton = delegate
			{
				dialog.Close();
			};
		});
	}

	private void PaymentListErrorDialog()
	{
		DialogBase dialogBase = GetInstance().CreateDialogClose();
		dialogBase.SetTitleLabel(Wizard.Data.SystemText.Get("Shop_0094"));
		dialogBase.SetSize(DialogBase.Size.M);
		dialogBase.SetText(Wizard.Data.SystemText.Get("Shop_0093"));
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dialogBase.SetPanelDepth(100);
	}

	/// <summary>
	/// Remembers the screen the account dialog came from, which later picks branches in
	/// ShowAccountMagritionConfirmBySocialAccount.
	/// </summary>
	public DialogBase createAccount(AccountBase.DisplayType type, AccountBase.TransitionOriginalScreen from)
	{
		TransitionFromScreen = from;
		AccountBase accountBase = UnityEngine.Object.Instantiate(accountBaseOriginal);
		return accountBase.Init(type, from);
	}

	/// <summary>
	/// Closes the center loading without force, then signs in. On success it asks the server for
	/// the game data tied to the account, using a fixed type value, and continues in
	/// ShowAccountMagritionConfirmBySocialAccount. A failed sign-in signs out and shows a failure
	/// dialog.
	/// </summary>
	private void DataTransferByFaceBook()
	{
		GetInstance().closeInSceneCenterLoading(false);
		SystemText systemText = Wizard.Data.SystemText;
		SocialServiceUtility.Instance.FbSignIn(delegate(bool success)
		{
			if (success)
			{
				GetGameDataBySocialAccountTask getGameDataBySocialAccountTask = new GetGameDataBySocialAccountTask();
				getGameDataBySocialAccountTask.SetParameter(SocialServiceUtility.Instance.FaceBookAccountId, 3.ToString());
				StartCoroutine(Toolbox.NetworkManager.Connect(getGameDataBySocialAccountTask, ShowAccountMagritionConfirmBySocialAccount));
			}
			else
			{
				SocialServiceUtility.Instance.FbSignOut();
				DialogBase dialogBase = GetInstance().CreateDialogClose();
				dialogBase.SetSize(DialogBase.Size.M);
				dialogBase.SetTitleLabel(systemText.Get("Account_0013"));
				dialogBase.SetText(systemText.Get("Account_0014"));
				dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				dialogBase.SetPanelDepth(3000);
			}
		});
	}

	/// <summary>
	/// Same flow as DataTransferByFaceBook, using the generic social service user id and service
	/// type.
	/// </summary>
	public void DataTransfer()
	{
		SystemText systemText = Wizard.Data.SystemText;
		SocialServiceUtility.Instance.SignIn(delegate(bool success)
		{
			if (success)
			{
				GetGameDataBySocialAccountTask getGameDataBySocialAccountTask = new GetGameDataBySocialAccountTask();
				getGameDataBySocialAccountTask.SetParameter(SocialServiceUtility.Instance.SocialServiceUserId, SocialServiceUtility.GetSocialServiceType().ToString());
				StartCoroutine(Toolbox.NetworkManager.Connect(getGameDataBySocialAccountTask, ShowAccountMagritionConfirmBySocialAccount));
			}
			else
			{
				SocialServiceUtility.Instance.SignOut();
				DialogBase dialogBase = GetInstance().CreateDialogClose();
				dialogBase.SetSize(DialogBase.Size.M);
				dialogBase.SetTitleLabel(systemText.Get("Account_0013"));
				dialogBase.SetText(systemText.Get("Account_0014"));
				dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				dialogBase.SetPanelDepth(3000);
			}
		});
	}

	/// <summary>
	/// Branches on the game data linked to the social account. No linked viewer id: offer to link
	/// this account. Linked to this viewer: report it when there is no origin screen, otherwise
	/// offer to disconnect. Linked to another viewer: go straight to
	/// UpdateAccountBySocialAccountConfirm when there is no origin screen, otherwise offer update
	/// or disconnect.
	/// </summary>
	public void ShowAccountMagritionConfirmBySocialAccount(NetworkTask.ResultCode resultCode)
	{
		SystemText systemText = Wizard.Data.SystemText;
		if (!string.IsNullOrEmpty(GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId))
		{
			if (GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId == Certification.ViewerId.ToString())
			{
				DialogBase dialog = GetInstance().CreateDialogClose();
				if (TransitionFromScreen == AccountBase.TransitionOriginalScreen.None_Transition)
				{
					dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
					dialog.SetTitleLabel(systemText.Get("Account_0020"));
					dialog.SetText(systemText.Get("Account_0044"));
				}
				else
				{
					dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
					dialog.SetButtonText(systemText.Get("Account_0048"));
					// SetReturnMsg names methods of this object as strings, so renaming these
					// private methods breaks the dialogs.
					dialog.SetReturnMsg(base.gameObject, "DisconnectAccountBySocialAccountConfirm", string.Empty, string.Empty, string.Empty);
					if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
					{
						dialog.SetTitleLabel(systemText.Get("Account_0059"));
						dialog.SetText(string.Format(systemText.Get("Account_0060"), GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId, GetGameDataBySocialAccountTask.ChainedPlayData.UserName, GetGameDataBySocialAccountTask.ChainedPlayData.UserRank));
					}
					else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
					{
						dialog.SetTitleLabel(systemText.Get("Account_0030"));
						dialog.SetText(string.Format(systemText.Get("Account_0031"), GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId, GetGameDataBySocialAccountTask.ChainedPlayData.UserName, GetGameDataBySocialAccountTask.ChainedPlayData.UserRank));
					}
					else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GAME_CENTER)
					{
						dialog.SetTitleLabel(systemText.Get("Account_0032"));
						dialog.SetText(string.Format(systemText.Get("Account_0033"), GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId, GetGameDataBySocialAccountTask.ChainedPlayData.UserName, GetGameDataBySocialAccountTask.ChainedPlayData.UserRank));
					}
				}
				dialog.SetSize(DialogBase.Size.M);
				dialog.SetPanelDepth(3000);
			}
			else if (TransitionFromScreen == AccountBase.TransitionOriginalScreen.None_Transition)
			{
				UpdateAccountBySocialAccountConfirm();
			}
			else
			{
				DialogBase dialog = GetInstance().CreateDialogClose();
				dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_RedBtn);
				dialog.SetReturnMsg(base.gameObject, "UpdateAccountBySocialAccountConfirm", "DisconnectAccountBySocialAccountConfirm", "DisconnectAccountBySocialAccountConfirm", string.Empty);
				dialog.SetButtonText(systemText.Get("Account_0050"), systemText.Get("Account_0054"));
				dialog.SetTitleLabel(systemText.Get("Account_0052"));
				if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
				{
					dialog.SetText(string.Format(systemText.Get("Account_0061"), GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId, GetGameDataBySocialAccountTask.ChainedPlayData.UserName, GetGameDataBySocialAccountTask.ChainedPlayData.UserRank));
				}
				else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
				{
					dialog.SetText(string.Format(systemText.Get("Account_0051"), GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId, GetGameDataBySocialAccountTask.ChainedPlayData.UserName, GetGameDataBySocialAccountTask.ChainedPlayData.UserRank));
				}
				else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GAME_CENTER)
				{
					dialog.SetText(string.Format(systemText.Get("Account_0053"), GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId, GetGameDataBySocialAccountTask.ChainedPlayData.UserName, GetGameDataBySocialAccountTask.ChainedPlayData.UserRank));
				}
				dialog.SetSize(DialogBase.Size.M);
				dialog.SetPanelDepth(3000);
			}
			return;
		}
		DialogBase dialogBase = GetInstance().CreateDialogClose();
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialogBase.SetButtonText(Wizard.Data.SystemText.Get("Dia_Transfer_006_Button"));
		dialogBase.SetReturnMsg(base.gameObject, "AddAccountBySocialAccountConfirm", "CancelAccountBySocialAccount", "CancelAccountBySocialAccount", "CancelAccountBySocialAccount");
		if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
		{
			dialogBase.SetText(systemText.Get("Account_0057"));
		}
		else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
		{
			dialogBase.SetText(systemText.Get("Account_0042"));
		}
		else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GAME_CENTER)
		{
			dialogBase.SetText(systemText.Get("Account_0017"));
		}
		dialogBase.SetSize(DialogBase.Size.M);
		dialogBase.SetPanelDepth(3000);
	}

	/// <summary>
	/// Same pattern for a transfer code. No linked id shows a not-found message, the same viewer
	/// shows an OK notice, and another viewer gets an offer leading to
	/// UpdateAccountByTransferCodeConfirm.
	/// </summary>
	public void ShowAccountMagritionConfirmByTransferCode(NetworkTask.ResultCode resultCode)
	{
		DialogBase dialogBase = GetInstance().CreateDialogClose();
		SystemText systemText = Wizard.Data.SystemText;
		dialogBase.SetTitleLabel(systemText.Get("Account_0018"));
		if (!string.IsNullOrEmpty(GetGameDataByTransitionCode.ChainedPlayDatas.ChainedViewerId))
		{
			if (GetGameDataByTransitionCode.ChainedPlayDatas.ChainedViewerId == Certification.ViewerId.ToString())
			{
				dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				dialogBase.SetText(systemText.Get("Account_0076"));
			}
			else
			{
				dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
				dialogBase.SetButtonText(systemText.Get("Dia_Transfer_001_Button"));
				dialogBase.SetReturnMsg(base.gameObject, "UpdateAccountByTransferCodeConfirm", string.Empty, string.Empty, string.Empty);
				dialogBase.SetText(string.Format(systemText.Get("Account_0019"), GetGameDataByTransitionCode.ChainedPlayDatas.ChainedViewerId, GetGameDataByTransitionCode.ChainedPlayDatas.UserName, GetGameDataByTransitionCode.ChainedPlayDatas.UserRank) + "\n\n" + systemText.Get("Account_0091"));
			}
		}
		else
		{
			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialogBase.SetText(systemText.Get("Account_0009"));
		}
		dialogBase.SetSize(DialogBase.Size.M);
		dialogBase.SetPanelDepth(3000);
	}

	/// <summary>
	/// Second confirmation before linking; AddAccountBySocialAccountExecute sends the request.
	/// </summary>
	private void AddAccountBySocialAccountConfirm()
	{
		SystemText systemText = Wizard.Data.SystemText;
		DialogBase dialogBase = GetInstance().CreateDialogClose();
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialogBase.SetButtonText(systemText.Get("Dia_Transfer_002_Button"));
		dialogBase.SetTitleLabel(systemText.Get("Account_0045"));
		dialogBase.SetText(string.Format(systemText.Get("Account_0056"), Certification.ViewerId, GetGameDataBySocialAccountTask.NowUserName, GetGameDataBySocialAccountTask.NowUserRank));
		dialogBase.SetPanelDepth(3000);
		dialogBase.SetReturnMsg(base.gameObject, "AddAccountBySocialAccountExecute", "CancelAccountBySocialAccount", "CancelAccountBySocialAccount", string.Empty);
	}

	private void DisconnectAccountBySocialAccountConfirm()
	{
		SystemText systemText = Wizard.Data.SystemText;
		DialogBase dialogBase = GetInstance().CreateDialogClose();
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialogBase.SetButtonText(systemText.Get("Dia_Transfer_003_Button"));
		dialogBase.SetTitleLabel(systemText.Get("Account_0049"));
		dialogBase.SetText(string.Format(systemText.Get("Account_0047"), GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId, GetGameDataBySocialAccountTask.ChainedPlayData.UserName, GetGameDataBySocialAccountTask.ChainedPlayData.UserRank));
		dialogBase.SetPanelDepth(3000);
		dialogBase.SetReturnMsg(base.gameObject, "DisconnectAccountBySocialAccountExecute", string.Empty, string.Empty, string.Empty);
	}

	private void UpdateAccountBySocialAccountConfirm()
	{
		SystemText systemText = Wizard.Data.SystemText;
		DialogBase dialogBase = GetInstance().CreateDialogClose();
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialogBase.SetButtonText(systemText.Get("Dia_Transfer_004_Button"));
		dialogBase.SetReturnMsg(base.gameObject, "UpdateAccountBySocialAccountConfirmLast", "CancelAccountBySocialAccount", "CancelAccountBySocialAccount", string.Empty);
		dialogBase.SetText(string.Format(systemText.Get("Account_0019"), GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId, GetGameDataBySocialAccountTask.ChainedPlayData.UserName, GetGameDataBySocialAccountTask.ChainedPlayData.UserRank));
		dialogBase.SetTitleLabel(systemText.Get("Account_0018"));
		dialogBase.SetSize(DialogBase.Size.M);
		dialogBase.SetPanelDepth(3000);
	}

	/// <summary>
	/// Final confirmation before the account switch, showing the current viewer's id, name and
	/// rank.
	/// </summary>
	private void UpdateAccountBySocialAccountConfirmLast()
	{
		SystemText systemText = Wizard.Data.SystemText;
		DialogBase dialogBase = GetInstance().CreateDialogClose();
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialogBase.SetButtonText(systemText.Get("Dia_Transfer_004_Button"));
		dialogBase.SetTitleLabel(systemText.Get("Account_0045"));
		dialogBase.SetText(string.Format(systemText.Get("Account_0046"), PlayerStaticData.UserViewerID, GetGameDataBySocialAccountTask.NowUserName, GetGameDataBySocialAccountTask.NowUserRank));
		dialogBase.SetPanelDepth(3000);
		dialogBase.SetReturnMsg(base.gameObject, "UpdateAccountBySocialAccountExecute", "CancelAccountBySocialAccount", "CancelAccountBySocialAccount", string.Empty);
	}

	private void UpdateAccountByTransferCodeConfirm()
	{
		SystemText systemText = Wizard.Data.SystemText;
		DialogBase dialogBase = GetInstance().CreateDialogClose();
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialogBase.SetButtonText(systemText.Get("Dia_Transfer_005_Button"));
		dialogBase.SetTitleLabel(systemText.Get("Account_0045"));
		dialogBase.SetText(string.Format(systemText.Get("Account_0046"), PlayerStaticData.UserViewerID, GetGameDataByTransitionCode.NowUserName, GetGameDataByTransitionCode.NowUserRank));
		dialogBase.SetSize(DialogBase.Size.M);
		dialogBase.SetPanelDepth(3000);
		dialogBase.SetReturnMsg(base.gameObject, "UpdateAccountByTransitionCodeExecute", string.Empty, string.Empty, string.Empty);
	}

	/// <summary>
	/// Operation 1 links the signed-in account. The task is kept in _updateSocialAccountTask for
	/// the rewards that ShowAccountChainResult reads. The disconnect and update methods below build
	/// the same request with 2 and 3.
	/// </summary>
	private void AddAccountBySocialAccountExecute()
	{
		_updateSocialAccountTask = new UpdateSocialAccountTask();
		if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
		{
			_updateSocialAccountTask.SetParameter(1, SocialServiceUtility.Instance.FaceBookAccountId, 3);
		}
		else
		{
			_updateSocialAccountTask.SetParameter(1, SocialServiceUtility.Instance.SocialServiceUserId, SocialServiceUtility.GetSocialServiceType());
		}
		StartCoroutine(Toolbox.NetworkManager.Connect(_updateSocialAccountTask, ShowAccountChainResult));
	}

	/// <summary>
	/// Signs out of the chosen service. For other account types no sign-out call is made.
	/// </summary>
	private void CancelAccountBySocialAccount()
	{
		if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
		{
			SocialServiceUtility.Instance.FbSignOut();
		}
		else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
		{
			SocialServiceUtility.Instance.SignOut();
		}
	}

	private void DisconnectAccountBySocialAccountExecute()
	{
		UpdateSocialAccountTask updateSocialAccountTask = new UpdateSocialAccountTask();
		if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
		{
			updateSocialAccountTask.SetParameter(2, SocialServiceUtility.Instance.FaceBookAccountId, 3);
		}
		else
		{
			updateSocialAccountTask.SetParameter(2, SocialServiceUtility.Instance.SocialServiceUserId, SocialServiceUtility.GetSocialServiceType());
		}
		StartCoroutine(Toolbox.NetworkManager.Connect(updateSocialAccountTask, ShowAccountDisconnectResult));
	}

	private void UpdateAccountBySocialAccountExecute()
	{
		UpdateSocialAccountTask updateSocialAccountTask = new UpdateSocialAccountTask();
		if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
		{
			updateSocialAccountTask.SetParameter(3, SocialServiceUtility.Instance.FaceBookAccountId, 3);
		}
		else
		{
			updateSocialAccountTask.SetParameter(3, SocialServiceUtility.Instance.SocialServiceUserId, SocialServiceUtility.GetSocialServiceType());
		}
		StartCoroutine(Toolbox.NetworkManager.Connect(updateSocialAccountTask, ShowAccountMagritionResult));
	}

	/// <summary>
	/// Operation 4, with the linked viewer id and password from the transfer code lookup. The
	/// result dialog then resets the game.
	/// </summary>
	private void UpdateAccountByTransitionCodeExecute()
	{
		UpdateTransitionCodeTask updateTransitionCodeTask = new UpdateTransitionCodeTask();
		updateTransitionCodeTask.SetParameter(4, GetGameDataByTransitionCode.ChainedPlayDatas.ChainedViewerId, GetGameDataByTransitionCode.ChainedPlayDatas.Password);
		StartCoroutine(Toolbox.NetworkManager.Connect(updateTransitionCodeTask, ShowAccountMagritionResult));
	}

	/// <summary>
	/// Signs out of the service where the branch calls for it, then reports the disconnect.
	/// </summary>
	public void ShowAccountDisconnectResult(NetworkTask.ResultCode resultCode)
	{
		DialogBase dialogBase = GetInstance().CreateDialogClose();
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		SystemText systemText = Wizard.Data.SystemText;
		if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
		{
			SocialServiceUtility.Instance.FbSignOut();
			dialogBase.SetTitleLabel(systemText.Get("Account_0062"));
		}
		else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
		{
			SocialServiceUtility.Instance.SignOut();
			dialogBase.SetTitleLabel(systemText.Get("Account_0034"));
		}
		else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GAME_CENTER)
		{
			dialogBase.SetTitleLabel(systemText.Get("Account_0035"));
		}
		dialogBase.SetText(systemText.Get("Account_0036"));
		dialogBase.SetSize(DialogBase.Size.M);
		dialogBase.SetPanelDepth(3000);
	}

	/// <summary>
	/// When the result dialog closes, any rewards earned by linking are shown: on Title only a
	/// short text, elsewhere a reward list, with the money totals updated.
	/// </summary>
	public void ShowAccountChainResult(NetworkTask.ResultCode resultCode)
	{
		DialogBase dialog = GetInstance().CreateDialogClose();
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		SystemText systemText = Wizard.Data.SystemText;
		if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
		{
			dialog.SetTitleLabel(systemText.Get("Account_0058"));
			dialog.SetText(systemText.Get("Account_0063"));
		}
		else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
		{
			dialog.SetTitleLabel(systemText.Get("Account_0015"));
			dialog.SetText(systemText.Get("Account_0016"));
		}
		else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GAME_CENTER)
		{
			dialog.SetTitleLabel(systemText.Get("Account_0055"));
			dialog.SetText(systemText.Get("Account_0064"));
		}
		dialog.OnClose = delegate
		{
			bool hasRewards = _updateSocialAccountTask != null && _updateSocialAccountTask.AchievedInfo._rewards.Count > 0;
			if (hasRewards)
			{
				DialogBase dialogBase = GetInstance().CreateDialogClose();
				dialogBase.SetTitleLabel(systemText.Get("Story_0029"));
				dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				if (nowScene == ViewScene.Title)
				{
					dialogBase.SetSize(DialogBase.Size.S);
					dialogBase.SetText(systemText.Get("Mission_0040"));
				}
				else
				{
					GetInstance().createInSceneCenterLoading();
					dialogBase.SetSize(DialogBase.Size.M);
					RewardBase rewardBase = NGUITools.AddChild(dialogBase.gameObject, _rewardBase.gameObject).GetComponent<RewardBase>();
					for (int i = 0; i < _updateSocialAccountTask.AchievedInfo._rewards.Count; i++)
					{
						rewardBase.AddReward(_updateSocialAccountTask.AchievedInfo._rewards[i]);
					}
					ReceiveReward.updateAllMoney(_updateSocialAccountTask.AchievedInfo._rewards);
					rewardBase.EndCreate();
				}
			}
		};
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetPanelDepth(3000);
	}

	/// <summary>
	/// Closing this dialog calls AccountMigrationResultReset by message name, which deletes the
	/// battle recovery file and resets the software.
	/// </summary>
	public void ShowAccountMagritionResult(NetworkTask.ResultCode resultCode)
	{
		DialogBase dialogBase = GetInstance().CreateDialogClose();
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		SystemText systemText = Wizard.Data.SystemText;
		dialogBase.SetTitleLabel(systemText.Get("Account_0020"));
		dialogBase.SetReturnMsg(base.gameObject, "AccountMigrationResultReset", string.Empty, string.Empty, string.Empty);
		dialogBase.SetText(systemText.Get("Account_0021"));
		dialogBase.SetSize(DialogBase.Size.M);
		dialogBase.SetPanelDepth(3000);
		dialogBase.SetFadeButtonEnabled(enabled: false);
	}

	public void AccountMigrationResultReset()
	{
		RecoveryRecordManagerBase.DeleteRecoveryFile();
		SoftwareReset.exec();
	}

	public FriendBase creatFriendList()
	{
		SystemText systemText = Wizard.Data.SystemText;
		DialogBase dialogBase = GetInstance().CreateDialogClose();
		dialogBase.SetSize(DialogBase.Size.XL);
		dialogBase.SetTitleLabel(systemText.Get("RoomBattle_0008"));
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
		FriendBase friendBase = NGUITools.AddChild(dialogBase.gameObject, friendBaseOriginal.gameObject).GetComponent<FriendBase>();
		friendBase.CreateFriendList(dialogBase);
		return friendBase;
	}

	public RankWinnerReward createRankWinnerReward()
	{
		// Placed under the loading root; AttachAtlas then binds its sprites that have no atlas to
		// the loaded atlases.
		RankWinnerReward rankWinnerReward = NGUITools.AddChild(UIRootLoadingTransform.gameObject, _rankWinnerReward.gameObject).GetComponent<RankWinnerReward>();
		AttachAtlas(rankWinnerReward.gameObject);
		return rankWinnerReward;
	}

	/// <summary>
	/// While recording or publishing, a privacy dialog is shown first and openItemList runs from
	/// it.
	/// </summary>
	private void CheckVideoHostingRunningAndOpenItemList()
	{
		if (SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording() || SingletonMonoBehaviour<VideoHostingManager>.instance.IsPublising())
		{
			VideoHostingUtil.CreateDialogPrivacyBuyCrystalEnter(openItemList);
		}
		else
		{
			openItemList();
		}
	}

	/// <summary>
	/// isNotCloseWindowButton1 keeps the dialog open on the buy button, so CreateItemList's
	/// callbacks handle the purchase. Closing finalizes the payment instance and clears
	/// IsCrystalDialogExe.
	/// </summary>
	private void openItemList()
	{
		BuyCrystal buyCrystal = UnityEngine.Object.Instantiate(buyCrystalOriginal);
		IsCrystalDialogExe = true;
		DialogBase dialogBase = CreateDialogClose();
		dialogBase.SetSize(DialogBase.Size.M);
		dialogBase.SetTitleLabel(Wizard.Data.SystemText.Get("Shop_0003"));
		dialogBase.SetObj(buyCrystal.gameObject);
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialogBase.isNotCloseWindowButton1 = true;
		dialogBase.SetButtonText(Wizard.Data.SystemText.Get("Dia_BuyCrystal_001_Button"));
		dialogBase.OnClose = delegate
		{
			PaymentImpl.GetInstance().finalize();
			if (VideoHostingUtil.IsAutoPauseRecording() || VideoHostingUtil.IsAutoPausePublishing())
			{
				VideoHostingUtil.CreateDialogPrivacyBuyCrystalExit();
			}
			IsCrystalDialogExe = false;
		};
		closeInSceneLoading();
		CreateItemList component = buyCrystal.gameObject.GetComponent<CreateItemList>();
		component.ParentDialogBase = dialogBase;
		dialogBase.onPushButton1 = component.BirthUpdateButtonClickCallBack;
		dialogBase.onPushButton2 = component.BirthCancelButtonClickCallBack;
	}

	/// <summary>
	/// class_chara_exp_list is indexed by level minus 1. ExpInCurrentLv is the class exp minus
	/// (accumulate_exp minus necessary_exp). Example: necessary 100, accumulate 300, class exp 250
	/// gives 50 into the level, ratio 0.5 and 50 to go. A negative necessary_exp gives ratio 1 and
	/// 0 to go.
	/// </summary>
	public CharaExps GetClassCharaExps(int selectClass)
	{
		CharaExps charaExps = new CharaExps();
		ClassCharaPrm classPrm = GameMgr.GetIns().GetDataMgrIns().GetClassPrm(selectClass);
		int classCharaLv = classPrm.GetClassCharaLv();
		ClassCharaExp classCharaExp = Wizard.Data.Load.data.class_chara_exp_list[classCharaLv - 1];
		charaExps.ClassLv = classCharaLv;
		charaExps.ExpInCurrentLv = classPrm.GetClassCharaExp() - (classCharaExp.accumulate_exp - classCharaExp.necessary_exp);
		charaExps.MaxExpInCurrentLv = classCharaExp.necessary_exp;
		charaExps.ExpRatioInCurrentLv = ((classCharaExp.necessary_exp < 0) ? 1f : ((float)charaExps.ExpInCurrentLv / (float)charaExps.MaxExpInCurrentLv));
		charaExps.ExpRequiredInLvUp = Mathf.Max(0, charaExps.MaxExpInCurrentLv - charaExps.ExpInCurrentLv);
		return charaExps;
	}

	public void ShowFooterMenu(bool isShow)
	{
		_Footer.ShowFooterMenu(isShow);
	}

	/// <summary>
	/// False when no MyPageUINew exists.
	/// </summary>
	private bool IsShowMyPageSubOther()
	{
		MyPageUINew myPageUINew = MyPageUINew.GetInstance();
		if ((bool)myPageUINew)
		{
			return myPageUINew.IsShowOther();
		}
		return false;
	}

	/// <summary>
	/// With b true it greys o: adds a _grey suffix to the name once, disables the colliders, and
	/// tints sprites, textures, widgets, buttons and tween ends with the disabled color and labels
	/// with the disabled text color. With b false it restores white, the enabled text color, the
	/// colliders and the name. Labels are UIWidgets, so the label loop runs after the widget loop
	/// to leave them with the text color.
	/// </summary>
	public static void SetObjectToGrey(GameObject o, bool b)
	{
		Color inColor = ((!b) ? LabelDefine.TEXT_COLOR_BUTTON_ENABLE : LabelDefine.TEXT_COLOR_BUTTON_DISABLE);
		Color color = ((!b) ? Color.white : (Color)LabelDefine.TEXT_COLOR_BUTTON_DISABLE);
		string text = "_grey";
		if (b)
		{
			if (!o.name.Contains(text))
			{
				o.name += text;
			}
		}
		else
		{
			o.name = o.name.Replace(text, string.Empty);
		}
		BoxCollider component = o.GetComponent<BoxCollider>();
		if (component != null)
		{
			component.enabled = !b;
		}
		UISprite[] components = o.GetComponents<UISprite>();
		foreach (UISprite uISprite in components)
		{
			uISprite.color = color;
		}
		UITexture[] childTextures = o.GetComponentsInChildren<UITexture>(includeInactive: true);
		foreach (UITexture uITexture in childTextures)
		{
			uITexture.color = color;
		}
		UISprite[] childSprites = o.GetComponentsInChildren<UISprite>(includeInactive: true);
		foreach (UISprite childSprite in childSprites)
		{
			childSprite.color = color;
		}
		UIWidget[] childWidgets = o.GetComponentsInChildren<UIWidget>(includeInactive: true);
		foreach (UIWidget uIWidget in childWidgets)
		{
			uIWidget.color = color;
		}
		UIButton[] childButtons = o.GetComponentsInChildren<UIButton>(includeInactive: true);
		foreach (UIButton uIButton in childButtons)
		{
			uIButton.defaultColor = color;
			uIButton.disabledColor = color;
		}
		UILabel[] childLabels = o.GetComponentsInChildren<UILabel>(includeInactive: true);
		foreach (UILabel uILabel in childLabels)
		{
			uILabel.color = inColor;
		}
		BoxCollider[] childColliders = o.GetComponentsInChildren<BoxCollider>(includeInactive: true);
		foreach (BoxCollider boxCollider in childColliders)
		{
			boxCollider.enabled = !b;
		}
		TweenColor[] childTweenColors = o.GetComponentsInChildren<TweenColor>(includeInactive: true);
		foreach (TweenColor tweenColor in childTweenColors)
		{
			tweenColor.from = color;
			tweenColor.to = color;
		}
	}

	/// <summary>
	/// Only sets the flags; nothing else in this class reads them.
	/// </summary>
	public void CommonRetry()
	{
		isErrorProc = true;
		isRetryProc = true;
	}

	public void CommonResetGame()
	{
		isErrorProc = true;
		SoftwareReset.exec();
	}

	/// <summary>
	/// Changes to MyPage on menu 3. After every lock is released it opens two-pick through
	/// MyPageUINew, then calls onChange.
	/// </summary>
	public void GoTo2Pick(Action onChange, bool isFooterSet = true)
	{
		if (isFooterSet)
		{
			_Footer.UpdateCurrentIndex(3);
		}
		ChangeViewSceneParam param = new ChangeViewSceneParam
		{
			MyPageMenuIndex = 3,
			IsCutCardMotion = true,
			OnFinishChangeView = delegate
			{
				MyPageUINew instance = MyPageUINew.GetInstance();
				instance.GoTo2Pick();
				if (onChange != null)
				{
					onChange();
				}
			},
			IsUpdateFooterMenuTexture = true
		};
		ChangeViewScene(ViewScene.MyPage, param);
	}

	/// <summary>
	/// Like GoTo2Pick, with menu 5 for the card shop. The footer index is not set up front here.
	/// </summary>
	public void GoToShopCard(Action onChange)
	{
		ChangeViewSceneParam param = new ChangeViewSceneParam
		{
			MyPageMenuIndex = 5,
			IsCutCardMotion = true,
			OnFinishChangeView = delegate
			{
				MyPageUINew instance = MyPageUINew.GetInstance();
				instance.GoToShopCard();
				if (onChange != null)
				{
					onChange();
				}
			},
			IsUpdateFooterMenuTexture = true
		};
		ChangeViewScene(ViewScene.MyPage, param);
	}

	/// <summary>
	/// Sets the footer to 5 at once, then changes to MyPage and opens the supply shop after the
	/// change ends.
	/// </summary>
	public void GoToSupply(Action onChange)
	{
		_Footer.UpdateCurrentIndex(5);
		ChangeViewSceneParam param = new ChangeViewSceneParam
		{
			MyPageMenuIndex = 5,
			IsCutCardMotion = true,
			OnFinishChangeView = delegate
			{
				MyPageUINew instance = MyPageUINew.GetInstance();
				instance.GoToShopSupply();
				if (onChange != null)
				{
					onChange();
				}
			},
			IsUpdateFooterMenuTexture = true
		};
		ChangeViewScene(ViewScene.MyPage, param);
	}

	/// <summary>
	/// Sets the footer to 2 at once, then changes to MyPage and opens room match after the change
	/// ends.
	/// </summary>
	public void GoToRoomMatch(Action onChange)
	{
		_Footer.UpdateCurrentIndex(2);
		ChangeViewSceneParam param = new ChangeViewSceneParam
		{
			MyPageMenuIndex = 2,
			IsCutCardMotion = true,
			OnFinishChangeView = delegate
			{
				MyPageUINew instance = MyPageUINew.GetInstance();
				instance.GoToRoomMatch();
				if (onChange != null)
				{
					onChange();
				}
			},
			IsUpdateFooterMenuTexture = true
		};
		ChangeViewScene(ViewScene.MyPage, param);
	}

	/// <summary>
	/// The tips are created inactive and shown by FirstTipsStart once no fade is running.
	/// </summary>
	public void CheckFirstTips(FirstTips.TipsType TipsType)
	{
		if (FirstTips.IsFirstTipsOpen(TipsType))
		{
			FirstTipsObject = UnityEngine.Object.Instantiate(FirstTipsPrefab);
			FirstTipsObject.transform.parent = creatSceneUIPoint.transform;
			FirstTipsObject.transform.localPosition = Vector3.zero;
			FirstTipsObject.transform.localScale = Vector3.one;
			FirstTips component = FirstTipsObject.GetComponent<FirstTips>();
			component.CreateTips(TipsType);
			FirstTipsObject.SetActive(value: false);
			StartCoroutine(FirstTipsStart());
		}
	}

	public IEnumerator FirstTipsStart()
	{
		while (isFading())
		{
			yield return null;
		}
		FirstTipsObject.SetActive(value: true);
	}

	/// <summary>
	/// One HUD instance is kept and initialised again with mode on each call.
	/// </summary>
	public void CreateVideoHostingHUD(VideoHostingHUD.HUDMode mode)
	{
		if (null == VideoHostingHUDObject)
		{
			VideoHostingHUDObject = UnityEngine.Object.Instantiate(VideoHostingHUDPrefab).GetComponent<VideoHostingHUD>();
			VideoHostingHUDObject.transform.parent = creatSceneUIPoint.transform;
			VideoHostingHUDObject.transform.localPosition = Vector3.zero;
			VideoHostingHUDObject.transform.localScale = Vector3.one;
		}
		VideoHostingHUDObject.Init(mode);
	}

	public void DestroyVideoHostingHUD()
	{
		if (!(null == VideoHostingHUDObject))
		{
			UnityEngine.Object.Destroy(VideoHostingHUDObject.gameObject);
			VideoHostingHUDObject = null;
		}
	}

	public VideoHostingHUD GetVideoHostingHUD()
	{
		return VideoHostingHUDObject;
	}

	public DialogBase CreateVideoHostingSettingRoot()
	{
		VideoHostingSettingRoot videoHostingSettingRoot = UnityEngine.Object.Instantiate(VideoHostingSettingRootPrefab).GetComponent<VideoHostingSettingRoot>();
		DialogBase dialog = GetInstance().CreateDialogClose();
		dialog.SetSize(DialogBase.Size.S);
		dialog.SetObj(videoHostingSettingRoot.gameObject, videoHostingSettingRoot.transform.localPosition);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
		dialog.SetButtonText(Wizard.Data.SystemText.Get("Common_0008"));
		videoHostingSettingRoot.SetParent(dialog);
		return dialog;
	}

	/// <summary>
	/// Sets the layer depth-first on the whole subtree, inactive children included.
	/// </summary>
	public void SetLayerRecursive(Transform parentObj, int layer)
	{
		parentObj.gameObject.layer = layer;
		int childCount = parentObj.childCount;
		for (int i = 0; i < childCount; i++)
		{
			Transform child = parentObj.GetChild(i);
			SetLayerRecursive(child, layer);
		}
	}

	/// <summary>
	/// With the orientation lock preference on, autorotation is limited to the current landscape
	/// side, and any other orientation leaves the flags as they are. With it off, both landscape
	/// sides are allowed.
	/// </summary>
	public void SetDeviceOrientation()
	{
		if (PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.DEVICE_ORIENTATION))
		{
			switch (Screen.orientation)
			{
			case ScreenOrientation.LandscapeLeft:
				Screen.autorotateToLandscapeLeft = true;
				Screen.autorotateToLandscapeRight = false;
				break;
			case ScreenOrientation.LandscapeRight:
				Screen.autorotateToLandscapeLeft = false;
				Screen.autorotateToLandscapeRight = true;
				break;
			}
		}
		else
		{
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
		}
	}

	/// <summary>
	/// On resume with the lock on, both sides are allowed while the device orientation is polled
	/// every frame. The first landscape reading locks to that side and ends the coroutine; other
	/// readings keep it polling.
	/// </summary>
	private IEnumerator SetDeviceOrientationFromBackGround()
	{
		if (PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.DEVICE_ORIENTATION))
		{
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			while (true)
			{
				bool is_end = false;
				switch (Input.deviceOrientation)
				{
				case DeviceOrientation.LandscapeLeft:
					Screen.autorotateToLandscapeLeft = true;
					Screen.autorotateToLandscapeRight = false;
					is_end = true;
					break;
				case DeviceOrientation.LandscapeRight:
					Screen.autorotateToLandscapeLeft = false;
					Screen.autorotateToLandscapeRight = true;
					is_end = true;
					break;
				}
				if (is_end)
				{
					break;
				}
				yield return null;
			}
		}
	}

	/// <summary>
	/// pauseStatus false means the app is resuming.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus)
		{
			StartCoroutine(SetDeviceOrientationFromBackGround());
		}
	}

	/// <summary>
	/// Focus is recorded even when GameMgr is not available; the sound manager is told only when it
	/// exists.
	/// </summary>
	private void OnApplicationFocus(bool focus)
	{
		ApplicationHasFocus = focus;
		if (GameMgr.GetIns() == null)
		{
			return;
		}
		SoundMgr soundMgrIns = GameMgr.GetIns().GetSoundMgrIns();
		if (soundMgrIns != null)
		{
			soundMgrIns.OnFocus(focus);
		}
	}

	public void AttachAtlas(GameObject obj, bool isTargetChildren = true)
	{
		AttachAtlas(new List<GameObject>
		{
			obj
		}, isTargetChildren);
	}

	/// <summary>
	/// For each sprite with no atlas, a non-empty name and a name other than collider, assigns the
	/// first loaded atlas that has a sprite of that name. Example: with atlases [MypageComon,
	/// Battle] and a name found only in Battle, the sprite gets Battle. With isTargetChildren
	/// false, every active UISprite in the scene is collected once per list entry, and the repeats
	/// are skipped because their atlas is already set. Nothing happens when no atlas is loaded.
	/// </summary>
	public void AttachAtlas(List<GameObject> obj_list, bool isTargetChildren = true)
	{
		List<UIAtlas> atlasList = GetAtlasList();
		if (atlasList == null || atlasList.Count <= 0)
		{
			return;
		}
		List<UISprite> list = new List<UISprite>();
		for (int i = 0; i < obj_list.Count; i++)
		{
			UISprite[] array = (!isTargetChildren) ? UnityEngine.Object.FindObjectsOfType<UISprite>() : obj_list[i].GetComponentsInChildren<UISprite>(includeInactive: true);
			list.AddRange(array);
		}
		for (int i = 0; i < list.Count; i++)
		{
			UISprite uISprite = list[i];
			string spriteName = uISprite.spriteName;
			if (uISprite.atlas != null || string.IsNullOrEmpty(spriteName) || spriteName == "collider")
			{
				continue;
			}
			foreach (UIAtlas item in atlasList)
			{
				foreach (UISpriteData sprite in item.spriteList)
				{
					if (spriteName == sprite.name)
					{
						uISprite.atlas = item;
						break;
					}
				}
				if (uISprite.atlas != null)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Lets the quit go through when _canQuit is set, a software reset is running, or more than one
	/// process with the game's name exists. Otherwise it cancels the quit: silently in Gacha while
	/// the back key is disabled or when the quit dialog is already showing, and otherwise by
	/// showing a system-layer confirmation. If the dialog or the text table is null, the quit
	/// proceeds.
	/// </summary>
	private void OnApplicationQuit()
	{
		if (_canQuit || SoftwareResetBase.IsSoftwareReset() || System.Diagnostics.Process.GetProcessesByName("Shadowverse").Length > 1)
		{
			return;
		}
		if (GetCurrentScene() == ViewScene.Gacha && !GameMgr.GetIns().GetInputMgrIns().isBackKeyEnable)
		{
			Application.CancelQuit();
			return;
		}
		if (_quitDialog != null && _quitDialog.gameObject.activeInHierarchy && _quitDialog.isActiveAndEnabled)
		{
			Application.CancelQuit();
			return;
		}
		DialogBase dialogBase = CreateDialogClose(isSystem: true);
		SystemText systemText = Wizard.Data.SystemText;
		if (!(dialogBase == null) && systemText != null)
		{
			BattleMgrBase battleMgrBase = BattleMgrBase.GetIns();
			if (battleMgrBase != null)
			{
				battleMgrBase.Pause();
				battleMgrBase.Resume();
			}
			Application.CancelQuit();
			_quitDialog = dialogBase;
			dialogBase.SetPanelDepth(7000);
			dialogBase.SetPanelSortingOrder(QUIT_DIALOG_SORTING_ORDER);
			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialogBase.SetTitleLabel(systemText.Get("Dia_close_001_Title"));
			dialogBase.SetText(systemText.Get("System_0036"));
			dialogBase.SetButtonText(systemText.Get("Dia_close_001_Button"));
			// Confirming sets _canQuit so the next OnApplicationQuit lets the quit through, closes
			// Toolbox.mute if it is set, then quits.
			dialogBase.onPushButton1 = delegate
			{
				_canQuit = true;
				if (Toolbox.mute != null)
				{
					Toolbox.mute.Close();
					Toolbox.mute = null;
				}
				Application.Quit();
			};
			// Clearing the field lets a later quit request build a new dialog.
			dialogBase.OnClose = delegate
			{
				_quitDialog = null;
			};
		}
	}

	public bool IsQuitDialog()
	{
		if (_quitDialog != null && _quitDialog.gameObject.activeInHierarchy)
		{
			return _quitDialog.isActiveAndEnabled;
		}
		return false;
	}

	/// <summary>
	/// Static helper that shows a title and a browser confirmation; the blue button opens url
	/// through OpenUrl. Panel depth 3000 matches the other URL dialogs.
	/// </summary>
	public static DialogBase ShowDialogUrl(string title, string url)
	{
		SystemText systemText = Wizard.Data.SystemText;
		DialogBase dialogBase = GetInstance().CreateDialogClose();
		dialogBase.SetTitleLabel(title);
		dialogBase.SetText(systemText.Get("Common_0208"));
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialogBase.SetButtonText(systemText.Get("Dia_Web_001_Button"));
		dialogBase.SetPanelDepth(3000);
		dialogBase.onPushButton1 = delegate
		{
			GetInstance().OpenUrl(url);
		};
		return dialogBase;
	}

	/// <summary>
	/// Escape is ignored in Battle, None, Splash, Title and LoginBonus, while loading or fading,
	/// unless tutorial_step equals 100, when the back key is disabled, or when IsAnyMouse reports
	/// true.
	/// </summary>
	private void HandleEscapeDialog()
	{
		bool flag = Wizard.Data.Load != null && Wizard.Data.Load.data != null && Wizard.Data.Load.data.user_tutorial.tutorial_step == 100;
		if (!Input.GetKeyDown(KeyCode.Escape) || nowScene == ViewScene.Battle || nowScene == ViewScene.None || nowScene == ViewScene.Splash || nowScene == ViewScene.Title || nowScene == ViewScene.LoginBonus || isOpenLoading() || isFading() || !flag || !GameMgr.GetIns().GetInputMgrIns().isBackKeyEnable || GameMgr.GetIns().GetInputMgrIns().IsAnyMouse())
		{
			return;
		}
		// With no dialog open, Escape opens the menu. With one open, it closes the menu only if
		// the menu is what Escape opened, and otherwise does nothing.
		if (!isOpenDialog())
		{
			DialogBase dialog = CreateDialogClose(isSystem: true);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			GameObject gameObject = NGUITools.AddChild(dialog.gameObject, dialog.EscapeDialogPrefab);
			dialog.SetObj(gameObject);
			NguiObjs nguiObjs = gameObject.GetComponent<NguiObjs>();
			nguiObjs.buttons[0].onClick.Add(new EventDelegate(delegate
			{
				// OnClose is set before Close, so the settings dialog opens after this one has
				// closed.
				dialog.OnClose = delegate
				{
					createSetting();
				};
				dialog.Close();
				_keyOpenMenuDialog = null;
			}));
			nguiObjs.buttons[1].onClick.Add(new EventDelegate(delegate
			{
				dialog.OnClose = delegate
				{
					Application.Quit();
				};
				dialog.Close();
				_keyOpenMenuDialog = null;
			}));
			SystemText systemText = Wizard.Data.SystemText;
			dialog.SetTitleLabel(systemText.Get("System_0037"));
			_keyOpenMenuDialog = dialog;
		}
		else if (_keyOpenMenuDialog != null)
		{
			_keyOpenMenuDialog.CloseWithoutSelect();
			_keyOpenMenuDialog = null;
		}
	}

	/// <summary>
	/// The drumroll component gets the texts, start index and callbacks after it has been placed in
	/// an M dialog with an OK button.
	/// </summary>
	public DialogBase CreateDrumrollDialogClose(List<string> textList, int defaultIndex, Action<int> selectCallback, Action createCallback = null)
	{
		DialogBase dialogBase = GetInstance().CreateDialogClose();
		dialogBase.SetSize(DialogBase.Size.M);
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		Wizard.DrumrollDialog component = UnityEngine.Object.Instantiate(_dialogDrumrollOriginal);
		dialogBase.SetObj(component.gameObject);
		component.CreateDrumroll(textList, defaultIndex, selectCallback, createCallback);
		return dialogBase;
	}

	/// <summary>
	/// The SwitchLanguage component takes over the dialog and both callbacks.
	/// </summary>
	public void CreateSwitchLanguageDialog(bool isForceConfirmDialog, Action decideCallback, Action decideCallbackWhenSameChoice = null)
	{
		SwitchLanguage component = UnityEngine.Object.Instantiate(_switchLanguageOriginal);
		DialogBase dialogBase = CreateDialogClose();
		dialogBase.SetObj(component.gameObject);
		component.CreateSwitchLanguageDialog(dialogBase, isForceConfirmDialog, decideCallback, decideCallbackWhenSameChoice);
	}

	/// <summary>
	/// Returns the serialized prefab, not an instance.
	/// </summary>
	public Wizard.RewardBase GetRewardDialogPrefab()
	{
		return _rewardBase;
	}
}
