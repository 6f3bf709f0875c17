/*
 * Runs the rank-match variant of the shared Matching flow by supplying rank-battle network tasks
 * to the base class hooks. DoMatching sends the matching request, stores the result in its
 * callback, then calls onFinished. SendFinshBattleLoad reports that loading has finished and keeps
 * the returned load state. GetBattleFinishTask hands back the rank-battle finish task for the end
 * of the match.
 */
using System;
using Cute;
using Wizard;

/// <summary>
/// ランクマッチ用Matchingクラス
/// </summary>
public class Matching_RankMatch : Matching
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="obj">MonoBehaviourクラス、コルーチン用</param>
	public Matching_RankMatch(UnityEngine.MonoBehaviour obj = null) : base(null)
	{
		baseObj = obj;
	}

	/// <summary>
	/// init計測後のend_initまでの処理
	/// </summary>
	/// <param name="onFinished">終了時に実行する処理</param>
	/// <param name="need_init">ステータスが取得必要な場合1、それ以外0</param>
	protected override void DoMatching(System.Action onFinished, int need_init)
	{
		base.DoMatching(onFinished, need_init);
		var matchingTask = new RankBattleDoMatchingTask();
		// A default deck sends the class ID plus 90 instead of a deck ID (class 4 gives 94).
		matchingTask.SetParameter( isDefaultDeck? SelectClassId + 90:SelectDeckID , need_init);
		ConnectAPI(matchingTask, delegate(NetworkTask.ResultCode error)
		{
			DoMatchingResultSetting();

			onFinished.Call();
		});
	}

	/// <summary>
	/// 戦闘ロード完了を通知する
	/// </summary>
	protected override void SendFinshBattleLoad()
	{
		base.SendFinshBattleLoad();
		var finishLoadTask = new RankBattleFinishLoadTask();
		ConnectAPI(finishLoadTask, delegate(NetworkTask.ResultCode error)
		{
			//受信したローディング結果保存
			battleFinishLoadResultCode = (BattleFinishLoadResultCode)Data.DoMatchingDetail.data.finishLoadTask_MatchingState;
			OnFinishedLoadedTask(error);
		});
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
	public override void ReturnScene()
	{
		base.ReturnScene();
	}

	/// <summary>
	/// 戦闘終了APIタスクClass取得
	/// </summary>
	/// <returns>戦闘終了APIタスクClass</returns>
	protected override FinishTaskBase GetBattleFinishTask()
	{
		return new RankBattleFinishTask();
	}
}
