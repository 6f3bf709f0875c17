// Part of the realtime battle server stand-in: matching queues, the messages of a battle (its
// start, the players' actions relayed in order, its end) and what watchers ask for.
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class BattleHub
{
	private const int RESULT_WIN = 1;
	private const int RESULT_LOSE = 2;

	/// <summary>The battle message that ends a player's mulligan.</summary>
	private const string MULLIGAN_URI = "Ready";

	/// <summary>Players waiting for an opponent, by matching kind (rank, free, two pick).</summary>
	private readonly Dictionary<string, List<Profile>> _queues = new Dictionary<string, List<Profile>>();

	/// <summary>The battle each waiting player was matched into, by kind and viewer id.</summary>
	private readonly Dictionary<string, long> _matched = new Dictionary<string, long>();

	/// <summary>The matching owners (the player who waited), by kind and viewer id: they wait for the other's Matched.</summary>
	private readonly HashSet<string> _owners = new HashSet<string>();

	/// <summary>
	/// A player asks to be matched: the first one waits; the next one of the same kind with another
	/// viewer id makes a battle with them and learns it at once; the one who waited learns it on
	/// its next ask and is the matching's owner.
	/// </summary>
	private Dictionary<string, object> MatchingEntry(Dictionary<string, object> request)
	{
		string kind = Json.GetString(request, "kind", "rank");
		var profile = new Profile { Data = request["player"] as Dictionary<string, object> };
		string key = kind + ":" + profile.ViewerId;
		long battleId;
		if (_matched.TryGetValue(key, out battleId))
		{
			bool owner = _owners.Remove(key);
			_matched.Remove(key);
			return new Dictionary<string, object> { { "state", "matched" }, { "battle_id", battleId }, { "owner", owner } };
		}
		List<Profile> queue;
		if (!_queues.TryGetValue(kind, out queue))
		{
			queue = new List<Profile>();
			_queues.Add(kind, queue);
		}
		queue.RemoveAll(p => p.ViewerId == profile.ViewerId);
		Profile opponent = queue.FirstOrDefault();
		if (opponent == null)
		{
			queue.Add(profile);
			return new Dictionary<string, object> { { "state", "waiting" } };
		}
		queue.Remove(opponent);
		Battle battle = NewBattle(kind, null, new[] { opponent, profile });
		_matched[kind + ":" + opponent.ViewerId] = battle.Id;
		_owners.Add(kind + ":" + opponent.ViewerId);
		return new Dictionary<string, object> { { "state", "matched" }, { "battle_id", battle.Id }, { "owner", false } };
	}

	private Dictionary<string, object> MatchingCancel(Dictionary<string, object> request)
	{
		string kind = Json.GetString(request, "kind", "rank");
		int viewerId = Json.GetInt(request, "viewer_id");
		List<Profile> queue;
		if (_queues.TryGetValue(kind, out queue))
		{
			queue.RemoveAll(p => p.ViewerId == viewerId);
		}
		_matched.Remove(kind + ":" + viewerId);
		_owners.Remove(kind + ":" + viewerId);
		return new Dictionary<string, object> { { "result", 1 } };
	}

	private Member GetMember(Channel channel, int viewerId)
	{
		Member member;
		if (!channel.Members.TryGetValue(viewerId, out member))
		{
			member = new Member { ViewerId = viewerId };
			channel.Members.Add(viewerId, member);
		}
		return member;
	}

	/// <summary>The information of one side as the client reads it (selfInfo / oppoInfo).</summary>
	private static Dictionary<string, object> Info(Battle battle, Profile profile, bool withDeck)
	{
		var info = new Dictionary<string, object>();
		foreach (var pair in profile.Data)
		{
			if (pair.Key != "deck")
			{
				info[pair.Key] = pair.Value;
			}
		}
		info["fieldId"] = battle.FieldId;
		info["seed"] = battle.Seed;
		if (withDeck)
		{
			info["deck"] = DeckEntries(profile);
		}
		return info;
	}

	/// <summary>A deck as the client reads it: its cards with their 1-based positions.</summary>
	private static List<object> DeckEntries(Profile profile)
	{
		var list = new List<object>();
		List<int> deck = profile.Deck;
		for (int i = 0; i < deck.Count; i++)
		{
			list.Add(new Dictionary<string, object> { { "idx", i + 1 }, { "cardId", deck[i] } });
		}
		return list;
	}

	/// <summary>Adds the receiver's view of the battle (both sides, its deck, its turn order).</summary>
	private static void AddBattleInfo(Battle battle, int receiverId, Dictionary<string, object> message)
	{
		Profile self = battle.Get(receiverId);
		Profile opponent = battle.Opponent(receiverId);
		if (self == null || opponent == null)
		{
			return;
		}
		message["bid"] = battle.Id.ToString();
		message["selfInfo"] = Info(battle, self, false);
		message["selfDeck"] = DeckEntries(self);
		message["oppoInfo"] = Info(battle, opponent, true);
		message["turnState"] = battle.FirstViewerId == receiverId ? 0 : 1;
	}

	private static Dictionary<string, object> Forward(Dictionary<string, object> message)
	{
		var copy = new Dictionary<string, object>();
		foreach (var pair in message)
		{
			switch (pair.Key)
			{
				case "pubSeq":
				case "try":
				case "uuid":
				case "bid":
					break;
				default:
					copy[pair.Key] = pair.Value;
					break;
			}
		}
		copy["vid"] = Json.GetInt(message, "viewerId");
		return copy;
	}

	private void OnBattleMessage(Channel channel, Member member, string uri, Dictionary<string, object> message)
	{
		Battle battle = channel.Battle;
		if (battle == null || battle.Get(member.ViewerId) == null)
		{
			return;
		}
		IEnumerable<Member> opponents = battle.Players.Where(p => p.ViewerId != member.ViewerId).Select(p => GetMember(channel, p.ViewerId)).ToList();
		switch (uri)
		{
			case "InitBattle":
			case "InitRoomBattle":
				// A new battle starts the player's numbering of battle messages again.
				member.Sent.Clear();
				return;
			case "Matched":
				foreach (Member opponent in opponents)
				{
					var matched = Forward(message);
					AddBattleInfo(battle, opponent.ViewerId, matched);
					SendRaw(opponent, matched);
				}
				return;
			case "Alive":
				foreach (Member opponent in opponents)
				{
					SendRaw(opponent, Forward(message));
				}
				return;
			case "Loaded":
				battle.Loaded.Add(member.ViewerId);
				foreach (Profile player in battle.Players)
				{
					SendRaw(GetMember(channel, player.ViewerId), Forward(message));
				}
				return;
			case "CancelMatching":
				SendRaw(member, Forward(message));
				return;
			case "OppoConnect":
				foreach (Member opponent in opponents)
				{
					SendRaw(opponent, Forward(message));
				}
				return;
		}

		// A battle action: logged for watchers and replays, and relayed in order to the opponent.
		AppendLog(battle, member.ViewerId, message);
		var forward = Forward(message);
		foreach (Member opponent in opponents)
		{
			SendInOrder(opponent, forward);
		}
		RecordResult(battle, member.ViewerId, uri, message);
	}

	/// <summary>
	/// The battle's result per player (1 win, 2 lose, 3 draw): a retiring player loses; a
	/// "BattleFinish" tells the sender's "result", and the opponent gets the opposite unless it
	/// told its own. The first of them ends the battle, and a room's battle counts its winner's win
	/// in the room.
	/// </summary>
	private void RecordResult(Battle battle, int viewerId, string uri, Dictionary<string, object> message)
	{
		int result;
		if (uri == "Retire")
		{
			result = RESULT_LOSE;
		}
		else if (uri == "BattleFinish")
		{
			result = Json.GetInt(message, "result", RESULT_LOSE);
		}
		else
		{
			return;
		}
		// A finished battle's results stay (a retire after its end changes nothing).
		if (battle.IsFinished)
		{
			return;
		}
		battle.IsFinished = true;
		if (uri == "Retire" || !battle.Results.ContainsKey(viewerId))
		{
			battle.Results[viewerId] = result;
		}
		foreach (Profile player in battle.Players.Where(p => p.ViewerId != viewerId))
		{
			if (uri == "Retire" || !battle.Results.ContainsKey(player.ViewerId))
			{
				battle.Results[player.ViewerId] = result == RESULT_WIN ? RESULT_LOSE : result == RESULT_LOSE ? RESULT_WIN : result;
			}
		}
		Room room = GetChannel(battle.ChannelKey).Room;
		if (room != null)
		{
			room.OwnerWins += battle.Results[room.Owner.ViewerId] == RESULT_WIN ? 1 : 0;
			room.GuestWins += battle.Results[battle.Opponent(room.Owner.ViewerId).ViewerId] == RESULT_WIN ? 1 : 0;
		}
	}

	/// <summary>
	/// A watcher's requests: "InitWatch" (pace and totals), "Watch" (room state before the
	/// battle, the battle log after a sequence number once it runs) and "ReqWatch" (the opening
	/// hands, from the deck positions the watcher drew).
	/// </summary>
	private void OnWatchMessage(Channel channel, Member member, string uri, Dictionary<string, object> message)
	{
		member.IsWatcher = true;
		Room room = channel.Room;
		Battle battle = channel.Battle;
		switch (uri)
		{
			case "InitWatch":
			{
				var reply = Message("InitWatch");
				reply["waitTime"] = 1;
				if (room != null)
				{
					reply["battleNum"] = room.BattleNum;
					reply["ownerWin"] = room.OwnerWins;
					reply["guestWin"] = room.GuestWins;
				}
				SendRaw(member, reply);
				return;
			}
			case "Watch":
			{
				var reply = Message("Watch");
				if (message.ContainsKey("wSeq"))
				{
					int from = Json.GetInt(message, "wSeq");
					reply["playlist"] = battle != null ? Json.Copy(battle.Log.Skip(Math.Max(0, from)).Cast<object>().ToList()) : new List<object>();
					SendRaw(member, reply);
					return;
				}
				AddRoomStateForWatch(channel, member, reply, Json.GetInt(message, "pRSeq", -1));
				SendRaw(member, reply);
				return;
			}
			case "ReqWatch":
			{
				var reply = Message("ReqWatch");
				var cards = new List<object>();
				object list;
				if (battle != null && message.TryGetValue("cards", out list) && list is List<object>)
				{
					foreach (object item in (List<object>)list)
					{
						var entry = item as Dictionary<string, object>;
						Profile player = battle.Get(Json.GetInt(entry, "vid"));
						if (player == null)
						{
							continue;
						}
						List<int> deck = player.Deck;
						foreach (object idx in (entry["idxList"] as List<object>) ?? new List<object>())
						{
							int index = Convert.ToInt32(idx);
							int cardId = index >= 1 && index <= deck.Count ? deck[index - 1] : 0;
							cards.Add(new Dictionary<string, object> { { "vid", player.ViewerId }, { "idx", index }, { "cardId", cardId } });
						}
					}
				}
				reply["cards"] = cards;
				SendRaw(member, reply);
				return;
			}
		}
	}
}
