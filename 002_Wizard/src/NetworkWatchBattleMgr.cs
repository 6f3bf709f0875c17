/*
 * Runs a network battle for a spectator. The constructor swaps in watch-specific touch control,
 * battle data, receiver, card-setup and operation-receive objects. It also hooks the inherited
 * disconnect display checkers to display methods and creates the watcher disconnect and leave
 * checkers. Turn-end sending, first-recovery setup, skill-target recovery and menu-button
 * visibility are empty overrides, and the turn-end button is forced off at opening. Received
 * retire and special-win results set JudgeResultReceiveCode and start the ending. FinishBattleSend
 * acts once per instance and turns the result code into queued end-of-game effects.
 */
using System.Collections;
using System.Collections.Generic;
using Wizard.Battle.CameraManager;
using Wizard.Battle.Resource;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard.BattleMgr;
using static Wizard.Data;
using Wizard.Extensions;
using Wizard.Log;
using Wizard.RoomMatch;
using Wizard.Text;
using UnityEngine;

public class NetworkWatchBattleMgr : NetworkBattleManagerBase
{
	public WatcherDisconnectChecker watcherDisconnectChecker;
	public WatcherLeaveChecker watcherLeaveChecker;
	/// <summary>
	/// Both the watcher-disconnect and competitor-leave dialogs are stored here, so whichever was
	/// created last is the one the erase branch of either method closes.
	/// </summary>
	public DialogBase disconnectDialog;
	/// <summary>
	/// Set by the first FinishBattleSend call so every later call returns at once; nothing in this
	/// class clears it.
	/// </summary>
	protected bool isResultDone;

	#region constructor

	public NetworkWatchBattleMgr(Wizard.BattleMgr.IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
	{
		//触ったかどうかを受けるクラスをセット

		TouchControl = new WatchTouchControl(this, m_BattleCamera, m_BackGround);
		// TouchControl must exist before OperateMgr is given it, so these two lines keep this
		// order.
		this.OperateMgr.SetTouchControl(TouchControl);

		networkBattleData = new NetworkWatchBattleData(this);

		// 通信受けたくるくん
		networkReceiver = new NetworkWatchBattleReceiver(this);

		// ネットワーク対戦用のセットアップ
		networkBattleSetupCardEvent = new NetworkWatchBattleSetupCardEvent(this, networkBattleData, spellBoostCards);

		// 復帰時間改修 2017/09/22
		recoveryToDispChecker = new RecoveryToDispChecker();

		// Takes networkBattleData, so it must come after that field is assigned above; moved
		// earlier, it would receive whatever value the field held before.
		this.OperateReceive = new OperateReceive(this, registerActionManager, this.OperateMgr, networkBattleData);

		opponentDisconnectToDispChecker.OnDisp += () => DispOpponentDisconnect(true);
		opponentDisconnectToDispChecker.OnErase += () => DispOpponentDisconnect(false);

		disconnectToDispChecker.OnDisp += () => { StartDisconnect(true); };
		disconnectToDispChecker.OnErase += () => { StartDisconnect(false); };

		// SetUpDisconnectCheck, called next, is virtual, so a subclass override runs from this
		// base constructor before the subclass's own constructor body.
		BattleFinishToStopIntervalChecker();
		//再戦DisconnectDialogを設定する　リアルタイム
		SetUpDisconnectCheck();
	}

	#endregion constructor

	/// <summary>
	/// Room two-pick battles report 30; every other battle type reports 40.
	/// </summary>
	public override int MaxDeckCount
	{
		get
		{
			//観戦
			return GameMgr.GetIns().GetDataMgrIns().m_BattleType == DataMgr.BattleType.ROOMTWOPICK ? 30 : 40;
		}
	}

	/// <summary>
	/// バトルで生成されているGameObjを破棄する
	/// </summary>
	public override void DisposeBattleGameObj()
	{
		base.DisposeBattleGameObj();
		// Stops every coroutine on the shared BattleCoroutine instance, not only ones this manager
		// started.
		BattleCoroutine.GetInstance().StopAllCoroutines();
		// 観戦モードチェック終了
		if (watcherDisconnectChecker != null)
		{
			// The null checks let disposal go on when a subclass override of SetUpDisconnectCheck
			// leaves a checker unset.
			watcherDisconnectChecker.FinishChecker();
		}

		if (watcherLeaveChecker != null)
		{
			watcherLeaveChecker.FinishChecker();
		}
	}

	//リアルタイム
	protected virtual void SetUpDisconnectCheck()
	{
		// 観戦モードチェック設定
		watcherDisconnectChecker = new WatcherDisconnectChecker();
		// OnDisp shows the dialog and OnErase closes it, both through StartWatcherDisconnect.
		watcherDisconnectChecker.OnDisp += () => StartWatcherDisconnect(true);
		watcherDisconnectChecker.OnErase += () => StartWatcherDisconnect(false);

		watcherLeaveChecker = new WatcherLeaveChecker();
		// Only the leave checker is handed this manager; the disconnect checker gets no reference
		// to it.
		watcherLeaveChecker.SetBattleMgr(this);
		watcherLeaveChecker.OnDisp += () => StartCompetitorLeave(true);
		watcherLeaveChecker.OnErase += () => StartCompetitorLeave(false);
	}

	#region リアルタイム

	/// <summary>
	/// 観戦モードチェック開始
	/// </summary>
	private void StartWatcherDisconnect(bool flag)
	{
		// The checker is stopped whether the dialog is being shown or erased.
		watcherDisconnectChecker.StopChecker();

		if (flag)
		{
			// This assignment replaces any dialog the shared field held without closing it.
			disconnectDialog = UIManager.GetInstance().CreateDialogClose(true);
			disconnectDialog.SetSize(DialogBase.Size.M);
			disconnectDialog.SetTitleLabel(SystemText.Get("Common_0021"));
			disconnectDialog.SetText(SystemText.Get("RoomBattle_0049"), false);
			disconnectDialog.AddButton(DialogBase.ButtonType.OK, true, null);
			disconnectDialog.SetPanelDepth(6000);
			disconnectDialog.SetFadeButtonEnabled(false);
			// On OK, BattleEnd runs as a coroutine on UIManager; when it calls back, the view
			// changes to MyPage with menu index 2 and skipped card motion, then goes to room match
			// once the change finishes. Room info is destroyed as soon as StartCoroutine returns,
			// not after BattleEnd completes.
			disconnectDialog.onPushButton1 += () =>
			{
				UIManager.GetInstance().StartCoroutine(GetBattleControl().BattleEnd(() =>
				{
					UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
					param.MyPageMenuIndex = 2;
					param.IsCutCardMotion = true;
					param.OnFinishChangeView = () =>
					{
						var uiMgr = MyPageUINew.GetInstance();
						uiMgr.GoToRoomMatch();
					};

					UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
				}));
				RoomBase.DestroyMyRoomInfo();
			};
		}
		else
		{
			// Erasing when no dialog is open does nothing.
			if (disconnectDialog != null)
			{
				disconnectDialog.Close();
				disconnectDialog = null;
			}
		}
	}

	/// <summary>
	/// 観戦モードチェック開始
	/// </summary>
	private void StartCompetitorLeave(bool flag)
	{
		// Same flow as StartWatcherDisconnect, but driven by the leave checker and showing a
		// different body text.
		watcherLeaveChecker.StopChecker();

		if (flag)
		{
			disconnectDialog = UIManager.GetInstance().CreateDialogClose(true);
			disconnectDialog.SetSize(DialogBase.Size.M);
			disconnectDialog.SetTitleLabel(SystemText.Get("Common_0021"));
			disconnectDialog.SetText(SystemText.Get("RoomBattle_0098"), false);
			disconnectDialog.AddButton(DialogBase.ButtonType.OK, true, null);
			disconnectDialog.SetPanelDepth(6000);
			disconnectDialog.SetFadeButtonEnabled(false);
			disconnectDialog.onPushButton1 += () =>
			{
				UIManager.GetInstance().StartCoroutine(GetBattleControl().BattleEnd(() =>
				{
					UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
					param.MyPageMenuIndex = 2;
					param.IsCutCardMotion = true;
					param.OnFinishChangeView = () =>
					{
						var uiMgr = MyPageUINew.GetInstance();
						uiMgr.GoToRoomMatch();
					};

					UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
				}));
				RoomBase.DestroyMyRoomInfo();
			};
		}
		else
		{
			if (disconnectDialog != null)
			{
				disconnectDialog.Close();
				disconnectDialog = null;
			}
		}
	}

	#endregion リアルタイム

	/// <summary>
	/// Empty override, so no base first-recovery setting runs for a spectator.
	/// </summary>
	protected override void FirstRecoverySetting()
	{
	}

	/// <summary>
	/// 各バトルクラス情報の復元
	/// </summary>
	/// <param name="targetCards">The target cards.</param>
	public override void RecoveryRecordSkillTarget(IEnumerable<BattleCardBase> targetCards)
	{
	}

	/// <summary>
	/// バックグラウンド情報を生成
	/// </summary>
	protected override int CreateBackgroundId()
	{
		// The background field id comes from the network user info data.
		return GameMgr.GetIns().GetNetworkUserInfoData().GetFieldId();
	}

	/// <summary>
	/// バトルメニューボタンの表示・非表示を変更する
	/// </summary>
	public override void SetBattleMenuBtnVisibility()
	{
	}

	/// <summary>
	/// バトルのセットアップ
	/// </summary>
	public override void StartOpening(int FirstAttack)
	{
		base.StartOpening(FirstAttack);
		// After the base opening, the turn-end timer controller is dropped and the turn-end button
		// is forced off and disabled.
		this.turnEndTimeController = null;
		TurnEndButtonUI button = BattlePlayer.PlayerBattleView.TurnEndButtonUI;
		button._isButtonForcedOff = true;
		button.DisableButton();
	}

	protected override void SetupEvent()
	{
		base.SetupEvent();
	}

	/// <summary>
	/// Empty: a spectator sends no turn end.
	/// </summary>
	public override void SendTurnEnd()
	{
	}

	public override void SetupCardEvent(BattleCardBase card)
	{
		base.SetupCardEvent(card);

		// When played, a card with spell charge hides its SpellBoostCount child if that child
		// exists. The handler returns the NullVfx instance as its effect.
		card.OnPlay += () =>
		{
			if (card.HasSpellCharge)
			{
				GameObject chargeCount = card.BattleCardView.GetChild("SpellBoostCount");
				if (chargeCount != null)
				{
					chargeCount.SetActive(false);
				}
			}

			return NullVfx.GetInstance();
		};
	}

	public override void SetupBattlePlayersEvent()
	{
		base.SetupBattlePlayersEvent();

		// The retire event is hooked after the base player events are set up.
		SetUpRetireEvent();
	}

	/// <summary>
	/// リタイアイベントの設定を行う
	/// </summary>
	protected virtual void SetUpRetireEvent()
	{
		// Retiring from watching ends the battle toward MyPage. There, if the MyPage UI exists, it
		// switches to menu 2 and room match. Room info is destroyed right after BattleEnd is
		// called.
		this.BattlePlayer.PlayerBattleView.OnRetire += () =>
		{
			GetBattleControl().BattleEnd(UIManager.ViewScene.MyPage, () =>
			{
				if (MyPageUINew.GetInstance() != null)
				{
					MyPageUINew.GetInstance().ChangeMenu(2, true);
					MyPageUINew.GetInstance().GoToRoomMatch();
				}
			});
			RoomBase.DestroyMyRoomInfo();
		};
	}

	public override VfxBase StartBattle()
	{
		// Starting a watched battle only queues the change to the main phase.
		var start = SequentialVfxPlayer.Create();
		start.Register(ChangePhase(PhaseCreator.CreateMainPhase()));

		return start;
	}

	/// <summary>
	/// このクラスで使用するNetworkBattleOperationCollectionを作成します。
	/// </summary>
	/// <returns>The network operation collection.</returns>
	protected override NetworkOperationCollectionBase CreateNetworkOperationCollection(NetworkBattleReceiver.ReceiveData receivedData, bool isPlayer)
	{
		// Both sides' received data go into a WatchOperationCollection; isPlayer tells which side.
		return new WatchOperationCollection(this, this.OperateMgr, receivedData, networkBattleData, isPlayer);
	}

	protected override bool IsOperateReceiveCheck()
	{
		// Returns true unconditionally.
		return true;
	}

	public override void ReceiveRetire(bool isWin)
	{
		// Win and loss both pass true to FinishBattleEffect; only the result code and the result
		// text differ.
		if (isWin)
		{
			JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.RetireWin;
			SettingResultUI_SpecialResultTypeText(BattleMgrBase.BATTLE_RESULT_TYPE.WIN);
			FinishBattleEffect(true);
		}
		else
		{
			JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.RetireLose;
			SettingResultUI_SpecialResultTypeText(BattleMgrBase.BATTLE_RESULT_TYPE.LOSE);
			FinishBattleEffect(true);
		}
	}

	public override void ReceiveSpecialWin(bool isWin)
	{
		if (isWin)
		{
			JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.SpecialWin;
			// The code is stored first so a later FinishBattleSend sees it and skips the
			// default-code handling.
			FinishBattleSpecialEffect(BATTLE_RESULT_TYPE.WIN);
		}
		else
		{
			JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.SpecialLose;
			FinishBattleSpecialEffect(BATTLE_RESULT_TYPE.LOSE);
		}
	}

	protected override void FinishBattleSend(string log, bool isWin = false)
	{
		// Guard that makes the ending run once per instance.
		if (isResultDone)
		{
			return;
		}
		isResultDone = true;

		// With no received code (the enum default), the code is derived from
		// JudgeCurrentFinishStatus. If that also gives the default, the event is logged and isWin
		// decides. Example: nothing received, status default, isWin true gives DisconnectWin,
		// which destroys the opponent's class and ends with a win.
		if(JudgeResultReceiveCode == default(NetworkBattleReceiver.RESULT_CODE))
		{
			JudgeResultReceiveCode = JudgeCurrentFinishStatus();
			if(JudgeResultReceiveCode == default(NetworkBattleReceiver.RESULT_CODE))
			{
				Wizard.LocalLog.AccumulateLastTraceLog("FinishBattleSend NotStatus" + isWin);
				if(isWin)
				{
					JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.DisconnectWin;
				}
				else
				{
					JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.DisconnectLose;
				}
			}
		}

		// Codes not listed here queue no ending effect.
		switch(JudgeResultReceiveCode)
		{
			case NetworkBattleReceiver.RESULT_CODE.NoContest:
			case NetworkBattleReceiver.RESULT_CODE.Invalid:
				SettingResultUI_SpecialResultTypeText(BattleMgrBase.BATTLE_RESULT_TYPE.CONSISTENCY);
				FinishBattleEffect(false);
				break;
			case NetworkBattleReceiver.RESULT_CODE.LifeLose:
			case NetworkBattleReceiver.RESULT_CODE.DeckoutLose:
			case NetworkBattleReceiver.RESULT_CODE.SpecialLose:
				VfxMgr.RegisterSequentialVfx(InstantVfx.Create(() => { InitiateGameEndSequence(false); }));
				break;
			case NetworkBattleReceiver.RESULT_CODE.DisconnectLose:
				// A disconnect loss destroys the player's own class card; DisconnectWin below
				// destroys the opponent's.
				RegisterDestryoy(true);
				VfxMgr.RegisterSequentialVfx(InstantVfx.Create(() => { InitiateGameEndSequence(false); }));
				break;
			case NetworkBattleReceiver.RESULT_CODE.LifeWin:
			case NetworkBattleReceiver.RESULT_CODE.DeckoutWin:
			case NetworkBattleReceiver.RESULT_CODE.SpecialWin:
				VfxMgr.RegisterSequentialVfx(InstantVfx.Create(() => { InitiateGameEndSequence(true); }));
				break;
			case NetworkBattleReceiver.RESULT_CODE.DisconnectWin:
				RegisterDestryoy(false);
				VfxMgr.RegisterSequentialVfx(InstantVfx.Create(() => { InitiateGameEndSequence(true); }));
				break;
		}
	}

	protected void RegisterDestryoy(bool isPlayer)
	{
		BattleCardBase target = GetBattlePlayer(isPlayer).Class;
		// Only a class still above zero life is flagged destroyed and gets its death effect
		// queued. A class already at zero or below skips straight to the end sequence the caller
		// queues next.
		if (0 < target.Life)//敗北を断言した回線切れの場合
		{
			target.FlagCardAsDestroyedByKiller();//クラスカードが破壊される。
			FINISH_TYPE finishType = GetFinishTypeByStatus();
			VfxMgr.RegisterSequentialVfx(DeadClass(isPlayer, finishType));
		}
	}

	/// <summary>
	/// バトル終了演出
	/// </summary>
	/// <param name="battleResult">リザルト結果の種別</param>
	public void FinishBattleSpecialEffect(BattleMgrBase.BATTLE_RESULT_TYPE battleResult)
	{
		// WIN and CONSISTENCY pass true and LOSE passes false. CONSISTENCY also marks the result
		// control. Any other value keeps the initial true.
		bool isPlayer = true;
		switch (battleResult)
		{
			case BattleMgrBase.BATTLE_RESULT_TYPE.WIN:
				isPlayer = true;
				break;
			case BattleMgrBase.BATTLE_RESULT_TYPE.LOSE:
				isPlayer = false;
				break;
			case BattleMgrBase.BATTLE_RESULT_TYPE.CONSISTENCY:
				m_BattleResultControl.SetBattleFinishConsistency();
				isPlayer = true;
				break;
		}
		// The lambda reads isPlayer as set by the switch when the queued effect runs.
		VfxMgr.RegisterSequentialVfx(InstantVfx.Create(() => { InitiateGameEndSequence(isPlayer); }));
	}
}
