using System;
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;
using Wizard.RoomMatch;

/// <summary>
/// Takes the battle messages of a network battle (live from the opponent, or from a battle's log
/// for watching, replays and recoveries) and turns them into what happens on the board. Each
/// message is read into a ReceiveData; actions become an operation collection that the battle's
/// vfx manager plays in order.
/// </summary>
public class NetworkBattleReceiver
{
	/// <summary>How a network battle ended, from the viewing side. Continue (the default) while it runs.</summary>
	public enum RESULT_CODE
	{
		Continue = 0,
		LifeWin,
		LifeLose,
		DeckoutWin,
		DeckoutLose,
		SpecialWin,
		SpecialLose,
		RetireWin,
		RetireLose,
		DisconnectWin,
		DisconnectLose,
		FirstcardWin,
		FirstcardLose,
		TurnendWin,
		TurnstartWin,
		NoContest,
		Invalid,
	}

	/// <summary>What a received battle message asks for.</summary>
	public enum NetworkBattleDataType
	{
		None,
		FirstCard,
		Mulligan,
		TurnStart,
		Play,
		Attack,
		Evolve,
		TurnEnd,
		Emote,
		Retire,
		SpecialWin,
		BattleFinish,
		Connection,
	}

	/// <summary>A battle message as the board reads it.</summary>
	public class ReceiveData
	{
		public RealTimeNetworkBattleAgent.NetworkDataURI uri;
		public NetworkBattleDataType actionType;
		/// <summary>The message came from the viewing side ("self").</summary>
		public bool isPlayer;
		/// <summary>The acting card's index (play, attack, evolve).</summary>
		public int playCardIndex = -1;
		public int playCardId;
		/// <summary>The attack target's index, and whether it is the actor's own card.</summary>
		public int targetIndex = -1;
		public bool isTargetSelf;
		/// <summary>The cards the action's skills picked: index and whether it is the actor's own.</summary>
		public List<KeyValuePair<int, bool>> targetList = new List<KeyValuePair<int, bool>>();
		/// <summary>The actor's hand and deck after the action, by card index (null when not sent).</summary>
		public List<int> handList;
		public List<int> deckList;
		/// <summary>The opening cards the actor exchanged (mulligan).</summary>
		public List<int> abandonList;
		/// <summary>The sender's result (BattleMgrBase.BATTLE_RESULT_TYPE) of a battle finish.</summary>
		public int result;
		public int stamp;
		public Dictionary<string, object> rawData;
	}

	public const string KEY_PLAY_INDEX = "playIdx";
	public const string KEY_CARD_ID = "cardId";
	public const string KEY_TYPE = "type";
	public const string KEY_INDEX = "idx";
	public const string KEY_IS_SELF = "isSelf";
	public const string KEY_TARGET_INDEX = "targetIdx";
	public const string KEY_TARGET_LIST = "targetList";
	public const string KEY_HAND_LIST = "handList";
	public const string KEY_DECK_LIST = "deckList";
	public const string KEY_ABANDON_LIST = "idxList";
	public const string KEY_RESULT = "result";
	public const string KEY_STAMP = "stamp";
	public const string TYPE_ATTACK = "attack";
	public const string TYPE_EVOLVE = "evolve";

	protected readonly NetworkBattleManagerBase _networkBattleMgr;

	/// <summary>Receiving stopped (the battle ended or the connection was given up).</summary>
	public bool IsStopped { get; private set; }

	public NetworkBattleReceiver(NetworkBattleManagerBase networkBattleMgr)
	{
		_networkBattleMgr = networkBattleMgr;
	}

	public void Stop()
	{
		IsStopped = true;
	}

	/// <summary>A live message of the opponent.</summary>
	public void ReceivedMessage(RealTimeNetworkBattleAgent.NetworkDataURI uri, bool hasSequence, Dictionary<string, object> data)
	{
		ReceivedMessage(uri, hasSequence, data, false, null);
	}

	/// <summary>A logged message of either side (isPlayer: the viewing side sent it).</summary>
	public void ReceivedMessage(RealTimeNetworkBattleAgent.NetworkDataURI uri, bool hasSequence, Dictionary<string, object> data, bool isPlayer)
	{
		ReceivedMessage(uri, hasSequence, data, isPlayer, null);
	}

	public virtual void ReceivedMessage(RealTimeNetworkBattleAgent.NetworkDataURI uri, bool hasSequence, Dictionary<string, object> data, bool isPlayer, WatchDataHandler watchDataHandler)
	{
		if (IsStopped || data == null)
		{
			return;
		}
		ReceiveData receiveData = Parse(uri, data, isPlayer);
		_networkBattleMgr._lastReceivedData = data;
		Wizard.LocalLog.AccumulateLastTraceLog("ReceivedMessage:" + uri + (isPlayer ? " self" : " opponent"));
		Dispatch(receiveData);
	}

	/// <summary>Reads a message's keys into a ReceiveData.</summary>
	public static ReceiveData Parse(RealTimeNetworkBattleAgent.NetworkDataURI uri, Dictionary<string, object> data, bool isPlayer)
	{
		var receiveData = new ReceiveData();
		receiveData.uri = uri;
		receiveData.isPlayer = isPlayer;
		receiveData.rawData = data;
		receiveData.playCardIndex = GetInt(data, KEY_PLAY_INDEX, GetInt(data, KEY_INDEX, -1));
		receiveData.playCardId = GetInt(data, KEY_CARD_ID, 0);
		receiveData.targetIndex = GetInt(data, KEY_TARGET_INDEX, -1);
		receiveData.isTargetSelf = GetInt(data, KEY_IS_SELF, 0) == 1;
		receiveData.handList = GetIntList(data, KEY_HAND_LIST);
		receiveData.deckList = GetIntList(data, KEY_DECK_LIST);
		receiveData.abandonList = GetIntList(data, KEY_ABANDON_LIST);
		receiveData.result = GetInt(data, KEY_RESULT, 0);
		receiveData.stamp = GetInt(data, KEY_STAMP, 0);
		object targets;
		if (data.TryGetValue(KEY_TARGET_LIST, out targets) && targets is List<object>)
		{
			foreach (object item in (List<object>)targets)
			{
				var target = item as Dictionary<string, object>;
				if (target != null)
				{
					receiveData.targetList.Add(new KeyValuePair<int, bool>(GetInt(target, KEY_INDEX, -1), GetInt(target, KEY_IS_SELF, 0) == 1));
				}
			}
		}
		string type = data.ContainsKey(KEY_TYPE) ? data[KEY_TYPE].ToString() : string.Empty;
		switch (uri)
		{
			case RealTimeNetworkBattleAgent.NetworkDataURI.FirstCard:
				receiveData.actionType = NetworkBattleDataType.FirstCard;
				break;
			case RealTimeNetworkBattleAgent.NetworkDataURI.Ready:
				receiveData.actionType = NetworkBattleDataType.Mulligan;
				break;
			case RealTimeNetworkBattleAgent.NetworkDataURI.TurnStart:
				receiveData.actionType = NetworkBattleDataType.TurnStart;
				break;
			case RealTimeNetworkBattleAgent.NetworkDataURI.PlayHand:
			case RealTimeNetworkBattleAgent.NetworkDataURI.PlayHandActions:
				receiveData.actionType = NetworkBattleDataType.Play;
				break;
			case RealTimeNetworkBattleAgent.NetworkDataURI.PlayActions:
				receiveData.actionType = type == TYPE_EVOLVE ? NetworkBattleDataType.Evolve : NetworkBattleDataType.Attack;
				break;
			case RealTimeNetworkBattleAgent.NetworkDataURI.TurnEnd:
			case RealTimeNetworkBattleAgent.NetworkDataURI.TurnEndActions:
				receiveData.actionType = NetworkBattleDataType.TurnEnd;
				break;
			case RealTimeNetworkBattleAgent.NetworkDataURI.ChatStamp:
				receiveData.actionType = NetworkBattleDataType.Emote;
				break;
			case RealTimeNetworkBattleAgent.NetworkDataURI.Retire:
				receiveData.actionType = NetworkBattleDataType.Retire;
				break;
			case RealTimeNetworkBattleAgent.NetworkDataURI.SpecialWin:
				receiveData.actionType = NetworkBattleDataType.SpecialWin;
				break;
			case RealTimeNetworkBattleAgent.NetworkDataURI.BattleFinish:
			case RealTimeNetworkBattleAgent.NetworkDataURI.DeckOutWin:
				receiveData.actionType = NetworkBattleDataType.BattleFinish;
				break;
			case RealTimeNetworkBattleAgent.NetworkDataURI.OppoDisconnect:
			case RealTimeNetworkBattleAgent.NetworkDataURI.OppoConnect:
				receiveData.actionType = NetworkBattleDataType.Connection;
				break;
		}
		return receiveData;
	}

	/// <summary>Acts on a read message: board actions go through an operation collection.</summary>
	protected virtual void Dispatch(ReceiveData receiveData)
	{
		switch (receiveData.actionType)
		{
			case NetworkBattleDataType.FirstCard:
			case NetworkBattleDataType.Mulligan:
			case NetworkBattleDataType.TurnStart:
			case NetworkBattleDataType.Play:
			case NetworkBattleDataType.Attack:
			case NetworkBattleDataType.Evolve:
			case NetworkBattleDataType.TurnEnd:
				_networkBattleMgr.ReceiveOperation(receiveData);
				break;
			case NetworkBattleDataType.Emote:
				_networkBattleMgr.ReceiveEmote(receiveData.isPlayer, receiveData.stamp);
				break;
			case NetworkBattleDataType.Retire:
				// The side that retires loses.
				_networkBattleMgr.ReceiveRetire(!receiveData.isPlayer);
				break;
			case NetworkBattleDataType.SpecialWin:
				_networkBattleMgr.ReceiveSpecialWin(receiveData.isPlayer);
				break;
			case NetworkBattleDataType.BattleFinish:
				_networkBattleMgr.ReceiveBattleFinish(receiveData);
				break;
			case NetworkBattleDataType.Connection:
				_networkBattleMgr.ReceiveConnection(receiveData.uri == RealTimeNetworkBattleAgent.NetworkDataURI.OppoConnect, receiveData.isPlayer);
				break;
		}
	}

	public static int GetInt(Dictionary<string, object> data, string key, int fallback)
	{
		object value;
		if (data == null || !data.TryGetValue(key, out value) || value == null)
		{
			return fallback;
		}
		if (value is bool)
		{
			return (bool)value ? 1 : 0;
		}
		int number;
		if (int.TryParse(value.ToString(), out number))
		{
			return number;
		}
		double real;
		return double.TryParse(value.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out real) ? (int)real : fallback;
	}

	public static List<int> GetIntList(Dictionary<string, object> data, string key)
	{
		object value;
		if (data == null || !data.TryGetValue(key, out value) || !(value is List<object>))
		{
			return null;
		}
		var list = new List<int>();
		foreach (object item in (List<object>)value)
		{
			list.Add(Convert.ToInt32(item));
		}
		return list;
	}
}
