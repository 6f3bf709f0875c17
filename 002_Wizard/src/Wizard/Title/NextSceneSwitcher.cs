/*
 * Final title step that picks the first view scene from battle-recovery state, tutorial progress
 * and login-bonus data. It requests the change through UIManager, hides the title root object and
 * finishes, all synchronously inside Start. Recovery of a network battle instead installs a
 * network battle manager and a RecoveryController and returns early. The before-opening callbacks
 * configure the Prologue or AreaSelect views.
 */
using System.Collections;
using Cute;
using Wizard.Battle.Recovery;
using Wizard.BattleMgr;

namespace Wizard.Title
{
    using UnityEngine;

    /// <summary>
    /// 次のシーンに遷移させる処理。
    /// </summary>
    public class NextSceneSwitcher : ITitleProc
    {
        /// <summary>
        /// ルートシーンのオブジェクト。
        /// </summary>
        private GameObject m_rootSceneObj;

        /// <summary>
        /// コレクチンを開始させる用のモノビヘイビア。
        /// </summary>
        private MonoBehaviour m_coroutineObj;

        /// <summary>
        /// チュートリアル情報。
        /// </summary>
        private UserTutorial m_tutorialInfo;

        /// <summary>
        /// チュートリアル結果。
        /// </summary>
        private TutorialResultReporter m_tutorialReporter;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="rootSceneObj">ルートシーンのオブジェクト。</param>
        /// <param name="coroutineObj">コレクチンを開始させる用のモノビヘイビア。</param>
        public NextSceneSwitcher(GameObject rootSceneObj, MonoBehaviour coroutineObj)
        {
            m_rootSceneObj = rootSceneObj;
            m_coroutineObj = coroutineObj;
        }

        /// <summary>
        /// 終了判定。
        /// </summary>
        public bool IsFinished { get; private set; }

        /// <summary>
        /// キャンセル判定。
        /// </summary>
        public bool IsCanceled { get { return false; } }

        /// <summary>
        /// 開始する。
        /// </summary>
        public void Start()
        {
            // Read when the step starts rather than in the constructor, since GameSetup builds
            // this object before any earlier step has run.
            m_tutorialInfo = Data.Load.data.user_tutorial;

            UIManager instance = UIManager.GetInstance();
            var changeViewSceneParam = new UIManager.ChangeViewSceneParam();
            UIManager.ViewScene nextViewScene = UIManager.ViewScene.MyPage;
            // MyPage with a simple change is the default; the branches below only override these
            // two values.
            changeViewSceneParam.IsSimpleChange = true;

            // バトルレコードの復元。
            if (instance.isBattleRecovery)
            {
                // The flag is cleared first so a pending recovery is consumed once.
                instance.isBattleRecovery = false;
                DataMgr.BattleType type = RecoveryRecordManagerBase.GetRecoveryBattleType();
                GameMgr.GetIns().GetDataMgrIns().m_BattleType = type;

                // 四存ネット対戦。
                if (DataMgr.IsNetworkBattleType(type))
                {
                    var contentsCreator = new RecoveryNetworkBattleMgrContentsCreator();
                    bool isTwoPick = DataMgr.IsTwoPickBattleType(type);
                    BattleMgrBase battleMgr = isTwoPick ? (BattleMgrBase)new NetworkTwoPickBattleMgr(contentsCreator) : new NetworkStandardBattleMgr(contentsCreator);
                    GameMgr.GetIns().SetBattleMgr(battleMgr);
                    new Wizard.Battle.Recovery.RecoveryController();
                    // This return skips the tutorial, login-bonus and view-change logic and leaves
                    // IsFinished false with the root object still active, so GameSetup keeps
                    // polling this step.
                    return;
                }
                // 通常バトル。
                else
                {
                    var contentsCreator = new RecoverySingleBattleMgrContentsCreator();
                    contentsCreator.RecoveryManager.Setup();
                    GameMgr.GetIns().SetBattleMgr(new SingleBattleMgr(contentsCreator));
                    nextViewScene = UIManager.ViewScene.Battle;
                }
            }

            // 以降はバトルレコードがない場合の処理。
            else
            {
                // With no recovery pending, any stored recovery file is deleted.
                RecoveryRecordManagerBase.DeleteRecoveryFile();
            }

            // チュートリアルを抜けてないかで分岐
            if (m_tutorialInfo.tutorial_step != 100)
            {
                // プロローグ
                if (m_tutorialInfo.tutorial_step == 1)
                {
                    // Any tutorial step other than 100 counts as unfinished and overrides the
                    // scene chosen so far, including Battle from a single-battle recovery: step 1
                    // goes to Prologue, every other step to AreaSelect with a non-simple change.
                    nextViewScene = UIManager.ViewScene.Prologue;
                    changeViewSceneParam.BeforeOpening += OnChangePrologue;
                }
                // プロ一ローグの最後のバトルが終わっていたら直接自身のデッキの選択まで
                else
                {
                    nextViewScene = UIManager.ViewScene.AreaSelect;
                    changeViewSceneParam.BeforeOpening += OnChangeAreaSelect;
                    changeViewSceneParam.IsSimpleChange = false;
                }

                // Set to 9 for every unfinished tutorial step, whichever of the two scenes was
                // chosen.
                GameMgr.GetIns().GetDataMgrIns().SelectedClassCharID = 9;
            }

            // ログインボーナス検知
            if (nextViewScene == UIManager.ViewScene.MyPage &&
                Data.Load.data.IsExistLoginBonusData())
            {
                // Login bonus replaces only the default MyPage, never Battle, Prologue or
                // AreaSelect.
                nextViewScene = UIManager.ViewScene.LoginBonus;
            }


            instance.ChangeViewScene(nextViewScene, changeViewSceneParam);
            // The lock-count increment is made only for simple changes, which here means the
            // MyPage, LoginBonus, Battle and Prologue cases.
            if (changeViewSceneParam.IsSimpleChange)
            {
                instance.Force_Increment_LockCountChangeView();
            }

            m_rootSceneObj.SetActive(false);
            IsFinished = true;
        }

        /// <summary>
        /// プロローグの変更前に呼ばれる。
        /// </summary>
        /// <param name="obj">プロローグのオブジェクト。</param>
        private void OnChangePrologue(GameObject obj)
        {
            Prologue prologue = obj.GetComponent<Prologue>();
            // The prologue is told to continue to AreaSelect afterwards and not to use a class
            // character.
            prologue.SetNextScene(UIManager.ViewScene.AreaSelect);
            prologue.SetUseClassChar(false);
        }

        /// <summary>
        /// エリア選択の変更前に呼ばれる。
        /// </summary>
        /// <param name="obj">エリア選択のオブジェクト。</param>
        private void OnChangeAreaSelect(GameObject obj)
        {
            AreaSelectUI.AREASELECT_MODE = AreaSelectUI.AreaSelectMode.Tutorial;
        }

        /// <summary>
        /// チュートリアルのステップを更新させる。
        /// </summary>
        /// <param name="rootSceneObj">ルートシーンのオブジェクト。</param>
        /// <param name="tutorialInfo">チュートリアル情報。</param>
        /// <returns>なし。</returns>
        private IEnumerator UpDateTutorialStep(GameObject rootSceneObj, UserTutorial tutorialInfo)
        {
            // With tutorial_step 100 a LoadTask is sent on UIManager's coroutine and
            // OnRequestTutorialFinish runs on success; otherwise the tutorial result is reported,
            // waited on through IsEnd, the reporter destroyed, and this coroutine started again
            // with the same tutorialInfo to re-check the step.
            if (tutorialInfo.tutorial_step == 100)
            {
                UIManager uiMgr = UIManager.GetInstance();
                var task = new LoadTask();
                task.SetParameter();

                uiMgr.StartCoroutine(
                   NetworkManager.Connect(
                        task,
                        OnRequestTutorialFinish,
                        BaseTask.OnRequestFailed,
                        BaseTask.OnFailedErrorCode,
                        true,
                        false,
                        true
                   )
                );
            }
            else
            {
                var reporter = new TutorialResultReporter();
                reporter.Report(true);
                while(!reporter.IsEnd)
                {
                    yield return null;
                }
                reporter.Destroy();
                m_coroutineObj.StartCoroutine(UpDateTutorialStep(rootSceneObj, tutorialInfo));
            }
        }

        /// <summary>
        /// チュートリアルの終了リクエストが終了したら呼ばれる。
        /// </summary>
        /// <param name="successcode"></param>
        private void OnRequestTutorialFinish(Cute.NetworkTask.ResultCode successcode)
        {
            ToolboxGame.SetUp.BuildFirstScene();

            UIManager.GetInstance().AssetBundleLoad(
                () =>
                {
                    // After the asset bundle load the end flag is reset, every view destroyed and
                    // LoginBonus chosen when bonus data exists, else MyPage, before the title root
                    // is hidden.
                    UIManager.GetInstance().setAssetBundleEnd(false);
                    UIManager.GetInstance().DestroyViewAll();
                    UIManager.GetInstance().ChangeViewScene((Data.Load.data.IsExistLoginBonusData()) ? UIManager.ViewScene.LoginBonus : UIManager.ViewScene.MyPage, null);
                    m_rootSceneObj.SetActive(false);
                });
        }
    }
}
