/*
 * Chooses what the battle result screen offers next, per battle mode. Each INextSceneSelector
 * implementation writes labels and click handlers onto the Mission, Home and Retry buttons, and
 * sometimes the Report button, of a shared BattleResultNewControl. Show slides that control's
 * ButtonGrid into place, so it only moves the grid and never touches labels or handlers, and the
 * buttons behave as the last Setup left them. Each handler does one of three things: it ends the
 * battle through BattleEnd with a target scene, it opens a deck dialog, or it starts a network
 * task whose callback fills the mission list. The room-match and tutorial selectors leave every
 * button untouched.
 */
using UnityEngine;
using LitJson;
using Cute;
using Wizard;
using Wizard.Quest;

/// <summary>
/// Arena variant: Retry ends the battle into the TwoPick scene rather than opening a deck dialog,
/// and the Report button appears only when the control's flag is set.
/// </summary>
public class ArenaNextSceneSelector : INextSceneSelector
{
    /// <summary>
    /// バトルリザルト画面のコントローラークラスへのリファレンス
    /// </summary>
    private BattleResultNewControl m_battleResultNewControl;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="battleResultControl">BattleResultNewControlへのリファレンス</param>
    public ArenaNextSceneSelector(BattleResultNewControl battleResultControl)
    {
        m_battleResultNewControl = battleResultControl;
    }

    /// <summary>
    /// 次のシーンを選択するのに必要なボタンの表示や配置、ボタンを押したときの処理の登録
    /// </summary>
    /// <param name="isWin">勝利したかどうか</param>
	public void Setup(bool isWin, GameObject gameObject)
    {
        // The Report button is labelled and activated only when this flag is set; otherwise it
        // keeps whatever active state and handlers it already had.
        if (m_battleResultNewControl.resultMsgReportBtnFlag)
        {
            m_battleResultNewControl.ReportBtnObj.labels[0].text = Data.SystemText.Get("Con_Management_001_Button");
            m_battleResultNewControl.ReportBtnObj.gameObject.SetActive(true);
            // Clearing before adding keeps a repeated Setup from stacking a second handler on the
            // same button, which would run the action twice per click.
            m_battleResultNewControl.ReportBtnObj.buttons[0].onClick.Clear();
            m_battleResultNewControl.ReportBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate ()
            {
                ConsistencyReportButtonAction.CreateReportConfirmWindow();
            }));
        }

        m_battleResultNewControl.MissionBtnObj.labels[0].text = Data.SystemText.Get("Battle_0200");
        m_battleResultNewControl.MissionBtnObj.buttons[0].onClick.Clear();
        m_battleResultNewControl.MissionBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate ()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

            // The loading overlay goes up before the request. The connect callback only rebuilds
            // the mission list and does not inspect its result code, so failures are left to the
            // OnRequestFailed and OnFailedErrorCode handlers passed after it.
            UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
            var missionInfoTask = GameMgr.GetIns().GetMissionInfoTask();
            missionInfoTask.SetParameter();
            // The coroutine runs on the result control, so it lives only as long as that
            // MonoBehaviour stays active.
            m_battleResultNewControl.StartCoroutine(NetworkManager.Connect(missionInfoTask, (NetworkTask.ResultCode error) =>
            {
                m_battleResultNewControl.CreateMissionList();
            }, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true));
        }));

        m_battleResultNewControl.HomeBtnObj.labels[0].text = Data.SystemText.Get("Battle_0202");
        m_battleResultNewControl.HomeBtnObj.buttons[0].onClick.Clear();
        m_battleResultNewControl.HomeBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate ()
        {
            // Quest battles have their selection parameters reset before leaving for MyPage; other
            // battle types go straight there.
            if (GameMgr.GetIns().GetDataMgrIns().m_BattleType == DataMgr.BattleType.QUEST)
            {
                AreaSelectUI.ResetQuestParameters();
            }
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_CANCEL_TRANS);
            GameMgr.GetIns().GetBattleCtrlIns().BattleEnd(UIManager.ViewScene.MyPage);
        }));

        m_battleResultNewControl.RetryBtnObj.labels[0].text = Data.SystemText.Get("Battle_0203");
        m_battleResultNewControl.RetryBtnObj.buttons[0].onClick.Clear();

        m_battleResultNewControl.RetryBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate ()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            // Arena retry returns to the TwoPick scene instead of reselecting a deck.
            GameMgr.GetIns().GetBattleCtrlIns().BattleEnd(UIManager.ViewScene.TwoPick);
        }));

    }

    /// <summary>
    /// ボタンを表示する
    /// </summary>
	public void Show()
    {
        // Tweens the grid in local space to the position stored under the ButtonGrid key, over 0.5
        // seconds with an exponential ease-out, so the buttons slide in rather than appear.
        iTween.MoveTo(m_battleResultNewControl.ButtonGrid.gameObject, iTween.Hash("position", m_battleResultNewControl.DefaultPosDict["ButtonGrid"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }
}

/// <summary>
/// Used by the arena and network-match selectors: opens the report-to-management dialog for the
/// battle id of the current real-time network battle.
/// </summary>
public static class ConsistencyReportButtonAction
{
    public static void CreateReportConfirmWindow()
    {
        UIManager.GetInstance().CreateReportToManagementDialog(ToolboxGame.RealTimeNetworkBattle.GetBattleId());
    }
}

/// <summary>
/// Network-match variant: it wires Report, Mission and Home the same way as the arena selector, but
/// Retry uses the Battle_0204 label and opens the deck dialog.
/// </summary>
public class NetworkMatchNextSceneSelector : INextSceneSelector
{
    /// <summary>
    /// バトルリザルト画面のコントローラークラスへのリファレンス
    /// </summary>
    private BattleResultNewControl m_battleResultNewControl;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="battleResultControl">BattleResultNewControlへのリファレンス</param>
    public NetworkMatchNextSceneSelector(BattleResultNewControl battleResultControl)
    {
        m_battleResultNewControl = battleResultControl;
    }
    
    /// <summary>
    /// 次のシーンを選択するのに必要なボタンの表示や配置、ボタンを押したときの処理の登録
    /// </summary>
    /// <param name="isWin">勝利したかどうか</param>
	public void Setup(bool isWin, GameObject gameObject)
    { 
        if (m_battleResultNewControl.resultMsgReportBtnFlag)
        {
            m_battleResultNewControl.ReportBtnObj.labels[0].text = Data.SystemText.Get("Con_Management_001_Button");
            m_battleResultNewControl.ReportBtnObj.gameObject.SetActive(true);
            m_battleResultNewControl.ReportBtnObj.buttons[0].onClick.Clear();
            m_battleResultNewControl.ReportBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate ()
            {
                ConsistencyReportButtonAction.CreateReportConfirmWindow();
            }));
        }

        m_battleResultNewControl.MissionBtnObj.labels[0].text = Data.SystemText.Get("Battle_0200");
        m_battleResultNewControl.MissionBtnObj.buttons[0].onClick.Clear();
        m_battleResultNewControl.MissionBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate ()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

            UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
            var missionInfoTask = GameMgr.GetIns().GetMissionInfoTask();
            missionInfoTask.SetParameter();
            m_battleResultNewControl.StartCoroutine(NetworkManager.Connect(missionInfoTask, (NetworkTask.ResultCode error) =>
            {
                m_battleResultNewControl.CreateMissionList();
            }, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true));
        }));

        m_battleResultNewControl.HomeBtnObj.labels[0].text = Data.SystemText.Get("Battle_0202");
        m_battleResultNewControl.HomeBtnObj.buttons[0].onClick.Clear();
        m_battleResultNewControl.HomeBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate ()
        {
            if (GameMgr.GetIns().GetDataMgrIns().m_BattleType == DataMgr.BattleType.QUEST)
            {
                AreaSelectUI.ResetQuestParameters();
            }
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_CANCEL_TRANS);
            GameMgr.GetIns().GetBattleCtrlIns().BattleEnd(UIManager.ViewScene.MyPage);
        }));

        m_battleResultNewControl.RetryBtnObj.labels[0].text = Data.SystemText.Get("Battle_0204");
        m_battleResultNewControl.RetryBtnObj.buttons[0].onClick.Clear();

        m_battleResultNewControl.RetryBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate ()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            // Opens the deck dialog with class id 0 and hands the choice to
            // deckSelectEnd.OnSelectDeck. The battle is not ended here, so what happens next is up
            // to that callback.
            UIManager.GetInstance().CreateDeckDialog(0, false, null, deckSelectEnd.OnSelectDeck, true);
        }));

    }
    
    /// <summary>
    /// ボタンを表示する
    /// </summary>
	public void Show()
    {
        iTween.MoveTo(m_battleResultNewControl.ButtonGrid.gameObject, iTween.Hash("position", m_battleResultNewControl.DefaultPosDict["ButtonGrid"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }
}

/// <summary>
/// Practice variant: it has no Report button, and otherwise behaves the same as network match for
/// Mission, Home and Retry.
/// </summary>
public class PracticeNextSceneSelector : INextSceneSelector
{
    /// <summary>
    /// バトルリザルト画面のコントローラークラスへのリファレンス
    /// </summary>
    private BattleResultNewControl m_battleResultNewControl;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="battleResultControl">BattleResultNewControlへのリファレンス</param>
    public PracticeNextSceneSelector(BattleResultNewControl battleResultControl)
    {
        m_battleResultNewControl = battleResultControl;
    }

    /// <summary>
    /// 次のシーンを選択するのに必要なボタンの表示や配置、ボタンを押したときの処理の登録
    /// </summary>
    /// <param name="isWin">勝利したかどうか</param>
    public void Setup(bool isWin, GameObject gameObject)
    {
        m_battleResultNewControl.MissionBtnObj.labels[0].text = Data.SystemText.Get("Battle_0200");
        m_battleResultNewControl.MissionBtnObj.buttons[0].onClick.Clear();
        m_battleResultNewControl.MissionBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate ()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

            UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
            var missionInfoTask = GameMgr.GetIns().GetMissionInfoTask();
            missionInfoTask.SetParameter();
            m_battleResultNewControl.StartCoroutine(NetworkManager.Connect(missionInfoTask, (NetworkTask.ResultCode error) =>
            {
                m_battleResultNewControl.CreateMissionList();
            }, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true));
        }));

        m_battleResultNewControl.HomeBtnObj.labels[0].text = Data.SystemText.Get("Battle_0202");
        m_battleResultNewControl.HomeBtnObj.buttons[0].onClick.Clear();
        m_battleResultNewControl.HomeBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate ()
        {
            if (GameMgr.GetIns().GetDataMgrIns().m_BattleType == DataMgr.BattleType.QUEST)
            {
                AreaSelectUI.ResetQuestParameters();
            }
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_CANCEL_TRANS);
            GameMgr.GetIns().GetBattleCtrlIns().BattleEnd(UIManager.ViewScene.MyPage);
        }));

        m_battleResultNewControl.RetryBtnObj.labels[0].text = Data.SystemText.Get("Battle_0204");
        m_battleResultNewControl.RetryBtnObj.buttons[0].onClick.Clear();

        m_battleResultNewControl.RetryBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate ()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            UIManager.GetInstance().CreateDeckDialog(0, false, null, deckSelectEnd.OnSelectDeck, true);
        }));

    }

    /// <summary>
    /// ボタンを表示する
    /// </summary>
    public void Show()
    {
        iTween.MoveTo(m_battleResultNewControl.ButtonGrid.gameObject, iTween.Hash("position", m_battleResultNewControl.DefaultPosDict["ButtonGrid"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }
}


/// <summary>
/// Room-match variant keeps no reference to the control; Setup and Show do nothing.
/// </summary>
public class RoomMatchNextSceneSelector : INextSceneSelector
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="battleResultControl">BattleResultNewControlへのリファレンス</param>
    public RoomMatchNextSceneSelector(BattleResultNewControl battleResultControl)
    {
    }
    
    /// <summary>
    /// 次のシーンを選択するのに必要なボタンの表示や配置、ボタンを押したときの処理の登録
    /// </summary>
    /// <param name="isWin">勝利したかどうか</param>
	public void Setup(bool isWin, GameObject gameObject)
    {
    }
    
    /// <summary>
    /// ボタンを表示する
    /// </summary>
	public void Show()
    {
    }
}

/// <summary>
/// Story variant: the buttons depend on the outcome. After a win Home is hidden and Retry is
/// relabelled to continue into the scenario.
/// </summary>
public class StoryNextSceneSelector : INextSceneSelector
{
    /// <summary>
    /// バトルリザルト画面のコントローラークラスへのリファレンス
    /// </summary>
    private BattleResultNewControl m_battleResultNewControl;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="battleResultControl">BattleResultNewControlへのリファレンス</param>
    public StoryNextSceneSelector(BattleResultNewControl battleResultControl)
    {
        m_battleResultNewControl = battleResultControl;
    }
    
    /// <summary>
    /// 次のシーンを選択するのに必要なボタンの表示や配置、ボタンを押したときの処理の登録
    /// </summary>
    /// <param name="isWin">勝利したかどうか</param>
    public void Setup(bool isWin, GameObject gameObject)
    {
        m_battleResultNewControl.MissionBtnObj.labels[0].text = Data.SystemText.Get("Battle_0200");
        m_battleResultNewControl.MissionBtnObj.buttons[0].onClick.Clear();
        m_battleResultNewControl.MissionBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate ()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
            var missionInfoTask = GameMgr.GetIns().GetMissionInfoTask();
            missionInfoTask.SetParameter();
            m_battleResultNewControl.StartCoroutine(NetworkManager.Connect(missionInfoTask, (NetworkTask.ResultCode error) =>
            {
                m_battleResultNewControl.CreateMissionList();
            }, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true));
        }));

        // Both handler lists are cleared up front because each outcome branch adds to only some of
        // them.
        m_battleResultNewControl.HomeBtnObj.buttons[0].onClick.Clear();
        m_battleResultNewControl.RetryBtnObj.buttons[0].onClick.Clear();

        if (isWin)
        {
            // After a win only Retry stays usable; its label comes from Story_0004 and its click
            // leads to the Scenario scene.
            m_battleResultNewControl.HomeBtnObj.gameObject.SetActive(false);

            m_battleResultNewControl.RetryBtnObj.labels[0].text = Data.SystemText.Get("Story_0004");
            m_battleResultNewControl.RetryBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate ()
            {
                // The character id is checked before BattleEnd. Both emotion types are then reset
                // to 0, on this path and on the loss Home path alike, so the next quest starts
                // from zero.
                AreaSelectUI.CheckAndReturnCharaID();
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
                if (isWin)
                {
                    GameMgr.GetIns().GetBattleCtrlIns().BattleEnd(UIManager.ViewScene.Scenario);
                }
                AreaSelectUI.SELECT_QUEST_EMOTION_TYPE = 0;
                AreaSelectUI.SELECT_QUEST_ENEMY_EMOTION_TYPE = 0;
            }));
        }
        else
        {
            // After a loss Home returns to AreaSelect, also zeroing both emotion types.
            m_battleResultNewControl.HomeBtnObj.labels[0].text = Data.SystemText.Get("Story_0002");
            m_battleResultNewControl.HomeBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate ()
            {
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_CANCEL_TRANS);
                GameMgr.GetIns().GetBattleCtrlIns().BattleEnd(UIManager.ViewScene.AreaSelect);
                AreaSelectUI.SELECT_QUEST_EMOTION_TYPE = 0;
                AreaSelectUI.SELECT_QUEST_ENEMY_EMOTION_TYPE = 0;
            }));

            m_battleResultNewControl.RetryBtnObj.labels[0].text = Data.SystemText.Get("Battle_0204");
            m_battleResultNewControl.RetryBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate ()
            {
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
                // In chapter 1, retry skips the deck dialog and starts the quest battle at once,
                // passing the selected class id plus 90 (for example, class 3 becomes 93). Other
                // chapters set the battle type to QUEST and open the deck dialog for the selected
                // character's class.
                if (AreaSelectUI.SELECT_CHAPTER == 1)
                {
                    //"パルテ戦" Start
                    QuestStartTask questStartTask = new QuestStartTask();
                    questStartTask.SetParameter(AreaSelectUI.SELECT_QUEST_ID, AreaSelectUI.SELECT_CHAPTER, AreaSelectUI.SELECT_QUEST_CLASS_ID + 90);
                    TaskManager.GetInstance().StartQuestBattle(questStartTask, true);
                }
                else
                {
                    GameMgr.GetIns().GetDataMgrIns().m_BattleType = DataMgr.BattleType.QUEST;
                    // class_id is read from the character parameters of SelectedClassCharID and
                    // passed as the dialog's first argument, unlike the 0 used by the network and
                    // practice selectors.
                    var classId = GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByCharaId(GameMgr.GetIns().GetDataMgrIns().SelectedClassCharID).class_id;
                    UIManager.GetInstance().CreateDeckDialog(classId, false, null, deckSelectEnd.OnSelectDeck, false);
                }
            }));
        }
    }

    /// <summary>
    /// ボタンを表示する
    /// </summary>
	public void Show()
    {
        iTween.MoveTo(m_battleResultNewControl.ButtonGrid.gameObject, iTween.Hash("position", m_battleResultNewControl.DefaultPosDict["ButtonGrid"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }
}

/// <summary>
/// Tutorial variant: like room match, it holds nothing and changes no buttons.
/// </summary>
public class TutorialNextSceneSelector : INextSceneSelector
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="battleResultControl">BattleResultNewControlへのリファレンス</param>
    public TutorialNextSceneSelector(BattleResultNewControl battleResultControl)
    {
    }

    /// <summary>
    /// 次のシーンを選択するのに必要なボタンの表示や配置、ボタンを押したときの処理の登録
    /// </summary>
    /// <param name="isWin">勝利したかどうか</param>
    public void Setup(bool isWin, GameObject gameObject)
    {
    }

    /// <summary>
    /// ボタンを表示する
    /// </summary>
    public void Show()
    {
    }
}
