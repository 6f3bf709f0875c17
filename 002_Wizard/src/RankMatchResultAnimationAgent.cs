using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cute;
using Wizard;

/// <summary>
/// Rank match result sequence: the free match's titles and class exp, then, before the next-scene
/// choice, the rank points with their streak bonus and the promotion series or the rank change the
/// finish brought. The rank up, rank down and tier up panels wait for a click on the background.
/// </summary>
public class RankMatchResultAnimationAgent : FreeMatchResultAnimationAgent
{
    public RankMatchResultAnimationAgent()
        : base()
    {

    }

    /// <summary>
    /// リザルトシーン演出
    /// </summary>
	public override IEnumerator RunUI(BattleResultNewControl battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
    {
        return base.RunUI(battleResultControl, new RankStepsFirst(this, battleResultControl, nextSceneSelector), isWin);
    }

    /// <summary>
    /// The rank panel slides in, then the rank steps run; the next-scene choice follows them.
    /// </summary>
    private IEnumerator RunRank(BattleResultNewControl battleResultControl, INextSceneSelector nextSceneSelector)
    {
        iTween.MoveTo(battleResultControl.RankInfo.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["RankInfo"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        yield return new WaitForSeconds(0.5f);

        // The rank points, then the streak bonus on top of them (a promotion series takes the
        // bonus into the points).
        if (battleResultControl.RankExpAdd != 0)
        {
            battleResultControl.AddRankExp();
            yield return new WaitForSeconds(1.5f);
        }
        if (battleResultControl.RankExpBonus > 0 && !battleResultControl.isPromoNow)
        {
            battleResultControl.AddRankExpBonus();
            yield return new WaitForSeconds(1.5f);
        }

        int rankBefore = battleResultControl.RankLvInit;
        int rankAfter = PlayerStaticData.UserRank;
        if (!battleResultControl.isPromoPrev && battleResultControl.isPromoNow)
        {
            // A promotion series begins.
            yield return StartCoroutine(battleResultControl.RunMatch());
        }
        else if (battleResultControl.isPromoPrev)
        {
            yield return StartCoroutine(battleResultControl.RunMatchUI());
            if (!battleResultControl.isPromoNow)
            {
                if (rankAfter > rankBefore)
                {
                    yield return StartCoroutine(RunPanel(battleResultControl, battleResultControl.RunRankUp()));
                }
                else
                {
                    yield return StartCoroutine(battleResultControl.RunFailed());
                }
            }
        }
        else if (rankAfter > rankBefore)
        {
            yield return StartCoroutine(RunPanel(battleResultControl, battleResultControl.RunTierUp()));
        }
        else if (rankAfter < rankBefore)
        {
            yield return StartCoroutine(RunPanel(battleResultControl, battleResultControl.RunRankDown()));
        }

        nextSceneSelector.Show();
    }

    /// <summary>
    /// Plays a rank panel and waits until the click on the background has closed it again.
    /// </summary>
    private IEnumerator RunPanel(BattleResultNewControl battleResultControl, IEnumerator panel)
    {
        battleResultControl.isRunUIStop = true;
        yield return StartCoroutine(panel);
        while (battleResultControl.isRunUIStop)
        {
            yield return null;
        }
    }

    /// <summary>The free match's next-scene choice, shown once the rank steps have run.</summary>
    private class RankStepsFirst : INextSceneSelector
    {
        private readonly RankMatchResultAnimationAgent m_agent;
        private readonly BattleResultNewControl m_battleResultControl;
        private readonly INextSceneSelector m_nextSceneSelector;

        public RankStepsFirst(RankMatchResultAnimationAgent agent, BattleResultNewControl battleResultControl, INextSceneSelector nextSceneSelector)
        {
            m_agent = agent;
            m_battleResultControl = battleResultControl;
            m_nextSceneSelector = nextSceneSelector;
        }

        public void Setup(bool isWin, GameObject parentObject)
        {
            m_nextSceneSelector.Setup(isWin, parentObject);
        }

        public void Show()
        {
            m_agent.StartCoroutine(m_agent.RunRank(m_battleResultControl, m_nextSceneSelector));
        }
    }
}
