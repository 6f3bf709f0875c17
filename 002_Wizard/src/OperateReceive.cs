using System;
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Plays received battle messages on the board through the battle's operations: the opening
/// hands, the mulligans (raised to the mulligan phase), turn starts, plays, attacks, evolutions and
/// turn ends of the side that sent them.
/// </summary>
public class OperateReceive
{
	private readonly NetworkBattleManagerBase _networkBattleMgr;
	private readonly OperateMgr _operateMgr;
	private readonly NetworkBattleData _networkBattleData;
	private bool _isPlayerMulliganReceived;
	private bool _isOpponentMulliganReceived;

	/// <summary>The viewing side's mulligan came (from a log): the indexes of its hand after it.</summary>
	public event Func<List<int>, VfxBase> OnReceivePlayerMulligan;

	/// <summary>The other side's mulligan came: the indexes of its hand after it.</summary>
	public event Func<List<int>, VfxBase> OnReceiveOpponentMulligan;

	/// <summary>Both mulligans came (watching, replays).</summary>
	public event Func<VfxBase> OnEndMulligan;

	public OperateReceive(NetworkBattleManagerBase networkBattleMgr, RegisterActionManager registerActionManager, OperateMgr operateMgr, NetworkBattleData networkBattleData)
	{
		_networkBattleMgr = networkBattleMgr;
		RegisterActionManager = registerActionManager;
		_operateMgr = operateMgr;
		_networkBattleData = networkBattleData;
	}

	/// <summary>The registrations of the actions this side sends.</summary>
	public RegisterActionManager RegisterActionManager { get; private set; }

	/// <summary>A side's opening hand as it drew it.</summary>
	public VfxBase ReceiveFirstCard(NetworkBattleReceiver.ReceiveData receiveData)
	{
		return _networkBattleData.SyncZones(_networkBattleData.GetActor(receiveData), receiveData.handList, receiveData.deckList);
	}

	/// <summary>A side's mulligan: the phase exchanges its cards, then the copy's zones follow the sender's.</summary>
	public VfxBase ReceiveMulligan(NetworkBattleReceiver.ReceiveData receiveData)
	{
		var seq = SequentialVfxPlayer.Create();
		var handler = receiveData.isPlayer ? OnReceivePlayerMulligan : OnReceiveOpponentMulligan;
		if (handler != null)
		{
			foreach (Func<List<int>, VfxBase> call in handler.GetInvocationList())
			{
				seq.Register(call(receiveData.handList));
			}
		}
		seq.Register(_networkBattleData.SyncZones(_networkBattleData.GetActor(receiveData), receiveData.handList, receiveData.deckList));
		if (receiveData.isPlayer)
		{
			_isPlayerMulliganReceived = true;
		}
		else
		{
			_isOpponentMulliganReceived = true;
		}
		if (_isPlayerMulliganReceived && _isOpponentMulliganReceived && OnEndMulligan != null)
		{
			foreach (Func<VfxBase> call in OnEndMulligan.GetInvocationList())
			{
				seq.Register(call());
			}
		}
		return seq;
	}

	/// <summary>
	/// A side's turn began: its copy's hand and deck follow the sender's after its draw. The
	/// battle's first turn starts with it where no mulligan started it (watching, replays).
	/// </summary>
	public VfxBase ReceiveTurnStart(NetworkBattleReceiver.ReceiveData receiveData)
	{
		BattlePlayerBase actor = _networkBattleData.GetActor(receiveData);
		var seq = SequentialVfxPlayer.Create();
		if (_networkBattleMgr.TurnCount == 0)
		{
			seq.Register(_networkBattleMgr.StartTurn(actor, new SkillProcessor()));
		}
		seq.Register(_networkBattleData.SyncZones(actor, receiveData.handList, receiveData.deckList));
		return seq;
	}

	/// <summary>A side played a hand card with the cards its skills picked.</summary>
	public VfxBase ReceivePlay(NetworkBattleReceiver.ReceiveData receiveData)
	{
		BattlePlayerBase actor = _networkBattleData.GetActor(receiveData);
		var seq = SequentialVfxPlayer.Create();
		seq.Register(_networkBattleData.BringToHand(actor, receiveData.playCardIndex, receiveData.playCardId, receiveData.handList));
		BattleCardBase card = actor.HandCardList.Find(c => c.Index == receiveData.playCardIndex);
		if (card == null)
		{
			return seq;
		}
		List<BattleCardBase> targets = _networkBattleMgr.networkBattleSetupCardEvent.ApproveTargets(card, NetworkBattleData.FindTargets(actor, receiveData.targetList), false);
		seq.Register(_operateMgr.InitSetCard(card, receiveData.isPlayer, false));
		seq.Register(_operateMgr.PlayCard(card, receiveData.isPlayer, targets));
		seq.Register(_networkBattleData.SyncZones(actor, receiveData.handList, receiveData.deckList));
		return seq;
	}

	public VfxBase ReceiveAttack(NetworkBattleReceiver.ReceiveData receiveData)
	{
		BattlePlayerBase actor = _networkBattleData.GetActor(receiveData);
		BattleCardBase attacker = NetworkBattleData.FindCard(actor, receiveData.playCardIndex);
		BattleCardBase target = NetworkBattleData.FindTarget(actor, receiveData.targetIndex, receiveData.isTargetSelf);
		if (attacker == null || target == null)
		{
			return NullVfx.GetInstance();
		}
		var seq = SequentialVfxPlayer.Create();
		seq.Register(_operateMgr.Attack(attacker, target, receiveData.isPlayer));
		seq.Register(_networkBattleData.SyncZones(actor, receiveData.handList, receiveData.deckList));
		return seq;
	}

	public VfxBase ReceiveEvolve(NetworkBattleReceiver.ReceiveData receiveData)
	{
		BattlePlayerBase actor = _networkBattleData.GetActor(receiveData);
		BattleCardBase card = NetworkBattleData.FindCard(actor, receiveData.playCardIndex);
		if (card == null)
		{
			return NullVfx.GetInstance();
		}
		List<BattleCardBase> targets = _networkBattleMgr.networkBattleSetupCardEvent.ApproveTargets(card, NetworkBattleData.FindTargets(actor, receiveData.targetList), true);
		var seq = SequentialVfxPlayer.Create();
		seq.Register(_operateMgr.EvolutionCard(card, receiveData.isPlayer, targets));
		seq.Register(_networkBattleData.SyncZones(actor, receiveData.handList, receiveData.deckList));
		return seq;
	}

	/// <summary>A side ended its turn (its zones as they are after its turn-end effects); the other side's turn starts.</summary>
	public VfxBase ReceiveTurnEnd(NetworkBattleReceiver.ReceiveData receiveData)
	{
		BattlePlayerBase actor = _networkBattleData.GetActor(receiveData);
		var seq = SequentialVfxPlayer.Create();
		_networkBattleData.isReceiveTurnEndAction = true;
		seq.Register(_operateMgr.TurnEndOperation(receiveData.isPlayer));
		seq.Register(_networkBattleData.SyncZones(actor, receiveData.handList, receiveData.deckList));
		return seq;
	}
}
