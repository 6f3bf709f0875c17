/*
 * Sends the finish request for a multiplayer battle and shows a retry dialog whenever it fails.
 * SendMatchingFinish stores the task and both callbacks, then fills the task from the battle
 * manager's evolution counts and turn count and from the player's class id. It then starts the
 * connection on BattleCoroutine. Each failure calls the caller's failure callback and then swaps
 * in a fresh dialog. That dialog's first button resends the same stored task, and its second ends
 * the battle toward MyPage. SendMatchingFinish must run before any retry, because retries read the
 * stored fields.
 */
using UnityEngine;
using System;
using Cute;

//バトル終了送信コード.
public class BattleFinishSendBase
{
	//API用パラメータ
	//--------------------------------------------------

	//バトル終了必ず送る用の変数.
	private FinishTaskBase _finishTaskBase;

	//成功してきた時.
	private System.Action<Cute.NetworkTask.ResultCode> _onSuccess;

	//失敗してきた時.
	private System.Action<Cute.NetworkTask.ResultCode> _onFailed;

	//--------------------------------------------------


	//他に参照しておく実体.
	//--------------------------------------------------
	private Cute.NetworkManager _networkManager;

	//--------------------------------------------------


	//バトルマネージャー.
	private NetworkBattleManagerBase _networkBattleMgr;

	//通信用ダイアログ
	private DialogBase _errorDialog;


	//--------------------------------------------------

	//初期化.
	public BattleFinishSendBase( NetworkBattleManagerBase mgr )
	{
		//実体を参照しておく.
		_networkManager = Cute.Toolbox.NetworkManager;
		_networkBattleMgr = mgr;
	}



	//マルチバトル終了を送信する
	public void SendMatchingFinish( FinishTaskBase finishTaskBase, System.Action<Cute.NetworkTask.ResultCode> callbackOnSuccess, System.Action<Cute.NetworkTask.ResultCode> callbackOnFailed )
	{
		// Kept so every retry from the dialog resends this same task object with the parameters
		// already set on it.
		_finishTaskBase = finishTaskBase;
		// The built-in HTTP status popup is turned off so this class's own retry dialog handles
		// that failure instead.
		finishTaskBase.SkipCuteHttpStatusErrorPopup();
		//data登録.
		SettingFinishBattleParameter( finishTaskBase );

		//保存.
		_onSuccess = callbackOnSuccess;
		_onFailed = callbackOnFailed;

		//スタート.
		StartMatchingFinish();
	}


	//マルチバトル終了スタート.
	private void StartMatchingFinish()
	{
		// Success goes straight to the caller's callback. Both kinds of failure go through this
		// class's handlers, which open the retry dialog.
		BattleCoroutine.GetInstance().StartCoroutine( _networkManager.Connect( (Cute.NetworkTask) _finishTaskBase, _onSuccess, OnFailedResult, OnFailedResultErrorCode, true, false, true ) );
	}



	//必要なパラメータセット.
	private void SettingFinishBattleParameter( FinishTaskBase data )
	{
		//自分の進化回数ゲット.
		int my_evolve_count = _networkBattleMgr.BattlePlayer._cumulativeEvolutionCount;
		//敵の進化回数ゲット.
		int enemy_evolve_count = _networkBattleMgr.BattleEnemy._cumulativeEvolutionCount;

		//セット.
		DataMgr mgr = GameMgr.GetIns().GetDataMgrIns();
		// The class id comes from DataMgr, not from the battle manager. The task also keeps it in
		// classId for use when it parses the response.
		data.SettingFinishBattleParameter( mgr.GetPlayerClassId(), _networkBattleMgr.TurnCount, my_evolve_count, enemy_evolve_count );
	}


	//失敗してきた時.
	private void OnFailedResult( Cute.NetworkTask.ResultCode error )
	{
		//ログ.
		Wizard.LocalLog.AccumulateTraceLog( "BattleFinishSendBase OnFailedResult" );

		//失敗時に呼んで欲しい処理.
		_onFailed.Call( error );

		//ダイアログ関係.
		Wizard.SystemText text = Wizard.Data.SystemText;
		//既に開いていたら、消しておく.
		if( _errorDialog != null )
		{
			// A retry that fails again would otherwise leave the previous dialog open under the
			// new one.
			_errorDialog.Close();
		}
		// The caller's failure callback has already run by this point, so it sees every failed
		// attempt, including retries.
		_errorDialog = UIManager.GetInstance().CreateDialogClose( false );
		_errorDialog.SetTitleLabel( text.Get( "Error_0002" ) );//通信エラー.
		_errorDialog.SetText( text.Get( "Error_0012" ), false );//もう1度通信を行いますか？.
		SettingDialogButtonEvent( _errorDialog );
	}


	//失敗してきた時.
	private void OnFailedResultErrorCode( int code )
	{
		//ログ.
		Wizard.LocalLog.AccumulateTraceLog( "BattleFinishSendBase OnFailedResultErrorCode " + code );

		//失敗時に呼んで欲しい処理.
		_onFailed.Call( (Cute.NetworkTask.ResultCode)code );

		//既に開いていたら、消しておく.
		if( _errorDialog != null )
		{
			// Same reason as in OnFailedResult: close the earlier dialog so two never stack.
			_errorDialog.Close();
		}

		//エラーダイアログ.
		_errorDialog = Wizard.ErrorDialog.Dialog.Create( code );

		//ボタン送りイベントセット.
		SettingDialogButtonEvent( _errorDialog );
	}


	//ダイアログのボタンイベントセット.
	private void SettingDialogButtonEvent( DialogBase dialog )
	{
		//ダイアログ関係.
		Wizard.SystemText text = Wizard.Data.SystemText;

		// The third text is null, so the dialog shows only the retry and cancel buttons.
		dialog.SetButtonText( text.Get( "Battle_0301" ), text.Get( "Battle_0202" ), null );//もう一度通信を行う　キャンセルしてマイページにもどる.
		dialog.SetButtonLayout( DialogBase.ButtonLayout.BlueBtn_GrayBtn );
		dialog.SetFadeButtonEnabled( false );
		dialog.ClickSe_Btn2 = Se.TYPE.SYS_BTN_CANCEL_TRANS;

		//送りイベントセット.
		dialog.onPushButton1 += ( ) => {
			// Parameters are not recomputed. The stored task and callbacks are sent again as they
			// were.
			StartMatchingFinish();
		};
		dialog.onPushButton2 += ( ) => {
			// Gives up on sending, ends the battle and returns to MyPage.
			GameMgr.GetIns().GetBattleCtrlIns().BattleEnd( UIManager.ViewScene.MyPage, null );
		};
	}


}
