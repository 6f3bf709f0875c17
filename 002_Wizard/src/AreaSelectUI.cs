/*
 * Runs the chapter (area) select screen for both the tutorial and the story, with a chapter list
 * that scrolls along a curve and a zoomable map background. onOpen resets state and starts the
 * Setup coroutine. Setup fetches quest info or builds tutorial chapters, waits for every asset
 * load, creates one list button per open chapter, and prepares either the new-chapter unlock
 * animation or the opening zoom-in; the fade-in callback then starts whichever was prepared.
 * onMove runs each frame only after setup and fade-in: it advances those animations, then selects
 * the chapter nearest the scroll centre. Tapping the selected chapter opens a summary dialog, then
 * deck selection, a quest-start request and a scene change, with public static fields carrying the
 * chosen quest, enemy and character override across scenes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

using Wizard;
using Wizard.Battle;
using Wizard.Battle.Recovery;
using Wizard.BattleMgr;

/// エリア選択画面です。
public partial class AreaSelectUI : UIBase
{
	/*============================================================================*/
	/*  Const */
	/*============================================================================*/
	private const float		CLEARSPRITE_FADEIN_SPEED			= 1.0f;
	/// <summary>
	/// Alpha change per second for ChapterClearAnimObj: the fade-in value is added during the
	/// scale-down phase and this negative one during the scale-up phase. Starting from the 0.6
	/// alpha of the scale-up phase, the label has lost 0.6 alpha after 0.6 seconds of that phase's
	/// 1-second timer.
	/// </summary>
	private const float		CLEARSPRITE_FADEOUT_SPEED			= -1.0f;
	
	/// <summary>
	/// Timing of the "clear" stamp animation: it shrinks from 5x to 1x over 1 second with a quintic
	/// ease-in, then grows back from 1x to 5x linearly over 1 second while fading.
	/// </summary>
	private const float		CLEARSPRITE_SCALEDOWN_SCALE_SEC		= 1.0f;
	private const iTween.EaseType CLEARSPRITE_SCALEDOWN_SCALE_EASETYPE	= iTween.EaseType.easeInQuint;
	private const float		CLEARSPRITE_SCALEUP_ALPHA_FROM		= 0.6f;
	private const float		CLEARSPRITE_SCALEUP_SCALE_SEC		= 1.0f;
	private const iTween.EaseType CLEARSPRITE_SCALEUP_SCALE_EASETYPE	= iTween.EaseType.linear;

	/// <summary>
	/// The scale-down starts at 5x and ends at 1x; z stays 1 so only the 2D size changes.
	/// </summary>
	private static readonly Vector3 CLEARSPRITE_SCALEDOWN_SCALE_FROM = new Vector3(5.0f, 5.0f, 1.0f);
	private static readonly Vector3 CLEARSPRITE_SCALEDOWN_SCALE_TO   = new Vector3(1.0f, 1.0f, 1.0f);
	private static readonly Vector3 CLEARSPRITE_SCALEUP_SCALE_TO     = new Vector3(5.0f, 5.0f, 1.0f);

	/// <summary>
	/// The focus phase runs for 1 second. The new map icon appears once its countdown drops below
	/// 0.55, which is about 0.45 seconds after the camera starts moving.
	/// </summary>
	private const float		NEWCHAPTER_FOCUS_SEC						= 1.0f;
	private const float		NEWCHAPTER_FOCUS_MAPICON_ENABLE_THRESHOLD	= 0.55f;
	/// <summary>
	/// Pause between the new map icon appearing and the "new area" label sliding in.
	/// </summary>
	private const float		MAPICON_EFFECTWAIT_SEC				= 0.5f;

	/// <summary>
	/// The unlock label spends 0.5 s moving in, 2 s waiting and 0.5 s moving out, using the x
	/// positions below.
	/// </summary>
	private const float		UNLOCKLABEL_MOVEIN_SEC				= 0.5f;
	private const iTween.EaseType UNLOCKLABEL_MOVEIN_EASETYPE			= iTween.EaseType.easeInCubic;
	private const float		UNLOCKLABEL_MOVEOUT_SEC				= 0.5f;
	private const iTween.EaseType UNLOCKLABEL_MOVEOUT_EASETYPE		= iTween.EaseType.easeOutCubic;
	private const float		UNLOCKLABEL_MOVEWAIT_SEC			= 2.0f;

	/// <summary>
	/// Off-screen local x positions: the label enters from the right at 1500, stops at 0 and leaves
	/// to the left at -1500.
	/// </summary>
	private static readonly Vector3 UNLOCKLABEL_POS_FRAMEOUT_RIGHT    = new Vector3(1500.0f,  0.0f, 0);
	private static readonly Vector3 UNLOCKLABEL_POS_FRAMEOUT_LEFT     = new Vector3(-1500.0f, 0.0f, 0);
	
	/// <summary>
	/// Initial capacity for the chapter data list and the list item list; more entries still fit
	/// because List grows.
	/// </summary>
	public const int CHAPTERLIST_CAPACITY_DEFAULT					= 8;

	/// <summary>
	/// Sorting order given to the top bar panel in onFirstStart.
	/// </summary>
	private const int				SORTINGORDER_EFFECT_OVER			= 1;
    /// <summary>
    /// Local y at which the player icon is placed in onOpen.
    /// </summary>
    private const float PLAYERICON_Y = -320.0f;
    /// <summary>
    /// Divisor that turns an overscroll distance in list units into a jog-dial rotation in degrees;
    /// see the rotation step in UpdateChapterList.
    /// </summary>
    private const float				TAMASPRITE_ROTATE_REVISION			= 7.0f;
    private const float				TAMAARROW_ANIM_SPEED				= 1.0f;

    /// <summary>
    /// Local x targets used by MoveToScreenObj for the "in" (on screen) and "out" (pushed right)
    /// positions of the character texture, the chapter list and the right-side root.
    /// </summary>
    private const float CLASSTEXTURE_X_IN = 5.0f;
	private const float CLASSTEXTURE_X_OUT = 1024.0f;
	private const float CHAPTERLIST_X_IN = -200.0f;
	private const float CHAPTERLIST_X_OUT = 300.0f;

	private const float CHAPTERLISTROOT_X_IN = -25.0f;
	private const float CHAPTERLISTROOT_X_OUT = 800.0f;

	private const int CHAPTERLISTICON_MAX = 5;
	/// <summary>
	/// Vertical spacing between list items; the list positions, scroll-to-index maths and clip
	/// height all use it.
	/// </summary>
	private const float CHAPTERLISTICON_OFFSET_Y = 80.0f;
	/// <summary>
	/// Overscroll allowed at either end of the list before the jog dial starts to rotate.
	/// </summary>
	private const int CHAPTERLISTICON_MARGIN = 50;

	/// <summary>
	/// Look of the selected item versus the others: the selected item is full size, opaque and
	/// drawn above its neighbours.
	/// </summary>
	private const float CHAPTERLIST_SCALE_ACTIVE = 1.0f;
	private const float CHAPTERLIST_SCALE_NOTACTIVE = 0.75f;
	private const float CHAPTERLIST_ALPHA_ACTIVE = 1.0f;
	private const float CHAPTERLIST_ALPHA_NOTACTIVE = 0.85f;
	private const int CHAPTERLIST_DEPTH_ACTIVE = 4;
	private const int CHAPTERLIST_DEPTH_NOTACTIVE = 3;

	/// <summary>
	/// Base x of an item sitting exactly on the scroll centre; items farther from the centre are
	/// pushed right along a circle.
	/// </summary>
	private const float CHAPTERLIST_X_IN_CIRCLE = 190.0f;		// = (200.0f - 10.0f)
	private const float CHAPTERLIST_X_OUT_CIRCLE = 530.0f;
	/// <summary>
	/// Radius of that circle; items whose distance from the centre is this or more are placed far
	/// off to the right.
	/// </summary>
	private const float CHAPTERLIST_SCROLL_RADIUS = 200.0f;

	private const int CHAPTERLISTCLEAR_DEPTH_ACTIVE = 25;
	private const int CHAPTERLISTCLEAR_DEPTH_NOTACTIVE = 24;

	public const float CHAPTERLIST_SWITCH_SEC = 0.5f;

	/// <summary>
	/// Indexes into the sprites, buttons, labels and objs arrays of each NguiObjs list item.
	/// </summary>
	private const int CHAPTERLISTSPRITE_FRAME		= 0;
	private const int CHAPTERLISTSPRITE_UNSELECT	= 1;
	private const int CHAPTERLISTSPRITE_CLEAREDMASK	= 2;

	private const int CHAPTERLISTBUTTON_FRAME		= 0;

	private const int CHAPTERLISTLABEL_CHAPTERNAME	= 0;
	private const int CHAPTERLISTLABEL_CLEAR		= 1;

	private const int CHAPTERLISTOBJ_TAPEFFECT_LOCATOR	= 0;

	/// <summary>
	/// Value of NOW_CHAPTER_NUM meaning "no previous visit recorded", which turns off the unlock
	/// animation.
	/// </summary>
	private const int CHAPTER_NUM_NULL				= -1;

    /// <summary>
    /// Clip settings for the list panel; LimitAreaScroll adds height to this base size for each
    /// item.
    /// </summary>
    private static readonly Vector2 CHAPTERLIST_PANEL_CLIPOFFSET= new Vector2(0.0f, -420.0f);
	private static readonly Vector2 CHAPTERLIST_PANEL_CLIPPOS	= new Vector2(0.0f, 0.0f);
	private static readonly Vector2 CHAPTERLIST_PANEL_CLIPSIZE	= new Vector2(1200.0f, CHAPTERLISTICON_OFFSET_Y);

	/// <summary>
	/// 3D battle field ID given to every tutorial chapter.
	/// </summary>
	private const int TUTORIAL_BATTLLEFIELD_ID = 1;

	/// <summary>
	/// Sound cue sheet loaded in LoadAndSetupResourcesAsync and unloaded in onClose.
	/// </summary>
	public static readonly string CUESHEETNAME_MAP = "se_st_map";

	/// <summary>
	/// Map background transforms. Zoomed out, the map is at 0.28 scale. Zoomed in, it is at 0.6
	/// scale and shifted down 400 so the selected map icon sits above the list (see mapMoveTarget).
	/// </summary>
	public const float BG_POS_ZOOMIN_OFFSET_Y = -400.0f;
	public static readonly Vector3 BG_SCALE_ZOOMOUT = new Vector3(0.28f, 0.28f, 1.0f);
	public static readonly Vector3 BG_POS_ZOOMOUT = new Vector3(-70.0f, -430.0f, 0.0f);
	public static readonly Vector3 BG_SCALE_ZOOMIN = new Vector3(0.6f, 0.6f, 1.0f);
    
	/*============================================================================*/
	/*  enum                                                                      */
	/*============================================================================*/
	public enum AreaSelectMode
	{
		/// <summary>
		/// The integer value of the mode indexes CHAPTERLIST_TOUCH_CALLBACK, so Tutorial (0) and
		/// Story (1) must keep this order.
		/// </summary>
		Tutorial,
		Story,
	}
    
    /// <summary>
    /// Tutorial1 to Tutorial3 are explicitly numbered 1 to 3, so they share values with
    /// BeforeBattle (1) and AfterBattle (2); TutorialStep2ChapterID uses their integer values as
    /// chapter IDs.
    /// </summary>
    public enum StoryType
    {
        BeforeBattle = 1,
        AfterBattle,
		Tutorial1 = 1,
		Tutorial2,
		Tutorial3,
    }

	/// <summary>
	/// Phases of the opening zoom-in, in order. UpdateChapterList compares against STATE_TOEND
	/// numerically, so the order matters. STATE_END means idle or finished and lets onMove
	/// continue.
	/// </summary>
	private enum MAPMOVE_STATE
	{
		STATE_IDLE,
		STATE_ZOOM_IN,
		STATE_TOEND,
		STATE_END,
	}

	/// <summary>
	/// Phases of the new-chapter unlock animation, run in this order by the state update methods;
	/// STATE_NULL means not playing.
	/// </summary>
	private enum CHAPTERUNLOCK_STATE
	{
		STATE_NULL,
		STATE_ANIM_CLEARLABEL,
		STATE_FOCUS_NEWCHAPTER,
		STATE_DISP_MAPICON,
		STATE_MOVE_UNLOCKLABEL,
	}
	
	/// <summary>
	/// Two halves of the clear-stamp animation inside STATE_ANIM_CLEARLABEL.
	/// </summary>
	private enum SUBSTATE_ANIMCLEARLABEL
	{
		SUBSTATE_NULL,
		SUBSTATE_SCALEDOWN_FRONT,
		SUBSTATE_SCALEUP_BACK,
	}
	
	/// <summary>
	/// Move-in, hold and move-out steps of the "new area" label inside STATE_MOVE_UNLOCKLABEL.
	/// </summary>
	private enum SUBSTATE_MOVEUNLOCKLABEL
	{
		SUBSTATE_NULL,
		SUBSTATE_MOVEIN,
		SUBSTATE_WAIT,
		SUBSTATE_MOVEOUT,
	}

	/// <summary>
	/// Tracks the tutorial effect load. Resource loading waits while it is Loading, and onClose
	/// disposes effects only when it is Loaded.
	/// </summary>
	private enum LoadStatusTutorialEffect
	{
		NotLoad,
		Loading,
		Loaded,
	}
	/**
	* 
	* クエストデータ
	* 
	* */
	public class ChapterData
	{	
		/// <summary>
		/// For tutorial chapters ChapterID holds the tutorial step, and OnTouchChapterListTutorial
		/// compares it with the user's current step.
		/// </summary>
		public int ChapterID;
		public UnityEngine.Vector2 MapIconPos;
		public int ChapterBGID;
		public string ChapterEffectPath;
		public int Battle3DFieldID;
		/// <summary>
		/// Only open chapters get a list item. A chapter is cleared when the list draws its clear
		/// label, and when map icon effects and skip-battle use it.
		/// </summary>
		public bool IsOpen;
		public bool IsClear;
		public QuestMaster.QuestReward[] Reward;
		/// <summary>
		/// A chapter under maintenance is greyed out once in SetupChapterList, and
		/// UpdateChapterList leaves its colours untouched.
		/// </summary>
		public bool IsUnderMaintenance;
		/// <summary>
		/// Copied into the static _isExistStoryBattle whenever the chapter is selected. It decides
		/// the summary dialog style and whether deck selection is skipped.
		/// </summary>
		public bool _isExistStoryBattle;
	}
	/*============================================================================*/
	/*  public メンバ変数                                                         */
	/*============================================================================*/
	/// 現在のチャプター番号
	public static int				NOW_CHAPTER_NUM					= -1;
    /// 現在選択しているチャプター番号
    public static int               SELECT_CHAPTER = 1;
    /// 選択している敵のキャラクタID
    public static int SELECT_QUEST_ENEMY_CLASS_ID = 0;
    /// 選択している敵の対象種族
    public static int SELECT_QUEST_ENEMY_CLAN_ID = 9;
    /// 選択している敵のAI挙動ロジックレベル
    public static int SELECT_QUEST_ENEMY_AI_LOGIC_LEVEL = 1;
    /// 選択している敵のデッキレベル
    public static int SELECT_QUEST_ENEMY_AI_DECK_LEVEL = 0;
    /// 選択している敵の体力
    public static int SELECT_QUEST_ENEMY_AI_MAX_LIFE = 20;
    /// 選択している敵のエモーションコンボID
    public static int SELECT_QUEST_ENEMY_EMOTION_TYPE = 0;
    /// 選択しているクエストのクエスID
    public static int               SELECT_QUEST_ID					= 1;
    /// クエスト選択時に選ばれたデッキ番号
    public static int               SELECT_QUEST_DECK_ID			= 0;
    /// クエスト選択時のクエストクラスのクラスID
    public static int               SELECT_QUEST_CLASS_ID			= 0;
    /// 選択しているクエストのエモーションコンボID
    public static int SELECT_QUEST_EMOTION_TYPE = 0;
    /// <summary>
    /// Written before scene changes so the scenario scene knows which part of the story to play.
    /// </summary>
    public static StoryType			_selectStoryType				= StoryType.BeforeBattle;
    /// <summary>
    /// Filled from the selected quest's next_chapter_id in CacheChapterParamForScenario.
    /// </summary>
    public static int               NEXT_CHAPTER = 0;
    /// スキップ戦闘可否
    public static bool				_isSkipBattle					= false;
	/// ストーリーバトルが存在するか否か
	public static bool				_isExistStoryBattle				= true;
    /// 選択されたキャラクタ
    public static int               CHARA_ID_OVERRIDE = 0;
    /// <summary>
    /// Holds the player's own character ID while CHARA_ID_OVERRIDE is applied.
    /// CheckAndReturnCharaID restores it and clears both values.
    /// </summary>
    public static int               CHARA_ID_RESERVE = 0;
    /// <summary>
    /// Read in onFirstStart to choose the feature flags, so it has to hold the wanted mode before
    /// the screen first starts.
    /// </summary>
    public static AreaSelectMode    AREASELECT_MODE					= AreaSelectMode.Story;
    public static bool				_isReqChapterClearPopup			= false;
	/// <summary>
	/// Set from the selected quest's chapter_clear_text_id. CheckValidClearTextID reports whether
	/// it is non-empty.
	/// </summary>
	public static string			_chapterClearTextID				= string.Empty;
	/// <summary>
	/// Restores the quest and enemy selection to defaults. SELECT_QUEST_ID and SELECT_CHAPTER go to
	/// 0, not to their initial 1. The story type, skip flag and character override are left
	/// untouched.
	/// </summary>
	public static void ResetQuestParameters() {
		SELECT_QUEST_ID = 0;
		SELECT_CHAPTER = 0;
		SELECT_QUEST_DECK_ID = 0;
		SELECT_QUEST_CLASS_ID = 0;
		SELECT_QUEST_EMOTION_TYPE = 0;
		SELECT_QUEST_ENEMY_CLASS_ID = 0;
		SELECT_QUEST_ENEMY_CLAN_ID = 9;
		SELECT_QUEST_ENEMY_AI_LOGIC_LEVEL = 1;
		SELECT_QUEST_ENEMY_AI_DECK_LEVEL = 0;
		SELECT_QUEST_ENEMY_AI_MAX_LIFE = 20;
		SELECT_QUEST_ENEMY_EMOTION_TYPE = 0;
		NEXT_CHAPTER = 0;
	}
	public static bool CheckValidClearTextID() {
		return ! string.IsNullOrEmpty(_chapterClearTextID);
	}

	[SerializeField]
    private GameObject              PlayerIcon                      = null;
    [SerializeField]
    private AreaSelInfo             ClearPresentInfo                = null;
    [SerializeField]
    private UITexture               SelectCharaTexture              = null;
    [SerializeField]
    private ClassInfoParts          SelectClassInfo                 = null;
	[SerializeField]
	private GameObject				RightPartsRoot					= null;
	[SerializeField]
	private GameObject				ChapterListRoot					= null;
	[SerializeField]
	private NguiObjs				ChapterListObj					= null;
	[SerializeField]
	private UIScrollView			ChapterListScrollView			= null;
	[SerializeField]
	private SpringPanel				ChapterListSpringPanel			= null;
	/// <summary>
	/// One item per open chapter, built in SetupChapterList. UpdateChapterList reads
	/// ChapterDataList at the same index as each item.
	/// </summary>
	private List<NguiObjs>			ChapterListObjList				= null;
	public List<ChapterData>		ChapterDataList;
	/// <summary>
	/// Scroll y seen on the last frame that it changed; the jog-dial rotation runs only on frames
	/// where the scroll moved.
	/// </summary>
	private float					ChapterListScrollYPrev			= 0.0f;
	/// <summary>
	/// Locator of the tutorial tap effect, taken from the last list item. StopEffectTap treats a
	/// non-null value as "effect running".
	/// </summary>
	private GameObject				ChapterListTapEffectLocator		= null;
	private Effect					ChapterListTapEffect			= null;
	[SerializeField]
	private UIPanel					ChapterClearAnimObj				= null;
	[SerializeField]
	private UILabel					ChapterClearAnimLabel			= null;
	[SerializeField]
	private UISprite				TamaSprite						= null;
	[SerializeField]
	private UISprite				TamaArrowUpSprite				= null;
	[SerializeField]
	private UISprite				TamaArrowDownSprite				= null;
	[SerializeField]
	private UIButton				TamaButton						= null;
	[SerializeField]
	private GameObject				_chapterListScrollCollision		= null;
	[SerializeField]
	private GameObject				_chapterEffectLocator			= null;
	[SerializeField]
	private StorySummaryDialog		_summaryDialogPrefab			= null;
	/// <summary>
	/// Created in LoadAndSetupResourcesAsync. It supplies chapter titles and summaries, so
	/// GetChapterTitleStory returns an empty string before it exists.
	/// </summary>
	private ScenarioSummary			m_ScenarioSummary				= null;
    /// <summary>
    /// Shared pulsing alpha for both jog arrows; it ping-pongs between 0 and 1 in UpdateTamaArrow.
    /// </summary>
    private float TamaArrowAlpha = 1.0f;
    private bool IsTamaArrowAlphaDown = true;

    private NetworkManager          NetworkManager                  = null;
	/// <summary>
	/// Index into ChapterDataList and ChapterListObjList. SELECT_CHAPTER is always kept at this
	/// index plus one.
	/// </summary>
	private int						SelectChapterIndex				= 0;

	[SerializeField]
	private AreaSelectBG			_BG								= new AreaSelectBG();
	[SerializeField]
	private AreaSelectMapIcon		_mapIcon						= new AreaSelectMapIcon();

    /// <summary>
    /// Asset paths loaded for the class character texture; the same list is passed to
    /// RemoveAssetGroup in onClose.
    /// </summary>
    private List<string>            m_ClassCharPathList             = new List<string>();
	private ChapterData				_selectChapterData				= null;
	private AreaSelectChapterEffect	_chapterEffect					= new AreaSelectChapterEffect();
	private LoadStatusTutorialEffect _loadStatusTutorialEffect		= LoadStatusTutorialEffect.NotLoad;

	/// <summary>
	/// Setup waits for IsLoadEnd. IsConnectQuestMasterEnd is set by the quest-info callback. onMove
	/// does nothing until IsSetupEnd and IsFadeInEnd are both true.
	/// </summary>
	private bool					IsLoadEnd						= true;
	private bool					IsConnectQuestMasterEnd			= false;
	private bool					IsFadeInEnd						= false;
	private bool					IsSetupEnd						= false;
	/// <summary>
	/// True while the chapter list is shown and usable. False means the list is slid away and the
	/// map can be dragged.
	/// </summary>
	private bool					IsChapterSelectEnable			= true;
	/// <summary>
	/// Whether the list can move further up or down from the selected item; this picks the arrow
	/// sprites and whether they pulse.
	/// </summary>
	private bool					IsChapterScrollUpEnable			= true; 
	private bool					IsChapterScrollDownEnable		= true; 
	
	private GameObject				TopBar							= null;

	[SerializeField]
	private UILabel					LabelNewArea					= null;

	[SerializeField]
	private iTween.EaseType			BG_ZOOMIN_EASETYPE				= iTween.EaseType.easeInOutCubic;

    //スクロールリスト使用するか
    private bool                    IsUseChapterListScroll          = false;
    //選択クリアマスクを使用するか
    private bool                    IsUseChapterListClearedMask     = false;
    //選択タップ演出を使用するか
    private bool                    IsUseChapterListTapEffect       = false;
    //クリアプレゼントを表示するか
    private bool                    IsUseClearPresentInfo           = false;
    //リストの表示切り替えをするか
    private bool                    IsUseChapterListSwitch          = false;
    //タイトルバーを使用するか
    private bool                    IsUseTopBar                     = false;
    /// <summary>
    /// Remembers whether the wheel scrolled up last frame, so the jog-dial spring-back fires on the
    /// first frame the wheel stops.
    /// </summary>
    private bool _usedScrollWheel;

    /// <summary>
    /// Set in onFirstStart and returned by GetInstance; it stays null until the screen first
    /// starts.
    /// </summary>
    public static AreaSelectUI      AreaSelectUIInstance			= null;

	/*============================================================================*/
	/*  instance method                                                           */
	/*============================================================================*/
	private void SetNetworkManager()
	{
		// Fetches the toolbox network manager lazily, so repeated calls keep the first instance
		// found.
		if( null == NetworkManager )
		{
			NetworkManager = Cute.Toolbox.NetworkManager;
		}
	}

    public static AreaSelectUI GetInstance()
    {
        return AreaSelectUIInstance;
    }
	
	/// <summary>
	/// Chooses the feature set from AREASELECT_MODE, then creates the screen's persistent parts.
	/// The tutorial gets cleared masks and a tap hint with a fixed list. The story gets scrolling,
	/// the clear present panel, the list show/hide switch and a top bar.
	/// </summary>
	public override void onFirstStart()
	{
		// UIのタイプによって使い方を調整
		if( AREASELECT_MODE == AreaSelectMode.Tutorial )
        {
			IsUseChapterListScroll			= false;
			IsUseChapterListClearedMask		= true;
			IsUseChapterListTapEffect		= true;
			IsUseClearPresentInfo			= false;
			IsUseChapterListSwitch			= false;
			IsUseTopBar						= false;
		}
		else
        {
			IsUseChapterListScroll			= true;
			IsUseChapterListClearedMask		= false;
			IsUseChapterListTapEffect		= false;
			IsUseClearPresentInfo			= true;
			IsUseChapterListSwitch			= true;
			IsUseTopBar						= true;
		}
		
        UIManager.GetInstance().createInSceneLoading( false, false, true );
		
		AreaSelectUIInstance = this;
		
		SystemText sys			= Data.SystemText;
		LabelNewArea.text		= sys.Get( "Story_0015" );
		ChapterClearAnimLabel.text = sys.Get( "Common_0138" );
		
		// The top bar's panel is moved to sorting order 1, so it draws above the map effects.
		if( IsUseTopBar )
        {
        	TopBar = UIManager.GetInstance().CreateTopBar( gameObject, sys.Get( "Story_0002" ), UIManager.ViewScene.ClassSelectionPage, false, null );
			UIPanel uiPanel = TopBar.GetComponent<UIPanel>();
			if( null != uiPanel )
			{
				uiPanel.sortingOrder = SORTINGORDER_EFFECT_OVER;
			}
		}

        ClearPresentInfo.gameObject.SetActive(IsUseClearPresentInfo);

		// The list show/hide toggle is wired only in story mode. Clearing first keeps a reopened
		// screen from adding the handler twice.
		if( IsUseChapterListSwitch )
		{
        	TamaButton.onClick.Clear();
			TamaButton.onClick.Add( new EventDelegate( OnSwitchChapterSelect ) );
		}
		
		// Background effect defaults are saved only once, so values already saved are not
		// overwritten by later starts.
		if( ! _BG.IsBGEffectDefaultSaved() )
		{
			_BG.SaveBGEffectDefault();
		}

		base.onFirstStart();

		return;
	}

    protected override void onClose()
    {
		// Drops texture and atlas references on close, so the assets removed further down are no
		// longer held by the UI.
		SelectCharaTexture.material										= null;

		if( null != ChapterListObjList )
		{
			for( int i = 0 ; i < ChapterListObjList.Count ; i++ )
			{
				ChapterListObjList[i].sprites[CHAPTERLISTSPRITE_FRAME].atlas	= null;
				ChapterListObjList[i].sprites[CHAPTERLISTSPRITE_FRAME].spriteName = string.Empty;
			}
		}

		// Unsubscribes in case a deck dialog was opened but never confirmed.
		deckSelectEnd.OnConfirmed										-= DecideDeckAndStartQuest;

		GameMgr.GetIns().GetEffectMgrIns().StopBuff( EffectMgr.EffectType.CMN_MAP_PLAYERICON, PlayerIcon );

		_mapIcon.Term();
		_chapterEffect.UnLoadEffect();
		_chapterEffect.Term();

		StopEffectTap();

		// Tutorial effects are disposed only if their load completed; a load still in the Loading
		// state is left alone.
		if(_loadStatusTutorialEffect == LoadStatusTutorialEffect.Loaded) 
		{
			GameMgr.GetIns().GetEffectMgrIns().DisposeLatestMadeEffects();
			_loadStatusTutorialEffect = LoadStatusTutorialEffect.NotLoad;
		}

		Cute.Toolbox.ResourcesManager.RemoveAssetGroup( m_ClassCharPathList );
		m_ClassCharPathList.Clear();

        GameMgr.GetIns().GetSoundMgrIns().UnloadSe(CUESHEETNAME_MAP );
        
		_BG.UnLoadBG();
		_BG.Term();
		if( null != m_ScenarioSummary ) {
			m_ScenarioSummary.Dispose();
		}
        ClearPresentInfo.ReleaseClearPresent();

		Cute.Toolbox.ResourcesManager.RemoveAssetGroup( Cute.Toolbox.ResourcesManager.CardListAssetPathList );
		Cute.Toolbox.ResourcesManager.CardListAssetPathList.Clear();

		// Resets particle and animation state so the next onOpen starts from the zoomed-out scale
		// and with both state machines idle.
		_BG.ScaleParticle( BG_SCALE_ZOOMOUT.x );

		InitBGStartMove();
		InitUnlockChapter();
        base.onClose();
        return;
    }

	/// <summary>
	/// A tutorial tap acts only when the tapped item is already selected and its ChapterID equals
	/// the user's current tutorial step. Tapping another item does nothing, and tapping a finished
	/// or future step is ignored.
	/// </summary>
	private void OnTouchChapterListTutorial( int chapterindex ) {
		if( chapterindex == SelectChapterIndex && ChapterDataList[ chapterindex ].ChapterID == Data.Load.data.user_tutorial.tutorial_step ) {
			GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			int questID = 0;
			int chapterID = TutorialStep2ChapterID(Data.Load.data.user_tutorial.tutorial_step);
			StartScenarioSummary( questID, chapterID );
			StopEffectTap();
		}
	}
	/// <summary>
	/// Maps tutorial steps 1, 11 and 21 to chapter IDs 1, 2 and 3; any other step falls back to
	/// chapter 1.
	/// </summary>
	private int TutorialStep2ChapterID( int tutorialStep ) {
		switch( tutorialStep ) {
		case 1:		return (int)StoryType.Tutorial1;
		case 11:	return (int)StoryType.Tutorial2;
		case 21:	return (int)StoryType.Tutorial3;
		}
		return (int)StoryType.Tutorial1;
	}

	/// <summary>
	/// Steps 1 and 11 go to the scenario scene. Step 21 installs the tutorial 3 battle manager,
	/// with mulligan and no recovery recording, and goes straight to battle with card introduction
	/// shown. Any other step changes nothing.
	/// </summary>
	private void ChangeSceneTutorialBattle() {
		GameMgr.GetIns().GetDataMgrIns().m_BattleType = DataMgr.BattleType.QUEST;
		UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
		param.IsShow_CardIntroduction = false;
		param.IsDestroy_AllDialog = false;
		switch( Data.Load.data.user_tutorial.tutorial_step ) {
		case 1:
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Scenario, param);
			break;
		case 11:
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Scenario, param);
			break;
		case 21:
			param.IsShow_CardIntroduction = true;
			GameMgr.GetIns().SetBattleMgr( new Wizard.Battle.Tutorial.Tutorial3BattleMgr( new WithMulliganTutorialBattleMgrContentsCreator( new NullRecoveryRecordManager() ) ) );
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Battle, param);
			break;
		}
	}

	/// <summary>
	/// Step 1 plays the before-battle story and step 11 the after-battle story of quest 0, chapter
	/// 0. Step 21 leaves the cached values as they are.
	/// </summary>
	private void CacheChapterParamForTutorial() {
		switch( Data.Load.data.user_tutorial.tutorial_step ) {
		case 1:
			SELECT_QUEST_ID = 0;
			SELECT_CHAPTER = 0;
			_selectStoryType = StoryType.BeforeBattle;
			break;
		case 11:
			SELECT_QUEST_ID = 0;
			SELECT_CHAPTER = 0;
			_selectStoryType = StoryType.AfterBattle;
			break;
		case 21:
			break;
		}
	}

	/// <summary>
	/// Enables or disables the scroll view and every item's drag forwarding together, writing only
	/// components whose state differs.
	/// </summary>
	private void SetChapterScrollEnable( bool isEnable ) {
		if( null != ChapterListScrollView && ChapterListScrollView.enabled != isEnable ) {
			ChapterListScrollView.enabled = isEnable;
		}
		if( null != ChapterListObjList ) {
			UIDragScrollView dsobj = null;
			for( int i=0 ; i<ChapterListObjList.Count ; i++ ) {
				dsobj = ChapterListObjList[i].GetComponent<UIDragScrollView>();
				if( null == dsobj ) {
					continue;
				}
				if( dsobj.enabled == isEnable ) {
					continue;
				}
				dsobj.enabled = isEnable;
			}
		}
	}

	/// <summary>
	/// Method names looked up by EventDelegate for each list button. The element index must match
	/// the integer value of AreaSelectMode.
	/// </summary>
	private static readonly string[] CHAPTERLIST_TOUCH_CALLBACK = { "OnTouchChapterListTutorial", "OnTouchChapterList" };
	/// <summary>
	/// While the unlock animation plays, taps are ignored. Tapping the selected item opens its
	/// summary; tapping another item selects it with sound, re-centres the list and starts its map
	/// icon effect.
	/// </summary>
	private void OnTouchChapterList( int chapterindex )
	{
		if( IsPlayingUnlockChapter ) {
			return;
		}
		if( chapterindex == SelectChapterIndex ) {
			GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			StartScenarioSummary( SELECT_QUEST_ID, SELECT_CHAPTER );
		}
		else {
			SelectChapter( chapterindex, true, true, true );
		}
	}
	
	/// <summary>
	/// Sets the player's character, deck cards and sleeve. Default decks are looked up by deckNo in
	/// the default deck dictionary and list; custom decks are looked up by deck ID. The quest's
	/// character override is applied last, so it wins over the deck's skin, and only then does
	/// dataMgr.Load run.
	/// </summary>
	private void SetupDeckPlayer( int deckNo, bool isDefault )
	{
        //プレイヤーのクラス・スリーブ・全体デッキのセット
		DataMgr dataMgr = GameMgr.GetIns().GetDataMgrIns();
        dataMgr.SetSelectDefDeck(isDefault);
        if (isDefault)
        {
            dataMgr.SetPlayerCharaIdBySkinId(dataMgr.m_DefaultDeckDataDict[deckNo].GetSkinId(true));
            dataMgr.SetCurrentDeckData(dataMgr.GetDefaultDeckList()[deckNo]);
            dataMgr.SetPlayerSleeveId( dataMgr.m_DefaultDeckDataDict[ deckNo ].GetDeckSleeveID() );
        }
        else
        {
            DeckData	deckData = dataMgr.GetCustomDeck_UsingDeckId( deckNo, false );
            dataMgr.SetPlayerCharaIdBySkinId( deckData.GetSkinId( true ) );
            dataMgr.SetCurrentDeckData( deckData.GetCardIdList() );
            dataMgr.SetPlayerSleeveId( deckData.GetDeckSleeveID() );
        }

		CheckAndOverrideCharaID(true);

        dataMgr.Load();
		return;
	}

	/// <summary>
	/// Reads the enemy statics filled in by CacheChapterParamForScenario, so that method has to run
	/// first.
	/// </summary>
	private void SetupDeckEnemy()
	{
		DataMgr dataMgr = GameMgr.GetIns().GetDataMgrIns();
		//敵のクラスをセット
		dataMgr.SetEnemyCharaId( SELECT_QUEST_ENEMY_CLASS_ID );
		//敵のデッキをセット
		dataMgr.SetCurrentEnemyDeckDataFromAIDeck(SELECT_QUEST_ENEMY_CLAN_ID, SELECT_QUEST_ENEMY_AI_DECK_LEVEL, SELECT_QUEST_ENEMY_AI_LOGIC_LEVEL, SELECT_QUEST_ENEMY_AI_MAX_LIFE);
		//スリーブのセット
		dataMgr.SetEnemySleeveId( DeckData.DEFAULT_SLEEVE_ID );

		GameMgr.GetIns().GetDataMgrIns().LoadEnemyClassData();
	}
	
	/// <summary>
	/// Unsubscribes first, so one confirmation starts one quest. The quest's parameters are cached
	/// before the player and enemy setup that reads them, and the 3D field comes from the currently
	/// selected chapter.
	/// </summary>
	private void DecideDeckAndStartQuest( int selDeck, bool isDefault, bool isBattleEnd )
	{
		deckSelectEnd.OnConfirmed	-= DecideDeckAndStartQuest;
		
		CacheChapterParamForScenario( selDeck, isDefault );

		SetupDeckPlayer( selDeck, isDefault );

		SetupDeckEnemy();
		GameMgr.GetIns().GetDataMgrIns().SetQuest3DFieldID( ChapterDataList[ SelectChapterIndex ].Battle3DFieldID );

		ConnectQuestStart();
	}

	/// <summary>
	/// Only a non-zero override acts. With isreserve true, the current character ID is saved in
	/// CHARA_ID_RESERVE before being replaced.
	/// </summary>
	public static void CheckAndOverrideCharaID( bool isreserve ) {
		if( CHARA_ID_OVERRIDE != 0 ) {
			if( isreserve ) {
				CHARA_ID_RESERVE = GameMgr.GetIns().GetDataMgrIns().GetPlayerCharaId();
			}
			GameMgr.GetIns().GetDataMgrIns().SetPlayerCharaId( CHARA_ID_OVERRIDE );
		}
	}

	/// <summary>
	/// A non-zero reserve means an override is active. The saved ID is put back and both statics
	/// are reset to 0, so a second call does nothing.
	/// </summary>
	public static void CheckAndReturnCharaID() {
		if( CHARA_ID_RESERVE != 0 ) {
			GameMgr.GetIns().GetDataMgrIns().SetPlayerCharaId( CHARA_ID_RESERVE );
			CHARA_ID_RESERVE = 0;
			CHARA_ID_OVERRIDE = 0;
		}
	}

	/// <summary>
	/// Shows the loading screen and sends the quest, chapter and deck IDs. On success
	/// OnQuestBattleRequestFinished changes scene; failures go to the shared BaseTask handlers.
	/// </summary>
	private void ConnectQuestStart() {
		if( null == NetworkManager ) {
			NetworkManager = Cute.Toolbox.NetworkManager;
		}
		
        ToolboxGame.UIManager.createInSceneLoading(true, false, true);

		QuestStartTask task = new QuestStartTask();
		task.SetParameter(SELECT_QUEST_ID, SELECT_CHAPTER, SELECT_QUEST_DECK_ID);
		
		StartCoroutine( NetworkManager.Connect(
			task,
			OnQuestBattleRequestFinished,
			BaseTask.OnRequestFailed,
			BaseTask.OnFailedErrorCode ) );
		return;
	}
	
	/// <summary>
	/// The scene change is requested before the loading screen is closed.
	/// </summary>
	private void OnQuestBattleRequestFinished( NetworkTask.ResultCode successcode )
	{
		ChangeSceneForScenario();
        ToolboxGame.UIManager.closeInSceneLoading(true);
		return;
	}

	/// <summary>
	/// Builds the summary dialog for the chosen chapter. Cleared chapters with a story battle show
	/// the summary inside a StorySummaryDialog prefab instance; all others show plain text. The
	/// confirm button routes to OnEndScenarioSummary, and both cancel paths to
	/// OnCancelScenarioSummary, by message name.
	/// </summary>
	private void StartScenarioSummary( int questID, int chapterID ) {
		DialogBase pDialog = UIManager.GetInstance().CreateDialogClose(false);
		ScenarioSummary.Data data = m_ScenarioSummary.GetData(questID, chapterID);
		if( null == data ) {
			return;
		}
		pDialog.SetSize( DialogBase.Size.M );
		pDialog.SetTitleLabel( Data.SystemText.Get("Story_0028") );
		pDialog.SetReturnMsg( gameObject, "OnEndScenarioSummary", "OnCancelScenarioSummary", string.Empty, "OnCancelScenarioSummary" );
		// init buttons
		pDialog.SetButtonLayout( DialogBase.ButtonLayout.BlueBtn_CancelBtn );
		pDialog.SetButtonText( Data.SystemText.Get("Dia_ChapterSelect_001_Button"), null, null );
		// The decide sound is played later by OpenDeckSelect or OnEndScenarioSummary instead.
		pDialog.ClickSe_Btn1 = Se.TYPE.NONE; // play as OnEndScenarioSummary
		string summary = data.PastSummary;
		if( _selectChapterData.IsClear && _selectChapterData._isExistStoryBattle ) {
			GameObject dialogPrefab = Object.Instantiate( _summaryDialogPrefab.gameObject ) as GameObject;
			StorySummaryDialog dialog = dialogPrefab.GetComponent<StorySummaryDialog>();
			dialog.SetSummary( summary );
			pDialog.SetObj( dialogPrefab );
		}
		else {
			pDialog.SetText( summary, true );
		}
    }

    /// <summary>
    /// Looks up the quest for SELECT_QUEST_ID and SELECT_CHAPTER. If none matches, nothing is
    /// cached and the previous statics stay. The visible chapter count is stored in
    /// NOW_CHAPTER_NUM, so returning to this screen can spot newly opened chapters.
    /// </summary>
    private void CacheChapterParamForScenario(int deckNo, bool isDefault)
    {
        // find quest for this chapter, cache info about the quest
        QuestMaster quest = Data.QuestInfo.data.quest_master.Find( q =>
            q.quest_id == SELECT_QUEST_ID && q.chapter_id == SELECT_CHAPTER );
        if( null == quest ) return;

		PlayerPrefsWrapper.SetValue( PlayerPrefsWrapper.LAST_STORY_CHAPTER_ID, SELECT_CHAPTER );

		_chapterClearTextID = quest.chapter_clear_text_id;

        var dataMgr = GameMgr.GetIns().GetDataMgrIns();
        //逐次保存
        SELECT_QUEST_ID = dataMgr.SelectedClassCharID;
        _selectStoryType = StoryType.BeforeBattle;
        // For example, with 3 chapters open now, NOW_CHAPTER_NUM becomes 3; if 4 are open on
        // return, CheckUnlockChapter plays the unlock animation.
        NOW_CHAPTER_NUM = nowAreaAllNum;
		CHARA_ID_RESERVE = 0;
        CHARA_ID_OVERRIDE = quest.skin_id_override;
        SELECT_QUEST_EMOTION_TYPE = quest.player_emotion_override;
        SELECT_QUEST_ENEMY_EMOTION_TYPE = quest.enemy_emotion_override;
        NEXT_CHAPTER = quest.next_chapter_id;
        SELECT_QUEST_ENEMY_CLASS_ID = quest.enemy_class_id;
        SELECT_QUEST_ENEMY_AI_LOGIC_LEVEL = quest.enemy_ai_logic_level;
        SELECT_QUEST_ENEMY_AI_DECK_LEVEL = quest.enemy_ai_deck_level;
        SELECT_QUEST_ENEMY_AI_MAX_LIFE = quest.enemy_ai_max_life;

        ClassCharacterMasterData charInfo = GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByCharaId(quest.enemy_class_id);
        // If the enemy character is not found, the enemy clan, class ID and deck ID keep their
        // previous values.
        if (charInfo == null)
        {
            return;
        }

        SELECT_QUEST_ENEMY_CLAN_ID = charInfo.class_id;

		SELECT_QUEST_CLASS_ID = dataMgr.SelectedClassCharID;
		// Default decks are given ID class + 90, so class 3 with a default deck sends deck 93;
		// custom decks send their own number.
		SELECT_QUEST_DECK_ID = isDefault ? SELECT_QUEST_CLASS_ID + 90 : deckNo;
    }
	
	/// <summary>
	/// Chapter 1 opens the prologue scene and every other chapter the scenario scene; storyGo makes
	/// the same choice without setting the battle type.
	/// </summary>
	private void ChangeSceneForScenario()
	{
		GameMgr.GetIns().GetDataMgrIns().m_BattleType = DataMgr.BattleType.QUEST;
		UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
		param.IsDestroy_CurrentView = true;

		if( SELECT_CHAPTER == 1 )
		{		
			UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.Prologue, param );
		}
		else
		{
			UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.Scenario, param );
		}

		return;
	}

	/// <summary>
	/// Deck selection is skipped for the first list item, when cleared battles are being skipped,
	/// or when the chapter has no story battle; the class's default deck is then used at once with
	/// the transition sound. Otherwise the deck dialog opens and its confirmation calls
	/// DecideDeckAndStartQuest.
	/// </summary>
	private void OpenDeckSelect()
	{
		Se.TYPE		effectSe				= Se.TYPE.SYS_BTN_DECIDE;
        int         defaultdeckno = GameMgr.GetIns().GetDataMgrIns().SelectedClassCharID;
		if (SelectChapterIndex == 0 || _isSkipBattle == true || _isExistStoryBattle == false )
		{
			DecideDeckAndStartQuest( defaultdeckno, true, false );
			effectSe = Se.TYPE.SYS_BTN_DECIDE_TRANS;
		}
		else
		{
			System.Action<DeckData>	callback		= deckSelectEnd.OnSelectDeck;
			UIManager.GetInstance().CreateDeckDialog( defaultdeckno, true, null, callback, false, null, true );
			// Removing before adding keeps exactly one subscription if the dialog is opened more
			// than once.
			deckSelectEnd.OnConfirmed	-= DecideDeckAndStartQuest;
			deckSelectEnd.OnConfirmed	+= DecideDeckAndStartQuest;
			
		}
		GameMgr.GetIns().GetSoundMgrIns().PlaySe( effectSe );
	}

	private void OnEndScenarioSummary() {
		// The battle is skipped only for cleared chapters, and only when the player preference to
		// skip cleared story battles is on.
		_isSkipBattle = _selectChapterData.IsClear && PlayerPrefsWrapper.GetBool( PlayerPrefsWrapper.IS_SKIP_CLEARED_STORY_BATTLE );
		if( AREASELECT_MODE == AreaSelectMode.Story ) {
			OpenDeckSelect();
		}
		else {
			GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_BTN_DECIDE_TRANS );
			CacheChapterParamForTutorial();
			ChangeSceneTutorialBattle();
		}
	}

	private void OnCancelScenarioSummary() {
		if( IsUseChapterListTapEffect ) {
			StartEffectTap();
		}
	}
	
	/// <summary>
	/// Starts at most one tap hint, placed on the last list item, and only when the tap effect
	/// feature is on.
	/// </summary>
	private void StartEffectTap()
	{
		if( ! IsUseChapterListTapEffect )
		{
			return;
		}

		if( null != ChapterListTapEffect )
		{
			return;
		}
			
		ChapterListTapEffectLocator = ChapterListObjList[ ChapterListObjList.Count - 1 ].objs[ CHAPTERLISTOBJ_TAPEFFECT_LOCATOR ].gameObject;
		ChapterListTapEffect = GameMgr.GetIns().GetEffectMgrIns().StartBuff( EffectMgr.EffectType.CMN_TUTORIAL_TAP_1, ChapterListTapEffectLocator );
		return;
	}

	private void StopEffectTap()
	{
		if( null == ChapterListTapEffectLocator )
		{
			return;
		}
		
		GameMgr.GetIns().GetEffectMgrIns().StopBuff( EffectMgr.EffectType.CMN_TUTORIAL_TAP_1, ChapterListTapEffectLocator );
		ChapterListTapEffectLocator = null;
		ChapterListTapEffect = null;
		return;
	}

	/// <summary>
	/// The clip height grows by two item spacings per item. For 4 items it is 80 + 4 × 2 × 80 =
	/// 720.
	/// </summary>
	private void LimitAreaScroll() {
		int iconNum = ChapterListObjList.Count;
		UIPanel panel		= ChapterListScrollView.transform.GetComponent<UIPanel>();
		panel.clipOffset	= CHAPTERLIST_PANEL_CLIPOFFSET;
		panel.baseClipRegion= new Vector4( CHAPTERLIST_PANEL_CLIPPOS.x
										 , CHAPTERLIST_PANEL_CLIPPOS.y
										 , CHAPTERLIST_PANEL_CLIPSIZE.x
										 , CHAPTERLIST_PANEL_CLIPSIZE.y + ( iconNum * 2 * CHAPTERLISTICON_OFFSET_Y ) );
	}
	
	/// <summary>
	/// Ignored while either animation plays. Hiding the list hides the player icon, stops the map
	/// icon effect and lets the map be dragged; showing it reverses each of these.
	/// </summary>
	private void OnSwitchChapterSelect()
	{
		if( IsPlayingUnlockChapter ) {
			return;
		}
		if( _IsPlayingBGStartMove() ) {
			return;
		}
		IsChapterSelectEnable = !IsChapterSelectEnable;
		
		// チャプター選択のスイッチング
		SetChapterSelectEnable( IsChapterSelectEnable, true );
		
		// チャプターリストのスイッチング
		SetChapterScrollEnable( IsChapterSelectEnable );
		SetPlayerIconVisible( IsChapterSelectEnable );
		_BG.SetBGDragEnable( !IsChapterSelectEnable );
		if( IsChapterSelectEnable ) {
			_mapIcon.StartMapIconEffect( ChapterDataList[SelectChapterIndex].IsClear, SelectChapterIndex );
		}
		else {
			_mapIcon.StopMapIconEffect();
		}
	}

	/// <summary>
	/// A time of about zero sets the local x at once; any other time starts an iTween move on local
	/// x over that many seconds.
	/// </summary>
	public static void MoveToScreenObj( GameObject target, float localPosX, float time ) {
		if( Mathf.Approximately( time, 0.0f ) ) {
			Vector3 pos = target.transform.localPosition;
			pos.x = localPosX;
			target.transform.localPosition = pos;
		}
		else {
			iTween.MoveTo( target, iTween.Hash(
							"islocal",true,
							"x", localPosX,
							"time", time
						) );
		}
	}

	private void _MoveToScreenRightPartsRoot( bool isIn, bool isImmediate ) {
		MoveToScreenObj( RightPartsRoot, ( isIn ? CHAPTERLISTROOT_X_IN : CHAPTERLISTROOT_X_OUT ), ( isImmediate ? 0.0f : CHAPTERLIST_SWITCH_SEC ) );
	}
	private void _MoveToScreenChapterList( bool isIn, bool isImmediate )
	{
		MoveToScreenObj( ChapterListRoot, ( isIn ? CHAPTERLIST_X_IN : CHAPTERLIST_X_OUT ), ( isImmediate ? 0.0f : CHAPTERLIST_SWITCH_SEC ) );
	}

	private void _MoveToScreenSelectChara( bool isIn, bool isImmediate )
    {
        MoveToScreenObj(SelectCharaTexture.gameObject, (isIn ? CLASSTEXTURE_X_IN : CLASSTEXTURE_X_OUT ), (isImmediate ? 0.0f : CHAPTERLIST_SWITCH_SEC));
		return;
	}

	/// <summary>
	/// Arrow alpha follows the pulse only when the list is enabled and can scroll that way;
	/// otherwise the arrow is opaque with the dimmed or disabled sprite. The list, character and
	/// present panel slide in or out together, and the map drag is the opposite of list use.
	/// </summary>
	private void SetChapterSelectEnable( bool enable, bool isplayse )
	{
        IsChapterSelectEnable = enable;
		TamaSprite.spriteName						= GetTamaSpriteName( IsChapterSelectEnable, IsUseChapterListSwitch );
		TamaArrowUpSprite.spriteName				= GetTamaArrowSpriteName( IsChapterSelectEnable, IsChapterScrollUpEnable );
		TamaArrowDownSprite.spriteName				= GetTamaArrowSpriteName( IsChapterSelectEnable, IsChapterScrollDownEnable );
		TamaArrowUpSprite.alpha						= ( enable && IsChapterScrollUpEnable ? TamaArrowAlpha : 1.0f );
		TamaArrowDownSprite.alpha					= ( enable && IsChapterScrollDownEnable ? TamaArrowAlpha : 1.0f );

		_MoveToScreenChapterList( enable, false );
		_MoveToScreenSelectChara( enable, false );
        ClearPresentInfo.MoveToScreen(enable, false);
		
		_chapterListScrollCollision.SetActive( enable );
		_BG.SetBGDragEnable( ! enable );
		
		if( isplayse )
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe( enable ? Se.TYPE.SYS_TAB : Se.TYPE.SYS_TAB_RETURN );
		}
	}
	
	/// <summary>
	/// In tutorial mode at step 100, goes straight to MyPage and skips all setup. Otherwise input
	/// is blocked until OnFadeInEnd, both animations are reset, the list is shown, and the BG, map
	/// icons and effects are initialised before the Setup coroutine starts.
	/// </summary>
	protected override void onOpen()
	{
		base.onOpen();

		SELECT_QUEST_ID = GameMgr.GetIns().GetDataMgrIns().SelectedClassCharID;

        if (AREASELECT_MODE == AreaSelectMode.Tutorial && Data.Load.data.user_tutorial.tutorial_step == 100 ) {
			UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
			param.IsDestroy_CurrentView = true;
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
            return;
        }

		UIManager.GetInstance().OpenNotTouch();

		InitBGStartMove();
		InitUnlockChapter();

		SetChapterSelectEnable( true, false );

		// スクロール設定
		SetChapterScrollEnable( IsUseChapterListScroll );
		
		_mapIcon.Init();

		GameObject camobj = GameObject.Find( "CameraUI" );
		Camera cam = null != camobj ? camobj.GetComponent<Camera>() : null;
		_BG.Init( this, cam );
		_chapterEffect.Init( this, transform );
        SetPlayerIconVisible(false);
		PlayerIcon.transform.localPosition	= new Vector3(0.0f, PLAYERICON_Y, 0.0f);

		_BG.ScaleParticle( BG_SCALE_ZOOMOUT.x );

		StartCoroutine( Setup() );
		return;
	}

	/// <summary>
	/// Gets chapter data, either from the tutorial master or from a QuestInfoTask awaited by
	/// polling IsConnectQuestMasterEnd. It then starts every load and polls all the load-end flags.
	/// Building the list, map icons and animation setup happen after that wait, and IsSetupEnd
	/// turns true only after the fade-in has been requested.
	/// </summary>
	private IEnumerator Setup()
	{
		IsSetupEnd	= false;

		SetNetworkManager();

		if( AREASELECT_MODE == AreaSelectMode.Tutorial ) {
			SetupChapterDataListTutorial();
		}
		else {
			IsConnectQuestMasterEnd = false;

			QuestInfoTask task	= new QuestInfoTask();
			
			StartCoroutine
			(
				NetworkManager.Connect
				(
					task,
					OnRequestFinished1,
					BaseTask.OnRequestFailed,
					BaseTask.OnFailedErrorCode
				)
			);

			while( ! IsConnectQuestMasterEnd )
			{
				yield return null;
			}

			SetupChapterDataList();
		}

		StartCoroutine( assetSetting() );

		IsLoadEnd											= false;

		StartCoroutine
		(
			LoadAndSetupResourcesAsync
			(
				null
			)
		);

		_BG.LoadBG();
		
		_chapterEffect.LoadEffect( ChapterDataList );

		if( IsUseClearPresentInfo )
        {
			ClearPresentInfo.LoadClearPresent( ChapterDataList );
		}
		
		// Waits for the resource coroutine, the clear present, the background and the chapter
		// effects together; the list is built from ChapterDataList only after all four report
		// done.
		while( ( ! IsLoadEnd ) ||
			   ( ! ClearPresentInfo.GetLoadEnd() ) ||
			   ( ! _BG.GetLoadEnd() ||
			     ! _chapterEffect.GetLoadEnd() ) )
		{
			yield return null;
		}

		SetupChapterList();

		_mapIcon.SetupMapIcon( ChapterDataList );
		SwitchChapterEffectVisible();
		// The unlock and start-move setups leave different selections and positions. OnFadeInEnd
		// runs the same CheckUnlockChapter again to start the matching animation.
		if( CheckUnlockChapter() ) {
			SetupUnlockChapter();
		}
		else {
			SetupBGStartMove();
		}

		ClearPresentInfo.SetClearPresent( ChapterDataList[ SelectChapterIndex ] );
		
		_BG.SetActiveBGEffect(true);
		
		IsFadeInEnd											= false;

        UIManager.GetInstance().OnReadyViewScene(true, null, OnFadeInEnd);

		IsSetupEnd = true;
		
		yield break;
	}

	/// <summary>
	/// Loads the class character texture group, the tutorial effects when tap effects are on, and
	/// the map sound sheet, and creates the scenario summary. It then waits until the summary is
	/// valid and the tutorial effects are no longer loading, applies the texture and class info,
	/// and sets IsLoadEnd.
	/// </summary>
	private IEnumerator LoadAndSetupResourcesAsync(	System.Action callback )
	{
		int selectClassID									= GameMgr.GetIns().GetDataMgrIns().SelectedClassCharID;
		string strCharaID									= selectClassID.ToString();
		
		m_ClassCharPathList.Clear();
		m_ClassCharPathList.Add( Cute.Toolbox.ResourcesManager.GetAssetTypePath( strCharaID, Cute.ResourcesManager.AssetLoadPathType.ClassCharaStory, false ) );
		
		// チュートリアルの演出用アセットをロード
		if( IsUseChapterListTapEffect )
		{
			_loadStatusTutorialEffect						= LoadStatusTutorialEffect.Loading;
			System.Action action							= () => { _loadStatusTutorialEffect = LoadStatusTutorialEffect.Loaded; };
			GameMgr.GetIns().GetEffectMgrIns().InitCommonEffect( "Json/EffectTutorialData", false, false, false, action );
		}
		
		GameMgr.GetIns().GetSoundMgrIns().LoadSe(CUESHEETNAME_MAP, null );

		m_ScenarioSummary									= new ScenarioSummary();
		yield return StartCoroutine( Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync( m_ClassCharPathList, null ) );
		while( ! m_ScenarioSummary.IsValid || _loadStatusTutorialEffect == LoadStatusTutorialEffect.Loading )
		{
			yield return null;
		}
		
		Texture TextureChara								= Cute.Toolbox.ResourcesManager.LoadObject<Texture>( Cute.Toolbox.ResourcesManager.GetAssetTypePath( strCharaID, Cute.ResourcesManager.AssetLoadPathType.ClassCharaStory ) );
		SelectCharaTexture.mainTexture						= TextureChara;
		SelectClassInfo.InitByCharaId( selectClassID );

		IsLoadEnd											= true;

		if( null != callback )
		{
			callback();
		}

		yield break;
	}
	
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	/// <summary>
	/// While unlocking, only the unlock animation and list layout update. Otherwise nothing past
	/// the list layout runs until the opening zoom reports STATE_END. After that the map either
	/// follows drags or eases toward the selected icon, and the chapter nearest the scroll centre
	/// is selected.
	/// </summary>
	public override void onMove()
	{
		if( ! IsSetupEnd ) {
			return;
		}
		if( ! IsFadeInEnd ) {
			return;
		}

		if( IsPlayingUnlockChapter ) {
			UpdateUnlockChapter();
			UpdateChapterList();
			return;
		}

		UpdateChapterList();
		if( ! UpdateBGStartMove() ) {
			return;
		}
		UpdateTamaArrow();
		if( _BG.IsBGDragEnable() ) {
			_BG.UpdateBGDrag();
		}
		else {
			mapMoveTarget( 1.5f );
		}

		_mapIcon.UpdateMapIconEffectPos( SelectChapterIndex );
		
		float scroll_pos = ChapterListScrollView.transform.localPosition.y;
		// Converts scroll y into the index of the item at the centre, using 80 per item. For
		// example, y = 240 gives (450 − 240) / 80 = 2; the result is clamped to the list range.
		int nearindex = (450 - (int)scroll_pos) / 80;
		if( nearindex < 0 ) {
			nearindex = 0;
		}
		else if( nearindex >= ChapterListObjList.Count ) {
			nearindex = ChapterListObjList.Count - 1;
		}

		if( nearindex != SelectChapterIndex ) {
			SelectChapter( nearindex, true, false, true );
		}
		
		base.onMove();
	}
	// チャプター選択
	private void SelectChapter( int newIndex, bool isplayse = false, bool iscalcscroll = false, bool ismapiconeffectenable = true ) {

		SelectChapterIndex = newIndex;
		if( SelectChapterIndex < 0 || SelectChapterIndex >= ChapterDataList.Count ) {
			SelectChapterIndex = 0;
		}
		SELECT_CHAPTER = SelectChapterIndex + 1;
		_selectChapterData = ChapterDataList[ SelectChapterIndex ];
		_isExistStoryBattle = _selectChapterData._isExistStoryBattle;
		_mapIcon.StopMapIconEffect();
		if( ismapiconeffectenable ) {
			_mapIcon.StartMapIconEffect( ChapterDataList[SelectChapterIndex].IsClear, SelectChapterIndex );
		}

		SwitchChapterEffectVisible();
        ClearPresentInfo.SetClearPresent(ChapterDataList[SelectChapterIndex]);

		if( isplayse ) {
			GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_SCROLL );
		}
		
		// 中央スクロールしたい
		int iconNumMax = ChapterListObjList.Count;
		if( iscalcscroll ) {
			// Items sit at local y −400 + index × 80. Moving the scroll view to 400 − index × 80
			// puts the item at 0; for index 2, y = 240. The clip offset is set to the opposite
			// value to match, and the spring panel is stopped so it does not pull the list back.
			const float offset = BG_POS_ZOOMIN_OFFSET_Y * -1;
			float pos = offset - ( SelectChapterIndex * CHAPTERLISTICON_OFFSET_Y );
			Vector3 posCenter	= ChapterListScrollView.transform.position;
			posCenter.y			= pos;
			ChapterListScrollView.transform.localPosition = posCenter;

			UIPanel panel = ChapterListScrollView.GetComponent<UIPanel>();

			Vector2 clipOffset = new Vector2( 0, -pos );
			panel.clipOffset = clipOffset;

			if( null == ChapterListSpringPanel ) {
				ChapterListSpringPanel = ChapterListScrollView.GetComponent<SpringPanel>();
			}
			if( null != ChapterListSpringPanel ) {
				ChapterListSpringPanel.target			= new Vector3(0.0f, 0.0f, 0.0f);
				ChapterListSpringPanel.strength			= 0.0f;
				ChapterListSpringPanel.onFinished		= null;
				ChapterListSpringPanel.enabled			= false;
			}
		}
		
		// Up is possible only when the item is not last, and down only when it is not first; both
		// need scrolling on and more than one item.
		IsChapterScrollUpEnable = IsUseChapterListScroll && ( iconNumMax > 1 && SelectChapterIndex < iconNumMax - 1 );
		IsChapterScrollDownEnable = IsUseChapterListScroll && ( iconNumMax > 1 && SelectChapterIndex > 0 );
		// スプライトの差し替え
		TamaArrowUpSprite.spriteName = GetTamaArrowSpriteName( IsChapterSelectEnable, IsChapterScrollUpEnable );
		TamaArrowDownSprite.spriteName = GetTamaArrowSpriteName( IsChapterSelectEnable, IsChapterScrollDownEnable );
		TamaArrowUpSprite.alpha = ( IsChapterScrollUpEnable ? TamaArrowAlpha : 1.0f );
		TamaArrowDownSprite.alpha = ( IsChapterScrollDownEnable ? TamaArrowAlpha : 1.0f );
	}
	
	/// <summary>
	/// Pulsing arrow when scrolling is possible, dim arrow when it is not, and disabled arrow
	/// whenever the list is hidden.
	/// </summary>
	private string GetTamaArrowSpriteName( bool isChapterSelectEnable, bool isscrollenable ) {
		if( isChapterSelectEnable ) {
			if( isscrollenable ) {
				return "arrow_jog_01";
			}
			else {
				return "arrow_jog_02";
			}
		}
		else {
			return "arrow_jog_03";
		}
	}

	private string GetTamaSpriteName( bool isChapterSelectEnable, bool isChapterListSwitchEnable ) {
		if( isChapterListSwitchEnable ) {
			if( isChapterSelectEnable ) {
				return "btn_jog_01_core";
			}
			else {
				return "btn_jog_03_core";
			}
		}
		else {
			return "btn_jog_03_core";
		}
	}

	/// <summary>
	/// Pulses the arrows only while the list is shown, reversing direction each time the alpha
	/// reaches 0 or 1, which takes one second at speed 1.
	/// </summary>
	private void UpdateTamaArrow() {
		if( ! IsChapterSelectEnable ) {
			return;
		}
		if( UpdatePingPongByDeltaTime( ref TamaArrowAlpha, 0.0f, 1.0f, TAMAARROW_ANIM_SPEED, IsTamaArrowAlphaDown ) ) {
			IsTamaArrowAlphaDown = !IsTamaArrowAlphaDown;
		}
		// それぞれの矢印さんに適用
		if( IsChapterScrollUpEnable ) {
			TamaArrowUpSprite.alpha = TamaArrowAlpha;
		}
		if( IsChapterScrollDownEnable ) {
			TamaArrowDownSprite.alpha = TamaArrowAlpha;
		}
	}
	
	/// <summary>
	/// Recomputes each item's look from its distance to the selected index, eases its scale toward
	/// 1.0 or 0.75, and bends its x along a circle based on its distance from the scroll centre.
	/// Once the opening zoom has finished, it also tilts the jog dial while the list is
	/// overscrolled and springs it back on release.
	/// </summary>
	private void UpdateChapterList( bool isinterpscale = true )
	{
		NguiObjs		nguiobjs				= null;
		Color			col						= new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		Vector3			scale					= Vector3.one;
		Vector3			pos						= Vector3.zero;
		int				depth					= 0;
		bool			isselect				= false;
		bool			iscleared				= false;

		for( int i = 0; i < ChapterListObjList.Count; i++ )
		{
			nguiobjs						= ChapterListObjList[i];
			if( null == nguiobjs )
			{
				continue;
			}
			int delta					= 0;
			if( i == SelectChapterIndex	)
			{
				delta					= 0;
			}
			else
			{
				if( i < SelectChapterIndex )
				{
					delta			= SelectChapterIndex - i;
				}
				else
				{
					delta			= i - SelectChapterIndex;
				}
			}
			float colalpha				= 0.0f;
			float scalecap				= 0.0f;
			if( delta == 0 )
			{
				isselect				= true;
				depth					= CHAPTERLIST_DEPTH_ACTIVE;
				colalpha				= CHAPTERLIST_ALPHA_ACTIVE;
				scalecap				= CHAPTERLIST_SCALE_ACTIVE;
			}
			else
			{
				isselect				= false;
				depth					= CHAPTERLIST_DEPTH_NOTACTIVE;
				colalpha				= CHAPTERLIST_ALPHA_NOTACTIVE;
				scalecap				= CHAPTERLIST_SCALE_NOTACTIVE;
			}

			iscleared					= IsUseChapterListClearedMask && ChapterDataList[ i ].IsClear;

			// 背景の色と名前の描画を斜光度を設定
			
			if( ! ChapterDataList[ i ].IsUnderMaintenance )
			{
				col.a					= colalpha;
				nguiobjs.sprites[ CHAPTERLISTSPRITE_FRAME ].color		= col;
				nguiobjs.sprites[ CHAPTERLISTSPRITE_UNSELECT ].color	= col;
				nguiobjs.labels[ CHAPTERLISTLABEL_CHAPTERNAME ].color	= col;
				nguiobjs.labels[ CHAPTERLISTLABEL_CLEAR ].color			= col;
			}
			
			// アクティブフラグはかきかえ有無判定はないと効かない
			if( nguiobjs.sprites[ CHAPTERLISTSPRITE_FRAME ].gameObject.activeSelf != isselect )
			{
				nguiobjs.sprites[ CHAPTERLISTSPRITE_FRAME ].gameObject.SetActive( isselect );
			}
			if( nguiobjs.sprites[ CHAPTERLISTSPRITE_UNSELECT ].gameObject.activeSelf == isselect )
			{
				nguiobjs.sprites[ CHAPTERLISTSPRITE_UNSELECT ].gameObject.SetActive( !isselect );
			}
			if( nguiobjs.sprites[ CHAPTERLISTSPRITE_CLEAREDMASK ].gameObject.activeSelf != iscleared )
			{
				nguiobjs.sprites[ CHAPTERLISTSPRITE_CLEAREDMASK ].gameObject.SetActive( iscleared );
			}
			
			if( isinterpscale ) 
			{ 
				// The scale moves by deltaTime per frame toward its cap, so going from 0.75 to 1.0
				// takes a quarter of a second.
				scale = nguiobjs.transform.localScale;
				if( scale.x < scalecap ) 
				{
					scale.x += Time.deltaTime;
					if( scale.x >= scalecap ) 
					{
						scale.x = scalecap;
					}
				}
				else if( scale.x > scalecap ) 
				{
					scale.x -= Time.deltaTime;
					if( scale.x <= scalecap ) 
					{
						scale.x = scalecap;
					}
				}
				
				scale.y	= scale.x;
				nguiobjs.transform.localScale = scale;
			}
			else 
			{
				scale = nguiobjs.transform.localScale;
				scale.x = scalecap;
				scale.y = scalecap;
				nguiobjs.transform.localScale = scale;
			}
			
			pos = nguiobjs.transform.localPosition;

			// With the item 80 from the centre, x = 190 + 2.5 × (200 − √(40000 − 6400)) ≈ 190 +
			// 41.7 ≈ 231.7; at 0 it is 190, and at 200 or more it is placed at 730.
			float yAbsFromCenter			= Mathf.Abs( pos.y + ChapterListScrollView.transform.localPosition.y );
			if( yAbsFromCenter < CHAPTERLIST_SCROLL_RADIUS ) 
			{
				// 半径は40000 = 200^2
				float newxDelta				= CHAPTERLIST_SCROLL_RADIUS - Mathf.Sqrt( CHAPTERLIST_SCROLL_RADIUS * CHAPTERLIST_SCROLL_RADIUS - yAbsFromCenter * yAbsFromCenter );
				newxDelta					*= 2.5f;
				pos.x						= CHAPTERLIST_X_IN_CIRCLE + newxDelta;
			}
			else 
			{
				pos.x						= 530.0f + 200.0f;
			}
			nguiobjs.transform.localPosition = pos;
			
			// 光度の描画よりが小さいものが↑にくる
			nguiobjs.sprites[ 0 ].depth = depth;
			nguiobjs.sprites[ 1 ].depth = depth;
        }

		// ストーリーエリア選択後の処理では、必要ないのでskipする
		if( (int)mapFirstAnimeMoveScene <= (int)MAPMOVE_STATE.STATE_TOEND )
			return;

		//前回フレームとスクロールの移動量が変わっていたら
		bool isScrollUp = false;

        float new_scroll_pos = ChapterListScrollView.transform.localPosition.y;
		if( ChapterListScrollYPrev != new_scroll_pos ) {
			//yが下に行く時に＋　＝　ｚは減る
			ChapterListScrollYPrev = new_scroll_pos;
			// Turns the scroll into a distance along the list, in the same units as item spacing
			// times count, with 0 at the first item.
			new_scroll_pos = 450 - (int)new_scroll_pos;
            //ドラッグ操作とマウスのスクロールの制御
            isScrollUp = (!Input.GetMouseButton(0) && Input.mouseScrollDelta.y < 0);
            if ( Input.GetMouseButton(0) || isScrollUp )
            {
				Vector3 rot = new Vector3(0.0f, 0.0f, 0.0f);
				iTween.Stop( TamaSprite.gameObject );
				
                // Example with 4 items: the end limit is 4 × 80 − 50 = 270, so a distance of 340
                // gives −(270 − 340) / 7 = 10 degrees. Before the start, a distance of −120 gives
                // about −17 degrees; in between the dial target is 0.
                if (new_scroll_pos >= ChapterListObjList.Count * CHAPTERLISTICON_OFFSET_Y - CHAPTERLISTICON_MARGIN)
                {
                    rot.z = ChapterListObjList.Count * CHAPTERLISTICON_OFFSET_Y - CHAPTERLISTICON_MARGIN - new_scroll_pos;
                    rot.z = rot.z / TAMASPRITE_ROTATE_REVISION;
                    rot.z = rot.z * -1;
                }
                else if (new_scroll_pos <= -CHAPTERLISTICON_MARGIN)
				{
					rot.z = new_scroll_pos;
					rot.z = rot.z / TAMASPRITE_ROTATE_REVISION;
				}
                iTween.RotateUpdate(TamaSprite.gameObject, rot, 0.2f);
            }
        }

		// スクロール終了後
		if ( Input.GetMouseButtonUp(0) || (!isScrollUp && _usedScrollWheel) )
        {
			iTween.Init( TamaSprite.gameObject );
			iTween.RotateTo(TamaSprite.gameObject, iTween.Hash(
				"z", 0, "time", 1.35f, "easetype", iTween.EaseType.easeOutElastic));
		}
        _usedScrollWheel = isScrollUp;
	}

	private void OnRequestFinished1( NetworkTask.ResultCode successcode )
	{
		IsConnectQuestMasterEnd = true;
		return;
	}
	
	/// <summary>
	/// Runs when the fade-in finishes. It re-enables touch and starts the animation prepared in
	/// Setup, then clears NOW_CHAPTER_NUM so later checks see no previous visit.
	/// </summary>
	private void OnFadeInEnd()
	{
		UIManager.GetInstance().offNotTouch();
		if( CheckUnlockChapter() ) {
			StartUnlockChapter();
		}
		else {
			StartBGStartMove();
		}
		ClearClassChapterNum();
		IsFadeInEnd = true;
		return;
	}

	public static void ClearClassChapterNum() {
		NOW_CHAPTER_NUM = -1;
	}

    private void SetupChapterDataList()
    {
        // 値を入れているだけ
        ChapterInfoCreater creater = new ChapterInfoCreater();
        ChapterDataList = creater.GetChapterData();
    }

	/// <summary>
	/// Builds one chapter per tutorial master entry. For example, at step 11 with entries 1, 11 and
	/// 21, entry 1 is open and cleared, entry 11 is open but not cleared, and entry 21 stays
	/// closed.
	/// </summary>
	private void SetupChapterDataListTutorial() {
		ChapterDataList = new List<ChapterData>( CHAPTERLIST_CAPACITY_DEFAULT );
		ChapterData data = null;
		TutorialAreaSelect tut = null;
		for( int i=0 ; i<Data.Master.TutorialAreaSelectList.Count ; i++ ) {
			tut = Data.Master.TutorialAreaSelectList[i];
			data = new ChapterData();
			data.ChapterID = tut._tutorialStep;
			data.Battle3DFieldID = TUTORIAL_BATTLLEFIELD_ID;
			data.ChapterBGID = int.Parse( tut._bg_file_name );
			data.MapIconPos.x = tut._x_coordinate;
			data.MapIconPos.y = tut._y_coordinate;
			data.ChapterEffectPath = string.Empty;
			data.Reward = null;
			data.IsUnderMaintenance = false;
			data.IsOpen = Data.Load.data.user_tutorial.tutorial_step >= tut._tutorialStep;
			data.IsClear = Data.Load.data.user_tutorial.tutorial_step > tut._tutorialStep;
			ChapterDataList.Add( data );
		}
	}

	/// <summary>
	/// Destroys any earlier items, then clones the template for each open chapter at y = −400 +
	/// data index × 80 and wires its click to the mode's handler with the data index. The template
	/// is then hidden, the clip is sized and the scroll position is reset. nowAreaAllNum ends as
	/// the number of items created.
	/// </summary>
	private void SetupChapterList()
	{
		// Null guard
		if( null == ChapterDataList )
		{
			return;
		}
		
		// 過去にまわしてたなら削除
		if( null != ChapterListObjList )
		{
			for( int i = 0; i < ChapterListObjList.Count; i ++ )
			{
				Destroy( ChapterListObjList[ i ].gameObject );
			}
		}

		// Create
		ChapterListObjList	= new List<NguiObjs>( CHAPTERLIST_CAPACITY_DEFAULT );
		nowAreaAllNum		= 0;
		
		// データの作成
		NguiObjs			tempobj = null;
		for( int index = 0; index < ChapterDataList.Count; index++ )
		{
			// 表示チャプターのみObj複製
			if( ChapterDataList[ index ].IsOpen )
			{
				tempobj							= GameObject.Instantiate( ChapterListObj ) as NguiObjs;
				tempobj.gameObject.SetActive( true );

				tempobj.transform.parent		= ChapterListScrollView.transform;
				tempobj.transform.localPosition	= new Vector3( 0.0f, BG_POS_ZOOMIN_OFFSET_Y + ( index * CHAPTERLISTICON_OFFSET_Y ), 0.0f );
				tempobj.transform.localScale	= Vector3.one;
				tempobj.name					= "chapterlist_" + index.ToString( "00" );
				
				//クリア・未クリアフラグ判定にて伸ばしたり縮めたネーム文言テキスト/クリアフラグ文言の表示
				tempobj.labels[ CHAPTERLISTLABEL_CLEAR ].text				= Data.SystemText.Get( "Common_0138" );
				tempobj.labels[ CHAPTERLISTLABEL_CLEAR ].gameObject.SetActive( ChapterDataList[ index ].IsClear );
				
				// チャプター項目パーツ選択的なやつ。
				tempobj.sprites[ CHAPTERLISTSPRITE_FRAME ].spriteName		= "ch_bg_" + ChapterDataList[ index ].ChapterBGID.ToString( "00" );
				tempobj.sprites[ CHAPTERLISTSPRITE_FRAME ].gameObject.SetActive( true );
				
				tempobj.sprites[ CHAPTERLISTSPRITE_UNSELECT ].spriteName	= "ch_bg_unselected";
				tempobj.sprites[ CHAPTERLISTSPRITE_UNSELECT ].gameObject.SetActive( false );
				
				//メンテナンス中フラグ判定にて伸ばしたり縮めたネーム文言テキスト/メンテナンス文言テキストを送る
				if( ChapterDataList[ index ].IsUnderMaintenance )
				{
					// Greying the whole item also greys the name label, so its colour is saved and
					// restored before the maintenance text is written.
					UILabel label1					= tempobj.labels[ CHAPTERLISTLABEL_CHAPTERNAME ];
					Color colorm					= label1.color;
					UIManager.SetObjectToGrey( tempobj.gameObject, true );
					label1.color					= colorm;
					label1.text						= Data.SystemText.Get( "System_0022" );
				}
				else if( AREASELECT_MODE == AreaSelectMode.Tutorial ) {
					tempobj.labels[ CHAPTERLISTLABEL_CHAPTERNAME ].text	= GetChapterTitleTutorial( ChapterDataList[ index ].ChapterID );
				}
				else {
					tempobj.labels[ CHAPTERLISTLABEL_CHAPTERNAME ].text	= GetChapterTitleStory( SELECT_QUEST_ID, ChapterDataList[ index ].ChapterID );
				}

				// clickhandlerを設定
				EventDelegate clickdelegate					= new EventDelegate( this, CHAPTERLIST_TOUCH_CALLBACK[ (int) AREASELECT_MODE ] );
				EventDelegate.Parameter clickdelegateparam	= clickdelegate.parameters[ 0 ];
				clickdelegateparam.value					= index;		

				// UIButtonを引っ張る
				UIButton uibutton									= tempobj.buttons[ CHAPTERLISTBUTTON_FRAME ];
				uibutton.onClick.Clear();
				uibutton.onClick.Add( clickdelegate );

				UIDragScrollView uiDragScrollView					= tempobj.GetComponent<UIDragScrollView>();
				uiDragScrollView.scrollView							= ChapterListScrollView;
				
				ChapterListObjList.Add( tempobj );
				nowAreaAllNum++;
			}
		}
		ChapterListObj.gameObject.SetActive( false );

		LimitAreaScroll();		
		ChapterListScrollView.ResetPosition();
	}
	
	public  List<ChapterData> GetChapterDataList()
	{
		return ChapterDataList;
	}
	
	private void storyGo()
	{
		UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
		param.IsDestroy_CurrentView = true;

		if( SELECT_CHAPTER == 1 )
		{
			UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.Prologue, param );
		}
		else
		{
			UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.Scenario, param );
		}
	}

	/// <summary>
	/// Eases the map so the selected icon ends above the list. For example, an icon at (100, 200)
	/// gives a target of (0.6 × −100, 0.6 × −200 − 400) = (−60, −520); a time of 0 is passed
	/// straight to iTween.
	/// </summary>
	private void mapMoveTarget( float time ) {
		Vector3 icon = _mapIcon.GetMapIconPos( SelectChapterIndex, true );

		iTween.MoveUpdate( _BG.GetBGRoot(), iTween.Hash(
						"islocal", true,
						"x", BG_SCALE_ZOOMIN.x * ( icon.x * -1 ),
						"y", BG_SCALE_ZOOMIN.y * ( icon.y * -1 ) + BG_POS_ZOOMIN_OFFSET_Y,
						"time", time,
						"easetype", iTween.EaseType.easeOutExpo
						) );
	}
    
    private void SetPlayerIconVisible(bool isvisible)
    {
		if( isvisible ) {
			GameMgr.GetIns().GetEffectMgrIns().StartBuff( EffectMgr.EffectType.CMN_MAP_PLAYERICON, PlayerIcon );
		}
		else {
			GameMgr.GetIns().GetEffectMgrIns().StopBuff( EffectMgr.EffectType.CMN_MAP_PLAYERICON, PlayerIcon );
		}
		return;
    }
	
	/// <summary>
	/// The chapter effect is restarted only when the selected chapter uses a different effect path
	/// from the one playing.
	/// </summary>
	private void SwitchChapterEffectVisible() {
		if( _chapterEffect.GetPlayingEffect() == ChapterDataList[ SelectChapterIndex ].ChapterEffectPath ) {
			return;
		}
		_chapterEffect.StopEffect();
		_chapterEffect.PlayEffect( ChapterDataList[ SelectChapterIndex ].ChapterEffectPath, _chapterEffectLocator.transform.position );
	}

	public string GetChapterTitleStory( int questID, int chapterID ) {
		if( null == m_ScenarioSummary ) {
			return string.Empty;
		}
		ScenarioSummary.Data data = m_ScenarioSummary.GetData( questID, chapterID );
		if( null == data ) {
			return string.Empty;
		}
		return data.Title;
	}
	public string GetChapterTitleTutorial( int tutorialStep ) {
		int chapterID = TutorialStep2ChapterID( tutorialStep );
		return GetChapterTitleStory( 0, chapterID );
	}

	/// <summary>
	/// Moves val by speed × deltaTime toward min or max and returns true on the frame it is
	/// clamped, so the caller can reverse direction.
	/// </summary>
	private static bool UpdatePingPongByDeltaTime( ref float val, float min, float max, float speed, bool isdown ) {
		bool isrefleced = false;
		if( isdown ) {
			val -= speed * Time.deltaTime;
			if( val < min ) {
				val = min;
				isrefleced = true;
			}
		}
		else {
			val += speed * Time.deltaTime;
			if( val > max ) {
				val = max;
				isrefleced = true;
			}
		}
		return isrefleced;
	}
	
	private AreaSelectUI.MAPMOVE_STATE mapFirstAnimeMoveScene;
	private float mapFirstAnimeTimer = 0.0f;
	private const float	MAPMOVE_TIMER_IDLE = 1.0f;
	private const float	MAPMOVE_TIMER_ZOOMIN = 1.0f;
    private const float MAPMOVE_TIMER_TOEND = 1.0f;

	/// <summary>
	/// STATE_END makes onMove skip the zoom, and any running tween on the map root is stopped.
	/// </summary>
	private void InitBGStartMove() {
		mapFirstAnimeMoveScene = MAPMOVE_STATE.STATE_END;
		mapFirstAnimeTimer = 0;
		iTween.Stop( _BG.GetBGRoot() );
	}

	/// <summary>
	/// Selects the last open chapter without its map effect, hides the right-side panels at once,
	/// and places the map zoomed out so the opening zoom can start from there.
	/// </summary>
	private void SetupBGStartMove() {
		SelectChapter( nowAreaAllNum - 1, false, true, false );
		_MoveToScreenRightPartsRoot( false, true );
        ClearPresentInfo.MoveToScreen(false, true);
        _BG.GetBGRoot().transform.localScale = BG_SCALE_ZOOMOUT;
        _BG.GetBGRoot().transform.localPosition = BG_POS_ZOOMOUT;
        SetPlayerIconVisible(false);
	}

	private void StartBGStartMove() {
		mapFirstAnimeMoveScene = MAPMOVE_STATE.STATE_IDLE;
		mapFirstAnimeTimer = 0;
	}
	
	/// <summary>
	/// Returns true only in STATE_END. IDLE waits 1 s, then starts a 1 s zoom to 0.6 centred on the
	/// selected icon. ZOOM_IN keeps the particles matched to the scale, then shows the player,
	/// reselects the chapter with its effect and slides panels in. TOEND follows the icon for 1 s
	/// more and starts the tap hint.
	/// </summary>
	private bool UpdateBGStartMove()
	{
		switch( mapFirstAnimeMoveScene ) {
		case MAPMOVE_STATE.STATE_IDLE:
			mapFirstAnimeTimer += Time.deltaTime;
			if( mapFirstAnimeTimer >= MAPMOVE_TIMER_IDLE ) {
				mapFirstAnimeTimer = 0.0f;
				mapFirstAnimeMoveScene = MAPMOVE_STATE.STATE_ZOOM_IN;

				iTween.ScaleTo( _BG.GetBGRoot(), iTween.Hash(
						"scale", BG_SCALE_ZOOMIN,
						"islocal", true,
						"time", MAPMOVE_TIMER_ZOOMIN,
						"easetype", BG_ZOOMIN_EASETYPE
						) );

				Vector3 icon = _mapIcon.GetMapIconPos(SelectChapterIndex, true);
				iTween.MoveTo( _BG.GetBGRoot(), iTween.Hash(
						"islocal", true,
						"x", BG_SCALE_ZOOMIN.x * ( icon.x * -1 ),
						"y", BG_SCALE_ZOOMIN.y * ( icon.y * -1 ) + BG_POS_ZOOMIN_OFFSET_Y,
						"time", MAPMOVE_TIMER_ZOOMIN,
						"easetype", BG_ZOOMIN_EASETYPE
						) );
			}
			break;
		case MAPMOVE_STATE.STATE_ZOOM_IN:
			// ズームインの拡大率に合わせてパーティクルの大きさを調整する
			_BG.ScaleParticle( _BG.GetBGRoot().transform.localScale.x );
			
			mapFirstAnimeTimer += Time.deltaTime;
			if( mapFirstAnimeTimer >= MAPMOVE_TIMER_ZOOMIN ) {
				mapFirstAnimeTimer = 0;
				mapFirstAnimeMoveScene = MAPMOVE_STATE.STATE_TOEND;

				SetPlayerIconVisible( true );

				SelectChapter( nowAreaAllNum - 1, false, true, true );
				_mapIcon.UpdateMapIconEffectPos( SelectChapterIndex );

				StartCoroutine( assetSetting() );

				_MoveToScreenRightPartsRoot( true, false );
				_MoveToScreenSelectChara( true, false );
                ClearPresentInfo.MoveToScreen(true, false);
			}
			break;
		case MAPMOVE_STATE.STATE_TOEND:
				mapFirstAnimeTimer += Time.deltaTime;
				mapMoveTarget( 1.5f ); 

				if( mapFirstAnimeTimer >= MAPMOVE_TIMER_TOEND ) {
					_BG.ScaleParticle( BG_SCALE_ZOOMIN.x );

					StartEffectTap();
					
					mapFirstAnimeTimer = 0;
					mapFirstAnimeMoveScene = MAPMOVE_STATE.STATE_END;
				}
			break;
		case MAPMOVE_STATE.STATE_END:
			return true;
		}
		
		return false;
	}

	private bool _IsPlayingBGStartMove() {
		return mapFirstAnimeMoveScene != MAPMOVE_STATE.STATE_END;
	}

	private bool IsPlayingUnlockChapter											= false;
	private CHAPTERUNLOCK_STATE StateChapterUnlock								= CHAPTERUNLOCK_STATE.STATE_NULL;
	private SUBSTATE_MOVEUNLOCKLABEL SubStateMoveUnlockLabel					= SUBSTATE_MOVEUNLOCKLABEL.SUBSTATE_NULL;
	private SUBSTATE_ANIMCLEARLABEL SubStateAnimClearLabel						= SUBSTATE_ANIMCLEARLABEL.SUBSTATE_NULL;
	
	[SerializeField]
	private GameObject NewAreaObj												= null;
	private float NewAreaTimer													= 0.0f;
	private Transform ClearSprite												= null;
	private bool IsNewMapIconOpened												= false;
	/// <summary>
	/// Number of list items created in SetupChapterList; nowAreaAllNum − 1 is the newest open
	/// chapter.
	/// </summary>
	private int nowAreaAllNum													= 0;

	/// <summary>
	/// Moves the unlock state to NULL, hides the stamp and label objects, stops their tweens and
	/// hides the player icon; this works whether or not an animation was playing.
	/// </summary>
	private void InitUnlockChapter() {
		ChangeStateUnlockChapter( CHAPTERUNLOCK_STATE.STATE_NULL );

		ChapterClearAnimObj.gameObject.SetActive( false );
		NewAreaObj.SetActive( false );
		NewAreaTimer								= 0.0f;

		SetPlayerIconVisible( false );

		iTween.Stop( ChapterClearAnimObj.gameObject );
		iTween.Stop( NewAreaObj );

		IsPlayingUnlockChapter						= false;
	}

	private void UpdateUnlockChapter() {
		switch( StateChapterUnlock ) {
		case CHAPTERUNLOCK_STATE.STATE_ANIM_CLEARLABEL:		StateUnlockChapter_AnimClearLabel_Update();		break;
		case CHAPTERUNLOCK_STATE.STATE_FOCUS_NEWCHAPTER:	StateUnlockChapter_FocusNewChapter_Update();	break;
		case CHAPTERUNLOCK_STATE.STATE_DISP_MAPICON:		StateUnlockChapter_DispMapIcon_Update();		break;
		case CHAPTERUNLOCK_STATE.STATE_MOVE_UNLOCKLABEL:	StateUnlockChapter_AnimUnlockLabel_Update();	break;
		}
	}

	/// <summary>
	/// True only with a recorded previous count, the last chapter not yet cleared, and more items
	/// open now than were recorded. For example, 4 open now against 3 recorded returns true.
	/// </summary>
	private bool CheckUnlockChapter() {
		if( NOW_CHAPTER_NUM == CHAPTER_NUM_NULL ) {
			return false;
		} 
		if( ChapterDataList[ChapterDataList.Count - 1].IsClear ) {
			return false;
		}
        int nowNumMap = NOW_CHAPTER_NUM;
		int nowAreaAllNumMap = nowAreaAllNum;
		return ( nowAreaAllNumMap > nowNumMap );
	}

	/// <summary>
	/// Shows the screen as it was before the unlock: the previously last chapter (index
	/// NOW_CHAPTER_NUM − 1) is selected and zoomed in, its clear label is hidden for the stamp
	/// animation, and the newest map icon is hidden until the focus phase.
	/// </summary>
	private void SetupUnlockChapter() {
        SelectChapter( NOW_CHAPTER_NUM - 1, false, true, false );
        _MoveToScreenChapterList( true, true );
        UpdateChapterList( false );
        _MoveToScreenSelectChara( true, true );
        ClearPresentInfo.MoveToScreen( true, true );
        _BG.GetBGRoot().transform.localScale = BG_SCALE_ZOOMIN;
		mapMoveTarget( 0.0f );
        SetPlayerIconVisible( false );

		ChapterListObjList[ SelectChapterIndex ].labels[ 1 ].gameObject.SetActive( false ); // don't show ClearText label of current AreaList
		_mapIcon.SetActiveMapIcon( nowAreaAllNum - 1, false );
	}
	
	/// <summary>
	/// Turns off list dragging and sets IsPlayingUnlockChapter, which makes onMove run only the
	/// unlock steps; OnUnlockChapterEnd undoes both.
	/// </summary>
	private void StartUnlockChapter() {
		ChangeStateUnlockChapter( CHAPTERUNLOCK_STATE.STATE_ANIM_CLEARLABEL );
		_BG.ScaleParticle( _BG.GetBGRoot().transform.localScale.x );
		SetChapterScrollEnable( false );
		IsPlayingUnlockChapter							= true;
	}

	private void OnUnlockChapterEnd() {
        SetPlayerIconVisible( true );
		NewAreaObj.SetActive( false );
		SetChapterScrollEnable( true );
		IsPlayingUnlockChapter							= false;
	}

	/// <summary>
	/// Does nothing when the state is unchanged. Otherwise it runs the old state's exit, then the
	/// new state's enter, and only then stores the new state.
	/// </summary>
	private void ChangeStateUnlockChapter( CHAPTERUNLOCK_STATE newstate ) {
		if( StateChapterUnlock == newstate ) {
			return;
		}
		
		switch( StateChapterUnlock ) {
		case CHAPTERUNLOCK_STATE.STATE_ANIM_CLEARLABEL:			StateUnlockChapter_AnimClearLabel_Exit();	break;
		case CHAPTERUNLOCK_STATE.STATE_FOCUS_NEWCHAPTER:			StateUnlockChapter_FocusNewChapter_Exit();	break;
		case CHAPTERUNLOCK_STATE.STATE_DISP_MAPICON:				StateUnlockChapter_DispMapIcon_Exit();		break;
		case CHAPTERUNLOCK_STATE.STATE_MOVE_UNLOCKLABEL:		StateUnlockChapter_AnimUnlockLabel_Exit();	break;
		}
		
		switch( newstate ) {
		case CHAPTERUNLOCK_STATE.STATE_ANIM_CLEARLABEL:			StateUnlockChapter_AnimClearLabel_Enter();	break;
		case CHAPTERUNLOCK_STATE.STATE_FOCUS_NEWCHAPTER:			StateUnlockChapter_FocusNewChapter_Enter();	break;
		case CHAPTERUNLOCK_STATE.STATE_DISP_MAPICON:			StateUnlockChapter_DispMapIcon_Enter();		break;
		case CHAPTERUNLOCK_STATE.STATE_MOVE_UNLOCKLABEL:			StateUnlockChapter_AnimUnlockLabel_Enter();	break;
		}

		StateChapterUnlock								= newstate;
	}
	
	/// <summary>
	/// Front phase: the stamp fades in while shrinking for 1 s. It then reveals the real clear
	/// label and switches to the back phase, which restarts at alpha 0.6 and scale 1 and grows to
	/// 5x while fading for 1 s before the focus phase.
	/// </summary>
	private void StateUnlockChapter_AnimClearLabel_Update() {
		switch( SubStateAnimClearLabel ) {
		case SUBSTATE_ANIMCLEARLABEL.SUBSTATE_SCALEDOWN_FRONT:
			// 一瞬だけ可視化しておいたUIを可視化
			ChapterClearAnimObj.alpha						+= CLEARSPRITE_FADEIN_SPEED * Time.deltaTime;
			
			NewAreaTimer									-= Time.deltaTime;
			if( NewAreaTimer < 0.0f ) {
				ClearSprite.gameObject.SetActive( true );
				SubStateAnimClearLabel						= SUBSTATE_ANIMCLEARLABEL.SUBSTATE_SCALEUP_BACK;
				NewAreaTimer								= CLEARSPRITE_SCALEUP_SCALE_SEC;
				ChapterClearAnimObj.alpha					= CLEARSPRITE_SCALEUP_ALPHA_FROM;
				ChapterClearAnimObj.transform.localScale	= CLEARSPRITE_SCALEDOWN_SCALE_TO;
				
				iTween.ScaleTo( ChapterClearAnimObj.gameObject, iTween.Hash(
						"islocal", true,
						"scale", CLEARSPRITE_SCALEUP_SCALE_TO,
						"time", CLEARSPRITE_SCALEUP_SCALE_SEC,
						"easetype", CLEARSPRITE_SCALEUP_SCALE_EASETYPE
						) );
			}
			break;

		case SUBSTATE_ANIMCLEARLABEL.SUBSTATE_SCALEUP_BACK:
			// 一瞬だけ可視化しておいたUIを不可視化
			ChapterClearAnimObj.alpha						+= CLEARSPRITE_FADEOUT_SPEED * Time.deltaTime;
			
			NewAreaTimer									-= Time.deltaTime;
			if( NewAreaTimer < 0.0f ) {
				ChangeStateUnlockChapter( CHAPTERUNLOCK_STATE.STATE_FOCUS_NEWCHAPTER );
			}
			break;
		}
	}
	
	/// <summary>
	/// Does nothing when the selected index has no list item. Otherwise it hides the real clear
	/// label, puts the animated copy over it at 5x and alpha 0, starts the shrink and arms the 1 s
	/// timer.
	/// </summary>
	private void StateUnlockChapter_AnimClearLabel_Enter() {
		ClearSprite										= null;
		if( SelectChapterIndex >= 0 && SelectChapterIndex < ChapterListObjList.Count ) {
			ClearSprite									= ChapterListObjList[ SelectChapterIndex ].labels[ CHAPTERLISTLABEL_CLEAR ].transform;
		}
		if( null == ClearSprite ) {
			return;
		}
		// tween用に１フレーム可視化
		ClearSprite.gameObject.SetActive( false );
		ChapterClearAnimObj.gameObject.SetActive( true );
		// tween開始位置
		ChapterClearAnimObj.transform.position			= ClearSprite.position;
		ChapterClearAnimObj.transform.localScale		= CLEARSPRITE_SCALEDOWN_SCALE_FROM;
		ChapterClearAnimObj.alpha						= 0.0f;
		// tween開始
		iTween.ScaleTo( ChapterClearAnimObj.gameObject, iTween.Hash(
						"islocal", true,
						"scale", CLEARSPRITE_SCALEDOWN_SCALE_TO,
						"time", CLEARSPRITE_SCALEDOWN_SCALE_SEC,
						"easetype", CLEARSPRITE_SCALEDOWN_SCALE_EASETYPE
						) );
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_MAP_CLEAR);
		
		NewAreaTimer									= CLEARSPRITE_SCALEDOWN_SCALE_SEC;
		SubStateAnimClearLabel							= SUBSTATE_ANIMCLEARLABEL.SUBSTATE_SCALEDOWN_FRONT;
	}

	private void StateUnlockChapter_AnimClearLabel_Exit() {
		ClearSprite										= null;
		ChapterClearAnimObj.gameObject.SetActive( false );
	}
	
	/// <summary>
	/// The map follows the newest chapter every frame. Once, as the 1 s timer passes 0.55, its icon
	/// is shown with an effect and sound at the icon's position; the display-icon phase follows
	/// when the timer runs out.
	/// </summary>
	private void StateUnlockChapter_FocusNewChapter_Update() {
		mapMoveTarget( NEWCHAPTER_FOCUS_SEC );
		if( ! IsNewMapIconOpened && NewAreaTimer < NEWCHAPTER_FOCUS_MAPICON_ENABLE_THRESHOLD ) {
			_mapIcon.SetActiveMapIcon( SelectChapterIndex, true );
			Vector3 mapicon = _mapIcon.GetMapIconPos( SelectChapterIndex, false );
			GameMgr.GetIns().GetEffectMgrIns().Start( EffectMgr.EffectType.CMN_MAP_CHAPTER_1, mapicon.x, mapicon.y );
			GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_MAP_NEW_AREA_RELEASE );
			IsNewMapIconOpened							= true;
		}

		NewAreaTimer									-= Time.deltaTime;
		
		if( NewAreaTimer < 0.0f ) {
			ChangeStateUnlockChapter( CHAPTERUNLOCK_STATE.STATE_DISP_MAPICON );
		}
	}

	/// <summary>
	/// Selecting the newest chapter here makes mapMoveTarget aim at its icon during this phase.
	/// </summary>
	private void StateUnlockChapter_FocusNewChapter_Enter() {
        SelectChapter( nowAreaAllNum - 1, false, true, false );

		GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_MAP_CAMERA_MOVE );
		NewAreaTimer									= NEWCHAPTER_FOCUS_SEC;
		IsNewMapIconOpened								= false;
	}

	private void StateUnlockChapter_FocusNewChapter_Exit() {
	}
	
	/// <summary>
	/// After 0.5 s the new chapter's icon effect starts in its uncleared form, and then the label
	/// phase begins.
	/// </summary>
	private void StateUnlockChapter_DispMapIcon_Update() {
		NewAreaTimer									-= Time.deltaTime;
		if( NewAreaTimer < 0.0f ) {
			_mapIcon.StartMapIconEffect( false, SelectChapterIndex );

			ChangeStateUnlockChapter( CHAPTERUNLOCK_STATE.STATE_MOVE_UNLOCKLABEL );
		}
	}
	
	private void StateUnlockChapter_DispMapIcon_Enter() {
		NewAreaTimer									= MAPICON_EFFECTWAIT_SEC;
	}
	
	private void StateUnlockChapter_DispMapIcon_Exit() {
	}
	
	/// <summary>
	/// The label moves in over 0.5 s, holds for 2 s, then tweens to the left over 0.5 s. Leaving to
	/// STATE_NULL runs the exit, which ends the whole unlock, roughly 6.5 s after it began.
	/// </summary>
	private void StateUnlockChapter_AnimUnlockLabel_Update() {
		switch( SubStateMoveUnlockLabel ) {
		case SUBSTATE_MOVEUNLOCKLABEL.SUBSTATE_MOVEIN:
			NewAreaTimer									-= Time.deltaTime;
			if( NewAreaTimer < 0.0f ) {
				SubStateMoveUnlockLabel						= SUBSTATE_MOVEUNLOCKLABEL.SUBSTATE_WAIT;
				NewAreaTimer								= UNLOCKLABEL_MOVEWAIT_SEC;
			}
			break;

		case SUBSTATE_MOVEUNLOCKLABEL.SUBSTATE_WAIT:
			NewAreaTimer									-= Time.deltaTime;
			if( NewAreaTimer < 0.0f ) {
				SubStateMoveUnlockLabel						= SUBSTATE_MOVEUNLOCKLABEL.SUBSTATE_MOVEOUT;
				NewAreaTimer								= UNLOCKLABEL_MOVEOUT_SEC;
				iTween.Stop( NewAreaObj );
				iTween.MoveTo( NewAreaObj, iTween.Hash(
					"islocal",true,
					"x", UNLOCKLABEL_POS_FRAMEOUT_LEFT.x,
					"time", UNLOCKLABEL_MOVEOUT_SEC,
					"easetype", UNLOCKLABEL_MOVEOUT_EASETYPE
				));
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_MAP_CUTIN_TEXT);
			}
			break;
		case SUBSTATE_MOVEUNLOCKLABEL.SUBSTATE_MOVEOUT:
			NewAreaTimer									-= Time.deltaTime;
			if( NewAreaTimer < 0.0f ) {
				ChangeStateUnlockChapter( CHAPTERUNLOCK_STATE.STATE_NULL );
				return;
			}
			break;
		}
	}
	
	/// <summary>
	/// Places the label off screen to the right and tweens it to the centre, with the move-in timer
	/// matching the tween time.
	/// </summary>
	private void StateUnlockChapter_AnimUnlockLabel_Enter() {
        NewAreaObj.SetActive( true );
		NewAreaObj.transform.localPosition				= UNLOCKLABEL_POS_FRAMEOUT_RIGHT;
		
		iTween.MoveTo( NewAreaObj, iTween.Hash(
			"islocal",true,
			"x", 0.0f,
			"time", UNLOCKLABEL_MOVEIN_SEC,
			"easetype", UNLOCKLABEL_MOVEIN_EASETYPE
		) );
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_MAP_CUTIN_TEXT);
		
		NewAreaTimer									= UNLOCKLABEL_MOVEIN_SEC;
		SubStateMoveUnlockLabel							= SUBSTATE_MOVEUNLOCKLABEL.SUBSTATE_MOVEIN;
	}
	
	/// <summary>
	/// The only exit that finishes the unlock: it shows the player icon, hides the label and
	/// restores list dragging.
	/// </summary>
	private void StateUnlockChapter_AnimUnlockLabel_Exit() {
		OnUnlockChapterEnd();
	}
}
