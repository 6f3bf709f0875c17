/*
 * Acts as the battle result reporter during the tutorial. Every experience, count and bonus figure
 * reads as 0, the achievement and mission lists come back new and empty on each read, and both
 * reward lists are null. Report either advances the tutorial step on the server or, after a loss,
 * finishes at once. A TutorialReportEndAgent on a GameObject created in the constructor runs the
 * network coroutine and holds the completion flag that IsEnd exposes, and Destroy removes that
 * GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using Cute;
using Wizard;

public class TutorialResultReporter : IBattleResultReporter
{
    /// <summary>
    /// The agent's GameObject is kept so Destroy can remove it; the component supplies
    /// StartCoroutine, which this plain class lacks.
    /// </summary>
    private readonly GameObject m_reportEndAgentObj;
    private readonly TutorialReportEndAgent m_reportEndAgent;
    private List<string> _totalBpRewardMessages = new List<string>();

    public TutorialResultReporter()
    {
        m_reportEndAgentObj = new GameObject();
        m_reportEndAgent = m_reportEndAgentObj.AddComponent<TutorialReportEndAgent>();
    }

    public bool IsEnd
    {
        get
        {
            return m_reportEndAgent.IsEnd;
        }
    }

    public int RankExp
    {
        get
        {
            return GetRankExp();
        }
    }

    public int AfterRankExp
    {
        get
        {
            return GetAfterRankExp();
        }
    }

    public int ClassExp
    {
        get
        {
            return GetClassExp();
        }
    }

    public int WinCount
    {
        get
        {
            return GetWinCount();
        }
    }

    public int RankExpBonus
    {
        get
        {
            return GetRankExpBonus();
        }
    }

    public List<UserAchievement> UserAchievement
    {
        get
        {
            // Each read builds a new empty list, so items a caller adds are not kept.
            return GetUserAchievementList();
        }
    }

    public List<UserMission> UserMission
    {
        get
        {
            return GetUserMissionList();
        }
    }

    public List<string> TotalBpRewardMessages
    {
        get
        {
            return _totalBpRewardMessages;
        }
    }

    /// <summary>
    /// Both reward lists are null rather than empty, so callers must check for null before
    /// iterating.
    /// </summary>
    public List<ReceivedReward> MissionRewards
    {
        get
        {
            return null;
        }
    }

    public List<ReceivedReward> VictoryRewards
    {
        get
        {
            return null;
        }
    }

    public void Report(bool isWin)
    {
        // Step mapping on a win: 1 becomes 11, 11 becomes 21 and 21 becomes 100, while any other
        // current step sends 0. A loss sends nothing and finishes at once.
        int tutorialStep = 0;
        if (isWin)
        {
            if (Data.Load.data.user_tutorial.tutorial_step == 1)
            {
                tutorialStep = 11;
            }
            else if (Data.Load.data.user_tutorial.tutorial_step == 11)
            {
                tutorialStep = 21;
            }
            else if (Data.Load.data.user_tutorial.tutorial_step == 21)
            {
                tutorialStep = 100;
            }
            StartTutorialUpdateTaskData(tutorialStep, () =>
            {
                m_reportEndAgent.Finished();
            });
        }
        else
        {
            m_reportEndAgent.Finished();
        }
    }

    public void StartTutorialUpdateTaskData(int tutorial_step, System.Action callback)
    {
        // The FoxPlugin events fire before the request is sent, not after it succeeds.
        FinishTutorialFoxReport(tutorial_step);

        var tutorialUpdateTask = new TutorialUpdateTask();
        tutorialUpdateTask.SetParameter(tutorial_step);
        // Finished is reached only through this callback, so IsEnd stays false until the request
        // returns; destroying the agent before then stops the coroutine.
        m_reportEndAgent.StartCoroutine(NetworkManager.Connect(tutorialUpdateTask, (NetworkTask.ResultCode resultCode) =>
        {
            callback.Call();
        }, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true));
    }

    /// <summary>
    /// 現状使われてない様だけど、一応残しておく
    /// </summary>
    public LitJson.JsonData GetFinishResponseData()
    {
        return null;
    }

    /// <summary>
    /// 達成している称号一覧を取得する
    /// </summary>
	public List<UserAchievement> GetUserAchievementList()
    {
        return new List<UserAchievement>();
    }

    /// <summary>
    /// 達成しているBPボーナス一覧を取得する
    /// </summary>
    public List<UserMission> GetUserMissionList()
    {
        return new List<UserMission>();
    }

    /// <summary>
    /// 終わったら゙破棄しちゃうよっ
    /// </summary>
    public void Destroy()
    {
        Object.Destroy(m_reportEndAgentObj);
    }

    public int GetRankExp()
    {
        return 0;
    }

    public int GetAfterRankExp()
    {
        return 0;
    }

    public int GetClassExp()
    {
        return 0;
    }

    public int GetWinCount()
    {
        return 0;
    }

    public int GetRankExpBonus()
    {
        return 0;
    }

    /// <summary>
    /// チュートリアル系 FOX レポートを今までのらくがき DataLoad から移動、統一
    /// </summary>
    void FinishTutorialFoxReport(int tutorial_step)
    {
        // Only the final step, 100, sends the two tutorial-completion events, the second carrying
        // the viewer id as text.
        if (tutorial_step == 100) // in battleResultNew, then tutorial_step is changed. 
        {
            //fox initial_download
            FoxPlugin.sendEvent("TutorialEnd", null, null, 1);
            FoxPlugin.sendEvent("_tutorial_comp", null, Certification.ViewerId.ToString(), 0);
        }
    }
}
