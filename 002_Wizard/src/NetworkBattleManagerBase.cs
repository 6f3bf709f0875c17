using System;
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.BattleMgr;
using Wizard.Battle.View.Vfx;

/// <summary>
/// A battle against a player on another client. Both clients run the same battle from the same
/// random seed: each sends its player's actions (with its hand and deck after them) through the
/// realtime server and plays the opponent's as they arrive. The end is settled with the game
/// server (the finish task) before the result shows.
/// </summary>
public abstract class NetworkBattleManagerBase : BattleMgrBase
{
	/// <summary>Seconds of the opponent's silence before its disconnection notice.</summary>
	private const float OPPONENT_DISCONNECT_DISP_SECONDS = 15f;
	/// <summary>Seconds of the player's own lost connection before its notice, and before it loses.</summary>
	private const float DISCONNECT_DISP_SECONDS = 5f;
	private const float DISCONNECT_LOSE_SECONDS = 120f;

	public NetworkBattleData networkBattleData;
	public NetworkBattleReceiver networkReceiver;
	public NetworkBattleSetupCardEvent networkBattleSetupCardEvent;
	public RecoveryToDispChecker recoveryToDispChecker;
	public NetworkIntervalChecker opponentDisconnectToDispChecker;
	public NetworkIntervalChecker disconnectToDispChecker;
	public DisconnectToLoseChecker disconnectToLoseChecker;
	public TurnEndTimeController turnEndTimeController;

	/// <summary>The recovery that rebuilds this battle after the application ended, while it runs.</summary>
	public Wizard.Battle.Recovery.RecoveryController _recoveryController;

	/// <summary>The last battle message played.</summary>
	public Dictionary<string, object> _lastReceivedData;

	/// <summary>The special win's whole effect while a recovery replays it.</summary>
	public VfxBase _specialWinVfx;

	private List<BattleCardBase> _lastSkillTargets = new List<BattleCardBase>();
	private bool _isFinishSent;
	private bool _isFinishSettled;
	private bool _isReceiveStopped;
	private bool _isLoadedSent;

	protected NetworkBattleManagerBase(IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
	{
		networkBattleData = new NetworkBattleData(this);
		networkReceiver = new NetworkBattleReceiver(this);
		NetworkSender = new NetworkBattleSender(this);
		networkBattleSetupCardEvent = new NetworkBattleSetupCardEvent(this, networkBattleData, spellBoostCards);
		OperateReceive = new OperateReceive(this, registerActionManager, OperateMgr, networkBattleData);
		opponentDisconnectToDispChecker = new NetworkIntervalChecker(OPPONENT_DISCONNECT_DISP_SECONDS);
		disconnectToDispChecker = new NetworkIntervalChecker(DISCONNECT_DISP_SECONDS);
		disconnectToLoseChecker = new DisconnectToLoseChecker(DISCONNECT_LOSE_SECONDS);
		turnEndTimeController = new TurnEndTimeController(this);
		if (ToolboxGame.RealTimeNetworkBattle != null)
		{
			ToolboxGame.RealTimeNetworkBattle.SetNetworkBattleMgr(this);
		}
	}

	public NetworkBattleSender NetworkSender { get; protected set; }

	public OperateReceive OperateReceive { get; set; }

	/// <summary>How the battle ended, as received or judged (Continue while it runs).</summary>
	public NetworkBattleReceiver.RESULT_CODE JudgeResultReceiveCode { get; set; }

	/// <summary>A received message's operations are being played.</summary>
	public bool IsReceivingOperation { get; private set; }

	private bool _isReceivingPlayerOperation;

	/// <summary>
	/// Nothing of the player's is sent now: while the player's own logged actions are replayed,
	/// or while a resumed battle is rebuilt from its log.
	/// </summary>
	public bool IsSendSuppressed
	{
		get { return (IsReceivingOperation && _isReceivingPlayerOperation) || IsRecovery; }
	}

	public override bool IsEnemyHandHidden
	{
		get { return IsLiveBattle; }
	}

	public NetworkBattleReceiver GetNetworkBattleReceiver()
	{
		return networkReceiver;
	}

	/// <summary>The player's own battle against a live opponent (not watching, a replay or a rebuild).</summary>
	protected bool IsLiveBattle
	{
		get { return !GameMgr.GetIns().IsWatchBattle && !GameMgr.GetIns().IsReplayBattle && ToolboxGame.RealTimeNetworkBattle != null; }
	}

	#region setup

	/// <summary>Both sides as the matching gave them; who goes first as the server decided.</summary>
	protected override BattleSetupInfo CreateSetupInfo()
	{
		var dataMgr = GameMgr.GetIns().GetDataMgrIns();
		var info = new BattleSetupInfo();
		info.PlayerClassId = dataMgr.GetPlayerClassId();
		info.PlayerCharaId = dataMgr.GetPlayerCharaId();
		info.PlayerDeck = new List<int>(dataMgr.GetCurrentDeckData());
		info.EnemyClassId = dataMgr.GetEnemyClassId();
		info.EnemyCharaId = dataMgr.GetEnemyCharaId();
		info.EnemyDeck = new List<int>(dataMgr.GetCurrentEnemyDeckData());
		info.IsPlayerFirst = GameMgr.GetIns().GetNetworkUserInfoData().TurnState == (int)NetworkUserInfoData.TurnPlayerState.My;
		return info;
	}

	/// <summary>
	/// After the usual setup each deck is ordered from the shared seed and its owner's viewer id,
	/// so both clients hold each side's deck in the same order.
	/// </summary>
	public override void SetupBattle(BattleSetupInfo info)
	{
		base.SetupBattle(info);
		NetworkUserInfoData userInfo = GameMgr.GetIns().GetNetworkUserInfoData();
		OrderDeck(BattlePlayer, userInfo.GetRandomSeed(), userInfo.GetSelfViewerId());
		OrderDeck(BattleEnemy, userInfo.GetRandomSeed(), userInfo.GetOpponentViewerId());
	}

	private static void OrderDeck(BattlePlayerBase side, int seed, int viewerId)
	{
		side.DeckCardList.Sort((a, b) => a.Index.CompareTo(b.Index));
		var random = new System.Random(unchecked(seed * 31 + viewerId));
		for (int i = side.DeckCardList.Count - 1; i > 0; i--)
		{
			int j = random.Next(i + 1);
			BattleCardBase tmp = side.DeckCardList[i];
			side.DeckCardList[i] = side.DeckCardList[j];
			side.DeckCardList[j] = tmp;
		}
	}

	/// <summary>The player's turns, plays, attacks and evolutions go to the opponent.</summary>
	protected override void SetupEvent()
	{
		base.SetupEvent();
		OperateMgr.OnSetCardExecuted += card =>
		{
			if (card.IsPlayer && !IsSendSuppressed)
			{
				NetworkSender.SendPlay(card, _lastSkillTargets);
			}
			_lastSkillTargets = new List<BattleCardBase>();
			return NullVfx.GetInstance();
		};
		OperateMgr.OnAttackExecuted += (attacker, target, isDone) =>
		{
			if (isDone && attacker.IsPlayer && !IsSendSuppressed)
			{
				NetworkSender.SendAttack(attacker, target);
			}
			return NullVfx.GetInstance();
		};
		OperateMgr.OnEvolve += card =>
		{
			if (card.IsPlayer && !IsSendSuppressed)
			{
				NetworkSender.SendEvolve(card, _lastSkillTargets);
			}
			_lastSkillTargets = new List<BattleCardBase>();
		};
		OperateMgr.OnTurnEnd += isPlayer =>
		{
			if (isPlayer && !IsSendSuppressed)
			{
				NetworkSender.SendTurnEnd();
			}
		};
	}

	public override void SetupBattlePlayersEvent()
	{
		base.SetupBattlePlayersEvent();
		BattlePlayer.OnTurnStartAfterDraw += () =>
		{
			GameMgr.GetIns().GetNetworkUserInfoData().TurnState = (int)NetworkUserInfoData.TurnPlayerState.My;
			if (!IsSendSuppressed)
			{
				NetworkSender.SendTurnStart();
			}
			if (turnEndTimeController != null)
			{
				turnEndTimeController.StartTurn();
			}
			return NullVfx.GetInstance();
		};
		BattleEnemy.OnTurnStartAfterDraw += () =>
		{
			GameMgr.GetIns().GetNetworkUserInfoData().TurnState = (int)NetworkUserInfoData.TurnPlayerState.Opponent;
			return NullVfx.GetInstance();
		};
	}

	public override void SetupCardEvent(BattleCardBase card)
	{
		base.SetupCardEvent(card);
		networkBattleSetupCardEvent.SetupCardSkillEvent(card);
	}

	/// <summary>Watching uses the watch touch control; a player's battle the network one.</summary>
	protected override OldTouchControl CreateTouchControl()
	{
		if (GameMgr.GetIns().IsWatchBattle)
		{
			return new WatchTouchControl(this, m_BattleCamera, m_BackGround);
		}
		return new NetworkTouchControl(this, m_BattleCamera, m_BackGround);
	}

	/// <summary>The stage both sides agreed on.</summary>
	protected override int CreateBackgroundId()
	{
		return GameMgr.GetIns().GetNetworkUserInfoData().GetFieldId();
	}

	/// <summary>The targets the player's skills picked, kept for the play's message.</summary>
	public override void RecoveryRecordSkillTarget(IEnumerable<BattleCardBase> targetCards)
	{
		_lastSkillTargets = targetCards == null ? new List<BattleCardBase>() : targetCards.ToList();
		base.RecoveryRecordSkillTarget(targetCards);
	}

	/// <summary>
	/// Each frame: once the scene is loaded, a player's battle tells the server (Loaded); once
	/// the matching has prepared the battle (both sides loaded), its phases start. A resumed battle
	/// is started by its recovery instead.
	/// </summary>
	public override void Update(float dt)
	{
		if (m_SBattleLoad != null && m_SBattleLoad.isLoadEnd && RecoveryManager == null)
		{
			RealTimeNetworkBattleAgent agent = ToolboxGame.RealTimeNetworkBattle;
			if (!_isLoadedSent && IsLiveBattle)
			{
				_isLoadedSent = true;
				agent.EmitMsgPack(RealTimeNetworkBattleAgent.NetworkDataURI.Loaded);
				agent.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Loaded);
			}
			if (CurrentPhase == null && (agent == null || agent.CurrentMatchingStatus >= RealTimeNetworkBattleAgent.MatchingStatus.Prepared))
			{
				m_SBattleLoad.StartBattleScene();
			}
		}
		base.Update(dt);
		if (turnEndTimeController != null)
		{
			turnEndTimeController.Update(dt);
		}
	}

	#endregion

	#region receiving

	/// <summary>The operations of a received message, played in order after what is showing.</summary>
	public void ReceiveOperation(NetworkBattleReceiver.ReceiveData receiveData)
	{
		if (_isReceiveStopped)
		{
			return;
		}
		if (!receiveData.isPlayer)
		{
			opponentDisconnectToDispChecker.EraseDisp();
		}
		NetworkOperationCollectionBase collection = CreateNetworkOperationCollection(receiveData, receiveData.isPlayer);
		IsReceivingOperation = true;
		_isReceivingPlayerOperation = receiveData.isPlayer;
		try
		{
			VfxMgr.RegisterSequentialVfx(collection.Execute());
		}
		finally
		{
			IsReceivingOperation = false;
		}
	}

	/// <summary>The collection that plays a received message (a live opponent's by default).</summary>
	protected virtual NetworkOperationCollectionBase CreateNetworkOperationCollection(NetworkBattleReceiver.ReceiveData receivedData, bool isPlayer)
	{
		if (IsRecovery)
		{
			// A recovery replays the battle's log: the messages of both sides.
			return new WatchOperationCollection(this, OperateMgr, receivedData, networkBattleData, isPlayer);
		}
		return new NetworkOperationCollection(this, OperateMgr, receivedData, networkBattleData);
	}

	/// <summary>Whether received operations are checked against the board before they are played.</summary>
	protected virtual bool IsOperateReceiveCheck()
	{
		return false;
	}

	/// <summary>A side's emote.</summary>
	public void ReceiveEmote(bool isPlayer, int stamp)
	{
		BattlePlayerBase side = GetBattlePlayer(isPlayer);
		if (side.Emotion != null && side.Emotion.Enable)
		{
			VfxMgr.RegisterImmediateVfx(side.Emotion.PlayEmotion((ClassCharaPrm.EmotionType)stamp, 0f));
		}
	}

	/// <summary>A side retired; isWin: the viewing side wins.</summary>
	public virtual void ReceiveRetire(bool isWin)
	{
		JudgeResultReceiveCode = isWin ? NetworkBattleReceiver.RESULT_CODE.RetireWin : NetworkBattleReceiver.RESULT_CODE.RetireLose;
		DecideEnd(isWin ? BATTLE_RESULT_TYPE.WIN : BATTLE_RESULT_TYPE.LOSE, FINISH_TYPE.RETIRE);
		VfxMgr.RegisterSequentialVfx(DeadClass(!isWin, FINISH_TYPE.RETIRE));
		FinishBattleSend("Retire", isWin);
	}

	/// <summary>A side won by a card's skill; isWin: the viewing side.</summary>
	public virtual void ReceiveSpecialWin(bool isWin)
	{
		if (IsBattleEndDecided)
		{
			return;
		}
		JudgeResultReceiveCode = isWin ? NetworkBattleReceiver.RESULT_CODE.SpecialWin : NetworkBattleReceiver.RESULT_CODE.SpecialLose;
		DecideEnd(isWin ? BATTLE_RESULT_TYPE.WIN : BATTLE_RESULT_TYPE.LOSE, FINISH_TYPE.SPECIAL_WIN);
		FinishBattleSend("SpecialWin", isWin);
	}

	/// <summary>
	/// A side told the battle's end (its result). The board here normally decided it already; if
	/// not, the sender's result stands.
	/// </summary>
	public void ReceiveBattleFinish(NetworkBattleReceiver.ReceiveData receiveData)
	{
		if (IsBattleEndDecided)
		{
			return;
		}
		var result = (BATTLE_RESULT_TYPE)receiveData.result;
		bool senderWon = result == BATTLE_RESULT_TYPE.WIN;
		bool isWin = receiveData.isPlayer ? senderWon : result == BATTLE_RESULT_TYPE.LOSE;
		if (result == BATTLE_RESULT_TYPE.DRAW || result == BATTLE_RESULT_TYPE.CONSISTENCY)
		{
			JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.NoContest;
		}
		else
		{
			JudgeResultReceiveCode = isWin ? NetworkBattleReceiver.RESULT_CODE.LifeWin : NetworkBattleReceiver.RESULT_CODE.LifeLose;
		}
		DecideEnd(isWin ? BATTLE_RESULT_TYPE.WIN : BATTLE_RESULT_TYPE.LOSE, FINISH_TYPE.NORMAL);
		FinishBattleSend("BattleFinish", isWin);
	}

	/// <summary>The opponent's connection was lost (false) or came back (true).</summary>
	public void ReceiveConnection(bool isConnected, bool isPlayer)
	{
		if (isConnected)
		{
			opponentDisconnectToDispChecker.StopChecker();
			opponentDisconnectToDispChecker.EraseDisp();
		}
		else
		{
			opponentDisconnectToDispChecker.StartChecker();
		}
	}

	/// <summary>Receiving stops (the battle is over or given up).</summary>
	public void ReceiveStop()
	{
		_isReceiveStopped = true;
		networkReceiver.Stop();
	}

	/// <summary>While waiting for the opponent to confirm an action, no message is played.</summary>
	public bool IsEchoWait()
	{
		return false;
	}

	#endregion

	#region the end

	/// <summary>The ending as the board decided it (Continue while the battle runs).</summary>
	public NetworkBattleReceiver.RESULT_CODE JudgeCurrentFinishStatus()
	{
		if (!IsBattleEndDecided)
		{
			return NetworkBattleReceiver.RESULT_CODE.Continue;
		}
		if (BattleResult == BATTLE_RESULT_TYPE.DRAW || BattleResult == BATTLE_RESULT_TYPE.CONSISTENCY)
		{
			return NetworkBattleReceiver.RESULT_CODE.NoContest;
		}
		bool isWin = BattleResult == BATTLE_RESULT_TYPE.WIN;
		switch (FinishType)
		{
			case FINISH_TYPE.DECK_OUT:
				return isWin ? NetworkBattleReceiver.RESULT_CODE.DeckoutWin : NetworkBattleReceiver.RESULT_CODE.DeckoutLose;
			case FINISH_TYPE.SPECIAL_WIN:
				return isWin ? NetworkBattleReceiver.RESULT_CODE.SpecialWin : NetworkBattleReceiver.RESULT_CODE.SpecialLose;
			case FINISH_TYPE.RETIRE:
				return isWin ? NetworkBattleReceiver.RESULT_CODE.RetireWin : NetworkBattleReceiver.RESULT_CODE.RetireLose;
			case FINISH_TYPE.DISCONNECT:
				return isWin ? NetworkBattleReceiver.RESULT_CODE.DisconnectWin : NetworkBattleReceiver.RESULT_CODE.DisconnectLose;
			default:
				return isWin ? NetworkBattleReceiver.RESULT_CODE.LifeWin : NetworkBattleReceiver.RESULT_CODE.LifeLose;
		}
	}

	/// <summary>Whether an ending code is a win of the viewing side.</summary>
	public static bool IsWinCode(NetworkBattleReceiver.RESULT_CODE code)
	{
		switch (code)
		{
			case NetworkBattleReceiver.RESULT_CODE.LifeWin:
			case NetworkBattleReceiver.RESULT_CODE.DeckoutWin:
			case NetworkBattleReceiver.RESULT_CODE.SpecialWin:
			case NetworkBattleReceiver.RESULT_CODE.RetireWin:
			case NetworkBattleReceiver.RESULT_CODE.DisconnectWin:
			case NetworkBattleReceiver.RESULT_CODE.FirstcardWin:
			case NetworkBattleReceiver.RESULT_CODE.TurnendWin:
			case NetworkBattleReceiver.RESULT_CODE.TurnstartWin:
				return true;
			default:
				return false;
		}
	}

	protected FINISH_TYPE GetFinishTypeByStatus()
	{
		return GetFinishTypeByStatus(this);
	}

	/// <summary>
	/// The board decided the battle: a player's battle first settles it (tells the opponent,
	/// then the game server's finish) and shows the result once that is done.
	/// </summary>
	public override void InitiateGameEndSequence(bool isWin)
	{
		if (IsLiveBattle && !_isFinishSettled)
		{
			FinishBattleSend("Board", isWin);
			return;
		}
		base.InitiateGameEndSequence(isWin);
	}

	/// <summary>
	/// The battle is over: its ending code is fixed (as received, else as the board judged, else
	/// a disconnection), the opponent is told and the finish task is sent.
	/// </summary>
	protected virtual void FinishBattleSend(string log, bool isWin = false)
	{
		if (_isFinishSent)
		{
			return;
		}
		_isFinishSent = true;
		Wizard.LocalLog.AccumulateLastTraceLog("FinishBattleSend " + log);
		if (JudgeResultReceiveCode == NetworkBattleReceiver.RESULT_CODE.Continue)
		{
			JudgeResultReceiveCode = JudgeCurrentFinishStatus();
			if (JudgeResultReceiveCode == NetworkBattleReceiver.RESULT_CODE.Continue)
			{
				JudgeResultReceiveCode = isWin ? NetworkBattleReceiver.RESULT_CODE.DisconnectWin : NetworkBattleReceiver.RESULT_CODE.DisconnectLose;
			}
		}
		FinishSendEmit(BattlePlayer.IsSelfTurn);
		if (IsLiveBattle)
		{
			ToolboxGame.RealTimeNetworkBattle.FinishBattleTask();
		}
		else
		{
			FinishBattleEffect(true);
		}
	}

	/// <summary>Tells the opponent the battle's end as this side sees it.</summary>
	public void FinishSendEmit(bool isSelfTurn)
	{
		if (JudgeResultReceiveCode == NetworkBattleReceiver.RESULT_CODE.Continue)
		{
			return;
		}
		BATTLE_RESULT_TYPE result;
		if (JudgeResultReceiveCode == NetworkBattleReceiver.RESULT_CODE.NoContest || JudgeResultReceiveCode == NetworkBattleReceiver.RESULT_CODE.Invalid)
		{
			result = BATTLE_RESULT_TYPE.DRAW;
		}
		else
		{
			result = IsWinCode(JudgeResultReceiveCode) ? BATTLE_RESULT_TYPE.WIN : BATTLE_RESULT_TYPE.LOSE;
		}
		NetworkSender.SendBattleFinish(result);
	}

	/// <summary>
	/// Shows the battle's end by its ending code: a decided code ends with its winner, a no
	/// contest as a consistency. isDecidedByCode: the code (not the board) decided the end.
	/// </summary>
	public void FinishBattleEffect(bool isDecidedByCode)
	{
		if (_isFinishSettled)
		{
			return;
		}
		_isFinishSettled = true;
		if (turnEndTimeController != null)
		{
			turnEndTimeController.Stop();
		}
		if (JudgeResultReceiveCode == NetworkBattleReceiver.RESULT_CODE.NoContest || JudgeResultReceiveCode == NetworkBattleReceiver.RESULT_CODE.Invalid)
		{
			if (m_BattleResultControl != null)
			{
				m_BattleResultControl.SetBattleFinishConsistency();
			}
		}
		bool isWin = IsWinCode(JudgeResultReceiveCode);
		if (isDecidedByCode && !IsBattleEndDecided)
		{
			DecideEnd(isWin ? BATTLE_RESULT_TYPE.WIN : BATTLE_RESULT_TYPE.LOSE, GetFinishTypeByCode(JudgeResultReceiveCode));
		}
		VfxMgr.RegisterSequentialVfx(InstantVfx.Create(() => base.InitiateGameEndSequence(isWin)));
	}

	/// <summary>How a leader fell as an ending code tells it (a code of no known kind: a disconnection).</summary>
	public static FINISH_TYPE GetFinishTypeByCode(NetworkBattleReceiver.RESULT_CODE code)
	{
		switch (code)
		{
			case NetworkBattleReceiver.RESULT_CODE.LifeWin:
			case NetworkBattleReceiver.RESULT_CODE.LifeLose:
				return FINISH_TYPE.NORMAL;
			case NetworkBattleReceiver.RESULT_CODE.DeckoutWin:
			case NetworkBattleReceiver.RESULT_CODE.DeckoutLose:
				return FINISH_TYPE.DECK_OUT;
			case NetworkBattleReceiver.RESULT_CODE.SpecialWin:
			case NetworkBattleReceiver.RESULT_CODE.SpecialLose:
				return FINISH_TYPE.SPECIAL_WIN;
			case NetworkBattleReceiver.RESULT_CODE.RetireWin:
			case NetworkBattleReceiver.RESULT_CODE.RetireLose:
				return FINISH_TYPE.RETIRE;
			default:
				return FINISH_TYPE.DISCONNECT;
		}
	}

	/// <summary>
	/// The result screen's note of an end not decided on the board: the opponent retired or was
	/// disconnected, the player retired, or no contest.
	/// </summary>
	protected void SettingResultUI_SpecialResultTypeText(BATTLE_RESULT_TYPE resultType)
	{
		if (m_BattleResultControl == null)
		{
			return;
		}
		string textKey;
		switch (resultType)
		{
			case BATTLE_RESULT_TYPE.CONSISTENCY:
				textKey = "BattleResult_Draw";
				break;
			case BATTLE_RESULT_TYPE.WIN:
				textKey = JudgeResultReceiveCode == NetworkBattleReceiver.RESULT_CODE.DisconnectWin ? "Battle_0413" : "BattleResult_OpponentRetired";
				break;
			default:
				textKey = "Battle_0409";
				break;
		}
		m_BattleResultControl.SetSpecialResultTypeText(Data.SystemText.Get("Battle_0410"), Data.SystemText.Get(textKey));
	}

	/// <summary>The battle's end is told to watchers (they read it from the battle's log).</summary>
	public void SendBattleFinishForWatch()
	{
		Wizard.LocalLog.AccumulateLastTraceLog("SendBattleFinishForWatch " + JudgeResultReceiveCode);
	}

	/// <summary>The network part of the battle ends: no more sending or waiting.</summary>
	public void SettingNetworkBattleEnd()
	{
		BattleFinishToStopIntervalChecker();
		if (turnEndTimeController != null)
		{
			turnEndTimeController.Stop();
		}
	}

	/// <summary>Stops every connection checker (the battle is over).</summary>
	public void BattleFinishToStopIntervalChecker()
	{
		foreach (NetworkIntervalChecker checker in new NetworkIntervalChecker[] { opponentDisconnectToDispChecker, disconnectToDispChecker, disconnectToLoseChecker, recoveryToDispChecker })
		{
			if (checker != null)
			{
				checker.FinishChecker();
			}
		}
	}

	/// <summary>Takes back the connection notices (the battle is over).</summary>
	public void BattleFinishToEffectClear()
	{
		DispOpponentDisconnect(false);
		StartDisconnect(false);
	}

	/// <summary>The opponent's disconnection notice is shown.</summary>
	public bool IsOpponentDisconnectDisp { get; private set; }

	/// <summary>Shows or takes back the opponent's disconnection notice.</summary>
	protected void DispOpponentDisconnect(bool isDisp)
	{
		IsOpponentDisconnectDisp = isDisp;
		Wizard.LocalLog.AccumulateLastTraceLog("DispOpponentDisconnect " + isDisp);
	}

	/// <summary>Shows or takes back the player's own disconnection notice.</summary>
	protected void StartDisconnect(bool isDisp)
	{
		if (isDisp)
		{
			UIManager.GetInstance().createInSceneNotNetwork();
			disconnectToLoseChecker.StartChecker();
		}
		else
		{
			UIManager.GetInstance().closeInSceneNotNetwork();
			disconnectToLoseChecker.StopChecker();
		}
	}

	/// <summary>The player retires: the opponent is told, then the battle ends as a loss.</summary>
	public override void PlayRetire()
	{
		NetworkSender.SendRetire();
		JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.RetireLose;
		base.PlayRetire();
	}

	/// <summary>Retiring a battle being resumed (the player chose not to resume it).</summary>
	public void SendRetire()
	{
		NetworkSender.SendRetire();
	}

	#endregion

	#region recovery

	/// <summary>The battle's record for resuming it starts.</summary>
	public void StartRecoveryRecording()
	{
		Wizard.LocalLog.AccumulateLastTraceLog("StartRecoveryRecording");
	}

	public void SendRecoveryStart()
	{
		NetworkSender.SendRecoveryStart();
		IsRecovery = true;
		if (recoveryToDispChecker != null)
		{
			recoveryToDispChecker.StartChecker();
		}
	}

	/// <summary>The battle's log was replayed: the rebuilt battle goes on live.</summary>
	public void RecoveryEnd()
	{
		IsRecovery = false;
		if (recoveryToDispChecker != null)
		{
			recoveryToDispChecker.FinishChecker();
		}
	}

	public void SendRecoveryEnd()
	{
		NetworkSender.SendRecoveryEnd();
	}

	public void SendEcho(int playCardIndex)
	{
		NetworkSender.SendEcho(playCardIndex);
	}

	/// <summary>Confirms the last received message again after a recovery.</summary>
	public void SendEchoRecovery(Dictionary<string, object> lastReceivedData)
	{
		NetworkSender.SendEcho(NetworkBattleReceiver.GetInt(lastReceivedData, NetworkBattleReceiver.KEY_PLAY_INDEX, -1));
	}

	public void SendJudge()
	{
		NetworkSender.SendJudge();
	}

	/// <summary>The hand and field views are rebuilt from the replayed board; then onFinish runs.</summary>
	public void SetupFieldAndHandAfterRecovery(Action onFinish)
	{
		var vfx = SequentialVfxPlayer.Create();
		foreach (BattlePlayerBase side in new BattlePlayerBase[] { BattlePlayer, BattleEnemy })
		{
			if (!side.IsNullView)
			{
				// A graveyard card still shown on the board leaves it here; and the replay plays the
				// side's own cards without a touch, which hides a played card's hand numbers.
				BattlePlayerBase owner = side;
				vfx.Register(InstantVfx.Create(() =>
				{
					foreach (BattleCardBase card in owner.CemeteryList.Where(c => c.BattleCardView != null && !c.BattleCardView.IsNullView))
					{
						card.BattleCardView.GameObject.SetActive(false);
						owner.BattleView.InPlayView.RemoveCardFromView(card.BattleCardView, 0f);
					}
					foreach (BattleCardBase card in owner.InPlayCards.Where(c => c.BattleCardView != null && !c.BattleCardView.IsNullView))
					{
						card.BattleCardView.HideHandCardInfo();
					}
				}));
				vfx.Register(side.Recovery());
			}
		}
		vfx.Register(InstantVfx.Create(() => { if (onFinish != null) { onFinish(); } }));
		VfxMgr.RegisterSequentialVfx(vfx);
	}

	/// <summary>The turn timer gains (or loses, when negative) seconds, for the time a recovery took.</summary>
	public void SetTimeoutSetting(float seconds)
	{
		if (turnEndTimeController != null)
		{
			turnEndTimeController.AddTime(seconds);
		}
	}

	/// <summary>Whether the turn timer counts down at once after a recovery.</summary>
	public void SetTimeDecrementFlag(bool isDecrement)
	{
		if (turnEndTimeController != null)
		{
			turnEndTimeController.IsRunning = isDecrement || BattlePlayer.IsSelfTurn;
		}
	}

	#endregion

	/// <summary>The player's turn end by the turn-end button.</summary>
	public override void SendTurnEnd()
	{
		VfxMgr.RegisterSequentialVfx(OperateMgr.PlayerTurnEnd(false));
	}

	/// <summary>Whether the connection lets the player act (a replay always does).</summary>
	protected virtual bool isNetworkOepn()
	{
		return ToolboxGame.RealTimeNetworkBattle != null && ToolboxGame.RealTimeNetworkBattle.isOpen();
	}

	public bool IsNetworkOpen
	{
		get { return isNetworkOepn(); }
	}

	/// <summary>The battle's objects go; a matched battle's connection goes with it (the next matching makes its own; a room keeps its own).</summary>
	public override void DisposeBattleGameObj()
	{
		base.DisposeBattleGameObj();
		BattleFinishToStopIntervalChecker();
		DataMgr.BattleType type = GameMgr.GetIns().GetDataMgrIns().m_BattleType;
		if (IsLiveBattle && (type == DataMgr.BattleType.FREEBATTLE || type == DataMgr.BattleType.RANKBATTLE || type == DataMgr.BattleType.TWO_PICK))
		{
			ToolboxGame.DestroyNetworkAgent();
		}
	}
}
