/*
 * Runs the post-battle result screen. StartUI loads the win or lose assets and effects, then picks
 * a next-scene selector, a result reporter and an animation handler for the battle type, and
 * ResultSetupEnd parks the panels off-screen. Unless a battle is being watched, GetServerData
 * waits for the reporter and turns its class and rank gains into starting values. It then hands
 * this object to RunUI of the handler's animation agent, which can drive the public Run*, Add* and
 * Prepare methods here. Experience gauges are animated by iTween ValueTo callbacks that feed
 * SetClassExp, SetRankExp and SetRankExpBonus; these rebuild the level, in-level progress and
 * remaining points from the per-level tables ClassExpList and RankExpList. Rank-up, rank-down and
 * tier-up popups hold resultState until the background button is tapped, and Update adds arrow-key
 * and Enter navigation for free and rank battles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cute;
using Wizard;
using LitJson;
using Wizard.Battle.Recovery;

/// <summary>
/// バトルリザルトUIを担当するクラス
/// </summary>
public class BattleResultNewControl : MonoBehaviour
{
    /// <summary>
    /// Width given to every instantiated mission row sprite in CreateMissionList.
    /// </summary>
    private const int MISSION_SPRITE_WIDTH = 800;
    /// <summary>
    /// Inset applied to the left and right anchors of the mission dialog's scroll panel.
    /// GetServerData also uses this value (24) as a rank-list index and as a loop count.
    /// </summary>
    private const int MISSION_MARGIN = 24;

    /// <summary>
    /// Keyboard focus inside the mission dialog. MenuDialogUpdate toggles it between the two
    /// buttons, and None means that nothing has been focused yet.
    /// </summary>
    private enum MenuDialogSelect
    {
        None = -1,
        Button1,    // 左側のボタン
        ButtonClose,    // バツボタン
    }

    /// <summary>
    /// Key looked up under "data" in the finish response. When present, its value is parsed as a
    /// DateTime and queued as a maintenance notice before the mission messages.
    /// </summary>
    private const string MAINTENANCE_TIME_KEY = "maintenance_time";

    /// <summary>ミッションのキーボード入力での選択</summary>
    private const int MISSION_SELECT = 0;
    /// <summary>リトライのキーボード入力での選択</summary>
    private const int RETRY_SELECT = 1;
    /// <summary>ホームのキーボード入力での選択</summary>
    private const int HOME_SELECT = 2;

    [SerializeField]
    public UIPanel MainPanel;
    [SerializeField]
    public NguiObjs ClassCharObj;
    [SerializeField]
    public UITexture Bg;
    [SerializeField]
    public UIButton BgBtn;
    [SerializeField]
    public UISprite ArcaneIn;
    [SerializeField]
    public UISprite ArcaneOut;
    [SerializeField]
    public UISprite ResultTitle;

    [SerializeField]
    public GameObject ClassInfo;
    [SerializeField]
    private ClassInfoParts _classInfoParts;
    [SerializeField]
    private UITexture ClassLvImg;
    [SerializeField]
    private UILabel ClassLvLabel;
    [SerializeField]
    private UISprite ClassGaugeBar;
    [SerializeField]
    private ParticleSystem ClassGaugeEfc;
    [SerializeField]
    public UILabel ClassExpAddLabel;
    [SerializeField]
    private UILabel ClassExpNextTitle;
    [SerializeField]
    private UILabel ClassExpNextLabel;
    [SerializeField]
    public NguiObjs WinsObj;

    [SerializeField]
    public GameObject RankInfo;
    [SerializeField]
    private UITexture RankIcon;
    [SerializeField]
    private GameObject RankGaugeParent;
    [SerializeField]
    private UISprite RankGaugeBar;
    [SerializeField]
    private ParticleSystem RankGaugeEfc;
    [SerializeField]
    private UILabel RankExpTitle;
    [SerializeField]
    private UILabel RankExpLabel;
    [SerializeField]
    public UILabel RankExpAddLabel;
    [SerializeField]
    private UILabel RankExpNextTitle;
    [SerializeField]
    private UILabel RankExpNextLabel;
    [SerializeField]
    public UILabel RankExpBonusTitle;
    [SerializeField]
    public UILabel RankExpBonusLabel;
    [SerializeField]
    public UILabel RankExpBonusInfo;

    [SerializeField]
    public UIAnchor AnchorBottom;
    [SerializeField]
    public UIGrid ButtonGrid;
    [SerializeField]
    public NguiObjs MissionBtnObj;
    [SerializeField]
    public NguiObjs HomeBtnObj;
    [SerializeField]
    public NguiObjs RetryBtnObj;
    [SerializeField]
    public NguiObjs ReportBtnObj;

    [SerializeField]
    public UISprite TitleWin;
    [SerializeField]
    public UISprite TitleLose;
    [SerializeField]
    public UISprite TitleDraw;
    [SerializeField]
    private UISprite TitleMatch;
    [SerializeField]
    private UISprite TitleFailed;
    [SerializeField]
    private UITexture DivRankIcon;
    [SerializeField]
    private UITexture TierRankIcon;
    [SerializeField]
    private UISprite TierUpFrontImg;
    [SerializeField]
    public UISprite BlackBg;

    [SerializeField]
    public GameObject DivPanel;
    [SerializeField]
    private UISprite DivPanelBg;
    [SerializeField]
    private UISprite RankUpImg;
    [SerializeField]
    private UISprite RankDownImg;

    [SerializeField]
    public UISprite PromoTitle;
    [SerializeField]
    public UITexture PromoRankIcon;
    [SerializeField]
    public GameObject PromoPanel;
    [SerializeField]
    private UIGrid PromoOrbGrid;
    /// <summary>
    /// One entry per possible promotion match. In each entry sprites[0] is the orb, labels[0] holds
    /// the match number, labels[1] is shown for a win and labels[2] for a loss.
    /// </summary>
    [SerializeField]
    private NguiObjs[] PromoOrbList;
    [SerializeField]
    private UISprite PromoOrbLine;

    /// <summary>
    /// Set together with resultTypeTitle and resultTypeMsg by SetSpecialResultTypeText.
    /// ShowSpecialResultInfo displays only resultTypeMsg; the flag and the title are left for other
    /// code to read.
    /// </summary>
    public bool resultMsgWindowFlag = false;
    public string resultTypeTitle = string.Empty;
    public string resultTypeMsg = string.Empty;

    /// <summary>そのボタンがないときはfalse</summary>
    public bool resultMsgReportBtnFlag { get; private set; }

    [SerializeField]
    public NguiObjs ResultInfo;

    [SerializeField]
    private GameObject _notificationAnimationParent;
    [SerializeField]
    private NotificatonAnimation _notificationAnimationPrefab;

    [SerializeField]
    private GameObject m_MissionBase = null;
    [SerializeField]
    public ReportBase m_ReportBase = null;

    /// <summary>
    /// Cached in Start and used for the numbered promotion orb labels in RunMatchUI.
    /// </summary>
    private SystemText WizardText;
    private bool isWin;
    public bool isDraw { get; private set; }

    /// <summary>
    /// When true, GetRankLv keeps RankLvPrev and GetRankExpNow measures progress inside that one
    /// level, so the rank gauge cannot roll over into another rank. GetServerData sets it from the
    /// promotion flags before and after the match.
    /// </summary>
    private bool isRankFix;

    /// <summary>
    /// ClassExp is a cumulative total, ClassExpNow is the progress within the current level and
    /// ClassExpNext is what remains to the next level. ClassExpInit is the total before this
    /// battle, and ClassLvPrev is the last level for which a level-up effect was played.
    /// </summary>
    public int ClassLv;
    public int ClassLvPrev;
    private int ClassLvMax;
    private int ClassExp;
    private int ClassExpInit;
    public int ClassExpAdd;
    private int ClassExpNow;
    private int ClassExpNext;

    /// <summary>
    /// Same layout as the class values. RankLvInit is the rank before the match and is the base of
    /// every rank icon path (RankLvInit, RankLvInit + 1, RankLvInit - 1).
    /// </summary>
    private int RankLv;
    private int RankLvPrev;
    public int RankLvInit;
    private int RankLvMax;
    private int RankExp;
    private int RankExpInit;
    public int RankExpAdd;
    private int RankExpNow;
    private int RankExpNext;

    public int WinCount;
    public int RankExpBonus;

    /// <summary>
    /// Per-level requirements, not running totals: entry i is the amount needed to leave level i +
    /// 1. Both lists are refilled from master data in GetServerData.
    /// </summary>
    private IList<int> ClassExpList = new List<int>();
    private IList<int> RankExpList = new List<int>();

    /// <summary>
    /// Asset paths loaded before setup. Once loaded they are appended to BattleListAssetPathList.
    /// </summary>
    private List<string> ResultAssetList = new List<string>();

    public bool IsResultOn { get; private set; }

    private bool isResultTutorial;
    /// <summary>
    /// NONE except while a rank-up, rank-down or tier-up popup waits for a background tap. Update
    /// ignores keys unless it is NONE.
    /// </summary>
    private ResultState resultState;

    /// <summary>
    /// This class only ever sets it to false, from the End* popup coroutines.
    /// </summary>
    public bool isRunUIStop;

    /// <summary>
    /// Set only for TWO_PICK. In that case _selectedClassId comes from usingSpecialDeckClassId when
    /// that is non-zero.
    /// </summary>
    private bool isUsingSpecialDeck;
    private int usingSpecialDeckClassId;

    private BattleCamera m_BattleCamera;
    public int StoryClearFlagBefore = 0;

    /// <summary>
    /// Resting layout positions captured in Start before anything moves. Every slide-in tween
    /// targets these, and every off-screen offset is computed from them.
    /// </summary>
    public IDictionary<string, Vector3> DefaultPosDict = new Dictionary<string, Vector3>();

    private NotificatonAnimation _notificationAnimation;

    /// <summary>
    /// Each entry is hidden in ResultSetupEnd; this class never adds to the list.
    /// </summary>
    public IList<NguiObjs> MissionLogList = new List<NguiObjs>();

    /// <summary>キーボード入力での各ボタンの選択</summary>
    private int _keyboardSelect = -1;

    /// <summary>
    /// Highlight objects for the three bottom buttons. keyboardSelectMenu activates exactly the one
    /// that matches _keyboardSelect.
    /// </summary>
    [SerializeField]
    private GameObject _missionSelect, _retrySelect, _homeSelect;

    /// <summary>ミッションでのキーボード入力での選択</summary>
    private MenuDialogSelect _menuDialogSelect = MenuDialogSelect.None;

    /// <summary>
    /// Dialog built by CreateMissionList. While any dialog is open, Update routes keyboard input
    /// here instead of to the bottom buttons.
    /// </summary>
    private DialogBase _missionDialog;

    /// <summary>
    /// Sum of the leading RankExpList entries. It is computed in GetServerData for master rank and
    /// added in SetRankExp, so master points are placed past those levels in the cumulative table.
    /// </summary>
    private int _cumulativeBattlePointToMaster;

    /// <summary>
    /// Cleared by RewardCheck.
    /// </summary>
    public bool isRewardWait = false;
    /// <summary>
    /// Promotion-match flags after and before this result. They are set in GetServerData for rank
    /// battles only.
    /// </summary>
    public bool isPromoNow;
    public bool isPromoPrev;

    /// <summary>リザルト画面が終了した際に1度だけ呼ばれるコールバック</summary>
    public event System.Action OnResultFinish;

    /// <summary>
    /// These three strategy objects are assigned together, either in StartUI or in its quest fetch
    /// callback, and ResultSetupEnd needs all of them.
    /// </summary>
    private INextSceneSelector nextSceneSelector = null;

    private IBattleResultReporter resultReporter = null;
    private IResultAnimationHandler resultAnimationHandler = null;

    /// <summary>
    /// Class whose stored experience becomes ClassExpInit, and whose level and experience
    /// CompleteClassExp overwrites.
    /// </summary>
    private int _selectedClassId;

    public IBattleResultReporter ResultReporter
    {
        get
        {
            return resultReporter;
        }
    }

    /// <summary>
    /// Restores the Home HUD scene and stops the three result background effects. It destroys the
    /// animation handler if one was created, and removes any rank-winner reward held by GameMgr,
    /// nulling the reference so it is not removed twice.
    /// </summary>
    void OnDestroy()
    {
        VideoHostingUtil.SetHUDScene(VideoHostingUtil.HUDScene.Home);
        GameMgr.GetIns().GetEffectMgrIns().Stop(EffectMgr.EffectType.CMN_RESULT_BACK_1);
        GameMgr.GetIns().GetEffectMgrIns().Stop(EffectMgr.EffectType.CMN_RESULT_BACK_2);
        GameMgr.GetIns().GetEffectMgrIns().Stop(EffectMgr.EffectType.CMN_RESULT_BACK_3);

        if (resultAnimationHandler != null)
        {
            resultAnimationHandler.Destroy();
        }

        if (GameMgr.GetIns()._rankWinnerReward != null)
        {
            GameMgr.GetIns()._rankWinnerReward.RemoveObject();
            GameMgr.GetIns()._rankWinnerReward = null;
        }
    }

    /// <summary>
    /// Prepares the hidden initial state. It records resting positions, makes the animated parts
    /// transparent, wires the background button, and finally deactivates the object so that nothing
    /// shows until StartUI reactivates it.
    /// </summary>
    void Start()
    {
        IsResultOn = false;
        WizardText = Data.SystemText;
        // These must be read before any tween or offset touches the widgets, because every later
        // move treats them as the final layout.
        DefaultPosDict["ClassCharObj"] = ClassCharObj.transform.localPosition;
        DefaultPosDict["ResultTitle"] = ResultTitle.transform.localPosition;
        DefaultPosDict["ClassInfo"] = ClassInfo.transform.localPosition;
        DefaultPosDict["RankInfo"] = RankInfo.transform.localPosition;
        DefaultPosDict["ButtonGrid"] = ButtonGrid.transform.localPosition;
        DefaultPosDict["TierUpFrontImg"] = TierUpFrontImg.transform.localPosition;
        DefaultPosDict["PromoTitle"] = PromoTitle.transform.localPosition;
        DefaultPosDict["PromoRankIcon"] = PromoRankIcon.transform.localPosition;
        DefaultPosDict["PromoPanel"] = PromoPanel.transform.localPosition;
        MainPanel.alpha = 0f;
        TitleMatch.alpha = 0f;
        TitleFailed.alpha = 0f;
        DivRankIcon.alpha = 0f;
        TierRankIcon.alpha = 0f;
        TierUpFrontImg.alpha = 0f;
        BlackBg.alpha = 0f;
        // The jingle cue sheet is registered here and again in StartUI.
        Toolbox.AudioManager.AddCueSheet("bgm_btl_jingle", "bgm_btl_jingle.acb", "b/", "bgm_btl_jingle.awb");
        ButtonGrid.gameObject.SetActive(false);
        // Clearing first leaves OnClickBgBtn as the only handler, so taps reach only the
        // popup-closing logic.
        BgBtn.onClick.Clear();
        BgBtn.onClick.Add(new EventDelegate(() => {
            OnClickBgBtn();
        }));
        BgBtn.gameObject.SetActive(false);
        isDraw = false;
        // StartUI calls SetActive(true) before doing anything else.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// リザルト表示を開始する。
    /// </summary>
    /// <param name="win"></param>
    public void StartUI(bool win, BattleCamera battleCamera)
    {
        // The object is activated before the guard, so a repeated call leaves it visible but
        // starts nothing new.
        gameObject.SetActive(true);

        if (IsResultOn == true)
        {
            return;
        }
        // Set synchronously, before the asynchronous loading below, so a second call during
        // loading also returns early.
        IsResultOn = true;

        Toolbox.AudioManager.AddCueSheet("bgm_btl_jingle", "bgm_btl_jingle.acb", "b/", "bgm_btl_jingle.awb");
        VideoHostingUtil.SetHUDScene(VideoHostingUtil.HUDScene.BattleResult);
        // Stored, but the strategy constructors below receive the battleCamera parameter directly.
        this.m_BattleCamera = battleCamera;

        int SkinId = GameMgr.GetIns().GetDataMgrIns().GetPlayerSkinId();

        // Tutorial battles queue no character texture or voice. Other battles queue the win or
        // lose base texture for the player's skin, formatted as two digits (skin 3 gives "03"),
        // plus the matching emotion voice.
        if (!BattleMgrBase.isTutorial)
        {
            if (win)
            {
                ResultAssetList.Add(Toolbox.ResourcesManager.GetAssetTypePath(SkinId.ToString("00"), ResourcesManager.AssetLoadPathType.ClassCharaBaseWin, false));
                // The voice cue path is "v/vo_" + voice_id + ".acb", taken from the player's WIN
                // or LOSE emotion entry.
                ResultAssetList.Add("v/vo_" + GameMgr.GetIns().GetDataMgrIns().GetPlayerEmotionData()[ClassCharaPrm.EmotionType.WIN].voice_id + ".acb");
            }
            else
            {
                ResultAssetList.Add(Toolbox.ResourcesManager.GetAssetTypePath(SkinId.ToString("00"), ResourcesManager.AssetLoadPathType.ClassCharaBaseLose, false));
                ResultAssetList.Add("v/vo_" + GameMgr.GetIns().GetDataMgrIns().GetPlayerEmotionData()[ClassCharaPrm.EmotionType.LOSE].voice_id + ".acb");
            }
        }

        var efc = new List<GameObject>();
        efc.Add(ClassGaugeEfc.gameObject);
        efc.Add(RankGaugeEfc.gameObject);
        // Three nested asynchronous steps run in order: the particle shader for the two gauge
        // effects, the common result effect data, and then the asset group. Strategy selection
        // runs only after all three have finished.
        GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader(efc, () =>
        {
            GameMgr.GetIns().GetEffectMgrIns().InitCommonEffect("Json/EffectResultData", true, false, true, () =>
            {
                Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupAsync(ResultAssetList, () =>
                {
                    // Loaded paths are recorded in the shared battle list in addition to being
                    // kept here.
                    Toolbox.ResourcesManager.BattleListAssetPathList.AddRange(ResultAssetList);
                    // isWin is assigned only at this point, so nothing that reads it may run
                    // before loading completes.
                    isWin = win;
                    var needRedirect = false;
                    if (BattleMgrBase.isTutorial)
                    {
                        // isResultTutorial makes GetServerData skip the class experience lookup.
                        isResultTutorial = true;
                        nextSceneSelector = new TutorialNextSceneSelector(this);
                        resultReporter = new TutorialResultReporter();
                        resultAnimationHandler = new TutorialResultAnimationHandler(battleCamera);
                    }
                    else
                    {
                        // The texture was loaded as part of the group above and is now assigned to
                        // the character widget.
                        if (isWin)
                        {
                            ClassCharObj.textures[0].mainTexture = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(SkinId.ToString("00"), ResourcesManager.AssetLoadPathType.ClassCharaBaseWin, true), true, false) as Texture;
                        }
                        else
                        {
                            ClassCharObj.textures[0].mainTexture = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(SkinId.ToString("00"), ResourcesManager.AssetLoadPathType.ClassCharaBaseLose, true), true, false) as Texture;
                        }
                        _classInfoParts.InitByCharaPrm(GameMgr.GetIns().GetDataMgrIns().GetPlayerCharaData());
                        ClassLvImg.mainTexture = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(GameMgr.GetIns().GetDataMgrIns().GetPlayerClassId().ToString("00"), ResourcesManager.AssetLoadPathType.ClassCharaIconLevel, true), true, false) as Texture;

                        // Each battle type gets a matching selector, reporter and animation
                        // handler. ROOMTWOPICK and TWOPICKBACKDRAFT share the room-match set with
                        // ROOMBATTLE.
                        switch (GameMgr.GetIns().GetDataMgrIns().m_BattleType)
                        {
                            case (DataMgr.BattleType.FREEBATTLE):
                                nextSceneSelector = new NetworkMatchNextSceneSelector(this);
                                resultReporter = new FreeMatchResultReporter();
                                resultAnimationHandler = new FreeMatchResultAnimationHandler(battleCamera);
                                break;
                            case (DataMgr.BattleType.RANKBATTLE):
                                nextSceneSelector = new NetworkMatchNextSceneSelector(this);
                                resultReporter = new RankMatchResultReporter();
                                resultAnimationHandler = new RankMatchResultAnimationHandler(battleCamera);
                                break;
                            case (DataMgr.BattleType.PRACTICE):
                                nextSceneSelector = new PracticeNextSceneSelector(this);
                                resultReporter = new PracticeResultReporter();
                                resultAnimationHandler = new PracticeResultAnimationHandler(battleCamera);
                                break;
                            case (DataMgr.BattleType.TWO_PICK):
                                nextSceneSelector = new ArenaNextSceneSelector(this);
                                resultReporter = new ArenaResultReporter();
                                resultAnimationHandler = new ArenaResultAnimationHandler(battleCamera);
                                isUsingSpecialDeck = true;
                                // The class from the two-pick deck info is preferred. When that
                                // info is null, the class comes from the recovery record's
                                // chara_id.
                                if (Data.TwoPickInfo.deckInfo != null)
                                {
                                    usingSpecialDeckClassId = Data.TwoPickInfo.deckInfo.classId;
                                }
                                else
                                {
                                    usingSpecialDeckClassId = Data.BattleRecoveryInfo.chara_id;
                                }
                                break;
                            case DataMgr.BattleType.ROOMTWOPICK:
                            case DataMgr.BattleType.TWOPICKBACKDRAFT:
                                nextSceneSelector = new RoomMatchNextSceneSelector(this);
                                resultReporter = new RoomMatchResultReporter();
                                resultAnimationHandler = new RoomMatchResultAnimationHandler(battleCamera);
                                break;
                            case (DataMgr.BattleType.QUEST):
                                // When quest data is absent it is fetched first. needRedirect
                                // suppresses the common ResultSetupEnd call below, so setup
                                // happens once, inside the fetch callback.
                                if (Data.QuestInfo.data == null)
                                {
                                    needRedirect = true;
                                    // A chained assignment: the player's class id becomes
                                    // SELECT_QUEST_ID, the local value, SelectedClassCharID and
                                    // SELECT_QUEST_CLASS_ID. The chapter comes from the last story
                                    // chapter saved in PlayerPrefs.
                                    var selectClassID = AreaSelectUI.SELECT_QUEST_ID = GameMgr.GetIns().GetDataMgrIns().GetPlayerClassId();
                                    GameMgr.GetIns().GetDataMgrIns().SelectedClassCharID = selectClassID;
                                    AreaSelectUI.SELECT_QUEST_CLASS_ID = selectClassID;
                                    AreaSelectUI.SELECT_CHAPTER = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_STORY_CHAPTER_ID);
                                    var q = new QuestInfoTask();
                                    StartCoroutine(Toolbox.NetworkManager.Connect(q, (resultCode) => {
                                        // StoryClearFlagBefore takes is_finish from the user quest
                                        // whose quest_id equals the selected class and whose
                                        // chapter_id equals the selected chapter. It is captured
                                        // before the result is reported.
                                        var userQuesList = Data.QuestInfo.data.user_quest_list.FindAll(
                                            (quest) => { return quest.quest_id == AreaSelectUI.SELECT_QUEST_CLASS_ID; });
                                        StoryClearFlagBefore = userQuesList.Find(
                                            (quest) => { return quest.chapter_id == AreaSelectUI.SELECT_CHAPTER; }).is_finish;

                                        // The master row for this quest and chapter supplies the
                                        // skin override, the enemy setup, the 3D field and the
                                        // clear text, which are stored for the following scenes.
                                        var q_master = Data.QuestInfo.data.quest_master.Find((q_m) => { return q_m.quest_id == AreaSelectUI.SELECT_QUEST_ID && q_m.chapter_id == AreaSelectUI.SELECT_CHAPTER; });

                                        var dataMgr = GameMgr.GetIns().GetDataMgrIns();
                                        AreaSelectUI.CHARA_ID_OVERRIDE = q_master.skin_id_override;

                                        AreaSelectUI.SELECT_QUEST_ENEMY_CLASS_ID = q_master.enemy_class_id;
                                        // The enemy clan is the class_id found in the enemy
                                        // chara's parameter record.
                                        AreaSelectUI.SELECT_QUEST_ENEMY_CLAN_ID = dataMgr.GetCharaPrmByCharaId(q_master.enemy_class_id).class_id;
                                        AreaSelectUI.SELECT_QUEST_ENEMY_AI_LOGIC_LEVEL = q_master.enemy_ai_logic_level;
                                        AreaSelectUI.SELECT_QUEST_ENEMY_AI_DECK_LEVEL = q_master.enemy_ai_deck_level;
                                        AreaSelectUI.SELECT_QUEST_ENEMY_AI_MAX_LIFE = q_master.enemy_ai_max_life;
                                        dataMgr.SetQuest3DFieldID(q_master.battle3dfield_id);

                                        AreaSelectUI._chapterClearTextID = q_master.chapter_clear_text_id;
                                        nextSceneSelector = new StoryNextSceneSelector(this);
                                        resultReporter = new StoryResultReporter();
                                        resultAnimationHandler = new StoryResultAnimationHandler(battleCamera);
                                        // Setup continues only after the fetched data has been
                                        // applied.
                                        ResultSetupEnd();
                                    }, Wizard.BaseTask.OnRequestFailed, Wizard.BaseTask.OnFailedErrorCode, true, false, true));
                                }
                                else
                                {
                                    // Same capture as in the fetch callback, using quest data that
                                    // is already loaded.
                                    var userQuesList = Data.QuestInfo.data.user_quest_list.FindAll(
                                        (quest) => { return quest.quest_id == AreaSelectUI.SELECT_QUEST_CLASS_ID; });
                                    StoryClearFlagBefore = userQuesList.Find(
                                        (quest) => { return quest.chapter_id == AreaSelectUI.SELECT_CHAPTER; }).is_finish;
                                    nextSceneSelector = new StoryNextSceneSelector(this);
                                    resultReporter = new StoryResultReporter();
                                    resultAnimationHandler = new StoryResultAnimationHandler(battleCamera);
                                }

                                break;
                            case DataMgr.BattleType.ROOMBATTLE:
                                nextSceneSelector = new RoomMatchNextSceneSelector(this);
                                resultReporter = new RoomMatchResultReporter();
                                resultAnimationHandler = new RoomMatchResultAnimationHandler(battleCamera);
                                break;
                        }
                    }
                    // Every path except the quest fetch continues synchronously here.
                    if (!needRedirect)
                    {
                        ResultSetupEnd();
                    }
                }, true);
            });
        }, true, false);
    }

    /// <summary>
    /// Tells the selector the outcome, then moves each panel off its resting spot so later tweens
    /// can slide it in: the character 1200 right, the titles 500 up, both info panels 2000 left,
    /// the buttons 200 down and the promotion panel 600 down. It either starts RunUI directly for
    /// watched battles or fetches server results first.
    /// </summary>
    void ResultSetupEnd()
    {
        nextSceneSelector.Setup(isWin, gameObject);
        ClassCharObj.transform.localPosition = (Vector3)DefaultPosDict["ClassCharObj"] + Vector3.right * 1200;
        ResultTitle.transform.localPosition = (Vector3)DefaultPosDict["ResultTitle"] + Vector3.up * 500;
        ClassInfo.transform.localPosition = (Vector3)DefaultPosDict["ClassInfo"] + Vector3.left * 2000;
        RankInfo.transform.localPosition = (Vector3)DefaultPosDict["RankInfo"] + Vector3.left * 2000;
        ButtonGrid.transform.localPosition = (Vector3)DefaultPosDict["ButtonGrid"] + Vector3.down * 200;
        PromoTitle.transform.localPosition = (Vector3)DefaultPosDict["PromoTitle"] + Vector3.up * 500;
        PromoPanel.transform.localPosition = (Vector3)DefaultPosDict["PromoPanel"] + Vector3.down * 600;


        for (int n = 0; n < MissionLogList.Count; n++)
        {
            MissionLogList[n].gameObject.SetActive(false);
        }

        ClassCharObj.gameObject.SetActive(true);
        ResultTitle.gameObject.SetActive(true);
        ClassInfo.gameObject.SetActive(true);
        RankInfo.gameObject.SetActive(true);
        ButtonGrid.gameObject.SetActive(true);
        BgBtn.gameObject.SetActive(true);
        DivPanel.SetActive(false);
        // The arcane sprites start at 1% scale and fully transparent, and every label that is
        // animated later starts at alpha 0.
        ArcaneIn.transform.localScale = Vector3.one * 0.01f;
        ArcaneOut.transform.localScale = Vector3.one * 0.01f;
        ArcaneIn.alpha = 0.0f;
        ArcaneOut.alpha = 0.0f;
        ClassExpAddLabel.alpha = 0.0f;
        RankExpAddLabel.alpha = 0.0f;
        RankExpBonusTitle.alpha = 0.0f;
        RankExpBonusLabel.alpha = 0.0f;
        RankExpBonusInfo.alpha = 0.0f;
        BlackBg.alpha = 0f;
        PromoRankIcon.alpha = 0f;
        ResultInfo.labels[0].alpha = 0.0f;
        ResultInfo.sprites[0].alpha = 0.0f;
        WinsObj.labels[0].alpha = 0.0f;
        WinsObj.labels[1].alpha = 0.0f;
        // Forces the grid to lay out its children again now that the button row is active.
        ButtonGrid.repositionNow = true;

        ClassExpNextTitle.text = Data.SystemText.Get("Battle_0205");
        RankExpNextTitle.text = Data.SystemText.Get("Battle_0206");
        RankExpBonusTitle.text = Data.SystemText.Get("Battle_0208");
        WinsObj.labels[1].text = Data.SystemText.Get("Battle_0466");
        RankExpBonusInfo.text = Data.SystemText.Get("Battle_0465");

        // For a master player when grand master is available but not yet reached, the next-point
        // title switches to a profile text key.
        if (Data.Load.data.user_rank.grandMasterData.IsGrandMasterAvailability
            && PlayerStaticData.IsMasterRank() && !PlayerStaticData.IsGrandMasterRank())
        {
            RankExpNextTitle.text = Data.SystemText.Get("Profile_0034");
        }

        // With grand master available, the rank gauge is hidden only at grand master. Without it,
        // the gauge is hidden from master onward.
        var isRankGaugeVisible = !PlayerStaticData.IsGrandMasterRank();
        if (!Data.Load.data.user_rank.grandMasterData.IsGrandMasterAvailability)
        {
            isRankGaugeVisible = !PlayerStaticData.IsMasterRank();
        }

        // The title reads differently for master and non-master players, matching the points shown
        // in RankExpLabel.
        RankExpTitle.text = Data.SystemText.Get(
                PlayerStaticData.IsMasterRank() ? "Common_0048" : "Common_0047"
            );
        RankGaugeParent.SetActive(isRankGaugeVisible);
        RankExpNextTitle.gameObject.SetActive(isRankGaugeVisible);
        RankExpNextLabel.gameObject.SetActive(isRankGaugeVisible);

        // In a watched battle the reporter is destroyed without reporting, the experience fields
        // keep their defaults, and the animation agent starts at once.
        if (GameMgr.GetIns().IsWatchBattle)
        {
            resultReporter.Destroy();
            StartCoroutine(resultAnimationHandler.m_resultAnimationAgent.RunUI(this, nextSceneSelector, isWin));
        }
        else
        {
            StartCoroutine(GetServerData());
        }
    }

    void CreateRewardWindow()
    {

    }



    /**
     * ミッションリストを作成する
     */
    public void CreateMissionList()
    {
        //表示
        SystemText text = Data.SystemText;
        // Builds a medium close-only dialog whose scroll view holds a one-column UITable. The
        // table gets one row per user mission, and the centre loading indicator is closed at the
        // end. Mission data must already be loaded in Data.MissionInfo.
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
        dialog.SetSize(DialogBase.Size.M);
        dialog.SetTitleLabel(text.Get("Mission_0003"));
        dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
        // Clears whatever the scroll view holds before the table is attached.
        NGUITools.DestroyChildren(dialog.ScrollView.transform);
        // Negative right inset mirrors the left one, so rows sit MISSION_MARGIN inside each edge.
        dialog.ScrollView.panel.leftAnchor.absolute = MISSION_MARGIN;
        dialog.ScrollView.panel.rightAnchor.absolute = -MISSION_MARGIN;

        GameObject tableObj = new GameObject("table");
        dialog.ScrollView.contentPivot = UIWidget.Pivot.Top;
        dialog.AttachToScrollView(tableObj.transform);

        var table = tableObj.AddComponent<UITable>();
        table.columns = 1;
        table.keepWithinPanel = true;
        table.cellAlignment = UIWidget.Pivot.Center;
        table.pivot = UIWidget.Pivot.Center;

        // AddMissingComponent reuses an existing ResourceHandler on this object, so repeated
        // dialogs share one handler.
        var handler = NGUITools.AddMissingComponent<ResourceHandler>(gameObject);

        var count = Data.MissionInfo.data.user_mission_list.Count;

        for (int i = 0; i < Data.MissionInfo.data.user_mission_list.Count; ++i)
        {
            var mission = Data.MissionInfo.data.user_mission_list[i];
            GameObject missionObj = Instantiate(m_MissionBase);
            // Parented first, then position and scale are reset so each row lands in table space
            // at unit size.
            missionObj.transform.parent = table.transform; //ここで在るべき場所に位置づける
            missionObj.transform.localPosition = Vector3.zero;
            missionObj.transform.localScale = Vector3.one;
            missionObj.SetActive(true);
            missionObj.GetComponent<UISprite>().width = MISSION_SPRITE_WIDTH;
            var missionBase = missionObj.GetComponent<AchievementWindowBase>();
            // The fourth argument is true for every row except the last one (index count - 1).
            missionBase.SetMission(mission, handler, false, i != count - 1, false);
        }

        // Stored so that Update's keyboard handling can close this dialog.
        _missionDialog = dialog;
        // The scroll position is reset after a short wait instead of immediately.
        StartCoroutine(ResetMissionScrollPos(dialog.ScrollView));
        UIManager.GetInstance().closeInSceneCenterLoading(true);
    }

    /// <summary>
    /// 1フレーム後にミッションリストの表示位置をリセットする。
    /// ダイアログの表示タイミングでエディター上の表示位置が反映されない現象への暫定処理
    /// </summary>
    /// <param name="scroll"></param>
    /// <returns></returns>
    IEnumerator ResetMissionScrollPos(UIScrollView scroll)
    {
        yield return new WaitForSeconds(0.1f);
        scroll.ResetPosition();
    }


    /// <summary>
    /// Reports the result and waits for the reporter, then turns its numbers into starting values
    /// and tables for the gauges before handing off to RunUI. For rank battles it must read
    /// PlayerStaticData's pre-match rank and points before overwriting them with the server's
    /// after-match values.
    /// </summary>
    IEnumerator GetServerData()
    {
        if (GameMgr.GetIns().GetDataMgrIns().m_BattleType == DataMgr.BattleType.RANKBATTLE)
        {
            // RankLvInit and RankLvPrev both take the rank from before the match; PlayerStaticData
            // then receives the server's new rank and promotion flag.
            RankLvInit = RankLvPrev = PlayerStaticData.UserRank;
            isPromoPrev = PlayerStaticData.UserPromotionFlag;
            PlayerStaticData.UserRank = Data.RankMatchFinish.data.user_rank;
            PlayerStaticData.UserPromotionFlag = Data.RankMatchFinish.data.user_promotion_match.is_promotion;
            isPromoNow = PlayerStaticData.UserPromotionFlag;

            // Fixed rank cases: entering promotion, staying in it, and leaving it with a loss.
            // Leaving promotion with a win, or never being in it, lets the gauge move across
            // levels.
            if (!isPromoPrev && isPromoNow)
            {
                isRankFix = true;
            }
            else if (isPromoPrev && isPromoNow)
            {
                isRankFix = true;
            }
            else if (isPromoPrev && !isPromoNow)
            {
                if (isWin)
                {
                    isRankFix = false;
                }
                else
                {
                    isRankFix = true;
                }
            }
            else
            {
                isRankFix = false;
            }

            // Rank textures are reloaded only when the server rank differs from the previous one.
            if (RankLvInit != PlayerStaticData.UserRank)
            {
                PlayerStaticData.LoadUserRankTexture();
            }
        }

        // Report runs inside SendTraceLog's delegate. The loop then polls once per frame until the
        // reporter signals IsEnd.
        LocalLog.SendTraceLog(() =>
        {
            resultReporter.Report(isWin);
        });
        while (resultReporter.IsEnd == false)
        {
            yield return null;
        }
        // The recovery file is deleted only after the reporter has finished.
        RecoveryRecordManagerBase.DeleteRecoveryFile();

        // During promotion, Max(RankExp - bonus, RankExp) equals RankExp whenever the bonus is
        // zero or positive, so the bonus stays inside the main gain. Otherwise the bonus is split
        // off and animated separately by AddRankExpBonus. Example: RankExp 150 and bonus 50 gives
        // 100 normally and 150 during promotion.
        if (isPromoNow)
        {
            RankExpAdd = Mathf.Max(resultReporter.RankExp - resultReporter.RankExpBonus, resultReporter.RankExp);
        }
        else
        {
            RankExpAdd = resultReporter.RankExp - resultReporter.RankExpBonus;
        }

        ClassExpAdd = resultReporter.ClassExp;
        WinCount = resultReporter.WinCount;
        WinsObj.labels[0].text = WinCount.ToString();
        // The table around the win count is re-laid out after the label text changes width.
        WinsObj.GetComponent<UITable>().Reposition();

        RankExpBonus = resultReporter.RankExpBonus;

        // Every value needed later is copied out of the reporter before Destroy.
        resultReporter.Destroy();

        // In the tutorial, ClassExpInit is left untouched.
        if (!isResultTutorial)
        {
            if (isUsingSpecialDeck)
            {
                _selectedClassId = usingSpecialDeckClassId != 0
                    ? usingSpecialDeckClassId
                    : GameMgr.GetIns().GetDataMgrIns().GetPlayerClassId();
            }
            else
            {
                _selectedClassId = GameMgr.GetIns().GetDataMgrIns().GetPlayerClassId();
            }

            // Start value for the class gauge: the stored experience before CompleteClassExp
            // writes the server result.
            ClassExpInit = GameMgr.GetIns().GetDataMgrIns().GetClassPrm(_selectedClassId).GetClassCharaExp();
        }

        // Master players animate master points, everyone else battle points. Both are read before
        // the rank-battle block below overwrites them, so this is the pre-match value.
        RankExpInit = PlayerStaticData.IsMasterRank()
            ? PlayerStaticData.UserMasterPoint
            : PlayerStaticData.UserBattlePoint;

        // Example: UserBattlePointEachRank 3000 and RankExpAdd 200 gives RankExpInit 2800, the
        // value before this gain.
        if (Data.Load.data.user_rank.grandMasterData.IsGrandMasterAvailability
            && PlayerStaticData.IsMasterRank() && !PlayerStaticData.IsGrandMasterRank())
        {
            RankExpInit = PlayerStaticData.UserBattlePointEachRank - RankExpAdd;
        }

        ClassExpList.Clear();
        // Level requirements for the class gauge come from master data, one entry per level.
        for (int i = 0; i < Data.Load.data.class_chara_exp_list.Count; i++)
        {
            ClassExpList.Add(Data.Load.data.class_chara_exp_list[i].necessary_exp);
        }
        RankExpList.Clear();
        // Rank requirements are copied from rank_info_list, except that the entry at index
        // MISSION_MARGIN is built from targetMasterPoint plus UserBattlePointEachRank.
        for (int i = 0; i < Data.Load.data.rank_info_list.Count; i++)
        {
            if (i == MISSION_MARGIN)
            {
                RankExpList.Add(Data.Load.data.user_rank.grandMasterData.targetMasterPoint
                        + PlayerStaticData.UserBattlePointEachRank);
            }
            else
            {
                RankExpList.Add(Data.Load.data.rank_info_list[i].necessary_point);
            }
        }
        // GetClassLv and GetRankLv clamp to these, so level - 1 is always a valid index into the
        // lists.
        ClassLvMax = ClassExpList.Count;
        RankLvMax = RankExpList.Count;

        if (PlayerStaticData.IsMasterRank())
        {
            _cumulativeBattlePointToMaster = 0;
            // Sums the first 24 rank requirements.
            for (int i = 0; i < MISSION_MARGIN; i++)
            {
                _cumulativeBattlePointToMaster += RankExpList[i];
            }
            RankExp += _cumulativeBattlePointToMaster;
        }

        if (GameMgr.GetIns().GetDataMgrIns().m_BattleType == DataMgr.BattleType.RANKBATTLE)
        {
            if (PlayerStaticData.IsMasterRank())
            {
                // Only after RankExpInit has been taken do the stored points become the server's
                // after-match values.
                PlayerStaticData.UserMasterPoint = Data.RankMatchFinish.data.after_master_point;
            }
            else
            {
                PlayerStaticData.UserBattlePoint = Data.RankMatchFinish.data.after_battle_point;
            }
            // The large rank icon shows the pre-match rank; rank-change popups swap it later.
            RankIcon.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath(RankLvInit.ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_L, true), true, false);
        }

        // Draws the start state with no level-up effects. ClassLvPrev then becomes the baseline
        // that SetClassExp compares against.
        SetClassExp(0, false);
        SetRankExp(0, false);

        ClassLvPrev = ClassLv;
        StartCoroutine(resultAnimationHandler.m_resultAnimationAgent.RunUI(this, nextSceneSelector, isWin));
    }



    /// <summary>
    /// Queues the notification banners: a maintenance notice first when the finish response carries
    /// a maintenance time, then achieved missions, achievements and total BP reward messages, in
    /// that order. Nothing is shown in a watched battle.
    /// </summary>
    public void PrepareAchievementLog()
    {
        if (GameMgr.GetIns().IsWatchBattle)
        {
            return;
        }

        var animationList = new List<NotificatonAnimation.Param>();
        // The response's "data" object is checked for the key before it is read.
        JsonData responseData = resultReporter.GetFinishResponseData();

        // メンテナンス時間のレスポンスが来ていたらメンテナンス時間アニメーションを開始する
        if (!(responseData == null) && responseData["data"].Keys.Contains(MAINTENANCE_TIME_KEY))
        {
            // The parsed time is converted with ConvertTime.ToLocal and inserted into the
            // System_0044 text.
            var time = System.DateTime.Parse(responseData["data"][MAINTENANCE_TIME_KEY].ToString());
            animationList.Add(new NotificatonAnimation.Param(
                    NotificatonAnimation.Param.Type.MaintenanceOnResult,
                    Data.SystemText.Get("System_0044", new string[] { ConvertTime.ToLocal(time, ConvertTime.FORMAT.TIME_DATE_LONG) })));
        }

        for (int i = 0; i < resultReporter.UserMission.Count; i++)
        {
            animationList.Add(new NotificatonAnimation.Param(NotificatonAnimation.Param.Type.Result, resultReporter.UserMission[i].achieved_message));
        }

        for (int i = 0; i < resultReporter.UserAchievement.Count; i++)
        {
            animationList.Add(new NotificatonAnimation.Param(NotificatonAnimation.Param.Type.Result, resultReporter.UserAchievement[i].achieved_message));
        }

        for (int i = 0; i < resultReporter.TotalBpRewardMessages.Count; i++)
        {
            animationList.Add(new NotificatonAnimation.Param(NotificatonAnimation.Param.Type.Result, resultReporter.TotalBpRewardMessages[i]));
        }

        // The whole list is handed over at once; ShowAchieveLog replaces any notification object
        // already on screen.
        StartCoroutine(ShowAchieveLog(animationList));
    }

    public void RewardCheck() {
        // Clears isRewardWait; nothing else in this class sets it.
        isRewardWait = false;
    }

    public void FinishResult()
    {
        // Raises OnResultFinish through EventExtension.Call.
        EventExtension.Call(OnResultFinish);
    }

    /// <summary>
    /// Shows the promotion-match panel. It lays out one orb per match of the current rank, animates
    /// the orb for this match to win or lose, and then slides everything back off-screen. It runs
    /// about 4 seconds and reads PlayerStaticData's updated promotion count.
    /// </summary>
    public IEnumerator RunMatchUI()
    {
        // ﾌﾟﾛﾓｰｼｮﾝ戦UI更新
        PromoRankIcon.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath((RankLvInit + 1).ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_L, true), true, false);
        // rank_info_list is zero-based, so RankLvInit - 1 is the row of the rank the player holds.
        var matchInfo = Data.Load.data.rank_info_list[RankLvInit - 1];
        var matchCount = matchInfo.match_count;
        
        // Example: match_count 3 and UserPromotionMatchCount 2. Orb 0 shows its stored result, orb
        // 1 (this match) stays empty at normal width, orb 2 is empty and narrowed to 38, and any
        // further orbs are hidden.
        for (var i = 0; i < PromoOrbList.Length; i++)
        {
            if (i < matchCount)
            {
                PromoOrbList[i].gameObject.SetActive(true);
                if (i < PlayerStaticData.UserPromotionMatchCount - 1)
                {
                    if (PlayerStaticData.UserPromotionIsWin(i))
                    {
                        PromoOrbList[i].sprites[0].spriteName = "orb_win";
                        PromoOrbList[i].labels[1].gameObject.SetActive(true);
                        PromoOrbList[i].labels[2].gameObject.SetActive(false);
                    }
                    else
                    {
                        PromoOrbList[i].sprites[0].spriteName = "orb_lose";
                        PromoOrbList[i].labels[1].gameObject.SetActive(false);
                        PromoOrbList[i].labels[2].gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (i != PlayerStaticData.UserPromotionMatchCount - 1)
                    {
                        PromoOrbList[i].sprites[0].width = 38;
                    }
                    PromoOrbList[i].sprites[0].spriteName = "orb_empty";
                    PromoOrbList[i].labels[1].gameObject.SetActive(false);
                    PromoOrbList[i].labels[2].gameObject.SetActive(false);
                }
                PromoOrbList[i].labels[0].text = WizardText.Get("Battle_0209", new string[] { (i + 1).ToString() });
            }
            else
            {
                PromoOrbList[i].gameObject.SetActive(false);
            }
            // The 500-unit row is shared evenly, so 3 matches give about 166.7 per cell.
            PromoOrbGrid.cellWidth = 500.0f / (float)matchCount;
            PromoOrbGrid.Reposition();
        }
        // The connecting line's right edge follows the last visible orb.
        PromoOrbLine.rightAnchor.target = PromoOrbList[matchCount - 1].transform;
        PromoOrbLine.ResetAnchors();

        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WINDOW_MOVE);
        // The dark overlay fades to half alpha behind the panel while the title, icon and panel
        // slide to their resting positions.
        TweenAlpha.Begin(BlackBg.gameObject, 0.5f, 0.5f);
        iTween.MoveTo(PromoTitle.gameObject, iTween.Hash("position", DefaultPosDict["PromoTitle"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        TweenAlpha.Begin(PromoRankIcon.gameObject, 0.5f, 1f);
        PromoRankIcon.transform.localPosition = (Vector3)DefaultPosDict["PromoRankIcon"] + Vector3.down * 40;
        iTween.MoveTo(PromoRankIcon.gameObject, iTween.Hash("position", DefaultPosDict["PromoRankIcon"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(PromoPanel, iTween.Hash("position", DefaultPosDict["PromoPanel"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        yield return new WaitForSeconds(1f);

        // A win or lose sound and effect play at this match's orb, whose index is
        // UserPromotionMatchCount - 1.
        if (isWin)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WIN);
            GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_ORB_1, PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].sprites[0].transform.position);
        }
        else
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_LOSE);
            GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_ORB_2, PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].sprites[0].transform.position);
        }
        yield return new WaitForSeconds(0.5f);

        if (isWin)
        {
            PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].sprites[0].spriteName = "orb_win";
            PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[1].gameObject.SetActive(true);
            PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[1].alpha = 0f;
            // MoveFrom starts the win label 10 units lower and lets it rise into place while it
            // fades in.
            iTween.MoveFrom(PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[1].gameObject, iTween.Hash("y", PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[1].transform.localPosition.y - 10f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
            TweenAlpha.Begin(PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[1].gameObject, 0.5f, 1f);
        }
        else
        {
            PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].sprites[0].spriteName = "orb_lose";
            PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[2].gameObject.SetActive(true);
            // The loss label enters from 10 units higher instead.
            iTween.MoveFrom(PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[2].gameObject, iTween.Hash("y", PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[2].transform.localPosition.y + 10f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
            TweenAlpha.Begin(PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[2].gameObject, 0.5f, 1f);
        }
        yield return new WaitForSeconds(1.5f);

        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WINDOW_MOVE);
        TweenAlpha.Begin(BlackBg.gameObject, 0.5f, 0f);
        TweenAlpha.Begin(PromoRankIcon.gameObject, 0.5f, 0f);
        // Moved back to the same offsets that ResultSetupEnd applied, so a later call can slide
        // them in again.
        iTween.MoveTo(PromoTitle.gameObject, iTween.Hash("position", (Vector3)DefaultPosDict["PromoTitle"] + Vector3.up * 500, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInExpo));
        iTween.MoveTo(PromoPanel, iTween.Hash("position", (Vector3)DefaultPosDict["PromoPanel"] + Vector3.down * 600, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInExpo));
        yield return new WaitForSeconds(1f);
    }



    /// <summary>
    /// First half of the rank-up popup. It shows the current rank icon, plays the success effect,
    /// swaps to rank RankLvInit + 1 and then sets RANK_UP_END. The popup stays open until a
    /// background tap runs EndRankUp.
    /// </summary>
    public IEnumerator RunRankUp()
    {
        DivRankIcon.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath(RankLvInit.ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_L, true), true, false);
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WINDOW_MOVE);
        DivPanel.SetActive(true);
        RankUpImg.alpha = 0f;
        RankDownImg.alpha = 0f;
        TweenAlpha.Begin(BlackBg.gameObject, 0.5f, 0.5f);
        // The panel background opens vertically from 1% height.
        DivPanelBg.transform.localScale = new Vector3(1f, 0.01f, 1f);
        iTween.ScaleTo(DivPanelBg.gameObject, iTween.Hash("y", 1f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
        yield return new WaitForSeconds(0.2f);
        TweenAlpha.Begin(DivRankIcon.gameObject, 0.5f, 1f);
        // z = -200 places the icon in front of the panel while it rises from y 60 to 80.
        DivRankIcon.transform.localPosition = new Vector3(0f, 60f, -200f);
        iTween.MoveTo(DivRankIcon.gameObject, iTween.Hash("y", 80f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.5f);
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_SUCCESS);
        GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_RANKUP_1, DivRankIcon.transform.position);
        yield return new WaitForSeconds(0.5f);
        DivRankIcon.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath((RankLvInit + 1).ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_L, true), true, false);
        TweenAlpha.Begin(RankUpImg.gameObject, 0.5f, 1f);
        RankUpImg.transform.localPosition = new Vector3(0f, -140f, 0f);
        iTween.MoveTo(RankUpImg.gameObject, iTween.Hash("y", -120f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.5f);
        // From here Update stops keyboard input and OnClickBgBtn can close the popup.
        resultState = ResultState.RANK_UP_END;
    }

    /// <summary>
    /// Closes the rank-up popup. It resets resultState first, fades the icon and label, collapses
    /// the panel, and only then shows the new rank on the main icon with a bounce from half scale.
    /// </summary>
    private IEnumerator EndRankUp()
    {
        resultState = ResultState.NONE;
        GameMgr.GetIns().GetEffectMgrIns().FadeStop(EffectMgr.EffectType.CMN_RESULT_RANKUP_1);
        TweenAlpha.Begin(DivRankIcon.gameObject, 0.5f, 0f);
        TweenAlpha.Begin(RankUpImg.gameObject, 0.5f, 0f);
        yield return new WaitForSeconds(0.2f);
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WINDOW_MOVE);
        TweenAlpha.Begin(BlackBg.gameObject, 0.5f, 0f);
        iTween.ScaleTo(DivPanelBg.gameObject, iTween.Hash("y", 0.01f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
        yield return new WaitForSeconds(0.5f);
        RankIcon.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath((RankLvInit + 1).ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_L, true), true, false);
        RankIcon.transform.localScale = Vector3.one * 0.5f;
        iTween.ScaleTo(RankIcon.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        DivPanel.SetActive(false);
        // Releases isRunUIStop after the popup is gone.
        isRunUIStop = false;
    }

    /// <summary>
    /// Same sequence as RunRankUp, with the rank-down sound and effect, finishing on rank
    /// RankLvInit - 1 and RANK_DOWN_END.
    /// </summary>
    public IEnumerator RunRankDown()
    {
        DivRankIcon.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath(RankLvInit.ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_L, true), true, false);
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WINDOW_MOVE);
        DivPanel.SetActive(true);
        RankUpImg.alpha = 0f;
        RankDownImg.alpha = 0f;
        TweenAlpha.Begin(BlackBg.gameObject, 0.5f, 0.5f);
        DivPanelBg.transform.localScale = new Vector3(1f, 0.01f, 1f);
        iTween.ScaleTo(DivPanelBg.gameObject, iTween.Hash("y", 1f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
        yield return new WaitForSeconds(0.2f);
        TweenAlpha.Begin(DivRankIcon.gameObject, 0.5f, 1f);
        DivRankIcon.transform.localPosition = new Vector3(0f, 60f, -200f);
        iTween.MoveTo(DivRankIcon.gameObject, iTween.Hash("y", 80f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.5f);
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_RANK_DOWN);
        GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_RANKDOWN_1, DivRankIcon.transform.position);
        yield return new WaitForSeconds(0.5f);
        DivRankIcon.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath((RankLvInit - 1).ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_L, true), true, false);
        TweenAlpha.Begin(RankDownImg.gameObject, 0.5f, 1f);
        // The down label starts above its target (-100) and drops to -120, the opposite direction
        // of the rank-up label.
        RankDownImg.transform.localPosition = new Vector3(0f, -100f, 0f);
        iTween.MoveTo(RankDownImg.gameObject, iTween.Hash("y", -120f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.5f);
        resultState = ResultState.RANK_DOWN_END;
    }

    /// <summary>
    /// Mirror of EndRankUp; the main icon ends on rank RankLvInit - 1.
    /// </summary>
    private IEnumerator EndRankDown()
    {
        resultState = ResultState.NONE;
        GameMgr.GetIns().GetEffectMgrIns().FadeStop(EffectMgr.EffectType.CMN_RESULT_RANKDOWN_1);
        TweenAlpha.Begin(DivRankIcon.gameObject, 0.5f, 0f);
        TweenAlpha.Begin(RankDownImg.gameObject, 0.5f, 0f);
        yield return new WaitForSeconds(0.2f);
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WINDOW_MOVE);
        TweenAlpha.Begin(BlackBg.gameObject, 0.5f, 0f);
        iTween.ScaleTo(DivPanelBg.gameObject, iTween.Hash("y", 0.01f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
        yield return new WaitForSeconds(0.5f);
        RankIcon.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath((RankLvInit - 1).ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_L, true), true, false);
        RankIcon.transform.localScale = Vector3.one * 0.5f;
        iTween.ScaleTo(RankIcon.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        DivPanel.SetActive(false);
        isRunUIStop = false;
    }

    /// <summary>
    /// Tier-up popup. The main icon shows the already-updated UserRank, while the popup icon starts
    /// at RankLvInit, grows from 5% scale as it spins once over 1 s, and then swaps to RankLvInit +
    /// 1 behind the front image.
    /// </summary>
    public IEnumerator RunTierUp()
    {
        RankIcon.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath(PlayerStaticData.UserRank.ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_L, true), true, false);
        TierRankIcon.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath(RankLvInit.ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_L, true), true, false);

        // When RankLvInit is 25, the gauge and the next-point rows are hidden before the popup
        // plays.
        if (RankLvInit == 25)
        {
            RankGaugeParent.SetActive(false);
            RankExpNextTitle.gameObject.SetActive(false);
            RankExpNextLabel.gameObject.SetActive(false);
        }
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_SUCCES_2);
        TweenAlpha.Begin(TierRankIcon.gameObject, 0.5f, 1f);
        TierRankIcon.transform.localScale = Vector3.one * 0.05f;
        iTween.ScaleTo(TierRankIcon.gameObject, iTween.Hash("scale", Vector3.one, "time", 1f, "easetype", iTween.EaseType.easeInExpo));
        iTween.RotateBy(TierRankIcon.gameObject, iTween.Hash("y", 360f, "time", 1f, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(1f);
        GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_TIERUP_1, Vector3.back);
        TierRankIcon.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath((RankLvInit + 1).ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_L, true), true, false);
        TweenAlpha.Begin(TierUpFrontImg.gameObject, 0.5f, 1f);
        TierUpFrontImg.transform.localPosition = (Vector3)DefaultPosDict["TierUpFrontImg"] + Vector3.down * 60f;
        iTween.MoveTo(TierUpFrontImg.gameObject, iTween.Hash("position", (Vector3)DefaultPosDict["TierUpFrontImg"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(1f);
        // Like the other popups, it waits for a background tap that runs EndTierUp.
        resultState = ResultState.TIER_UP_END;
    }

    /// <summary>
    /// Only fades the tier elements; unlike the rank popups it leaves the main icon as RunTierUp
    /// set it.
    /// </summary>
    private IEnumerator EndTierUp()
    {
        resultState = ResultState.NONE;
        GameMgr.GetIns().GetEffectMgrIns().FadeStop(EffectMgr.EffectType.CMN_RESULT_TIERUP_1);
        TweenAlpha.Begin(TierRankIcon.gameObject, 0.5f, 0f);
        TweenAlpha.Begin(TierUpFrontImg.gameObject, 0.5f, 0f);
        yield return new WaitForSeconds(0.5f);
        isRunUIStop = false;
    }



    /// <summary>
    /// Promotion-match start banner, about 3 s in total. It shrinks in from 10x scale, drifts from
    /// 1.0 to 1.1 with an effect, then blows back out to 10x while fading.
    /// </summary>
    public IEnumerator RunMatch()
    {
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_BEGIN);
        TweenAlpha.Begin(TitleMatch.gameObject, 0.2f, 1f);
        TitleMatch.transform.localScale = Vector3.one * 10f;
        iTween.ScaleTo(TitleMatch.gameObject, iTween.Hash("scale", Vector3.one * 0.8f, "time", 0.2f, "easetype", iTween.EaseType.easeInQuad));
        yield return new WaitForSeconds(0.2f);
        GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_MATCH_1, Vector3.back);
        TitleMatch.transform.localScale = Vector3.one;
        iTween.ScaleTo(TitleMatch.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 3.0f, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(2.5f);
        TweenAlpha.Begin(TitleMatch.gameObject, 0.3f, 0f);
        iTween.ScaleTo(TitleMatch.gameObject, iTween.Hash("scale", Vector3.one * 10f, "time", 0.3f, "easetype", iTween.EaseType.easeInExpo));
        yield return new WaitForSeconds(0.3f);
    }

    /// <summary>
    /// Promotion-failed banner, about 3 s in total. It fades in, settles from y 50 to 0 with the
    /// effect, and then fades out.
    /// </summary>
    public IEnumerator RunFailed()
    {
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_FAILED);
        TweenAlpha.Begin(TitleFailed.gameObject, 0.5f, 1f);
        TitleFailed.transform.localPosition = new Vector3(0f, 50f, 0f);
        iTween.MoveTo(TitleFailed.gameObject, iTween.Hash("y", 0f, "time", 3.0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_FAILED_1, Vector3.back);
        yield return new WaitForSeconds(2.5f);
        TweenAlpha.Begin(TitleFailed.gameObject, 0.5f, 0f);
        yield return new WaitForSeconds(0.5f);
    }



    /// <summary>
    /// Animates the class gain from 0 to ClassExpAdd over 0.5 s after a 0.5 s delay. iTween sends
    /// each interpolated integer to UpdateClassExp by name, and calls StartClassExp and
    /// CompleteClassExp around it. The gain label fades in at the same time.
    /// </summary>
    public void AddClassExp()
    {
        iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0,
                "to", ClassExpAdd,
                "time", 0.5f,
                "delay", 0.5f,
                "onstart", "StartClassExp",
                "onupdate", "UpdateClassExp",
                "oncomplete", "CompleteClassExp",
                "easetype", iTween.EaseType.easeOutQuad
            ));

        // A leading plus is added only for zero or positive values; negative numbers already carry
        // their minus sign.
        ClassExpAddLabel.text = (ClassExpAdd >= 0 ? "+" : string.Empty) + ClassExpAdd;
        if (ClassExpAdd >= 0)
        {
            // Alpha 0 in the colour makes the label start invisible so TweenAlpha can fade it in.
            // Gains are orange and losses are blue.
            ClassExpAddLabel.color = new Color32(255, 192, 0, 0);
        }
        else
        {
            ClassExpAddLabel.color = new Color32(128, 192, 255, 0);
        }
        TweenAlpha.Begin(ClassExpAddLabel.gameObject, 0.3f, 1f);
        iTween.MoveFrom(ClassExpAddLabel.gameObject, iTween.Hash("y", ClassExpAddLabel.transform.localPosition.y - 10f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// Same scheme as AddClassExp for the rank gain, driving UpdateRankExp.
    /// </summary>
    public void AddRankExp()
    {
        iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0,
                "to", RankExpAdd,
                "time", 0.5f,
                "delay", 0.5f,
                "onstart", "StartRankExp",
                "onupdate", "UpdateRankExp",
                "oncomplete", "CompleteRankExp",
                "easetype", iTween.EaseType.easeOutQuad
            ));

        RankExpAddLabel.text = (RankExpAdd >= 0 ? "+" : string.Empty) + RankExpAdd;
        if (RankExpAdd >= 0)
        {
            RankExpAddLabel.color = new Color32(255, 192, 0, 0);
        }
        else
        {
            RankExpAddLabel.color = new Color32(128, 192, 255, 0);
        }
        TweenAlpha.Begin(RankExpAddLabel.gameObject, 0.3f, 1f);
        iTween.MoveFrom(RankExpAddLabel.gameObject, iTween.Hash("y", RankExpAddLabel.transform.localPosition.y - 10f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// Animates the bonus on top of the rank gain. SetRankExpBonus starts from RankExpInit +
    /// RankExpAdd, so it assumes the rank gain has already been shown. The title, info and value
    /// appear with short slide-ins.
    /// </summary>
    public void AddRankExpBonus()
    {
        iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0,
                "to", RankExpBonus,
                "time", 0.5f,
                "delay", 0.5f,
                "onstart", "StartRankExpBonus",
                "onupdate", "UpdateRankExpBonus",
                "oncomplete", "CompleteRankExpBonus",
                "easetype", iTween.EaseType.easeOutQuad
            ));

        RankExpBonusTitle.alpha = 1f;
        RankExpBonusLabel.text = (RankExpBonus >= 0 ? "+" : string.Empty) + RankExpBonus;
        RankExpBonusLabel.color = new Color32(255, 192, 0, 255);
        iTween.MoveFrom(RankExpBonusTitle.gameObject, iTween.Hash("x", RankExpBonusTitle.transform.localPosition.x - 50f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        // The info text starts 0.1 s after the title, both in fade and in slide.
        TweenAlpha.Begin(RankExpBonusInfo.gameObject, 0.3f, 1f).delay = 0.1f;
        iTween.MoveFrom(RankExpBonusInfo.gameObject, iTween.Hash("x", RankExpBonusInfo.transform.localPosition.x - 50f, "time", 0.5f, "delay", 0.1f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// iTween onstart callback: shows and plays the gauge particle that rides the bar's edge.
    /// </summary>
    private void StartClassExp()
    {
        ClassGaugeEfc.gameObject.SetActive(true);
        ClassGaugeEfc.Play();
    }

    private void StartRankExp()
    {
        RankGaugeEfc.gameObject.SetActive(true);
        RankGaugeEfc.Play();
    }

    private void StartRankExpBonus()
    {
        RankGaugeEfc.gameObject.SetActive(true);
        RankGaugeEfc.Play();
    }

    /// <summary>
    /// iTween onupdate callback with the current interpolated value from 0 to ClassExpAdd.
    /// </summary>
    private void UpdateClassExp(int num)
    {
        SetClassExp(num, true);
    }

    private void UpdateRankExp(int num)
    {
        SetRankExp(num, true);
    }

    private void UpdateRankExpBonus(int num)
    {
        SetRankExpBonus(num);
    }

    /// <summary>
    /// Recomputes the whole class display from ClassExpInit + num. Example with ClassExpList [100,
    /// 200, 300] and a total of 250: level 2, 150 into the level, 50 to go, and a gauge 75% full.
    /// When isLvUpCheck is set and the level rises above ClassLvPrev, the level-up sound and
    /// effects play once and the baseline moves up.
    /// </summary>
    public void SetClassExp(int num,bool isLvUpCheck)
    {
        ClassExp = ClassExpInit + num;
        ClassLv = GetClassLv(ClassExp);
        ClassExpNow = GetClassExpNow(ClassExp);
        ClassExpNext = Mathf.Max(0, ClassExpList[ClassLv - 1] - ClassExpNow);

        ClassLvLabel.text = ClassLv.ToString();
        ClassExpNextLabel.text = ClassExpNext.ToString();

        if (ClassExpAdd >= 0)
        {
            // Shows what is left of the gain. ClassExpAdd 120 at num 30 reads "+90"; a loss of -50
            // at num -20 reads "-30".
            ClassExpAddLabel.text = ((ClassExpAdd - num) >= 0 ? "+" : string.Empty) + (ClassExpAdd - num);
        }
        else
        {
            ClassExpAddLabel.text = (ClassExpAdd - num).ToString();
        }

        // Fill is progress over this level's requirement, capped at 1. The particle then sits at
        // the bar's left position plus width times fill, the moving edge of the bar.
        ClassGaugeBar.fillAmount = ClassExpList[ClassLv - 1] >= 0f ? Mathf.Min((float)ClassExpNow / (float)ClassExpList[ClassLv - 1], 1.0f) : 1f;
        ClassGaugeEfc.transform.localPosition = ClassGaugeBar.transform.localPosition + (Vector3.right * ClassGaugeBar.width * ClassGaugeBar.fillAmount);

        if (isLvUpCheck)
        {
            //レベルアップ表示
            if (ClassLv > ClassLvPrev)
            {
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RESULT_LEVELUP);
                GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_LVUP_1, ClassLvImg.transform.position);
                GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_GAUGE_1, ClassGaugeBar.transform.position);
                ClassLvPrev = ClassLv;
            }
        }
    }

    /// <summary>
    /// Same recomputation for rank from RankExpInit + num. For a master player with grand master
    /// available, the cumulative offset is added first, so level and gauge are looked up in the
    /// cumulative table while the label still shows plain points.
    /// </summary>
    public void SetRankExp(int num, bool isLvUpCheck)
    {
        RankExp = RankExpInit + num;
        if (Data.Load.data.user_rank.grandMasterData.IsGrandMasterAvailability && PlayerStaticData.IsMasterRank())
        {
            RankExp += _cumulativeBattlePointToMaster;
        }
        RankLv = GetRankLv(RankExp);
        RankExpNow = GetRankExpNow(RankExp);
        // The requirement index RankLv - 1 stays in range because GetRankLv clamps to RankLvMax.
        RankExpNext = Mathf.Max(0, RankExpList[RankLv - 1] - RankExpNow);

        if (PlayerStaticData.IsMasterRank())
        {
            RankExpLabel.text = (RankExpInit + num).ToString();
        }
        else
        {
            RankExpLabel.text = RankExp.ToString();
        }

        // At max rank the remaining-points field shows "-".
        RankExpNextLabel.text = PlayerStaticData.IsMaxRank() ? "-" : RankExpNext.ToString();

        if (RankExpAdd >= 0)
        {
            RankExpAddLabel.text = ((RankExpAdd - num) >= 0 ? "+" : string.Empty) + (RankExpAdd - num);
        }
        else
        {
            RankExpAddLabel.text = (RankExpAdd - num).ToString();
        }
        

        RankGaugeBar.fillAmount = Mathf.Min((float)RankExpNow / (float)RankExpList[(RankLv - 1)], 1.0f);
        RankGaugeEfc.transform.localPosition = RankGaugeBar.transform.localPosition + (Vector3.right * RankGaugeBar.width * RankGaugeBar.fillAmount);

        if (isLvUpCheck)
        {
            //レベルアップ表示
            if (RankLv > RankLvPrev)
            {
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RESULT_LEVELUP);
                GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_GAUGE_2, RankGaugeBar.transform.position);
                RankLvPrev = RankLv;
            }
        }
    }

    /// <summary>
    /// Bonus step: the total is RankExpInit + RankExpAdd + num, capped at the reporter's
    /// AfterRankExp. Example: init 1000, add 100, bonus 50 and AfterRankExp 1120 stop the label at
    /// 1120 even though num reaches 50. Unlike the other setters it always checks for a level-up.
    /// </summary>
    private void SetRankExpBonus(int num)
    {
        RankExp = Mathf.Min(RankExpInit + RankExpAdd + num, resultReporter.AfterRankExp);
        RankLv = GetRankLv(RankExp);
        RankExpNow = GetRankExpNow(RankExp);
        RankExpNext = Mathf.Max(0, RankExpList[RankLv - 1] - RankExpNow);

        RankExpLabel.text = RankExp.ToString();
        RankExpNextLabel.text = PlayerStaticData.IsMaxRank() ? "-" : RankExpNext.ToString();
        // Shows the bonus still to be added, counting down to "+0".
        RankExpBonusLabel.text = ((RankExpBonus - num) >= 0 ? "+" : string.Empty) + (RankExpBonus - num);

        RankGaugeBar.fillAmount = Mathf.Min((float)RankExpNow / (float)RankExpList[(RankLv - 1)], 1.0f);
        RankGaugeEfc.transform.localPosition = RankGaugeBar.transform.localPosition + (Vector3.right * RankGaugeBar.width * RankGaugeBar.fillAmount);

        if (RankLv > RankLvPrev)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RESULT_LEVELUP);
            GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_GAUGE_2, RankGaugeBar.transform.position);
            RankLvPrev = RankLv;
        }
    }

    /// <summary>
    /// Stops the effect and fades the gain label after 0.5 s. It then replaces the animated level
    /// and experience with the server's values from the matching finish response and writes them
    /// into the selected class parameters. ROOMBATTLE reads the free-match response; other battle
    /// types keep the values from the last SetClassExp.
    /// </summary>
    private void CompleteClassExp()
    {
        ClassGaugeEfc.Stop();
        TweenAlpha.Begin(ClassExpAddLabel.gameObject, 0.5f, 0f).delay = 0.5f;

        // クラスレベル・経験値を実データにも加算しておく
        ClassCharaPrm charaPrm = GameMgr.GetIns().GetDataMgrIns().GetClassPrm(_selectedClassId);
        switch (GameMgr.GetIns().GetDataMgrIns().m_BattleType)
        {
            case DataMgr.BattleType.FREEBATTLE:
                ClassLv = Data.FreeMatchFinish.data.class_chara_level;
                ClassExp = Data.FreeMatchFinish.data.class_chara_experience;
                break;
            case DataMgr.BattleType.RANKBATTLE:
                ClassLv = Data.RankMatchFinish.data.class_chara_level;
                ClassExp = Data.RankMatchFinish.data.class_chara_experience;
                break;
            case DataMgr.BattleType.QUEST:
                ClassLv = Data.QuestFinish.data.class_chara_level;
                ClassExp = Data.QuestFinish.data.class_chara_experience;
                break;
            case DataMgr.BattleType.PRACTICE:
                ClassLv = Data.PracticeFinish.data.class_chara_level;
                ClassExp = Data.PracticeFinish.data.class_chara_experience;
                break;
            case DataMgr.BattleType.ROOMBATTLE:
                ClassLv = Data.FreeMatchFinish.data.class_chara_level;
                ClassExp = Data.FreeMatchFinish.data.class_chara_experience;
                break;
        }
        charaPrm.SetClassCharaLv(ClassLv);
        charaPrm.SetClassCharaExp(ClassExp);
    }

    private void CompleteRankExp()
    {
        // Fades the rank gain label; rank points in PlayerStaticData were already updated in
        // GetServerData.
        RankGaugeEfc.Stop();
        TweenAlpha.Begin(RankExpAddLabel.gameObject, 0.5f, 0f).delay = 0.5f;
    }

    private void CompleteRankExpBonus()
    {
        RankGaugeEfc.Stop();
        TweenAlpha.Begin(RankExpBonusTitle.gameObject, 0.5f, 0f).delay = 0.5f;
        TweenAlpha.Begin(RankExpBonusLabel.gameObject, 0.5f, 0f).delay = 0.5f;
    }

    /// <summary>
    /// Walks the running total of requirements, adding a level for each one reached. With [100,
    /// 200, 300]: 99 gives 1, 100 gives 2, 300 gives 3, and 600 gives 4, which is then clamped to
    /// ClassLvMax (3).
    /// </summary>
    private int GetClassLv(int num)
    {
        int currentLv = 1;
        int cumulativeExp = 0;
        for (int i = 0; i < ClassExpList.Count; i++)
        {
            cumulativeExp += ClassExpList[i];
            if (num >= cumulativeExp)
            {
                currentLv++;
            }
            else
            {
                break;
            }
        }
        return Mathf.Min(currentLv, ClassLvMax);
    }

    /// <summary>
    /// Same walk as GetClassLv, except that a fixed rank returns RankLvPrev unchanged.
    /// </summary>
    private int GetRankLv(int num)
    {
        int currentLv = 1;
        int cumulativeExp = 0;
        if (isRankFix)
        {
            currentLv = RankLvPrev;
        }
        else
        {
            for (int i = 0; i < RankExpList.Count; i++)
            {
                cumulativeExp += RankExpList[i];
                if (num >= cumulativeExp)
                {
                    currentLv++;
                }
                else
                {
                    break;
                }
            }
        }
        return Mathf.Min(currentLv, RankLvMax);
    }

    /// <summary>
    /// Subtracts requirements while the remainder covers them. With [100, 200, 300], a total of 250
    /// leaves 150 and 600 leaves 0. Past the last level, whatever is left over is returned.
    /// </summary>
    private int GetClassExpNow(int num)
    {
        int exp = num;
        for (int i = 0; i < ClassExpList.Count; i++)
        {
            if (exp >= ClassExpList[i])
            {
                exp -= ClassExpList[i];
            }
            else
            {
                break;
            }
        }
        return exp;
    }

    /// <summary>
    /// For a fixed rank it subtracts exactly the requirements below RankLv and caps the result at
    /// that level's requirement, so the gauge stays within 0..100%. Example: RankLv 3 with [100,
    /// 200, 300] and total 700 gives 700 - 300 = 400, capped to 300.
    /// </summary>
    private int GetRankExpNow(int num)
    {
        int exp;
        if (isRankFix)
        {
            exp = num;
            for (int i = 0; i < RankLv - 1; i++)
            {
                exp -= RankExpList[i];
            }
            exp = Mathf.Min(exp, RankExpList[RankLv - 1]);
        }
        else
        {
            exp = num;
            for (int i = 0; i < RankExpList.Count; i++)
            {
                if (exp >= RankExpList[i])
                {
                    exp -= RankExpList[i];
                }
                else
                {
                    break;
                }
            }
        }
        return exp;
    }

    /// <summary>
    /// Destroys any previous notification object, instantiates a fresh one from the prefab under
    /// the parent, and waits until its Exec has played every queued entry.
    /// </summary>
    private IEnumerator ShowAchieveLog(List<NotificatonAnimation.Param> paramList)
    {
        if (_notificationAnimation != null)
        {
            Destroy(_notificationAnimation.gameObject);
            _notificationAnimation = null;
        }
        _notificationAnimation = NGUITools.AddChild(
            _notificationAnimationParent,
            _notificationAnimationPrefab.gameObject).GetComponent<NotificatonAnimation>();
        yield return StartCoroutine(_notificationAnimation.Exec(paramList));
    }

    /// <summary>
    /// Background taps only matter while a popup is waiting; in any other state they do nothing.
    /// </summary>
    private void OnClickBgBtn()
    {
        switch (resultState)
        {
            case ResultState.RANK_UP_END:
                StartCoroutine(EndRankUp());
                break;
            case ResultState.RANK_DOWN_END:
                StartCoroutine(EndRankDown());
                break;
            case ResultState.TIER_UP_END:
                StartCoroutine(EndTierUp());
                break;
        }
    }

    public void SetSpecialResultTypeText(string title, string text)
    {
        // Stores text for ShowSpecialResultInfo and sets the flag.
        resultTypeTitle = title;
        resultTypeMsg = text;
        resultMsgWindowFlag = true;
    }

    //消滅判定
    public void SetBattleFinishConsistency()
    {
        // Marks the result as a draw and records that the report button exists.
        isDraw = true;
        resultMsgReportBtnFlag = true;
    }

    /// <summary>
    /// Shows resultTypeMsg in a banner. The bar opens horizontally and then vertically, the text
    /// slides in from 200 to the right, and both stay about 2 s. The closing tweens are started,
    /// but the coroutine ends without waiting for them.
    /// </summary>
    public IEnumerator ShowSpecialResultInfo()
    {
        ResultInfo.labels[0].text = resultTypeMsg;
        ResultInfo.labels[0].alpha = 0.0f;
        ResultInfo.sprites[0].alpha = 0.0f;

        ResultInfo.labels[0].transform.localPosition = Vector3.right * 200;
        // The bar starts as a thin sliver: 1% wide and 10% tall.
        ResultInfo.sprites[0].transform.localScale = new Vector3(0.01f, 0.1f, 1f);

        TweenAlpha.Begin(ResultInfo.sprites[0].gameObject, 0.2f, 1f);
        iTween.ScaleTo(ResultInfo.sprites[0].gameObject, iTween.Hash(
            "scale", new Vector3(1f, 0.1f, 1f),
            "time", 0.2f,
            "islocal", true,
            "easetype",iTween.EaseType.easeInQuad));
        // The delay makes this vertical opening start when the 0.2 s horizontal opening ends.
        iTween.ScaleTo(ResultInfo.sprites[0].gameObject, iTween.Hash(
            "scale", Vector3.one,
            "time", 0.5f, "delay", 0.2f,
            "islocal", true, 
            "easetype",iTween.EaseType.easeOutBack));

        yield return new WaitForSeconds(0.5f);

        TweenAlpha.Begin(ResultInfo.labels[0].gameObject, 0.2f, 1f);
        iTween.MoveTo(ResultInfo.labels[0].gameObject, iTween.Hash(
            "position", Vector3.zero, 
            "time", 0.3f, 
            "islocal", true, 
            "easetype",iTween.EaseType.easeOutExpo));

        yield return new WaitForSeconds(2.0f);

        TweenAlpha.Begin(ResultInfo.sprites[0].gameObject, 0.1f, 0f).delay = 0.2f;
        TweenAlpha.Begin(ResultInfo.labels[0].gameObject, 0.1f, 0f).delay = 0.2f;

        iTween.ScaleTo(ResultInfo.sprites[0].gameObject, iTween.Hash(
            "scale", new Vector3(1f, 0.1f, 1f), 
            "time", 0.3f, 
            "islocal", true, 
            "easetype",iTween.EaseType.easeInExpo));
        // The text exits to the left, opposite to its entry.
        iTween.MoveTo(ResultInfo.labels[0].gameObject, iTween.Hash(
            "position", Vector3.left * 200,
            "time", 0.3f,
            "islocal", true,
            "easetype",iTween.EaseType.easeInExpo));
    }

    /// <summary>
    /// Turning ClassInfo off and on makes Unity run OnDisable and OnEnable on its components again.
    /// </summary>
    public void Recovery()
    {
        ClassInfo.SetActive(false);
        ClassInfo.SetActive(true);
    }

    /// <summary>
    /// Which popup, if any, is waiting for a background tap.
    /// </summary>
    private enum ResultState
    {
        NONE,

        RANK_UP_END,
        RANK_DOWN_END,
        TIER_UP_END
    }

    /// <summary>
    /// Keyboard control, active only when keyboard input is enabled, the result is on and no popup
    /// is waiting, and only for free and rank battles. With no dialog open, arrows move the bottom
    /// selection and Enter clicks it; with a dialog open, the mission dialog handler runs instead.
    /// </summary>
    void Update()
    {
        DataMgr.BattleType type = GameMgr.GetIns().GetDataMgrIns().m_BattleType;

        if (BattleMgrBase.UseKeyboard && IsResultOn && resultState == ResultState.NONE)
        {
            if (type == DataMgr.BattleType.FREEBATTLE
            || type == DataMgr.BattleType.RANKBATTLE)
            {
                if (UIManager.GetInstance().NowOpenDialog == null)
                {
                    if (GameMgr.InputMgrIns().IsKeyboardRightArrow())
                    {
                        keyboardSelectMenu(false);
                    }
                    if (GameMgr.InputMgrIns().IsKeyboardLeftArrow())
                    {
                        keyboardSelectMenu(true);
                    }
                    if (GameMgr.InputMgrIns().IsKeyboardEnter())
                    {
                        // Before the first arrow press _keyboardSelect is -1, so Enter matches no
                        // case and does nothing.
                        switch (_keyboardSelect)
                        {
                            case MISSION_SELECT:
                                // SendMessage calls OnClick on the button's GameObject, the same
                                // path a tap would take.
                                MissionBtnObj.buttons[0].SendMessage("OnClick");
                                break;
                            case RETRY_SELECT:
                                RetryBtnObj.buttons[0].SendMessage("OnClick");
                                break;
                            case HOME_SELECT:
                                HomeBtnObj.buttons[0].SendMessage("OnClick");
                                break;
                        }
                    }
                }
                else
                {
                    // Only the mission dialog receives keys; other dialogs get no keyboard
                    // handling here.
                    if (_missionDialog != null)
                    {
                        MenuDialogUpdate(_missionDialog);
                    }
                }
            }
        }
    }


    /// <summary>
    /// キーボードで下メニューの選択状態を変更する
    /// </summary>
    /// <param name="isLeft"></param>
    private void keyboardSelectMenu(bool isLeft)
    {
        // Wraps around the three buttons. From the initial -1, Right selects mission (0) and Left
        // wraps to home (2); Right from home returns to mission.
        _keyboardSelect += isLeft ? -1 : 1;
        if (_keyboardSelect < 0)
        {
            _keyboardSelect = HOME_SELECT;
        }
        else if (_keyboardSelect > HOME_SELECT)
        {
            _keyboardSelect = MISSION_SELECT;
        }
        _missionSelect.SetActive(_keyboardSelect == MISSION_SELECT);
        _retrySelect.SetActive(_keyboardSelect == RETRY_SELECT);
        _homeSelect.SetActive(_keyboardSelect == HOME_SELECT);
    }

    /// <summary>
    /// Keyboard handling while the mission dialog is open. Cancel closes it, any arrow toggles
    /// focus between the left button and the close button, and Enter closes it whichever of the two
    /// is focused.
    /// </summary>
    private void MenuDialogUpdate(DialogBase dialog)
    {
        InputMgr input = GameMgr.InputMgrIns();
        //	キーボード対戦時の操作
        if (input.IsKeyboardCancel())
        {
            // The focus state is reset on every close, so the next dialog starts unfocused.
            _missionDialog.CloseWithoutSelect();
            _menuDialogSelect = MenuDialogSelect.None;
        }

        var arrowKeyPushed = false;
        if (input.IsKeyboardLeftArrow() || input.IsKeyboardRightArrow())
        {
            // From None, the first arrow press focuses Button1.
            _menuDialogSelect = _menuDialogSelect == MenuDialogSelect.Button1
                ? MenuDialogSelect.ButtonClose
                : MenuDialogSelect.Button1;
            arrowKeyPushed = true;
        }

        if (arrowKeyPushed)
        {
            // Both buttons are updated so exactly one shows the keyboard highlight.
            dialog.KeyboardSelectButton
                (DialogBase.KeyboardDialogSelect.Button1, _menuDialogSelect == MenuDialogSelect.Button1);
            dialog.KeyboardSelectButton
                (DialogBase.KeyboardDialogSelect.CloseButton, _menuDialogSelect == MenuDialogSelect.ButtonClose);
        }

        if (input.IsKeyboardEnter())
        {
            // Enter is ignored until an arrow press has focused a button.
            if (_menuDialogSelect != MenuDialogSelect.None)
            {
                _missionDialog.CloseWithoutSelect();
                _menuDialogSelect = MenuDialogSelect.None;
            }
        }
    }
}
