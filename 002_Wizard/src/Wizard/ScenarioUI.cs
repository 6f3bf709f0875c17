/*
 * Runs a story (scenario) screen. On open it waits for global loading and resets its fields and
 * visuals. It then builds a ScenarioSummary and a Scenario from the quest, chapter and story type
 * chosen in AreaSelectUI, and starts the Scenario once UIManager reports the view ready. Update
 * advances the Scenario every frame, and the Scenario calls back into the public members here to
 * place characters, effects and 3D objects, set backgrounds, fade, show messages and switch UI
 * modes. Taps and buttons pause, resume or advance the Scenario, or lead to OnClickNextSceneBtn,
 * which picks the next view, stops sound and disposes the scenario. Replaying the same view
 * disposes and reopens this instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Wizard.Dialog;

namespace Wizard
{
    public class ScenarioUI : UIBase
    {
        /// <summary>
        /// Used as the voice fade-out length. OnClickNextSceneBtn doubles it for the BGM fade, and
        /// ClearStory uses it for BGM, voice and SE alike.
        /// </summary>
        private const float VOICE_FADEOUT_TIME = 1.0f;
        private const float SE_FADEOUT_TIME = 1.0f;

        /// <summary>
        /// Seconds returned by GetIntervalOnAutoMessageMode for the Scenario to wait between
        /// messages in auto mode.
        /// </summary>
        [SerializeField] private float m_autoModeWaitTime = 1.0f;
        /// <summary>
        /// Delay in seconds that OnAllEnd waits before it shows the end icon and allows a
        /// background tap to leave.
        /// </summary>
        [SerializeField] private float m_endIconWaitTime = 0.4f;

        /// <summary> キャラ口パクの対象となるボリュームかのピークボリューム閾値 </summary>
        [SerializeField]
        public float m_thresholdPeakLevelOpenMouth = 0.03f;
        /// <summary> キャラ口パクの対象となるボリュームかの音量閾値 </summary>
        [SerializeField]
        public float m_thresholdVoiceVolOpenMouth = 0.3f;

        [SerializeField] private GameObject m_objRoot;
        [SerializeField] private Camera m_cameraBackUi;
        [SerializeField] private Camera _camera3d;
        [SerializeField] private Camera _cameraChara;
        [SerializeField] private TweenPosition m_tweenPosBg;
        [SerializeField] private GameObject m_objColliderBg;
        [SerializeField] private SpriteRenderer m_spriteBackBg;
        [SerializeField] private SpriteRenderer m_spriteFrontBg;
        [SerializeField] private SpriteRenderer m_spriteFilter;
        [SerializeField] private GameObject m_objCharaRoot;
        [SerializeField] private GameObject m_objBgEffectRoot;
        [SerializeField] private GameObject m_objCharaEffectRoot;
        [SerializeField] private GameObject _obj3dObjectRoot;
        [SerializeField] private GameObject m_objEndingRoot;
        [SerializeField] private Transform m_transAnchorBL;
        [SerializeField] private Transform m_transAnchorTR;
        [SerializeField] private GameObject m_objFadeBlack;
        [SerializeField] private GameObject m_objFadeWhite;
        /// <summary>
        /// Deactivated by SetHideUiMode(true) and reactivated by SetHideUiMode(false).
        /// </summary>
        [SerializeField] private GameObject[] m_objHideUiList;
        /// <summary>
        /// Deactivated while the display type is ENDING and reactivated when it leaves ENDING.
        /// </summary>
        [SerializeField] private GameObject[] m_objHideUiListOnEnding;
        /// <summary>
        /// Deactivated while the display type is PLAY_MOVIE; the skip-movie button is shown
        /// instead.
        /// </summary>
        [SerializeField] private GameObject[] m_objHideUiListOnPlayMovie;
        /// <summary>
        /// ClearMessage hides every tag in this list, and SetMessage shows only index 0 again.
        /// </summary>
        [SerializeField] private GameObject[] m_objNameTagList;
        [SerializeField] private UILabel[] m_labelNameTagList;
        [SerializeField] private UILabel m_labelMessage;
        [SerializeField] private TypewriterEffect m_typewriterMessage;
        [SerializeField] private GameObject m_objMessageEndIcon;
        [SerializeField] private GameObject m_objScenarioEndIcon;
        /// <summary>
        /// Gets one child item per logged message from AddToMessageLog. OnClickLogBtn clones it for
        /// the log dialog, and DisposeScenario destroys its children, so each run starts with an
        /// empty log.
        /// </summary>
        [SerializeField] private GameObject m_partsLogScrollView;
        [SerializeField] private GameObject m_partsLogCollider;
        /// <summary>
        /// Template for a log item. Its NguiObjs must hold labels indexed by LABELS__LOG_ITEM and
        /// objs indexed by OBJS__LOG_ITEM.
        /// </summary>
        [SerializeField] private GameObject m_partsLogItem;
        [SerializeField] private GameObject m_objSettingBtn;
        [SerializeField] private GameObject m_objLogBtn;
        [SerializeField] private GameObject m_objSkipBtn;
        [SerializeField] private GameObject m_objSkipMovieBtn;
        [SerializeField] private GameObject m_objHideUiBtn;
        [SerializeField] private UILabel m_labelSettingBtn;
        [SerializeField] private UILabel m_labelLogBtn;
        [SerializeField] private UILabel m_labelSkipBtn;
        [SerializeField] private UILabel m_labelAutoMessageState;
        [SerializeField] private GameObject m_partsEnding;
       
        /// <summary>
        /// Both objects are created in CreateScenario and nulled in DisposeScenario; Update and
        /// OnEndMessage check for null to cover the gap between.
        /// </summary>
        private ScenarioSummary m_scenarioSummary = null;
        private Scenario m_scenario = null;

        /// <summary>
        /// While true, the next background tap restores the UI and unpauses instead of advancing
        /// the scenario.
        /// </summary>
        private bool m_isHideUiMode = false;
        /// <summary>
        /// Set by the OnAllEnd timer; from then on a background tap leaves the scenario instead of
        /// forwarding the click.
        /// </summary>
        private bool m_isPossibleTransitNextScene = false;
        /// <summary>
        /// True between SetMessage and the next ClearMessage; StartTypewriter restarts the reveal
        /// only while it is set.
        /// </summary>
        private bool m_isSetMessage = false;
        /// <summary>
        /// Read by OnEndMessage to decide whether the message end icon appears once the text is
        /// fully shown.
        /// </summary>
        private bool m_isDispMessageEndIcon = false;
        /// <summary>
        /// The newest log item. When a newer item is added, its separator line is switched on, so
        /// only the last item lacks a line.
        /// </summary>
        private NguiObjs m_preMessageObj = null;
        /// <summary>
        /// Counts SetMessage calls only; the summary entry from AddBeforeSummaryToMessageLog is not
        /// counted. OnClickLogBtn uses it to estimate the log height.
        /// </summary>
        private int m_messageCount = 0;
        private EndingTitleUI m_endingObject = null;
        private DISP_UI_TYPE m_dispUiType = DISP_UI_TYPE.NORMAL;
        /// <summary>
        /// The pending OnAllEnd delay. DisposeScenario stops it so the end icon cannot appear after
        /// disposal; the delay clears it itself when it fires.
        /// </summary>
        private Coroutine m_allEndCoroutine = null;
        /// <summary>
        /// Set once a transition starts, so later calls to OnClickNextSceneBtn return at once. Only
        /// InitVariable resets it.
        /// </summary>
        private bool _isChangingNextViewScene;
        /// <summary>
        /// Makes the story-clear sequence in OnClickNextSceneBtn run at most once per scenario run,
        /// so ClearStory can re-enter it.
        /// </summary>
        private bool _isDoneClearedStory;

        /// <summary>
        /// Selects which extra hide list ChangeDispUiType applies; NORMAL applies none.
        /// </summary>
        public enum DISP_UI_TYPE
        {
            NORMAL =0,
            ENDING,
            PLAY_MOVIE,
        }

        /// <summary>
        /// Index into NguiObjs.labels of a log item.
        /// </summary>
        private enum LABELS__LOG_ITEM
        {
            NAME,
            MESSAGE,
        }

        /// <summary>
        /// Index into NguiObjs.objs of a log item.
        /// </summary>
        private enum OBJS__LOG_ITEM
        {
            LINE,
            PLAY_VOICE_BTN,
        }

        
        /// <summary>
        /// Static, so it is shared by every instance and survives DisposeScenario and reopening.
        /// Once the first-setting callback sets it, the first-setting detour in OnClickNextSceneBtn
        /// is skipped for as long as the type stays loaded.
        /// </summary>
        private static bool _isFinishFirstSetting = false;

        /// <summary>
        /// Assigns the click handler of the background collider and each button, appends
        /// OnEndMessage to the typewriter's finish event, and fills the button labels and the
        /// auto-mode label from SystemText keys.
        /// </summary>
        public override void onFirstStart()
        {
            base.onFirstStart();

            UIEventListener.Get(m_objColliderBg).onClick = OnClickBg;
            UIEventListener.Get(m_objSettingBtn).onClick = OnClickSettingBtn;
            UIEventListener.Get(m_objLogBtn).onClick = OnClickLogBtn;
            UIEventListener.Get(m_objSkipBtn).onClick = OnClickSkipBtn;
            UIEventListener.Get(m_objSkipMovieBtn).onClick = OnClickSkipMovieBtn;
            UIEventListener.Get(m_objHideUiBtn).onClick = OnClickHideUiBtn;

            m_typewriterMessage.onFinished.Add(new EventDelegate(OnEndMessage));
            
            SystemText systemText = Data.SystemText;
            m_labelSettingBtn.text = systemText.Get("Scenario_0001");
            m_labelLogBtn.text = systemText.Get("Scenario_0002");
            m_labelSkipBtn.text = systemText.Get("Scenario_0003");
            m_labelAutoMessageState.text = systemText.Get("Scenario_0005");
        }

        /// <summary>
        /// Also called directly from the fade callback in OnClickNextSceneBtn after
        /// DisposeScenario, which replays this view with the story type GetNextScene has just set.
        /// </summary>
        protected override void onOpen()
        {
			base.onOpen();

            StartCoroutine(Init());
        }

        /// <summary>
        /// Orders setup as follows: wait for loading, reset state and visuals, build the scenario
        /// objects, apply auto mode and seed the log, then start the Scenario in UIManager's ready
        /// callback.
        /// </summary>
        private IEnumerator Init()
        {
            // Polls once per frame; nothing else is touched until global loading reports done.
            while (false == Global.IS_LOAD_ALLDONE)
            {
                yield return null;
            }

            // Resets the flags first so values from a previous run, such as
            // m_isPossibleTransitNextScene or _isChangingNextViewScene, do not carry into a
            // replay.
            InitVariable();

            // The 3D and character cameras start off, with the 3D camera back at local origin and
            // zero rotation. The Scenario can reach them later through Get3dCamera and
            // GetCharaCamera.
            _camera3d.gameObject.SetActive(false);
            _camera3d.transform.localPosition = Vector3.zero;
            _camera3d.transform.localRotation = Quaternion.Euler(Vector3.zero);
            _cameraChara.gameObject.SetActive(false);
            m_objColliderBg.GetComponent<UISprite>().spriteName = null;

            SetHideUiMode(false, isPlaySe: false);
            // If a previous run ended in ENDING or PLAY_MOVIE, this reactivates the objects that
            // mode had hidden.
            ChangeDispUiType(DISP_UI_TYPE.NORMAL, isForceChange: true);
            m_objScenarioEndIcon.SetActive(false);

            ClearMessage();

            SetCameraBgColor(Color.black);
            SetBackBgSprite(null);
            SetFrontBgSprite(null);
            SetFilterSprite(null);
            // A time of 0 makes each overlay jump to alpha 0, so the screen starts uncovered.
            FadeIn_Black(time: 0.0f);
            FadeIn_White(time: 0.0f);
            // Retargets any background swing back to the origin.
            StopSwingBg();

            // Blocks until CreateScenario sees both objects valid, so the steps below can use
            // m_scenario.
            yield return StartCoroutine(CreateScenario());

            // Must follow CreateScenario, because ChangeAutoMessageMode forwards the preference
            // only when m_scenario exists.
            ChangeAutoMessageMode();
            AddBeforeSummaryToMessageLog();

            // The Scenario starts only inside this callback, after the view is reported ready, not
            // as soon as it is valid.
            UIManager.GetInstance().OnReadyViewScene(true,
                () =>
                {
                    m_scenario.Start();
                });
        }

        /// <summary>
        /// Resets every per-run field. m_dispUiType and the static _isFinishFirstSetting are not
        /// reset here.
        /// </summary>
        private void InitVariable()
        {
            m_scenario = null;
            m_scenarioSummary = null;
            m_isHideUiMode = false;
            m_isPossibleTransitNextScene = false;
            m_isSetMessage = false;
            m_isDispMessageEndIcon = false;
            m_preMessageObj = null;
            m_messageCount = 0;
            m_endingObject = null;
            m_allEndCoroutine = null;
            _isChangingNextViewScene = false;
            _isDoneClearedStory = false;
        }

        /// <summary>
        /// Builds the file name base from quest id, chapter and story type joined by underscores;
        /// for example, chapter 3 and story type value 1 give "&lt;quest id&gt;_3_1". It then polls
        /// each frame, with no time limit, until both the summary and the scenario report valid.
        /// </summary>
        private IEnumerator CreateScenario()
        {
            string fileNameBase = AreaSelectUI.SELECT_QUEST_ID.ToString() + "_" + AreaSelectUI.SELECT_CHAPTER + "_" + (int)AreaSelectUI._selectStoryType;

            m_scenarioSummary = new ScenarioSummary();
            m_scenario = new Scenario(scenarioUI: this, fileNameBase: fileNameBase);

            while (false == m_scenarioSummary.IsValid ||
                   false == m_scenario.IsValid())
            {
                yield return null;
            }
        }

        /// <summary>
        /// Disposes both scenario objects, destroys everything added under the character, effect,
        /// 3D, ending and log roots, and stops a pending OnAllEnd delay. It dereferences both
        /// objects, so they must exist when it is called.
        /// </summary>
        private void DisposeScenario()
        {
            m_scenarioSummary.Dispose();
            m_scenarioSummary = null;
            m_scenario.Dispose();
            m_scenario = null;
            NGUITools.DestroyChildren(m_objCharaRoot.transform);
            NGUITools.DestroyChildren(m_objBgEffectRoot.transform);
            NGUITools.DestroyChildren(m_objCharaEffectRoot.transform);
            NGUITools.DestroyChildren(_obj3dObjectRoot.transform);
            NGUITools.DestroyChildren(m_objEndingRoot.transform);
            NGUITools.DestroyChildren(m_partsLogScrollView.transform);
            if (null != m_allEndCoroutine)
            {
                StopCoroutine(m_allEndCoroutine);
                m_allEndCoroutine = null;
            }
        }

        /// <summary>
        /// Drives the Scenario each frame only while one exists; between DisposeScenario and the
        /// next CreateScenario nothing runs.
        /// </summary>
        private void Update()
        {
            if (null != m_scenario)
            {
                m_scenario.Update();
            }
        }

        /// <summary>
        /// Only chapter 0 of the tutorial quest counts; other tutorial chapters are handled like
        /// normal stories.
        /// </summary>
        private bool IsTutorialScenario()
        {
            return (AreaSelectUI.QuestId.Tutorial == AreaSelectUI.SELECT_QUEST_ID &&
                    0 == AreaSelectUI.SELECT_CHAPTER);
        }

        private bool IsBeforeScenario()
        {
            return AreaSelectUI.StoryType.BeforeBattle == AreaSelectUI._selectStoryType;
        }

        private bool IsAfterScenario()
        {
            return AreaSelectUI.StoryType.AfterBattle == AreaSelectUI._selectStoryType;
        }
        
        /// <summary>
        /// Checks in this order: hidden UI restores the UI and unpauses; an ended scenario leaves
        /// the scene; otherwise the click goes to the Scenario.
        /// </summary>
        private void OnClickBg(GameObject g)
        {
            if (m_isHideUiMode )
            {
                SetHideUiMode(false, isPlaySe: true);
                m_scenario.SetPause(isPause: false);
            }
            else
            {
                if (m_isPossibleTransitNextScene)
                {
                    OnClickNextSceneBtn();
                }
                else
                {
                    m_scenario.OnClick();
                }
            }
        }

        /// <summary>
        /// Fired by the typewriter when the reveal finishes. It returns early when no scenario
        /// exists. The end icon appears only if StartTypewriter asked for it and the Scenario still
        /// has data left to run.
        /// </summary>
        private void OnEndMessage()
        {
            if (null == m_scenario)
            {
                return;
            }

            m_scenario.OnEndMessage();
            if (m_isDispMessageEndIcon && 
                false == m_scenario.IsExecutedAllData())
            {
                m_objMessageEndIcon.SetActive(true);
            }
        }
        
        /// <summary>
        /// Opens the scenario settings dialog and pauses the Scenario until the dialog closes. The
        /// tutorial gets only a close button. Other stories also get a button that leaves for
        /// AreaSelect. A change to the auto-message item re-reads the preference at once.
        /// </summary>
        private void OnClickSettingBtn(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            SystemText systemText = Data.SystemText;
            DialogBase dialog = UIManager.GetInstance().createSetting(global::Wizard.Dialog.Setting.SettingBase.Type.SCENARIO);
            dialog.SetTitleLabel(systemText.Get("Scenario_0001"));

            if (IsTutorialScenario())
            {
                dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            }
            else
            {
                dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_RedBtn);
                dialog.SetButtonText(btn1: systemText.Get("Scenario_0008"),
                                     btn2: systemText.Get("Scenario_0007"),
                                     btn3: null);
                // An explicit AreaSelect destination skips GetNextScene and the story-clear
                // detour, which requires nextScene to be None.
                dialog.onPushButton2 += delegate()
                {
                    OnClickNextSceneBtn(se: Se.TYPE.SYS_BTN_CANCEL_TRANS,
                                        nextScene: UIManager.ViewScene.AreaSelect);
                };
            }
            dialog.OnClose += delegate()
            {
                m_scenario.SetPause(isPause: false);
            };

            global::Wizard.Dialog.Setting.SettingBase setting =
                dialog.GetComponentInChildren<global::Wizard.Dialog.Setting.SettingBase>();

            setting.FindItem(global::Wizard.Dialog.Setting.SettingBase.ID.AUTO_MESSAGE)
                .AddChangeCallback(delegate()
                {
                    ChangeAutoMessageMode();
                });

            m_scenario.SetPause(isPause: true);
        }

        /// <summary>
        /// Shows the log in a close dialog by cloning the log scroll view and a drag collider, and
        /// pauses the Scenario until the dialog closes; closing also stops any log voice.
        /// </summary>
        private void OnClickLogBtn(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            GameObject objScrollView = Instantiate(m_partsLogScrollView);
            UIScrollView scrollView = objScrollView.GetComponent<UIScrollView>();

            GameObject objCollider = Instantiate(m_partsLogCollider);
            objCollider.GetComponent<UIDragScrollView>().scrollView = scrollView;

            List<Transform> srcItemList = m_partsLogScrollView.GetComponent<UIGrid>().GetChildList();
            List<Transform> dstItemList = objScrollView.GetComponent<UIGrid>().GetChildList();
            // Click handlers held by UIEventListener are not carried over by Instantiate, so each
            // voice button's handler is copied to the clone's child at the same index. This relies
            // on both child lists having the same count and order.
            for (int i = 0; i < srcItemList.Count; i++)
            {
                UIEventListener.Get(dstItemList[i].GetComponent<NguiObjs>().objs[(int)OBJS__LOG_ITEM.PLAY_VOICE_BTN]).onClick
                    = UIEventListener.Get(srcItemList[i].GetComponent<NguiObjs>().objs[(int)OBJS__LOG_ITEM.PLAY_VOICE_BTN]).onClick;
            }

            SystemText systemText = Data.SystemText;
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(isUseScene: false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(systemText.Get("Scenario_0002"));
            dialog.SetObj(objScrollView);
            dialog.SetObj(objCollider);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            dialog.AddVScrollBar(scrollView);
            dialog.OnClose += delegate()
            {
                m_scenario.StopLogVoice();
                m_scenario.SetPause(isPause: false);
            };

            UIGrid grid = objScrollView.GetComponent<UIGrid>();
            // Estimates content height as message count times cell height. For example, 10
            // messages at a 100 cell height give 1000; against a 600 panel the grid is
            // repositioned and the bar set to 1, otherwise the bar is set to 0.
            if (m_messageCount * grid.cellHeight > scrollView.panel.height)
            {
                grid.Reposition();
                scrollView.verticalScrollBar.value = 1.0f;
            }
            else
            {
                scrollView.verticalScrollBar.value = 0.0f;
            }

            m_scenario.SetPause(isPause: true);
        }

        /// <summary>
        /// Shows the current story's title and summary and pauses the Scenario until the dialog
        /// closes. The tutorial looks up the summary by story type and other stories by chapter.
        /// The tutorial and before-battle stories show the before summary; others show the after
        /// summary. The confirm button leaves through OnClickNextSceneBtn.
        /// </summary>
        private void OnClickSkipBtn(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            bool isTutorialScenario = IsTutorialScenario();
            int stNo = !isTutorialScenario ? AreaSelectUI.SELECT_CHAPTER : (int)AreaSelectUI._selectStoryType;
            ScenarioSummary.Data summaryData = m_scenarioSummary.GetData(AreaSelectUI.SELECT_QUEST_ID,
                                                                         stNo);

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(isUseScene: false);
            dialog.SetTitleLabel(summaryData.Title);
            dialog.SetText((isTutorialScenario || IsBeforeScenario()) ?
                            summaryData.BeforeSummary :
                            summaryData.AfterSummary);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(btn1: Data.SystemText.Get("Scenario_0004"),
                                 btn2: null,
                                 btn3: null);
            // The dialog's own click sound for button 1 is set to NONE; OnClickNextSceneBtn then
            // plays its default transition SE.
            dialog.ClickSe_Btn1 = Se.TYPE.NONE;
            dialog.onPushButton1 += delegate()
            {
                OnClickNextSceneBtn();
            };
            dialog.OnClose += delegate()
            {
                m_scenario.SetPause(isPause: false);
            };

            m_scenario.SetPause(isPause: true);
        }

        /// <summary>
        /// Single exit path for the scene, in this order: duplicate guard, End on the Scenario, a
        /// first-setting detour, a story-clear detour, then the move to the next view and the sound
        /// fade. Both detours call back into this method, so End runs again on each re-entry.
        /// </summary>
        private void OnClickNextSceneBtn(Se.TYPE se = Se.TYPE.SYS_BTN_DECIDE_TRANS, UIManager.ViewScene nextScene = UIManager.ViewScene.None)
        {
            if (_isChangingNextViewScene) { return; }

            m_scenario.End();

            // Taken only for the tutorial at step 1 and only before first setting has finished.
            // The callback sets the static flag and re-enters with the same arguments, so this
            // branch is passed the second time.
            if (IsTutorialScenario() && 
                1 == Data.Load.data.user_tutorial.tutorial_step && 
                false == _isFinishFirstSetting)
            {
                UIManager.GetInstance().CreateFirstSetting(() =>
                {
                    _isFinishFirstSetting = true;
                    OnClickNextSceneBtn(se, nextScene);
                });

                return;
            }

            // Runs the clear sequence for a non-tutorial story with no story battle and no
            // explicit destination whose chapter is not yet cleared. The flag is set before the
            // coroutine starts so ClearStory's re-entry goes past this branch.
            if (false == _isDoneClearedStory &&
                false == IsTutorialScenario() &&
                 false == AreaSelectUI._isExistStoryBattle &&
                 UIManager.ViewScene.None == nextScene &&
                 false == AreaSelectUtility.IsChapterCleared(AreaSelectUI.SELECT_QUEST_CLASS_ID, AreaSelectUI.SELECT_CHAPTER))
            {
                _isDoneClearedStory = true;
                StartCoroutine(ClearStory());
                return;
            }

            // Set before the asynchronous steps below, so taps and callbacks during the fade
            // return at the guard.
            _isChangingNextViewScene = true;

            var param = new UIManager.ChangeViewSceneParam();

            if (UIManager.ViewScene.None == nextScene)
            {
                nextScene = GetNextScene(param);
            }

            UIManager uiMgr = UIManager.GetInstance();
            // For another view, the current one is kept alive during the change and the view lock
            // is raised. The StopBGM callback after the 2-second fade disposes the scenario,
            // destroys this view and lowers the lock again.
            if (UIManager.ViewScene.Scenario != nextScene)
            {
                param.IsDestroy_CurrentView = false;
                uiMgr.ChangeViewScene(nextScene, param);
                uiMgr.Force_Increment_LockCountChangeView();
            }
            else
            {
                // Replaying Scenario: after the fade closes, the objects are disposed and onOpen
                // runs Init again, whose InitVariable clears _isChangingNextViewScene.
                uiMgr.CreatFadeClose(()=>
                {

                    DisposeScenario();
                    onOpen();

                });
            }

            SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgrIns();
            if (UIManager.ViewScene.Scenario != nextScene)
            {
                soundMgr.StopBGM(
                    finishedStepCallback: () =>
                    {
                        DisposeScenario();
                        uiMgr.DestroyView(UIManager.ViewScene.Scenario);
                        uiMgr.AssetBundleLeaveRemove(nextScene, false);
                        uiMgr.Force_Decrement_LockCountChangeView();
                    },
                    fadeoutTime: VOICE_FADEOUT_TIME * 2.0f);
            }
            else
            {
                soundMgr.StopBGM(finishedStepCallback: null, fadeoutTime: VOICE_FADEOUT_TIME * 2.0f);
            }
            soundMgr.StopVoiceAll(fadeoutTime: VOICE_FADEOUT_TIME);
            soundMgr.StopSeAll(fadeoutTime: SE_FADEOUT_TIME);

            // Ending completion passes NONE, so it leaves without a sound.
            if (Se.TYPE.NONE != se)
            {
                soundMgr.PlaySe(se);
            }
        }

        /// <summary>
        /// Chooses the next view and, as side effects, may set the battle manager, param flags and
        /// AreaSelectUI state. Tutorial steps 1 and 11 go to Battle with different tutorial
        /// managers. Step 100 resets the quest, drops AreaSelect and goes to LoginBonus or MyPage.
        /// Step 21, like any other step, returns None.
        /// </summary>
        private UIManager.ViewScene GetNextScene(UIManager.ChangeViewSceneParam param)
        {
            UIManager uiMgr = UIManager.GetInstance();
            UIManager.ViewScene nextScene = UIManager.ViewScene.None;

            if (IsTutorialScenario())
            {
                switch (Data.Load.data.user_tutorial.tutorial_step)
                {
                    case 1:
                        param.IsShow_CardIntroduction = true;
                        GameMgr.GetIns().
                            SetBattleMgr(
                                new global::Wizard.Battle.Tutorial.Tutorial1BattleMgr(
                                    new BattleMgr.StandardTutorialBattleMgrContentsCreator(
                                        new global::Wizard.Battle.Recovery.NullRecoveryRecordManager())));
                        nextScene = UIManager.ViewScene.Battle;
                        break;

                    case 11:
                        param.IsShow_CardIntroduction = true;
                        GameMgr.GetIns().
                            SetBattleMgr(
                                new global::Wizard.Battle.Tutorial.Tutorial2BattleMgr(
                                    new BattleMgr.MidBattleTutorialBattleMgrContentsCreator(
                                        new global::Wizard.Battle.Recovery.NullRecoveryRecordManager())));
                        nextScene = UIManager.ViewScene.Battle;
                        break;
                
                    case 21:
                        break;

                    case 100:
                        AreaSelectUI.ResetQuestParameters();
                        uiMgr.DestroyView(UIManager.ViewScene.AreaSelect);
                        uiMgr.setAssetBundleEnd(false);
                        nextScene = Data.Load.data.IsExistLoginBonusData() ?
                                        UIManager.ViewScene.LoginBonus :
                                        UIManager.ViewScene.MyPage;
                        break;
                }
            }
            else
            {
                // A before-battle story without a battle routes like an after-battle story. With a
                // battle and the skip flag set, the story type becomes AfterBattle and Scenario is
                // replayed. Otherwise the next view is Battle.
                if (IsBeforeScenario())
                {
                    if (false == AreaSelectUI._isExistStoryBattle)
                    {
                        nextScene = GetNextScene_ScenarioAfterBattle();
                    }
                    else
                    {
                        if (AreaSelectUI._isSkipBattle)
                        {
                            AreaSelectUI._selectStoryType = AreaSelectUI.StoryType.AfterBattle;
                            nextScene = UIManager.ViewScene.Scenario;
                        }
                        else
                        {
                            param.IsShow_CardIntroduction = true;
                            nextScene = UIManager.ViewScene.Battle;

                            // Chapter 1 battles get a class-specific tutorial manager. A class id
                            // matching none of the cases leaves battleMgr null, which is still
                            // passed to SetBattleMgr.
                            if (1 == AreaSelectUI.SELECT_CHAPTER)
                            {
                                BattleMgrBase battleMgr = null;
                                global::Wizard.BattleMgr.MidBattleTutorialBattleMgrContentsCreator creator =
                                    new global::Wizard.BattleMgr.MidBattleTutorialBattleMgrContentsCreator(
                                        new global::Wizard.Battle.Recovery.NullRecoveryRecordManager());

                                switch (AreaSelectUI.SELECT_QUEST_CLASS_ID)
                                {
                                    case (int)CardBasePrm.ClanType.MIN:
                                        battleMgr = new global::Wizard.Battle.Tutorial.StoryTutorialElfBattleMgr(creator);
                                        break;

                                    case (int)CardBasePrm.ClanType.ROYAL:
                                        battleMgr = new global::Wizard.Battle.Tutorial.StoryTutorialRoyalBattleMgr(creator);
                                        break;

                                    case (int)CardBasePrm.ClanType.WITCH:
                                        battleMgr = new global::Wizard.Battle.Tutorial.StoryTutorialWitchBattleMgr(creator);
                                        break;

                                    case (int)CardBasePrm.ClanType.DRAGON:
                                        battleMgr = new global::Wizard.Battle.Tutorial.StoryTutorialDragonBattleMgr(creator);
                                        break;

                                    case (int)CardBasePrm.ClanType.NECRO:
                                        battleMgr = new global::Wizard.Battle.Tutorial.StoryTutorialNecromancerBattleMgr(creator);
                                        break;
                                            
                                    case (int)CardBasePrm.ClanType.VAMPIRE:
                                        battleMgr = new global::Wizard.Battle.Tutorial.StoryTutorialVampireBattleMgr(creator);
                                        break;

                                    case (int)CardBasePrm.ClanType.BISHOP:
                                        battleMgr = new global::Wizard.Battle.Tutorial.StoryTutorialBishopBattleMgr(creator);
                                        break;
                                }
                                GameMgr.GetIns().SetBattleMgr(battleMgr);
                            }
                        }
                    }
                }
                else
                {
                    nextScene = GetNextScene_ScenarioAfterBattle();
                }
            }

            return nextScene;
        }

        /// <summary>
        /// Goes to ClassSelectionPage when a valid clear text id exists or NEXT_CHAPTER is 0; the
        /// chapter-clear popup is requested only in the first case, and the class chapter number is
        /// cleared. Otherwise it goes to AreaSelect. Both paths reset the quest parameters.
        /// </summary>
        private UIManager.ViewScene GetNextScene_ScenarioAfterBattle()
        {
            UIManager.ViewScene nextScene = UIManager.ViewScene.None;
            if (AreaSelectUI.CheckValidClearTextID() ||
                0 == AreaSelectUI.NEXT_CHAPTER)
            {
                AreaSelectUI._isReqChapterClearPopup = AreaSelectUI.CheckValidClearTextID();
                AreaSelectUI.ResetQuestParameters();
                AreaSelectUI.ClearClassChapterNum();
                nextScene = UIManager.ViewScene.ClassSelectionPage;
            }
            else
            {
                AreaSelectUI.ResetQuestParameters();
                nextScene = UIManager.ViewScene.AreaSelect;
            }
            return nextScene;
        }

        /// <summary>
        /// Fades out BGM, voice and SE over 1 second and starts reporting the quest finish, with
        /// the reporter destroyed in its own callback. It then waits for the story result
        /// animation, run as a win with a clear flag of 0, and re-enters OnClickNextSceneBtn.
        /// Nothing here waits for the report to complete.
        /// </summary>
        private IEnumerator ClearStory()
        {
            var soundMgr = GameMgr.GetIns().GetSoundMgrIns();

            float fadeoutTime = VOICE_FADEOUT_TIME;
            soundMgr.StopBGM(finishedStepCallback: null, fadeoutTime: fadeoutTime);
            soundMgr.StopVoiceAll(fadeoutTime: fadeoutTime);
            soundMgr.StopSeAll(fadeoutTime: fadeoutTime);
            soundMgr.PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            var resultReporter = new StoryResultReporter();
            resultReporter.StartFinishQuest(() =>
                {
                    resultReporter.Destroy();
                });
            
            var resultControl = new BattleResultNewControl()
            {
                StoryClearFlagBefore = 0
            };

            var resultAnimationAgent = new NoBattleStoryResultAnimationAgent();
            yield return StartCoroutine(resultAnimationAgent.RunUI(resultControl, nextSceneSelector: null, isWin: true));

            OnClickNextSceneBtn();
        }

        private void OnClickSkipMovieBtn(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            m_scenario.SkipMovie();
        }

        /// <summary>
        /// Pauses the Scenario while the UI is hidden; OnClickBg restores the UI and unpauses on
        /// the next tap.
        /// </summary>
        private void OnClickHideUiBtn(GameObject g)
        {
            SetHideUiMode(true, isPlaySe: true);
            m_scenario.SetPause(isPause: true);
        }

        /// <summary>
        /// Reads the auto-message preference on every call and shows the auto label when it is on.
        /// Called from Init after creation and from the settings callback.
        /// </summary>
        private void ChangeAutoMessageMode()
        {
            bool isAuto = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.AUTO_MESSAGE);
            m_labelAutoMessageState.gameObject.SetActive(isAuto);
            if (null != m_scenario)
            {
                m_scenario.SetAutoMessageMode(isAuto);
            }
        }
        
        /// <summary>
        /// Plays the menu-close sound when hiding and the menu-open sound when showing. The message
        /// label is hidden through its alpha rather than SetActive.
        /// </summary>
        private void SetHideUiMode(bool isHideUiMode, bool isPlaySe = true)
        {
            if (isPlaySe)
            {
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(isHideUiMode ? Se.TYPE.SYS_POPUP_MENU_CLOSE : Se.TYPE.SYS_POPUP_MENU_OPEN);
            }

            m_isHideUiMode = isHideUiMode;
            bool isActive = !isHideUiMode;

            for (int i = 0; i < m_objHideUiList.Length; i++)
            {
                m_objHideUiList[i].SetActive(isActive);
            }
            m_labelMessage.alpha = isActive ? 1.0f : 0.0f;
        }

        public GameObject GetRootObj()
        {
            return m_objRoot;
        }

        /// <summary>
        /// Objects added under this root and the other effect and 3D roots are destroyed by
        /// DisposeScenario.
        /// </summary>
        public GameObject AddCharaPrefab(GameObject prefab)
        {
            return NGUITools.AddChild(m_objCharaRoot, prefab);
        }

        public GameObject AddBgEffectPrefab(GameObject prefab)
        {
            return NGUITools.AddChild(m_objBgEffectRoot, prefab);
        }

        public GameObject AddCharaEffectPrefab(GameObject prefab)
        {
            return NGUITools.AddChild(m_objCharaEffectRoot, prefab);
        }

        /// <summary>
        /// Gives the new object the layer of the 3D camera's GameObject.
        /// </summary>
        public GameObject Add3dObjectPrefab(GameObject prefab)
        {
            var result = NGUITools.AddChild(_obj3dObjectRoot, prefab);
            result.SetLayer(_camera3d.gameObject.layer);
            return result;
        }
        
        /// <summary>
        /// Iterating a Transform visits only its direct children, so each top-level character
        /// object is passed to SetLayer.
        /// </summary>
        public void SetCharaLayer(int layer)
        {
            foreach (Transform pc in m_objCharaRoot.transform)
            {
                pc.gameObject.SetLayer(layer);
            }
        }

        public void SetCharaEffectLayer(int layer)
        {
            foreach (Transform pc in m_objCharaEffectRoot.transform)
            {
                pc.gameObject.SetLayer(layer);
            }
        }

        public void SetCameraBgColor(Color color)
        {
            m_cameraBackUi.backgroundColor = color;
        }

        public Color GetCamraBgColor()
        {
            return m_cameraBackUi.backgroundColor;
        }

        public Camera GetBackUiCamera()
        {
            return m_cameraBackUi;
        }

        public Camera Get3dCamera()
        {
            return _camera3d;
        }

        public Camera GetCharaCamera()
        {
            return _cameraChara;
        }
        
        public void SetBackBgSprite(Sprite sprite)
        {
            m_spriteBackBg.sprite = sprite;
            ScenarioUI.SetBgSpriteScale(m_spriteBackBg);
        }

        public void SetFrontBgSprite(Sprite sprite)
        {
            m_spriteFrontBg.sprite = sprite;
            ScenarioUI.SetBgSpriteScale(m_spriteFrontBg);
        }

        public void SetFilterSprite(Sprite sprite)
        {
            m_spriteFilter.sprite = sprite;
            ScenarioUI.SetBgSpriteScale(m_spriteFilter);
        }

        /// <summary>
        /// Scales the renderer inversely to the sprite's pixel size; a null sprite leaves the scale
        /// unchanged. A 1024-pixel width gives an x scale of 112, and a 512-pixel width gives 224;
        /// a 1024-pixel height gives a y scale of 68. Z stays 1.
        /// </summary>
        public static void SetBgSpriteScale(SpriteRenderer spriteRenderer)
        {
            if (null != spriteRenderer.sprite)
            {
                Rect spriteSize = spriteRenderer.sprite.rect;
                Transform tfm = spriteRenderer.transform;
                tfm.localScale = new Vector3(1024.0f * 112.0f / spriteSize.width,
                                             1024.0f *  68.0f / spriteSize.height,
                                             1.0f);
            }
        }

        /// <summary>
        /// Snaps the black overlay to opaque, then tweens it to transparent over time seconds; the
        /// FadeOut methods do the reverse, and the white pair does the same on its overlay.
        /// </summary>
        public void FadeIn_Black(float time)
        {
            TweenAlpha.Begin(m_objFadeBlack, duration: 0.0f, alpha: 1.0f);
            TweenAlpha.Begin(m_objFadeBlack, duration: time, alpha: 0.0f);
        }

        public void FadeOut_Black(float time)
        {
            TweenAlpha.Begin(m_objFadeBlack, duration: 0.0f, alpha: 0.0f);
            TweenAlpha.Begin(m_objFadeBlack, duration: time, alpha: 1.0f);
        }

        public void FadeIn_White(float time)
        {
            TweenAlpha.Begin(m_objFadeWhite, duration: 0.0f, alpha: 1.0f);
            TweenAlpha.Begin(m_objFadeWhite, duration: time, alpha: 0.0f);
        }

        public void FadeOut_White(float time)
        {
            TweenAlpha.Begin(m_objFadeWhite, duration: 0.0f, alpha: 0.0f);
            TweenAlpha.Begin(m_objFadeWhite, duration: time, alpha: 1.0f);
        }

        public float GetIntervalOnAutoMessageMode()
        {
            return m_autoModeWaitTime;
        }
        
        /// <summary>
        /// Flushes the typewriter before clearing, then empties and hides the label and hides each
        /// name tag and the end icon. The message flags are reset, so StartTypewriter will not
        /// restart until SetMessage runs again.
        /// </summary>
        public void ClearMessage()
        {
            m_isSetMessage = false;
            m_isDispMessageEndIcon = false;
            m_objMessageEndIcon.SetActive(false);

            for (int i = 0; i < m_objNameTagList.Length; i++)
            {
                m_objNameTagList[i].SetActive(false);
            }

            ShowMessageToLast();

            m_labelMessage.text = string.Empty;
            m_labelMessage.alpha = 0.0f;

            m_typewriterMessage.IsSetAlpha = true;
        }

        /// <summary>
        /// Clears first, then shows name tag 0, sets the text and the typewriter speed in
        /// characters per second, counts the message and logs it. The reveal does not start here;
        /// StartTypewriter starts it. Returns the log item's voice button, still inactive.
        /// </summary>
        public GameObject SetMessage(ScenarioFormat.NAME_DISP_POS namePos, string name, string msg, int msgSpeed)
        {
            ClearMessage();

            int objTableNo = 0;
            m_objNameTagList[objTableNo].SetActive(true);
            m_labelNameTagList[objTableNo].text = name;
            m_labelMessage.SetWrapText(msg);
            m_typewriterMessage.charsPerSecond = msgSpeed;
            
            m_isSetMessage = true;

            m_messageCount++;
            GameObject voiceBtn = AddToMessageLog(name, msg);

            return voiceBtn;
        }

        /// <summary>
        /// Appends a log item under the log root with the name and wrapped message. The voice
        /// button is deactivated and its drag target set to the log scroll view. The item is
        /// returned so the caller can enable it.
        /// </summary>
        private GameObject AddToMessageLog(string name, string msg)
        {
            GameObject itemObj = NGUITools.AddChild(m_partsLogScrollView, m_partsLogItem);
            NguiObjs nguiObjs = itemObj.GetComponent<NguiObjs>();

            GameObject voiceBtn = nguiObjs.objs[(int)OBJS__LOG_ITEM.PLAY_VOICE_BTN];
            voiceBtn.GetComponent<UIDragScrollView>().scrollView = m_partsLogScrollView.GetComponent<UIScrollView>();
            voiceBtn.SetActive(false);

            itemObj.gameObject.SetActive(true);

            UILabel labelName = nguiObjs.labels[(int)LABELS__LOG_ITEM.NAME];
            UILabel labelMsg = nguiObjs.labels[(int)LABELS__LOG_ITEM.MESSAGE];

            labelName.text = name;
            labelMsg.SetWrapText(msg);

            nguiObjs.objs[(int)OBJS__LOG_ITEM.LINE].gameObject.SetActive(false);
            // Unity's bool conversion is false for null or destroyed objects, so the first item
            // after a reset skips this step.
            if (m_preMessageObj)
            {
                m_preMessageObj.objs[(int)OBJS__LOG_ITEM.LINE].gameObject.SetActive(true);
            }
            m_preMessageObj = nguiObjs;

            return voiceBtn;
        }

        /// <summary>
        /// Before-battle stories add nothing. Other stories put the previous part's before summary
        /// at the top of the log under a system-text name. The tutorial looks it up by story type
        /// value minus 1, other stories by chapter.
        /// </summary>
        private void AddBeforeSummaryToMessageLog()
        {
            if (IsBeforeScenario())
            {
                return;
            }

            int stNo = !IsTutorialScenario() ? AreaSelectUI.SELECT_CHAPTER : (int)AreaSelectUI._selectStoryType-1;
            ScenarioSummary.Data summaryData = m_scenarioSummary.GetData(AreaSelectUI.SELECT_QUEST_ID,
                                                                         stNo);

            string msg = summaryData.BeforeSummary;
            AddToMessageLog(Data.SystemText.Get("Scenario_0006"), msg);
        }
        
        /// <summary>
        /// The end icon is allowed only when a message is set. ResetToBeginning restarts the reveal
        /// of the text SetMessage placed in the label.
        /// </summary>
        public void StartTypewriter(bool isDispEndIcon)
        {
            m_isDispMessageEndIcon = m_isSetMessage && isDispEndIcon;
            if (m_isSetMessage)
            {
                m_typewriterMessage.ResetToBeginning();
            }
        }

        public void ShowMessageToLast()
        {
            m_typewriterMessage.Finish();
        }

        /// <summary>
        /// After m_endIconWaitTime, which is 0.4 s by default, shows the scenario end icon and lets
        /// the next background tap leave.
        /// </summary>
        public void OnAllEnd()
        {
            m_allEndCoroutine = StartCoroutine(Timer.DelayMethod(delayTime: m_endIconWaitTime, action: () =>
            {
                m_isPossibleTransitNextScene = true;
                m_objScenarioEndIcon.SetActive(true);
                m_allEndCoroutine = null;
            }));
        }

        /// <summary>
        /// Maps relative coordinates in -1..1 onto the area between the two anchors. For example,
        /// with BL at (-2,-1) and TR at (2,1) the center is (0,0), and (0.5,-1) maps to (1,-1); z
        /// is passed through.
        /// </summary>
        public Vector3 ConvAbsolutePos(float relativePosX, float relativePosY, float posZ)
        {
            float blPosX = m_transAnchorBL.position.x;
            float trPosX = m_transAnchorTR.position.x;
            float blPosY = m_transAnchorBL.position.y;
            float trPosY = m_transAnchorTR.position.y;

            float centerX = (blPosX + trPosX) * 0.5f;
            float centerY = (blPosY + trPosY) * 0.5f;

            return new Vector3(centerX + (trPosX - centerX) * relativePosX,
                               centerY + (trPosY - centerY) * relativePosY,
                               posZ);
        }

        /// <summary>
        /// Returns half the anchor span, matching the ±1 range of ConvAbsolutePos; the anchors
        /// above give (2,1).
        /// </summary>
        public Vector2 GetAbsoluteSize()
        {
            float width = Mathf.Abs(m_transAnchorBL.position.x - m_transAnchorTR.position.x) * 0.5f;
            float height = Mathf.Abs(m_transAnchorBL.position.y - m_transAnchorTR.position.y) * 0.5f;
            return new Vector2(width, height);
        }

        public void OnEndFadeoutPrefab(GameObject prefab)
        {
            prefab.SetActive(false);
        }

        /// <summary>
        /// Must run before PlayEnding, which uses m_endingObject. When the ending reports its end,
        /// the scene is left with no sound.
        /// </summary>
        public void CreateEnding()
        {
            m_endingObject = NGUITools.AddChild(m_objEndingRoot, m_partsEnding).GetComponent<EndingTitleUI>();
            m_endingObject.m_onAllEnd += delegate()
            {
                OnClickNextSceneBtn(se: Se.TYPE.NONE);
            };
        }

        public void PlayEnding()
        {
            m_endingObject.PlayEnding();
        }

        /// <summary>
        /// Undoes the old mode's hiding before applying the new one. The same type without
        /// isForceChange changes nothing.
        /// </summary>
        public void ChangeDispUiType(DISP_UI_TYPE type, bool isForceChange = false)
        {
            if (m_dispUiType == type &&
                false == isForceChange)
            {
                return;
            }

            DISP_UI_TYPE beforeType = m_dispUiType;
            DISP_UI_TYPE nextType = m_dispUiType = type;

            if (DISP_UI_TYPE.ENDING == beforeType)
            {
                SetActiveUiOnEnding(isActive: false);
            }
            else if (DISP_UI_TYPE.PLAY_MOVIE == beforeType)
            {
                SetActiveUiOnPlayMovie(isActive: false);
            }

            if (DISP_UI_TYPE.ENDING == nextType)
            {
                SetActiveUiOnEnding(isActive: true);
            }
            else if (DISP_UI_TYPE.PLAY_MOVIE == nextType)
            {
                SetActiveUiOnPlayMovie(isActive: true);
            }
        }

        /// <summary>
        /// The argument means the mode is active, so the listed objects are set to its inverse and
        /// are hidden while ENDING is on.
        /// </summary>
        private void SetActiveUiOnEnding(bool isActive)
        {
            for (int i = 0; i < m_objHideUiListOnEnding.Length; i++)
            {
                m_objHideUiListOnEnding[i].SetActive(!isActive);
            }
        }

        private void SetActiveUiOnPlayMovie(bool isActive)
        {
            for (int i = 0; i < m_objHideUiListOnPlayMovie.Length; i++)
            {
                m_objHideUiListOnPlayMovie[i].SetActive(!isActive);
            }
            m_objSkipMovieBtn.SetActive(isActive);
        }

        /// <summary>
        /// Tweens the background from origin to the given offset over cycleTime seconds. After
        /// cycleTime times the count, minus one frame's delta, it retargets to zero with ten times
        /// the duration; for example, 3 cycles of 0.2 s switch at about 0.6 s to a 2.0 s return.
        /// </summary>
        public void StartSwingBg(int times,
                                 float cycleTime,
                                 float vectorX,
                                 float vectorY)
        {
            m_tweenPosBg.from = Vector3.zero;
            m_tweenPosBg.to = new Vector3(vectorX, vectorY, 0.0f);
            m_tweenPosBg.duration = cycleTime;
            m_tweenPosBg.ResetToBeginning();
            m_tweenPosBg.PlayForward();

            StartCoroutine(Timer.DelayMethod(delayTime: (cycleTime * times) - Time.deltaTime,
                                             action: () =>
                                             {
                                                 m_tweenPosBg.to = Vector3.zero;
                                                 m_tweenPosBg.duration *= 10.0f;
                                             }));
        }

        /// <summary>
        /// Each call multiplies the stored duration by another 10, such as 0.2 to 2.0. The next
        /// StartSwingBg overwrites it.
        /// </summary>
        public void StopSwingBg()
        {
            m_tweenPosBg.to = Vector3.zero;
            m_tweenPosBg.duration *= 10.0f;
        }
    }
}
