/*
 * Unity component that turns UI requests into server calls. Each public request method builds a
 * task, fills in its parameters and runs NetworkManager.Connect as a coroutine on this object. For
 * most requests the caller passes a GameObject and a message name, which are kept in shared
 * fields. The matching success handler then calls SendMessage on that object, so the caller's
 * method with that name runs. Quest starts instead lead into a fade and battle setup, and a
 * PlayerPrefs flag records whether a my-page request has happened.
 */
using UnityEngine;

using Cute;
using Wizard;
using Wizard.Scripts.Network.Task.Arena;
using Convention;
using LitJson;
using Wizard.Scripts.Network.Task.Arena.TwoPick;
using Wizard.Battle.Tutorial;
using Wizard.BattleMgr;
using Wizard.Battle.Recovery;

public class TaskManager : MonoBehaviour
{
	public const int DEFAULT_DECK_ID_OFFSET = 90;

	NetworkManager networkManager;
	/// <summary>
	/// Target of the pending callback. This field and returnMsg are overwritten by every request
	/// that sets them, so a success handler messages the caller of the most recent such request.
	/// </summary>
	GameObject returnSendObj;
	
	/// <summary>
	/// PlayerPrefs key for the my-page flag; it holds 1 after MyPageSend and 0 after NotMyPageSend.
	/// </summary>
	const string mypageSendTraceFlag_Key = "mypageSendTraceFlag";
	
	private static TaskManager main;

	/// <summary>
	/// Copied in StartQuestBattle so that OnQuestBattleRequestFinished knows whether to move on to
	/// the next battle; while it is false, the handler does nothing.
	/// </summary>
	private bool isBattleEnd = false;
	string returnMsg = string.Empty;
	void Awake()
	{
		// Each Awake replaces the static reference, so GetInstance returns the most recently
		// awakened TaskManager, and null before any has awoken.
		main = this;
	}

	public static TaskManager GetInstance()
	{
		return main;
	}

    NetworkManager getNetworkManager()
    {
        // Fetched from Toolbox on first use and cached; it is fetched again only while the cached
        // field is null.
        if (networkManager == null)
	    {
		    networkManager = Toolbox.NetworkManager;
	    }

        return networkManager;
    }
	//デッキ削除する
	public void deckDelete(GameObject sendObj , int deckNo,string msg,int classId){
		returnMsg = msg;
		returnSendObj = sendObj;
		
		// Convention mode swaps in the convention deck task. Both branches send the same
		// parameters and report to deleteOk, so only the task type differs.
		if(Offline.IsConventionMode)
		{
			DeckConventionUpdateTask task = new DeckConventionUpdateTask();
			task.SetParameter(deckNo,classId,0,DeckData.DEFAULT_SLEEVE_ID, string.Empty, true, null);
			StartCoroutine(getNetworkManager().Connect(task, this.deleteOk, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true));
		}
		else
		{
			DeckUpdateTask task = new DeckUpdateTask();
			task.SetParameter(deckNo,classId,0,DeckData.DEFAULT_SLEEVE_ID, string.Empty, true, null);
			StartCoroutine(getNetworkManager().Connect(task, this.deleteOk, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true));
		}
	}

	//デッキ削除ＯＫ！
	void deleteOk(NetworkTask.ResultCode ResultCode)
	{	
		//このメソッドを呼び出したオブジェクトのこのmsg内に処理を記載すると、通信がエラーじゃなかった場合に呼び出されます。
		returnSendObj.SendMessage(returnMsg);
	}

	//デッキネームを変更する
	public void deckNameChange(GameObject sendObj , int deckNo,string DeckName,string msg){
		returnMsg = msg;
		returnSendObj = sendObj;
		
		// Same convention-mode split as deckDelete: only the task type changes, and the deck
		// number and new name are sent either way.
		if(Offline.IsConventionMode)
		{
			DeckConventionNameUpdateTask task = new DeckConventionNameUpdateTask();
			task.SetParameter(deckNo,DeckName);
			StartCoroutine(getNetworkManager().Connect(task, this.NameChangeOk, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true));
		}
		else
		{
			DeckNameUpdateTask task = new DeckNameUpdateTask();
			task.SetParameter(deckNo,DeckName);
			StartCoroutine(getNetworkManager().Connect(task, this.NameChangeOk, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true));
		}
	}

	//Nameを変更OK
	void NameChangeOk(NetworkTask.ResultCode ResultCode)
	{	
		//このメソッドを呼び出したオブジェクトのこのmsg内に処理を記載すると、通信がエラーじゃなかった場合に呼び出されます。
		returnSendObj.SendMessage(returnMsg);
	}

	public void deckSleeveChange(GameObject sendObj, string msg, int deckNo, int sleeveId){
		returnMsg = msg;
		returnSendObj = sendObj;
		
		DeckUpdateSleeveTask task = new DeckUpdateSleeveTask();
		task.SetParameter(deckNo, sleeveId);
		// There is no convention-mode branch here, unlike delete and rename, so this always uses
		// DeckUpdateSleeveTask.
		StartCoroutine(getNetworkManager().Connect(task, this.SleeveOk, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true));
	}

	//Sleeve変更OK
	void SleeveOk(NetworkTask.ResultCode ResultCode)
	{	
		//このメソッドを呼び出したオブジェクトのこのmsg内に処理を記載すると、通信がエラーじゃなかった場合に呼び出されます。
		returnSendObj.SendMessage(returnMsg);
	}
	//メールの取得
	public void StartMailTop(GameObject sendObj, string msg){
		returnMsg = msg;
		returnSendObj = sendObj;
		MailTopTask task = new MailTopTask();
		task.SetParameter();
		StartCoroutine(getNetworkManager().Connect(task, this.mailtop, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true));
	}
		
	//メール情報取得正常時呼び出しメソッド
	void mailtop(NetworkTask.ResultCode ResultCode)
	{
		returnSendObj.SendMessage(returnMsg);
	}

	//メール情報取得正常時呼び出しメソッド
    void ReadMail(NetworkTask.ResultCode ResultCode)
	{
		returnSendObj.SendMessage(returnMsg);
	}

	//メール情報取得正常時呼び出しメソッド
	void UserData(NetworkTask.ResultCode ResultCode)
	{
		returnSendObj.SendMessage(returnMsg);
	}

	public void StartArenaTopTaskData(GameObject sendObj, string msg,int mode)
	{
		returnMsg = msg;
		returnSendObj = sendObj;

		// The mode argument selects which ArenaTopTaskBase subclass GetTaskInstance creates, so
		// one method serves each arena mode that factory handles.
		ArenaTopTaskBase task = ArenaTopTaskBase.GetTaskInstance(mode);
		task.SetParameter();
		StartCoroutine(getNetworkManager().Connect(task, this.ArenaTopTaskData, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true));
	}

	void ArenaTopTaskData(NetworkTask.ResultCode ResultCode)
	{
		returnSendObj.SendMessage(returnMsg);
	}

	public void StartArenaPrepareData(GameObject sendObj, string msg,int mode,int payType)
	{
		returnMsg = msg;
		returnSendObj = sendObj;

		// Uses the same mode-based factory as the top request; payType goes into the entry task's
		// parameters.
		ArenaEntryTaskBase task = ArenaEntryTaskBase.GetTaskInstance(mode);
		task.SetParameter(payType);
		StartCoroutine(getNetworkManager().Connect(task, this.ArenaPrepareData, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true));
	}

	void ArenaPrepareData(NetworkTask.ResultCode ResultCode)
	{
		returnSendObj.SendMessage(returnMsg);
	}

	public void StartArenaClassCharaChooseData(GameObject sendObj, string msg,int classId)
	{
		returnMsg = msg;
		returnSendObj = sendObj;

		ClassCharaChooseTask task = new ClassCharaChooseTask();
		task.SetParameter(classId);
		StartCoroutine(getNetworkManager().Connect(task, this.ArenaClassCharaChooseData, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true));
	}

	void ArenaClassCharaChooseData(NetworkTask.ResultCode ResultCode)
	{
		returnSendObj.SendMessage(returnMsg);
	}

	public void StartArenaCardChooseTaskData(GameObject sendObj, string msg,int mode,int selectedId)
	{
		returnMsg = msg;
		returnSendObj = sendObj;

		CardChooseTask task = new CardChooseTask();
		task.SetParameter(selectedId);
		StartCoroutine(getNetworkManager().Connect(task, this.ArenaCardChooseTaskData, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true));
	}

	void ArenaCardChooseTaskData(NetworkTask.ResultCode ResultCode)
	{
		returnSendObj.SendMessage(returnMsg);
	}

	public void StartArenaRetireTaskData(GameObject sendObj, string msg,int mode)
	{
		returnMsg = msg;
		returnSendObj = sendObj;

		// Retire also picks its task class by mode.
		ArenaRetireTaskBase task = ArenaRetireTaskBase.GetTaskInstance(mode);
		task.SetParameter();
		StartCoroutine(getNetworkManager().Connect(task, this.ArenaRetireTaskData, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true));
	}

	void ArenaRetireTaskData(NetworkTask.ResultCode ResultCode)
	{
		returnSendObj.SendMessage(returnMsg);
	}

	public void StartArenaFinishTaskData(GameObject sendObj, string msg,int mode)
	{
		returnMsg = msg;
		returnSendObj = sendObj;

		FinishTask task = new FinishTask();
		task.SetParameter();
		StartCoroutine(getNetworkManager().Connect(task, this.ArenaFinishTaskData, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true));
	}

	void ArenaFinishTaskData(NetworkTask.ResultCode ResultCode)
	{
		returnSendObj.SendMessage(returnMsg);
	}

	public void StartQuestBattle(QuestStartTask QSTask, bool is_battle_end)
	{
		// Stored before the request starts because the success handler reads it later, after the
		// coroutine completes.
		isBattleEnd = is_battle_end;
		StartCoroutine(Toolbox.NetworkManager.Connect(QSTask, this.OnQuestBattleRequestFinished, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true));
	}

	void OnQuestBattleRequestFinished(NetworkTask.ResultCode successcode)
	{
		// Runs a chain of steps: fade out, end the current battle, fade back in, then set up and
		// open the next battle. Each next step is passed as the completion callback of the step
		// before it.
		if(isBattleEnd){
			// ここに来る時は成功で終わったとき
			// フェイドアウト→フェイドイン
			GameMgr.GetIns().GetSoundMgrIns().StopAllBGM(0.5f);
			UIManager.GetInstance().CreatFadeClose(
						() => {
                             // The BattleEnd coroutine is started on UIManager, not on this
                             // component.
                             UIManager.GetInstance().StartCoroutine(GameMgr.GetIns().GetBattleCtrlIns().BattleEnd(() => {									
								UIManager.GetInstance().CreatFadeOpen(null);

								// Enemy data is set before the battle manager is chosen and before
								// the view changes to Battle.
								SetRematchParameter();

								// Only chapter 1 gets a story tutorial battle manager, picked by
								// quest class id 1 to 7. Any other chapter or class id leaves the
								// battle manager already set on GameMgr in place.
								if(AreaSelectUI.SELECT_CHAPTER == 1){
                                    switch(AreaSelectUI.SELECT_QUEST_CLASS_ID)
                                    {
                                        case 1:
                                            GameMgr.GetIns().SetBattleMgr(new StoryTutorialElfBattleMgr(new MidBattleTutorialBattleMgrContentsCreator(new NullRecoveryRecordManager())));
                                            break;
                                        case 2:
                                            GameMgr.GetIns().SetBattleMgr(new StoryTutorialRoyalBattleMgr(new MidBattleTutorialBattleMgrContentsCreator(new NullRecoveryRecordManager())));
                                            break;
                                        case 3:
                                            GameMgr.GetIns().SetBattleMgr(new StoryTutorialWitchBattleMgr(new MidBattleTutorialBattleMgrContentsCreator(new NullRecoveryRecordManager())));
                                            break;
                                        case 4:
                                            GameMgr.GetIns().SetBattleMgr(new StoryTutorialDragonBattleMgr(new MidBattleTutorialBattleMgrContentsCreator(new NullRecoveryRecordManager())));
                                            break;
                                        case 5:
                                            GameMgr.GetIns().SetBattleMgr(new StoryTutorialNecromancerBattleMgr(new MidBattleTutorialBattleMgrContentsCreator(new NullRecoveryRecordManager())));
                                            break;
                                        case 6:
                                            GameMgr.GetIns().SetBattleMgr(new StoryTutorialVampireBattleMgr(new MidBattleTutorialBattleMgrContentsCreator(new NullRecoveryRecordManager())));
                                            break;
                                        case 7:
                                            GameMgr.GetIns().SetBattleMgr(new StoryTutorialBishopBattleMgr(new MidBattleTutorialBattleMgrContentsCreator(new NullRecoveryRecordManager())));
                                            break;
                                    }
								}

						        // The Battle view is opened with the card introduction shown.
						        UIManager.ChangeViewSceneParam changesceneParam = new UIManager.ChangeViewSceneParam();
						        changesceneParam.IsShow_CardIntroduction = true;
						
								UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Battle, changesceneParam);
						}));
			});

		
		}
	}

	// 再戦用の敵情報を設定
	void SetRematchParameter()
	{
		// Copies the enemy chosen on the area select screen from AreaSelectUI's static fields into
		// DataMgr. The sleeve is always the default one, and class data is loaded last, after the
		// id and deck are set.
		DataMgr dataMgr = GameMgr.GetIns().GetDataMgrIns();
		dataMgr.SetEnemyCharaId(AreaSelectUI.SELECT_QUEST_ENEMY_CLASS_ID);
		dataMgr.SetCurrentEnemyDeckDataFromAIDeck(
			AreaSelectUI.SELECT_QUEST_ENEMY_CLAN_ID,
			AreaSelectUI.SELECT_QUEST_ENEMY_AI_DECK_LEVEL,
			AreaSelectUI.SELECT_QUEST_ENEMY_AI_LOGIC_LEVEL,
			AreaSelectUI.SELECT_QUEST_ENEMY_AI_MAX_LIFE);
		dataMgr.SetEnemySleeveId(DeckData.DEFAULT_SLEEVE_ID);
		dataMgr.LoadEnemyClassData();
	}

	public static void GetErrorMsgFromCode(int code, out string msg, out string title)
	{
		// The format "0000" pads to at least four digits: code 12 gives the keys Error_0012 and
		// ErrorHeader_0012, while 12345 stays Error_12345.
		string msg_key = "Error_" + code.ToString("0000");
		string title_key = "ErrorHeader_" + code.ToString("0000");
		
		msg = Wizard.Data.SystemText.Get(msg_key);
		title = Wizard.Data.SystemText.Get(title_key);
	}
    public void ClearLastLogKey()
	{
		// Once the log key is cleared, the my-page flag is reset to 0, so IsMyPageSend returns
		// false until MyPageSend runs again.
		LocalLog.ClearLastLogKey();
		
		//キーを消したらマイページ通知送らないとダメかと思う。
		NotMyPageSend();
	}
	
	//マイページ通信があったよって印つける
	public void MyPageSend()
	{
		PlayerPrefs.SetInt(mypageSendTraceFlag_Key, 1);
	}
	
	//マイページ通信なかったので印をけす
	public void NotMyPageSend()
	{
		PlayerPrefs.SetInt(mypageSendTraceFlag_Key, 0);
	}
	
	//マイページ通信あった？
	public bool IsMyPageSend()
	{
		// PlayerPrefs reads a missing key as 0, so this is false until MyPageSend has stored 1;
		// only the value 1 counts as true.
		return (PlayerPrefs.GetInt(mypageSendTraceFlag_Key) == 1 ? true : false);
	}

    // ゲームメニューでホームに戻る際に使用
    private void BackToHome()
    {
        // Ends the battle with the MyPage view as the target and no completion callback.
        GameMgr.GetIns().GetBattleCtrlIns().BattleEnd(UIManager.ViewScene.MyPage, null);
    }

	public void StartLoadQuestDataDebug()
	{
		Wizard.QuestInfoTask QITask = new Wizard.QuestInfoTask();
		// OnRequestFinishedEmpty is the success handler, so no caller is notified when the quest
		// info arrives.
		StartCoroutine(Toolbox.NetworkManager.Connect(QITask, BaseTask.OnRequestFinishedEmpty, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true));
	}
}
