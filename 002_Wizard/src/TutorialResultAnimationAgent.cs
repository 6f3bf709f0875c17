/*
 * Plays the tutorial variant of the end-of-battle title animation and then, in tutorial battles,
 * moves the player on according to the current tutorial step. RunUI is a coroutine in timed
 * stages: it sets up the win, lose or draw title large and transparent, fades and shrinks it in
 * with sounds, then brings in ArcaneIn and ArcaneOut and a title effect. About 2.3 seconds in, it
 * schedules returnTutorial by name, which either ends the battle back to area select or reloads
 * user data and then switches to the scenario view.
 */
using Cute;
using Wizard;

public class TutorialResultAnimationAgent : ResultAnimationAgent 
{

#region Public Methods

	override public System.Collections.IEnumerator RunUI(BattleResultNewControl battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
	{
		this.m_BattleCamera.m_CutInCamera.gameObject.SetActive(false);

		// A draw is checked before isWin, so a draw shows the draw title even if isWin is true;
		// draws reuse the lose banner sprite.
		if (battleResultControl.isDraw) {
			battleResultControl.TitleWin.gameObject.SetActive(false);
			battleResultControl.TitleLose.gameObject.SetActive(false);
			battleResultControl.TitleDraw.gameObject.SetActive(true);
			// Each title starts at ten times its size with alpha 0, so the next stage can shrink
			// and fade it in to normal size.
			battleResultControl.TitleDraw.transform.localScale = UnityEngine.Vector3.one * 10;
			battleResultControl.TitleDraw.alpha = 0;
			battleResultControl.Bg.color = new UnityEngine.Color32(0x00, 0x30, 0x10, 0x00);
			battleResultControl.ResultTitle.spriteName = "result_top_lose";
		}else if (isWin) {
			battleResultControl.TitleWin.transform.localScale = UnityEngine.Vector3.one * 10;
			battleResultControl.TitleWin.gameObject.SetActive(true);
			battleResultControl.TitleLose.gameObject.SetActive(false);
			battleResultControl.TitleDraw.gameObject.SetActive(false);
			battleResultControl.TitleWin.alpha = 0;
			battleResultControl.Bg.color = new UnityEngine.Color32(0x20, 0x18, 0x00, 0x00);
			battleResultControl.ResultTitle.spriteName = "result_top_win";
		} else {
			battleResultControl.TitleLose.transform.localScale = UnityEngine.Vector3.one * 10;
			battleResultControl.TitleWin.gameObject.SetActive(false);
			battleResultControl.TitleLose.gameObject.SetActive(true);
			battleResultControl.TitleDraw.gameObject.SetActive(false);
			battleResultControl.TitleLose.alpha = 0;
			battleResultControl.Bg.color = new UnityEngine.Color32(0x00, 0x18, 0x30, 0x00);
			battleResultControl.ResultTitle.spriteName = "result_top_lose";
		}
		battleResultControl.MainPanel.alpha = 1;

		yield return new UnityEngine.WaitForSeconds(0.1f);

		if (battleResultControl.isDraw) {
			// The fade to alpha 1 and the shrink from 10 to 1 both take 0.2 seconds, matching the
			// wait that follows.
			TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 1);
			iTween.ScaleTo(battleResultControl.TitleDraw.gameObject,iTween.Hash("scale", UnityEngine.Vector3.one,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.easeInQuad));
			// Draws play the same two lose sounds as a loss.
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
		} else if (isWin) {
			TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 1);
			iTween.ScaleTo(battleResultControl.TitleWin.gameObject,iTween.Hash("scale", UnityEngine.Vector3.one,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.easeInQuad));
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RESULT_YOUWIN);
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_JINGLE_WIN);
		} else {
			TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 1);
			iTween.ScaleTo(battleResultControl.TitleLose.gameObject,iTween.Hash("scale", UnityEngine.Vector3.one,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.easeInQuad));
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
		}

		// The background fades toward 0.75 alpha over 0.5 seconds, so it is still fading when the
		// next stage starts 0.2 seconds later.
		TweenAlpha.Begin(battleResultControl.Bg.gameObject, 0.5f, 0.75f);

		yield return new UnityEngine.WaitForSeconds(0.2f);

		TweenAlpha.Begin(battleResultControl.ArcaneIn.gameObject, 0.5f, 1);
		TweenAlpha.Begin(battleResultControl.ArcaneOut.gameObject, 0.5f, 1);
		iTween.ScaleTo(battleResultControl.ArcaneIn.gameObject,iTween.Hash("scale", UnityEngine.Vector3.one,"time",2.0f,"islocal",true,"easetype",iTween.EaseType.easeOutExpo));
		iTween.ScaleTo(battleResultControl.ArcaneOut.gameObject,iTween.Hash("scale", UnityEngine.Vector3.one,"time",2.0f,"islocal",true,"easetype",iTween.EaseType.easeOutExpo));
		if (battleResultControl.isDraw) {
			GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_3, UnityEngine.Vector3.zero,null);
			battleResultControl.TitleDraw.transform.localScale = UnityEngine.Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleDraw.gameObject,iTween.Hash("scale", UnityEngine.Vector3.one*1.1f,"time",2.0f,"islocal",true,"easetype",iTween.EaseType.linear));
		} else if (isWin) {
			GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_1, UnityEngine.Vector3.zero, null);
			battleResultControl.TitleWin.transform.localScale = UnityEngine.Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleWin.gameObject,iTween.Hash("scale", UnityEngine.Vector3.one*1.1f,"time",2.0f,"islocal",true,"easetype",iTween.EaseType.linear));
		} else {
			GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_2, UnityEngine.Vector3.zero, null);
			battleResultControl.TitleLose.transform.localScale = UnityEngine.Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleLose.gameObject,iTween.Hash("scale", UnityEngine.Vector3.one*1.1f,"time",2.0f,"islocal",true,"easetype",iTween.EaseType.linear));
		}

		// By now 0.1 + 0.2 + 2.0 = 2.3 seconds have passed since RunUI began.
		yield return new UnityEngine.WaitForSeconds(2.0f);

		if (BattleMgrBase.isTutorial) {
			// Invoke calls by name, so renaming returnTutorial silently breaks this; it fires 2
			// seconds later, about 4.3 seconds after RunUI started.
			Invoke ("returnTutorial", 2.0f);
		}

		// Emotion ids are cleared whether or not the tutorial path was scheduled, and before
		// returnTutorial runs.
		GameMgr.GetIns().GetDataMgrIns().SetPlayerEmotionId(string.Empty);
		GameMgr.GetIns().GetDataMgrIns().SetEnemyEmotionId(string.Empty);
		yield break;
	}
#endregion

#region private Methods
	void returnTutorial ()
	{
		// Steps 1, 11 and 21 end the battle straight back to area select; step 100 first sends a
		// LoadTask; any other step does nothing and leaves the screen as it is.
		switch (Wizard.Data.Load.data.user_tutorial.tutorial_step) {
		case 1:
		case 11:
		case 21:
			GameMgr.GetIns().GetBattleCtrlIns().BattleEnd (UIManager.ViewScene.AreaSelect, null);
			break;
		case 100:
			var task = new Wizard.LoadTask ();
			task.SetParameter ();

			// The coroutine runs on this component, so this object must stay alive until the load
			// response arrives for the success handler to run.
			StartCoroutine (Toolbox.NetworkManager.Connect (task, OnRequestTutorialFinish, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true));
			break;
		default:
			break;
		}
	}
		
	void OnRequestTutorialFinish (NetworkTask.ResultCode successcode)
	{
		// After the load response, the first scene is built and a loading overlay shown before the
		// fade closes.
		ToolboxGame.SetUp.BuildFirstScene();
		UIManager.GetInstance().createInSceneLoading(false,false,true);
		UIManager.GetInstance().CreatFadeClose(()=>{
			UIManager.GetInstance().StartCoroutine(GameMgr.GetIns().GetBattleCtrlIns().BattleEnd(()=>{
				// 背景fade中にView変工面をされると見栄えが悪いので、Close->Closeの順の処理になっている
				UIManager.GetInstance().DestroyView(UIManager.ViewScene.AreaSelect);
				// Quest selection is cleared to 0 and the story type set to Tutorial3 before
				// switching to the scenario view.
				AreaSelectUI.SELECT_QUEST_ID = 0;
				AreaSelectUI.SELECT_CHAPTER = 0;
				AreaSelectUI._selectStoryType = AreaSelectUI.StoryType.Tutorial3;
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Scenario, null);
			}));
		});
	}
#endregion
}
