/*
 * Runs the two-pick arena variant of the shared Matching flow by supplying two-pick network tasks
 * to the base class hooks. DoMatching sends the matching request, and its callback stores the
 * result before invoking onFinished. SendFinshBattleLoad reports that loading has finished and
 * saves the returned load state before OnFinishedLoadedTask runs. Timeouts show a retry dialog
 * with two-pick text keys, and ChangeScene returns to the TwoPick view.
 */
using System;
using Cute;
using Wizard;
using Wizard.Scripts.Network.Task.Arena.TwoPick;

/// <summary>
/// Matching_TwoPickクラス
/// </summary>
public class Matching_TwoPick : Matching
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="obj">MonoBehaviourクラス、コルーチン用</param>
	public Matching_TwoPick(UnityEngine.MonoBehaviour obj = null) : base(null)
	{
		baseObj = obj;
		ErrorDialogReturnText		= Data.SystemText.Get("Battle_0429");
	}
	/// <summary>
	/// init計測後のend_initまでの処理
	/// </summary>
	/// <param name="onFinished">終了時に実行する処理</param>
	/// <param name="need_init">ステータスが取得必要な場合1、それ以外0</param>
	protected override void DoMatching(Action onFinished, int need_init)
	{
		base.DoMatching(onFinished, need_init);
		var matchingTask = new DoMatchingTask();
		// A default deck sends the class ID plus 90 in place of the deck ID (class 5 gives 95);
		// otherwise SelectDeckID is sent.
		matchingTask.SetParameter(isDefaultDeck ? SelectClassId + 90 : SelectDeckID, need_init);
		ConnectAPI(matchingTask, delegate(NetworkTask.ResultCode error)
		{
			DoMatchingResultSetting();

			// onFinished is invoked directly here, so it must not be null; invoking a null
			// delegate throws NullReferenceException.
			onFinished();
		});
	}

	/// <summary>
	/// 戦闘ロード完了を通知する
	/// </summary>
	protected override void SendFinshBattleLoad()
	{
		base.SendFinshBattleLoad();
		var finishLoadTask = new FinishLoadTask();
		ConnectAPI(finishLoadTask, delegate(NetworkTask.ResultCode error)
		{
			//受信したローディング結果保存
			battleFinishLoadResultCode = (BattleFinishLoadResultCode)Data.DoMatchingDetail.data.finishLoadTask_MatchingState;
			OnFinishedLoadedTask(error);
		});
	}

	/// <summary>
	/// timeoutノーティス付きエラーメッセージ
	/// </summary>
	protected override void TimeOutMessage()
	{
		ErrorDialogWithRetry(Data.SystemText.Get("Battle_0461"), Data.SystemText.Get("Battle_0412"));
	}

	/// <summary>
	/// 切断処理
	/// </summary>
	///  <param name="onDisconnected">切断後の処理</param>
	protected override void DisConnect(Action onDisconnected)
	{
		base.DisConnect(onDisconnected);
		onDisconnected.Call();
	}

	/// <summary>
	/// 遷移処理
	/// </summary>
	protected override void ChangeScene()
	{
		UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
		// Both the matching and battle loading overlays close only after the view change to
		// TwoPick has finished.
		param.OnFinishChangeView = ( () =>
		{
			// ローディング終了
			UIManager.GetInstance().closeInSceneLoadingMatching();
			UIManager.GetInstance().closeInSceneLoadingBattle();
		});
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.TwoPick, param);
	}

	/// <summary>
	/// 戦闘終了APIタスクClass取得
	/// </summary>
	/// <returns>戦闘終了APIタスクClass</returns>
	protected override FinishTaskBase GetBattleFinishTask()
	{
		return new TwoPickFinishBattleTask();
	}
}
