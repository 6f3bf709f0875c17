using System.Collections.Generic;
using System.Linq;
using Wizard;

/// <summary>
/// Sends the player's side of a network battle to the realtime server: the opening hand, the
/// mulligan, each turn start, play, attack, evolution and turn end, emotes, retiring and the
/// battle's end. Each action carries the player's hand and deck (by card index) as they are after
/// it, so the opponent's copy of them matches.
/// </summary>
public class NetworkBattleSender
{
	private readonly NetworkBattleManagerBase _networkBattleMgr;

	public NetworkBattleSender(NetworkBattleManagerBase networkBattleMgr)
	{
		_networkBattleMgr = networkBattleMgr;
	}

	/// <summary>Whether anything may be sent (watching, replays and an ended connection send nothing).</summary>
	public bool IsEnable
	{
		get
		{
			return ToolboxGame.RealTimeNetworkBattle != null && !GameMgr.GetIns().IsWatchBattle && !GameMgr.GetIns().IsReplayBattle;
		}
	}

	private void Emit(RealTimeNetworkBattleAgent.NetworkDataURI uri, Dictionary<string, object> info)
	{
		if (!IsEnable)
		{
			return;
		}
		ToolboxGame.RealTimeNetworkBattle.EmitMsgPack(uri, info);
	}

	/// <summary>The player's hand and deck by card index, in order.</summary>
	private Dictionary<string, object> ZoneInfo()
	{
		BattlePlayerBase player = _networkBattleMgr.BattlePlayer;
		var info = new Dictionary<string, object>();
		info[NetworkBattleReceiver.KEY_HAND_LIST] = player.HandCardList.Select(c => c.Index).ToList();
		info[NetworkBattleReceiver.KEY_DECK_LIST] = player.DeckCardList.Select(c => c.Index).ToList();
		return info;
	}

	private static List<Dictionary<string, object>> TargetList(IEnumerable<BattleCardBase> targets)
	{
		var list = new List<Dictionary<string, object>>();
		if (targets == null)
		{
			return list;
		}
		foreach (BattleCardBase target in targets)
		{
			list.Add(new Dictionary<string, object>
			{
				{ NetworkBattleReceiver.KEY_INDEX, target.Index },
				{ NetworkBattleReceiver.KEY_IS_SELF, target.IsPlayer ? 1 : 0 },
			});
		}
		return list;
	}

	/// <summary>The opening hand was drawn.</summary>
	public void SendFirstCard()
	{
		Emit(RealTimeNetworkBattleAgent.NetworkDataURI.FirstCard, ZoneInfo());
	}

	/// <summary>The mulligan was submitted (the exchanged cards, then the hand and deck after it).</summary>
	public void SendMulligan(IEnumerable<BattleCardBase> abandonCards)
	{
		var info = ZoneInfo();
		info[NetworkBattleReceiver.KEY_ABANDON_LIST] = abandonCards == null ? new List<int>() : abandonCards.Select(c => c.Index).ToList();
		Emit(RealTimeNetworkBattleAgent.NetworkDataURI.Ready, info);
	}

	/// <summary>The player's turn began (after its draw).</summary>
	public void SendTurnStart()
	{
		Emit(RealTimeNetworkBattleAgent.NetworkDataURI.TurnStart, ZoneInfo());
	}

	/// <summary>A hand card was played with the cards its skills picked.</summary>
	public void SendPlay(BattleCardBase card, IEnumerable<BattleCardBase> selectedCards)
	{
		var info = ZoneInfo();
		info[NetworkBattleReceiver.KEY_PLAY_INDEX] = card.Index;
		info[NetworkBattleReceiver.KEY_CARD_ID] = card.CardId;
		info[NetworkBattleReceiver.KEY_TARGET_LIST] = TargetList(selectedCards);
		Emit(RealTimeNetworkBattleAgent.NetworkDataURI.PlayHand, info);
	}

	public void SendAttack(BattleCardBase attacker, BattleCardBase target)
	{
		var info = ZoneInfo();
		info[NetworkBattleReceiver.KEY_TYPE] = NetworkBattleReceiver.TYPE_ATTACK;
		info[NetworkBattleReceiver.KEY_PLAY_INDEX] = attacker.Index;
		info[NetworkBattleReceiver.KEY_TARGET_INDEX] = target.Index;
		info[NetworkBattleReceiver.KEY_IS_SELF] = target.IsPlayer ? 1 : 0;
		Emit(RealTimeNetworkBattleAgent.NetworkDataURI.PlayActions, info);
	}

	public void SendEvolve(BattleCardBase card, IEnumerable<BattleCardBase> selectedCards)
	{
		var info = ZoneInfo();
		info[NetworkBattleReceiver.KEY_TYPE] = NetworkBattleReceiver.TYPE_EVOLVE;
		info[NetworkBattleReceiver.KEY_PLAY_INDEX] = card.Index;
		info[NetworkBattleReceiver.KEY_TARGET_LIST] = TargetList(selectedCards);
		Emit(RealTimeNetworkBattleAgent.NetworkDataURI.PlayActions, info);
	}

	public void SendTurnEnd()
	{
		Emit(RealTimeNetworkBattleAgent.NetworkDataURI.TurnEnd, ZoneInfo());
	}

	public void SendRetire()
	{
		Emit(RealTimeNetworkBattleAgent.NetworkDataURI.Retire, null);
	}

	/// <summary>The battle ended for the player with this result (BattleMgrBase.BATTLE_RESULT_TYPE).</summary>
	public void SendBattleFinish(BattleMgrBase.BATTLE_RESULT_TYPE result)
	{
		Emit(RealTimeNetworkBattleAgent.NetworkDataURI.BattleFinish, new Dictionary<string, object> { { NetworkBattleReceiver.KEY_RESULT, (int)result } });
	}

	/// <summary>The opponent's action with this card was shown.</summary>
	public void SendEcho(int playCardIndex)
	{
		Emit(RealTimeNetworkBattleAgent.NetworkDataURI.Echo, new Dictionary<string, object> { { NetworkBattleReceiver.KEY_PLAY_INDEX, playCardIndex } });
	}

	/// <summary>The opponent's turn end was seen; the turn passes.</summary>
	public void SendJudge()
	{
		Emit(RealTimeNetworkBattleAgent.NetworkDataURI.Judge, ZoneInfo());
	}

	public void SendRecoveryStart()
	{
		Emit(RealTimeNetworkBattleAgent.NetworkDataURI.RecoveryStart, null);
	}

	public void SendRecoveryEnd()
	{
		Emit(RealTimeNetworkBattleAgent.NetworkDataURI.RecoveryEnd, ZoneInfo());
	}
}
