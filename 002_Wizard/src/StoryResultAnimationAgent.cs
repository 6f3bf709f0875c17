/*
 * Plays the story-mode result sequence as a coroutine and ends by calling FinishResult. The
 * opening matches the room-match agent: the title is staged, shrinks and fades in with sounds, and
 * the background, arcane rings and title effect follow. After two seconds the title leaves. On a
 * loss, a one-time hint dialog may block the sequence until it is closed. Then the result music
 * starts, the panels slide into place, the win voice plays, any class exp gauge animates, and the
 * next-scene selector or reward check runs before the reward dialog. _CreateDialogStoryLose sets
 * _isDialogStoryLoseOpen, the dialog's OnClose clears it, and RunUI polls it.
 */
using Tellalin.Extensions;
using Wizard;
using System.Collections;
using UnityEngine;

public class StoryResultAnimationAgent : ResultAnimationAgent
{
    #region Fields

    /// <summary>
    /// Set true while the loss hint dialog is open. RunUI waits on this flag, and only the dialog's
    /// OnClose handler clears it.
    /// </summary>
    private bool _isDialogStoryLoseOpen;

    #endregion


    #region Properties

    #endregion


    #region Methods

    public override IEnumerator RunUI(
        BattleResultNewControl battleResultControl, INextSceneSelector nextSceneSelector, bool isWin
    ){
        m_BattleCamera.m_CutInCamera.gameObject.SetActive(false);

        // Only one title is enabled, at scale 10 and alpha 0, for the shrink-in tween. A draw
        // reuses the lose header sprite.
        if (battleResultControl.isDraw) {
            battleResultControl.TitleWin.gameObject.SetActive(false);
            battleResultControl.TitleLose.gameObject.SetActive(false);
            battleResultControl.TitleDraw.gameObject.SetActive(true);
            battleResultControl.TitleDraw.transform.localScale = Vector3.one * 10;
            battleResultControl.TitleDraw.alpha = 0;
            battleResultControl.Bg.color = new Color32(0, 48, 16, 0);

            battleResultControl.ResultTitle.spriteName = "result_top_lose";
        } else if (isWin) {
            battleResultControl.TitleWin.transform.localScale = Vector3.one * 10;
            battleResultControl.TitleWin.gameObject.SetActive(true);
            battleResultControl.TitleLose.gameObject.SetActive(false);
            battleResultControl.TitleDraw.gameObject.SetActive(false);
            battleResultControl.TitleWin.alpha = 0;
            battleResultControl.Bg.color = new Color32(32, 24, 0, 0);

            battleResultControl.ResultTitle.spriteName = "result_top_win";
        } else {
            battleResultControl.TitleLose.transform.localScale = Vector3.one * 10;

            battleResultControl.TitleWin.gameObject.SetActive(false);
            battleResultControl.TitleLose.gameObject.SetActive(true);
            battleResultControl.TitleDraw.gameObject.SetActive(false);
            battleResultControl.TitleLose.alpha = 0;
            battleResultControl.Bg.color = new Color32(0, 24, 48, 0);

            battleResultControl.ResultTitle.spriteName = "result_top_lose";
        }
        // The panel is shown immediately, and the 0.1 s wait lets the staged values apply before
        // the tweens begin.
        battleResultControl.MainPanel.alpha = 1;
        yield return new WaitForSeconds(0.1f);

        // Unlike the room-match agent, the achievement log is not prepared here; it is prepared
        // near the end for every outcome.
        if (battleResultControl.isDraw) {
            TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 1f);
            iTween.ScaleTo(
                battleResultControl.TitleDraw.gameObject,
                iTween.Hash(
                    "scale", Vector3.one,
                    "time", 0.2f,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeInQuad
                )
            );
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
        }  else if (isWin) {
            TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 1f);
            iTween.ScaleTo(
                battleResultControl.TitleWin.gameObject,
                iTween.Hash(
                    "scale", Vector3.one,
                    "time", 0.2f,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeInQuad
                )
            );
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RESULT_YOUWIN);
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_JINGLE_WIN);
        } else {
            TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 1f);
            iTween.ScaleTo(
                battleResultControl.TitleLose.gameObject,
                iTween.Hash(
                    "scale", Vector3.one,
                    "time", 0.2f,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeInQuad
                )
            );
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
        }
        // The background fades to 0.75 alpha, not fully opaque.
        TweenAlpha.Begin(battleResultControl.Bg.gameObject, 0.5f, 0.75f);
        yield return new WaitForSeconds(0.2f);
        // The rings fade in over 0.5 s and ease out to scale 1 over 2 s.
        TweenAlpha.Begin(battleResultControl.ArcaneIn.gameObject, 0.5f, 1f);
        TweenAlpha.Begin(battleResultControl.ArcaneOut.gameObject, 0.5f, 1f);
        iTween.ScaleTo(
            battleResultControl.ArcaneIn.gameObject,
            iTween.Hash(
                "scale", Vector3.one,
                "time", 2f,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutExpo
            )
        );

        iTween.ScaleTo(
            battleResultControl.ArcaneOut.gameObject,
            iTween.Hash(
                "scale", Vector3.one,
                "time", 2f,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutExpo
            )
        );

        // リザルトのタイトル表示.
        if (battleResultControl.isDraw) {
            // The title snaps to scale 1 and grows linearly to 1.1 over 2 s, matching the 2-second
            // wait below.
            GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_3, Vector3.zero, null);
            battleResultControl.TitleDraw.transform.localScale = Vector3.one;
            iTween.ScaleTo(
                battleResultControl.TitleDraw.gameObject,
                iTween.Hash(
                    "scale", Vector3.one * 1.1f,
                    "time", 2f,
                    "islocal", true,
                    "easetype", iTween.EaseType.linear
                )
            );

        } else if (isWin) {
            GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_1, Vector3.zero, null);
            battleResultControl.TitleWin.transform.localScale = Vector3.one;
            iTween.ScaleTo(
                battleResultControl.TitleWin.gameObject,
                iTween.Hash(
                    "scale", Vector3.one * 1.1f,
                    "time", 2f,
                    "islocal", true,
                    "easetype", iTween.EaseType.linear
                )
            );

        } else {
            GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_2, Vector3.zero, null);
            battleResultControl.TitleLose.transform.localScale = Vector3.one;
            iTween.ScaleTo(
                battleResultControl.TitleLose.gameObject,
                iTween.Hash(
                    "scale", Vector3.one * 1.1f,
                    "time", 2f,
                    "islocal", true,
                    "easetype", iTween.EaseType.linear
                )
            );
        }
        // The special info coroutine runs alongside the rest of the sequence and is not awaited.
        if (battleResultControl.resultMsgWindowFlag) {
            StartCoroutine(battleResultControl.ShowSpecialResultInfo());
        }
        yield return new WaitForSeconds(2f);

        // A draw fades its title out and starts the draw back effect parented to AnchorBottom. The
        // loss dialog is never offered for draws.
        if (battleResultControl.isDraw) {
            TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 0f);
            GameMgr.GetIns().GetEffectMgrIns().Start(
                EffectMgr.EffectType.CMN_RESULT_BACK_3, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject
            );
        } else {
            // 状態を判定して「敗北時のみ表示」のセリフを表示する
            if (!isWin && _CreateDialogStoryLose(GameMgr.GetIns().GetDataMgrIns().SelectedClassCharID)) {
                // The && short-circuits, so the dialog is only built on a loss. When it is shown,
                // this polls each frame until OnClose clears the flag.
                while (_isDialogStoryLoseOpen) {
                    yield return null;
                }
            }

            // A win title also scales up to 3 while fading out; a lose title only fades.
            if (isWin) {
                TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 0f);
                iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one * 3f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
                GameMgr.GetIns().GetEffectMgrIns().Start(
                EffectMgr.EffectType.CMN_RESULT_BACK_1, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject
            );
            } else {
                TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 0f);
                GameMgr.GetIns().GetEffectMgrIns().Start(
                    EffectMgr.EffectType.CMN_RESULT_BACK_2, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject
                );
            }
        }

        // isWin alone picks the music, so a draw plays the lose loop unless isWin was passed true.
        yield return new WaitForSeconds(0.2f);
        if (isWin) {
            GameMgr.GetIns().GetSoundMgrIns().PlayBGM(Bgm.BGM_TYPE.SYS_WIN_LOOP);
        } else {
            GameMgr.GetIns().GetSoundMgrIns().PlayBGM(Bgm.BGM_TYPE.SYS_LOSE_LOOP);
        }
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RESULT_WINDOW_APPER);
        // The three panels slide back to positions stored in DefaultPosDict, in the order title
        // (0.0 s delay), character (0.1 s), then class info (0.3 s). A missing key would throw.
        iTween.MoveTo(battleResultControl.ClassCharObj.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ClassCharObj"], "time", 0.5f, "delay", 0.1f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveTo(battleResultControl.ResultTitle.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ResultTitle"], "time", 0.5f, "delay", 0.0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveTo(battleResultControl.ClassInfo.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ClassInfo"], "time", 0.5f, "delay", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        yield return new WaitForSeconds(1.0f);
        if (isWin) {
            // The voice id comes from the player's WIN emotion entry, and only wins play a voice.
            string playerVoiceId = GameMgr.GetIns().GetDataMgrIns().GetPlayerEmotionData()[ClassCharaPrm.EmotionType.WIN].voice_id;
            GameMgr.GetIns().GetSoundMgrIns().PlayVoiceByKey(playerVoiceId, false);
        }
        // Both emotion ids are cleared to empty for every outcome.
        GameMgr.GetIns().GetDataMgrIns().SetPlayerEmotionId(string.Empty);
        GameMgr.GetIns().GetDataMgrIns().SetEnemyEmotionId(string.Empty);

        // This step is skipped when ClassExpAdd is zero or negative. Otherwise the gauge starts,
        // and 10 gauge-up sounds play 0.05 s apart between two 0.5 s pauses, about 1.5 s in all.
        if (battleResultControl.ClassExpAdd > 0) {
            battleResultControl.AddClassExp();
            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < 10; i++)
            {
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RESULT_GAUGEUP);
                yield return new WaitForSeconds(0.05f);
            }
            yield return new WaitForSeconds(0.5f);
        }
        // The selector is shown for a loss or for any chapter other than 1. A chapter 1 win skips
        // it and only runs RewardCheck, and only when StoryClearFlagBefore is nonzero.
        if (AreaSelectUI.SELECT_CHAPTER != 1 || !isWin) {
            nextSceneSelector.Show();
        }
        else {
            if (battleResultControl.StoryClearFlagBefore != 0) {
                battleResultControl.RewardCheck();
            }
        }
        // The achievement log is prepared here for all three outcomes, after the selector or
        // reward check.
        battleResultControl.PrepareAchievementLog();
        // isWin is passed through to the reward dialog. When one is shown, FinishResult waits
        // until isRewardWait clears.
        if (ShowRewardDialog(battleResultControl, isWin)) {
            while (battleResultControl.isRewardWait) {
                yield return null;
            }
        }
        battleResultControl.FinishResult();
    }

    /// <summary>
    /// Returns false without creating anything when the chapter check fails for the class ID passed
    /// in. Otherwise it opens a small dialog with a single OK button, sets the open flag and
    /// returns true, so a true result always means RunUI has a flag to wait on.
    /// </summary>
    private bool _CreateDialogStoryLose(int exceptClassID) {
        // 引数のキャラを除いた戦闘可能キャラが最初のチャプターをクリア済みの場合は表示しない
        if (!AreaSelectUtility.CheckChapterNotCleared(exceptClassID)) {
            return false;
        }

        // All dialog strings are looked up by key from the system text table.
        SystemText systemText = Data.SystemText;

        // 敗北時のセリフのダイアログを作成して表示する
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
        dialog.SetSize(DialogBase.Size.S);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        dialog.SetTitleLabel(systemText.Get("Story_0052"));
        dialog.SetButtonText(systemText.Get("Common_0004"));
        dialog.SetText(systemText.Get("Story_0051"));

        // 閉じるイベント登録
        _isDialogStoryLoseOpen = true;
        // The handler is the only place the flag is cleared, so the dialog must raise OnClose for
        // RunUI to continue.
        dialog.OnClose += () => {
            _isDialogStoryLoseOpen = false;
        };
        return true;
    }

    #endregion
}

    #region Structs, Enums

    #endregion
