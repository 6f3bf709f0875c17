/*
 * Plays the room-match result sequence as a coroutine and then sends the player back to the room.
 * RunUI first adds one to the stored win tally for this side or for the opponent, with draws
 * counting for neither. It then stages the win, lose or draw title, shrinks and fades it in with
 * sounds, fades in the background and arcane rings, and starts the title effect. After two
 * seconds, and after any reward dialog, it calls returnRoom. returnRoom splits replays, live
 * watching and played battles; a played battle whose normal end throws is rebuilt through
 * PrepareRoom from values kept in PlayerPrefs, and live watching waits in StartCheckState for the
 * battle counter to move on.
 */
using Tellalin.Extensions;
using Wizard;
using Wizard.RoomMatch;
using System.Collections;
using UnityEngine;

public class RoomMatchResultAnimationAgent : ResultAnimationAgent
{
	#region Methods

    public override IEnumerator RunUI(
        BattleResultNewControl battleResultControl, INextSceneSelector nextSceneSelector, bool isWin
    ){
        // Only decisive results touch the tallies. For example, a win with ROOM_MATCH_WIN_MINE at
        // 3 stores 4, and the opponent's count is left as it is.
        if (!battleResultControl.isDraw) {
            if (isWin) {
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_WIN_MINE, PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_WIN_MINE) + 1);
            } else {
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_WIN_ENEMY, PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_WIN_ENEMY) + 1);
            }
        }
        
        m_BattleCamera.m_CutInCamera.gameObject.SetActive(false);

        // Each branch turns on exactly one of the three titles and starts it at ten times size and
        // alpha 0, so the 0.2 s tween below can shrink it to scale 1 while it fades in. The
        // background colour also starts at alpha 0 so it can be faded in later.
        if (battleResultControl.isDraw) {
            battleResultControl.TitleWin.gameObject.SetActive(false);
            battleResultControl.TitleLose.gameObject.SetActive(false);
            battleResultControl.TitleDraw.gameObject.SetActive(true);
            battleResultControl.TitleDraw.transform.localScale = Vector3.one * 10;
            battleResultControl.TitleDraw.alpha = 0;
            battleResultControl.Bg.color = new Color32(0, 48, 16, 0);
            
            // A draw reuses the lose header sprite.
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
        // The panel is shown at once. The 0.1 s wait gives the staged scales and alphas a frame to
        // apply before any tween starts.
        battleResultControl.MainPanel.alpha = 1;
        yield return new WaitForSeconds(0.1f);

        if (battleResultControl.isDraw) {
            TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 1f);
            iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
        } else {
            // In this agent the achievement log is prepared only for wins and losses, not for
            // draws.
            battleResultControl.PrepareAchievementLog();
            if (isWin) {
                TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 1f);
                iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RESULT_YOUWIN);
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_JINGLE_WIN);
            } else {
                TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 1f);
                iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
            }
        }
        // The background fades only to 0.75 alpha over 0.5 s, so the battle stays faintly visible
        // behind it.
        TweenAlpha.Begin(battleResultControl.Bg.gameObject, 0.5f, 0.75f);
        yield return new WaitForSeconds(0.2f);
        // The arcane rings fade in over 0.5 s and ease out to scale 1 over 2 s. Their starting
        // scale is not set in this method.
        TweenAlpha.Begin(battleResultControl.ArcaneIn.gameObject, 0.5f, 1f);
        TweenAlpha.Begin(battleResultControl.ArcaneOut.gameObject, 0.5f, 1f);
        iTween.ScaleTo(battleResultControl.ArcaneIn.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.ScaleTo(battleResultControl.ArcaneOut.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        
        // リザルトのタイトル表示.
        if (battleResultControl.isDraw) {
            // The title is snapped to scale 1 and then grows linearly to 1.1 over 2 s, which
            // matches the 2-second wait below.
            GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_3, Vector3.zero, null);
            battleResultControl.TitleDraw.transform.localScale = Vector3.one;
            iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 2f, "islocal", true, "easetype", iTween.EaseType.linear));

        } else if (isWin) {
            GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_1, Vector3.zero, null);
            battleResultControl.TitleWin.transform.localScale = Vector3.one;
            iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 2f, "islocal", true, "easetype", iTween.EaseType.linear));

        } else {
            GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_2, Vector3.zero, null);
            battleResultControl.TitleLose.transform.localScale = Vector3.one;
            iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 2f, "islocal", true, "easetype", iTween.EaseType.linear));

        }
        // The special result info runs as its own coroutine and is not awaited here, so it
        // overlaps the rest of this sequence.
        if (battleResultControl.resultMsgWindowFlag) {
            StartCoroutine(battleResultControl.ShowSpecialResultInfo());
        }
        yield return new WaitForSeconds(2f);
        // false is passed here rather than isWin. When a dialog is shown, this polls once per
        // frame until isRewardWait clears, so the return to the room waits for the player.
        if (ShowRewardDialog(battleResultControl, false)) {
            while (battleResultControl.isRewardWait) {
                yield return null;
            }
        }
        returnRoom();
    }

    /// + summary
    /// ルームに戻る
    /// - summary
    private void returnRoom()
    {
        // There are three exits: a replay goes back to MyPage, a live watch waits for the next
        // battle, and a played battle returns to the room view.
        if (GameMgr.GetIns().IsWatchBattle) {
            if (GameMgr.GetIns().IsReplayBattle) {
                // BattleEnd runs as a coroutine on UIManager. Its callback opens MyPage on the
                // replay tab and recreates the replay dialog once the view change finishes.
                UIManager.GetInstance().StartCoroutine(GameMgr.GetIns().GetBattleCtrlIns().BattleEnd(() => {
                    UIManager.ChangeViewSceneParam param_ = new UIManager.ChangeViewSceneParam();
                    param_.MyPageMenuIndex         = (int)UIMyPage.TAB.REPLAY;
                    param_.IsCutCardMotion         = true;
                    param_.OnFinishChangeView      = () => { UIManager.GetInstance().CreateReplayDialog(); };
                    param_.IsUpdateFooterMenuTexture = true;
                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param_);
                }));
            } else {
                // Both controllers must really be PlayerControllerForWatching. The as cast yields
                // null for any other type, and the Reset calls below would then throw.
                PlayerControllerForWatching pcontroller = RoomBase.ConnectController.OwnCtrl as PlayerControllerForWatching;
                PlayerControllerForWatching ocontroller = RoomBase.ConnectController.OppoCtrl as PlayerControllerForWatching;

                pcontroller.ResetWatchHandler();
                ocontroller.ResetWatchHandler();

                // The watch path does not end the battle here. StartCheckState does that once a
                // new battle is counted.
                StartCoroutine(StartCheckState(pcontroller, ocontroller));
            }
        } else {
            // For a played battle, the total is counted first and the battle is then ended into
            // the Room view. Any exception from either step goes to the recovery path below.
            try {
                RoomBase.ConnectController.TotalBattleNum++;   // 通算戦数をインクリメント
                GameMgr.GetIns().GetBattleCtrlIns().BattleEnd(UIManager.ViewScene.Room);
            } catch (System.Exception) {
                // Recovery rebuilds the room from persisted values: owner or visitor from the
                // recovery info, then rule, room id, watch permission and convention flag from
                // PlayerPrefs. The keys must have been stored before the battle for this to
                // restore the same room.
                PrepareRoom(
                    Data.BattleRecoveryInfo.is_owner ? 
                        RoomConnectController.eMODE.OWNER
                        :
                        RoomConnectController.eMODE.VISITOR,
                    (RoomConnectController.eRule)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_RULE),
                    PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_ID),
                    PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.ROOM_MATCH_FRIEND_WATCH_PERMIT),
                    PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.ROOM_MATCH_IS_CONVENTION),
                    () => {
                        // The callback sets up the room again, counts the battle, restores the
                        // opponent's viewer id from the recovery info and retries BattleEnd. It
                        // then marks the room as recovered in BattleEnd's callback.
                        RoomBase.OnAlreadySetup();
                        RoomBase.ConnectController.TotalBattleNum++;
                        RoomBase.ConnectController.OppoCtrl.Target.ViewerId = Data.BattleRecoveryInfo.opponent_viewer_id;
                        GameMgr.GetIns().GetBattleCtrlIns().BattleEnd(UIManager.ViewScene.Room, () => {
                            RoomBase.GetInstance().isRecoveryRoom = true;
                        });
                    }
                );
            }
            
        }
    }

    /// + summary
    /// ルーム状態へ戻す 接続中であるので問題は極力発生させない
    /// - summary
    public void PrepareRoom(RoomConnectController.eMODE mode, RoomConnectController.eRule rule, int roomId, bool isPermitWatch, bool isConvention, System.Action callback)
    {
        // The loading indicator covers construction. The constructed controller is not stored in
        // this method, and the callback is invoked directly, so it must not be null.
        UIManager.GetInstance().createInSceneCenterLoading(true);
        RoomConnectController connectController = new RoomConnectController(
            roomId, mode, rule, isPermitWatch, isConvention
        );
        connectController.InitPlayerController();
        // Only convention rooms get a display ID, read back from PlayerPrefs.
        if (isConvention) {
            connectController.DisplayRoomID = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_DISPLAY_ID);
        }
		UIManager.GetInstance().closeInSceneCenterLoading();
        callback();
    }

    /// + summary
    /// ルーム状態へ戻す 接続中であるので問題は極力発生させない
    /// - summary
    private IEnumerator StartCheckState(PlayerControllerForWatching pcontroller, PlayerControllerForWatching ocontroller)
    {
        // Polls every frame while there is no connection or while the watched count still equals
        // the battle count. For example, with both at 2 it keeps waiting; when TotalBattleNum
        // becomes 3, it stores 3 as watched, resets both controllers' receive events and ends the
        // battle into the Room view.
        while (RoomBase.ConnectController == null || RoomBase.ConnectController.TotalWatchBattleNum == RoomBase.ConnectController.TotalBattleNum) {
            yield return null;
        }
        RoomBase.ConnectController.TotalWatchBattleNum = RoomBase.ConnectController.TotalBattleNum;
        pcontroller.ResetReceiveEvent();
        ocontroller.ResetReceiveEvent();
        GameMgr.GetIns().GetBattleCtrlIns().BattleEnd(UIManager.ViewScene.Room);
    }
    #endregion
}
