using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cute;
using Wizard;
using ExitGames.Client.Photon;

/// <summary>
/// Rank match result sequence: the free match's titles and class exp, then the rank points with
/// their streak bonus, and then the promotion series or the rank change the finish brought. The
/// rank up, rank down and tier up panels wait for a click on the background.
/// </summary>
public class RankMatchResultAnimationAgent : ResultAnimationAgent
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
        // The cut-in camera is turned off before any result element is shown, and RunUI never
        // turns it back on.
        m_BattleCamera.m_CutInCamera.gameObject.SetActive(false);
        // A draw is checked before isWin, so a draw always takes the draw branch whatever isWin
        // says. It reuses the lose header sprite.
        if (battleResultControl.isDraw)
        {
            battleResultControl.TitleWin.gameObject.SetActive(false);
            battleResultControl.TitleLose.gameObject.SetActive(false);
            battleResultControl.TitleDraw.gameObject.SetActive(true);
            // Each title starts at 10x scale and alpha 0 so the next step can shrink and fade it
            // in to full size.
            battleResultControl.TitleDraw.transform.localScale = Vector3.one * 10f;
            battleResultControl.TitleDraw.alpha = 0f;
            // All background colours have alpha 0. Bg is faded to 0.75 after the title appears.
            battleResultControl.Bg.color = new Color32(0, 48, 16, 0);
            battleResultControl.ResultTitle.spriteName = "result_top_lose";
        }
        else if (isWin)
        {
            battleResultControl.TitleWin.gameObject.SetActive(true);
            battleResultControl.TitleLose.gameObject.SetActive(false);
            battleResultControl.TitleDraw.gameObject.SetActive(false);
            battleResultControl.TitleWin.transform.localScale = Vector3.one * 10f;
            battleResultControl.TitleWin.alpha = 0f;
            battleResultControl.Bg.color = new Color32(32, 24, 0, 0);
            battleResultControl.ResultTitle.spriteName = "result_top_win";
        }
        else
        {
            battleResultControl.TitleWin.gameObject.SetActive(false);
            battleResultControl.TitleLose.gameObject.SetActive(true);
            battleResultControl.TitleDraw.gameObject.SetActive(false);
            battleResultControl.TitleLose.transform.localScale = Vector3.one * 10f;
            battleResultControl.TitleLose.alpha = 0f;
            battleResultControl.Bg.color = new Color32(0, 24, 48, 0);
            battleResultControl.ResultTitle.spriteName = "result_top_lose";
        }
        battleResultControl.MainPanel.alpha = 1f;

        yield return new WaitForSeconds(0.1f);

        if (battleResultControl.isDraw)
        {
            // The title fades in and shrinks from 10x to 1x over 0.2 s. A draw plays the lose
            // sounds.
            TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 1f);
            iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
        }
        else if (isWin)
        {
            TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 1f);
            iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RESULT_YOUWIN);
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_JINGLE_WIN);
        }
        else
        {
            TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 1f);
            iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
        }
        TweenAlpha.Begin(battleResultControl.Bg.gameObject, 0.5f, 0.75f);

        // This 0.2 s wait matches the title tween length, so the rings start once the title has
        // landed.
        yield return new WaitForSeconds(0.2f);

        TweenAlpha.Begin(battleResultControl.ArcaneIn.gameObject, 0.5f, 1.0f);
        TweenAlpha.Begin(battleResultControl.ArcaneOut.gameObject, 0.5f, 1.0f);
        // The rings ease to scale 1 over 2 s while fading in over 0.5 s.
        iTween.ScaleTo(battleResultControl.ArcaneIn.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.ScaleTo(battleResultControl.ArcaneOut.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

        if (battleResultControl.isDraw)
        {
            GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_3, Vector3.zero);
            // Scale is forced to 1 so the slow growth to 1.1 always starts from the same size. The
            // 2 s linear growth matches the 2.0 s wait below.
            battleResultControl.TitleDraw.transform.localScale = Vector3.one;
            iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.linear));
        }
        else if (isWin)
        {
            GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_1, Vector3.zero);
            battleResultControl.TitleWin.transform.localScale = Vector3.one;
            iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.linear));
        }
        else
        {
            GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_2, Vector3.zero);
            battleResultControl.TitleLose.transform.localScale = Vector3.one;
            iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.linear));
        }

        // 特別なリザルトメッセージがあるなら表示しておく
        if (battleResultControl.resultMsgWindowFlag)
        {
            // Runs as a separate coroutine on this agent and is never waited on, so it overlaps
            // the rest of the sequence.
            StartCoroutine(battleResultControl.ShowSpecialResultInfo());
        }

        yield return new WaitForSeconds(2.0f);

        // A draw never opens reward dialogs. Only the win title also blows up to 3x as it fades.
        if (battleResultControl.isDraw)
        {
            TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 0f);
            GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_BACK_3, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
        }
        else
        {
            if (ShowRewardDialog(battleResultControl))
            {
                // ShowRewardDialog sets isRewardWait when it opens a dialog. This loop polls every
                // frame and only continues once that flag is false again.
                while (battleResultControl.isRewardWait)
                {
                    yield return null;
                }
            }

            if (isWin)
            {
                TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 0f);
                iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one * 3f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
                GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_BACK_1, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
            }
            else
            {
                TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 0f);
                GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_BACK_2, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
            }
        }

        yield return new WaitForSeconds(0.2f);

        // Music follows isWin only, so isDraw plays no part in choosing it.
        if (isWin)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlayBGM(Bgm.BGM_TYPE.SYS_WIN_LOOP, 0f);
        }
        else
        {
            GameMgr.GetIns().GetSoundMgrIns().PlayBGM(Bgm.BGM_TYPE.SYS_LOSE_LOOP, 0f);
        }
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RESULT_WINDOW_APPER);

        // Panels slide back to their DefaultPosDict positions, staggered by 0, 0.1 and 0.3 s
        // delays. The last one ends at 0.8 s, inside the 1 s wait. All three keys must be present
        // in the dictionary.
        iTween.MoveTo(battleResultControl.ClassCharObj.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ClassCharObj"], "time", 0.5f, "delay", 0.1f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveTo(battleResultControl.ResultTitle.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ResultTitle"], "time", 0.5f, "delay", 0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveTo(battleResultControl.ClassInfo.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ClassInfo"], "time", 0.5f, "delay", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveTo(battleResultControl.RankInfo.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["RankInfo"], "time", 0.5f, "delay", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        yield return new WaitForSeconds(1f);

        if (isWin)
        {
            // リストでPathを渡したいならすでにあるリストを使う。ただし要素数がそれなりにあるのでサボらない。
            List<string> pathList = ResourcesManager.BattleListAssetPathList;
            // The win voice plays only on a win, after the panels are in place.
            GameMgr.GetIns().GetSoundMgrIns().PlayVoice(ClassCharaPrm.EmotionType.WIN,
                                        GameMgr.GetIns().GetDataMgrIns().GetPlayerSkinId(),
                                        pathList);
        }

        // Skipped entirely when no exp is gained. Otherwise it adds 0.5 + 10 × 0.05 + 0.5 = 1.5 s
        // of gauge sound before the selector.
        if (battleResultControl.ClassExpAdd > 0)
        {
            battleResultControl.AddClassExp();
            yield return new WaitForSeconds(0.5f);
            for (int i = 0; i < 10; i++)
            {
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RESULT_GAUGEUP);
                yield return new WaitForSeconds(0.05f);
            }
            yield return new WaitForSeconds(0.5f);
        }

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

        // The next-scene choice is offered only after every step above, reward dialogs included,
        // has finished.
        nextSceneSelector.Show();

        battleResultControl.PrepareAchievementLog();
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
}
