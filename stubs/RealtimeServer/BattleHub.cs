// Part of the realtime battle server stand-in: the channels clients connect to (one per battle id
// or room id, the "BattleId" of the connection URL), the matching queues, rooms, battles and their
// logs. All state is guarded by one lock; events are answered in the order they arrive.
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class BattleHub
{
	/// <summary>The message categories the client puts in "cat".</summary>
	private const int CAT_BATTLE = 1;
	private const int CAT_MATCHING = 2;
	private const int CAT_ROOM = 3;
	private const int CAT_WATCH = 11;

	private readonly object _lock = new object();
	private readonly Dictionary<string, Channel> _channels = new Dictionary<string, Channel>();
	private readonly Dictionary<long, Battle> _battles = new Dictionary<long, Battle>();
	/// <summary>Seeds, stages and who goes first; a WIZARD_REALTIME_SEED number deals them alike each run (for walks).</summary>
	private readonly Random _random = int.TryParse(Environment.GetEnvironmentVariable("WIZARD_REALTIME_SEED"), out int seed) ? new Random(seed) : new Random();
	/// <summary>The last battle id given: ids follow the clock's milliseconds, so that no start of the server gives one again.</summary>
	private long _lastBattleId;

	/// <summary>A player's profile as the application server hands it over (viewerId, userName, deck ...).</summary>
	internal sealed class Profile
	{
		public Dictionary<string, object> Data;

		public int ViewerId
		{
			get { return Json.GetInt(Data, "viewerId"); }
		}

		public List<int> Deck
		{
			get
			{
				var list = new List<int>();
				object deck;
				if (Data.TryGetValue("deck", out deck) && deck is List<object>)
				{
					foreach (object id in (List<object>)deck)
					{
						list.Add(Convert.ToInt32(id));
					}
				}
				return list;
			}
		}
	}

	/// <summary>A viewer in a channel: a player or a watcher.</summary>
	internal sealed class Member
	{
		public int ViewerId;
		public SocketIoConnection Connection;
		/// <summary>The last "pubSeq" handled, with its uri, so a resent message is not handled twice.</summary>
		public int LastPubSeq = -1;
		public string LastPubUri;
		/// <summary>The battle messages sent with a "playSeq", in order; index i holds playSeq i + 1.</summary>
		public List<Dictionary<string, object>> Sent = new List<Dictionary<string, object>>();
		/// <summary>Messages waiting for the member to connect.</summary>
		public List<Dictionary<string, object>> Waiting = new List<Dictionary<string, object>>();
		public bool IsWatcher;
		/// <summary>A watcher: the room guest whose profile it was sent last (0: none).</summary>
		public int ToldGuestId;
	}

	/// <summary>Everyone connected with one BattleId.</summary>
	internal sealed class Channel
	{
		public string Key;
		public Dictionary<int, Member> Members = new Dictionary<int, Member>();
		public Room Room;
		public Battle Battle;

		public IEnumerable<Member> Players
		{
			get { return Members.Values.Where(m => !m.IsWatcher); }
		}
	}

	/// <summary>One battle between two players and its log.</summary>
	internal sealed class Battle
	{
		public long Id;
		public string ChannelKey;
		public string Kind;
		public int Seed;
		public int FieldId;
		public int FirstViewerId;
		/// <summary>When the battle was made, in the clock's milliseconds.</summary>
		public long StartTime;
		public List<Profile> Players = new List<Profile>();
		/// <summary>Every battle message of both players, numbered by "seq", with the sender as "vid".</summary>
		public List<Dictionary<string, object>> Log = new List<Dictionary<string, object>>();
		public HashSet<int> Loaded = new HashSet<int>();
		public Dictionary<int, int> Results = new Dictionary<int, int>();
		public bool IsFinished;

		public Profile Get(int viewerId)
		{
			return Players.FirstOrDefault(p => p.ViewerId == viewerId);
		}

		public Profile Opponent(int viewerId)
		{
			return Players.FirstOrDefault(p => p.ViewerId != viewerId);
		}
	}

	public int DropConnections(int viewerId)
	{
		List<SocketIoConnection> drop;
		lock (_lock)
		{
			drop = _channels.Values.SelectMany(c => c.Members.Values)
				.Where(m => m.ViewerId == viewerId && m.Connection != null)
				.Select(m => m.Connection).Distinct().ToList();
		}
		foreach (SocketIoConnection connection in drop)
		{
			connection.Close(false);
		}
		return drop.Count;
	}

	public void OnConnected(SocketIoConnection connection)
	{
	}

	public void OnDisconnected(SocketIoConnection connection)
	{
		lock (_lock)
		{
			Channel channel;
			if (!_channels.TryGetValue(connection.GetQuery("BattleId"), out channel))
			{
				return;
			}
			foreach (Member member in channel.Members.Values)
			{
				if (member.Connection != connection)
				{
					continue;
				}
				member.Connection = null;
				// The opponent learns of the loss while a battle runs.
				if (!member.IsWatcher && channel.Battle != null && !channel.Battle.IsFinished && channel.Battle.Loaded.Count >= 2)
				{
					foreach (Member other in channel.Players.Where(p => p.ViewerId != member.ViewerId))
					{
						SendRaw(other, Message("OppoDisconnect"));
					}
					AppendLog(channel.Battle, member.ViewerId, Message("OppoDisconnect"));
				}
			}
		}
	}

	public void OnEvent(SocketIoConnection connection, string name, object[] args, int ackId)
	{
		if (name != "msg" || args.Length == 0 || !(args[0] is byte[]))
		{
			connection.Ack(ackId);
			return;
		}
		Dictionary<string, object> message = NodeCodec.Decode((byte[])args[0]);
		string uri = Json.GetString(message, "uri");
		int viewerId = Json.GetInt(message, "viewerId");
		int category = Json.GetInt(message, "cat");
		object pubSeqValue;
		message.TryGetValue("pubSeq", out pubSeqValue);
		int pubSeq;
		bool hasSeq = pubSeqValue != null && int.TryParse(pubSeqValue.ToString(), out pubSeq);
		pubSeq = hasSeq ? int.Parse(pubSeqValue.ToString()) : 0;

		lock (_lock)
		{
			connection.ViewerId = viewerId;
			Channel channel = GetChannel(connection.GetQuery("BattleId"));
			// Acked before Attach hands over what waited for the member: the client listens for
			// that (the opponent's Matched) once its first message is acked.
			connection.Ack(ackId, hasSeq ? new object[] { pubSeq } : new object[0]);
			Member member = Attach(channel, connection, viewerId, category == CAT_WATCH);

			if (hasSeq)
			{
				// The client resends the one message that waits for its ack after a lost
				// connection ("try" above 1); it is handled once. A new connection's numbers
				// start again from 1.
				if (pubSeq == member.LastPubSeq && uri == member.LastPubUri && Json.GetInt(message, "try") > 1)
				{
					return;
				}
				member.LastPubSeq = pubSeq;
				member.LastPubUri = uri;
			}

			if (uri == "PingStat")
			{
				OnPingStat(channel, member, message);
				return;
			}
			switch (category)
			{
				case CAT_MATCHING:
				case CAT_BATTLE:
					OnBattleMessage(channel, member, uri, message);
					break;
				case CAT_ROOM:
					OnRoomMessage(channel, member, uri, message);
					break;
				case CAT_WATCH:
					OnWatchMessage(channel, member, uri, message);
					break;
			}
		}
	}

	private Channel GetChannel(string key)
	{
		Channel channel;
		if (!_channels.TryGetValue(key, out channel))
		{
			channel = new Channel { Key = key };
			_channels.Add(key, channel);
		}
		return channel;
	}

	/// <summary>Binds the connection to the viewer's member and hands over what waited for it.</summary>
	private Member Attach(Channel channel, SocketIoConnection connection, int viewerId, bool isWatcher)
	{
		Member member;
		if (!channel.Members.TryGetValue(viewerId, out member))
		{
			member = new Member { ViewerId = viewerId, IsWatcher = isWatcher };
			channel.Members.Add(viewerId, member);
		}
		if (member.Connection != connection)
		{
			bool reconnected = member.Connection == null && member.LastPubSeq >= 0;
			member.Connection = connection;
			if (reconnected && !member.IsWatcher && channel.Battle != null && !channel.Battle.IsFinished && channel.Battle.Loaded.Count >= 2)
			{
				foreach (Member other in channel.Players.Where(p => p.ViewerId != viewerId))
				{
					SendRaw(other, Message("OppoConnect"));
				}
			}
			var waiting = member.Waiting;
			member.Waiting = new List<Dictionary<string, object>>();
			foreach (var message in waiting)
			{
				SendRaw(member, message);
			}
		}
		return member;
	}

	/// <summary>
	/// The client's connection check; "currentSeq" is the highest battle message it holds in
	/// order, so anything after it that was sent is sent again as one "Resume".
	/// </summary>
	private void OnPingStat(Channel channel, Member member, Dictionary<string, object> message)
	{
		int currentSeq = Json.GetInt(message, "currentSeq");
		if (currentSeq < member.Sent.Count && currentSeq >= 0)
		{
			var resume = member.Sent.Skip(currentSeq).Cast<object>().ToList();
			var data = Message("Resume");
			data["resume"] = resume;
			SendRaw(member, data);
		}
	}

	internal static Dictionary<string, object> Message(string uri)
	{
		return new Dictionary<string, object> { { "uri", uri } };
	}

	/// <summary>Sends a message without a sequence number (or keeps it until the member connects).</summary>
	private void SendRaw(Member member, Dictionary<string, object> message)
	{
		if (member.Connection == null || !member.Connection.IsOpen)
		{
			member.Waiting.Add(message);
			return;
		}
		member.Connection.Emit("synchronize", NodeCodec.Encode(message));
	}

	/// <summary>Sends a battle message numbered by the member's "playSeq", kept for resending.</summary>
	private void SendInOrder(Member member, Dictionary<string, object> message)
	{
		var copy = new Dictionary<string, object>(message);
		copy["playSeq"] = member.Sent.Count + 1;
		member.Sent.Add(copy);
		if (member.Connection != null && member.Connection.IsOpen)
		{
			member.Connection.Emit("synchronize", NodeCodec.Encode(copy));
		}
	}

	private void AppendLog(Battle battle, int viewerId, Dictionary<string, object> message)
	{
		var entry = new Dictionary<string, object>();
		foreach (var pair in message)
		{
			switch (pair.Key)
			{
				case "pubSeq":
				case "playSeq":
				case "try":
				case "cat":
				case "uuid":
				case "viewerId":
					break;
				default:
					entry[pair.Key] = pair.Value;
					break;
			}
		}
		entry["seq"] = battle.Log.Count + 1;
		entry["vid"] = viewerId;
		entry["time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		battle.Log.Add(entry);
	}

	/// <summary>Answers the application server stand-in's requests; null for an unknown path.</summary>
	public string AnswerHttp(string path, string body)
	{
		var request = string.IsNullOrWhiteSpace(body) ? new Dictionary<string, object>() : (Json.Deserialize(body) as Dictionary<string, object> ?? new Dictionary<string, object>());
		Dictionary<string, object> reply;
		lock (_lock)
		{
			switch (path.TrimEnd('/'))
			{
				case "/matching/entry":
					reply = MatchingEntry(request);
					break;
				case "/matching/cancel":
					reply = MatchingCancel(request);
					break;
				case "/room/create":
					reply = RoomCreate(request);
					break;
				case "/room/enter":
					reply = RoomEnter(request);
					break;
				case "/room/watch":
					reply = RoomWatch(request);
					break;
				case "/room/leave":
					reply = RoomLeave(request);
					break;
				case "/room/close":
					reply = RoomClose(request);
					break;
				case "/room/invite":
					reply = RoomInvite(request);
					break;
				case "/room/invitations":
					reply = RoomInvitations(request);
					break;
				case "/room/invite_end":
					reply = RoomInviteEnd(request);
					break;
				case "/room/matching":
					reply = RoomMatching(request);
					break;
				case "/battle/log":
					reply = BattleLog(request);
					break;
				case "/battle/finish":
					reply = BattleFinish(request);
					break;
				default:
					return null;
			}
		}
		return Json.Serialize(reply);
	}

	private Battle NewBattle(string kind, string channelKey, IEnumerable<Profile> players)
	{
		var battle = new Battle
		{
			Id = _lastBattleId = Math.Max(_lastBattleId + 1, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()),
			Kind = kind,
			ChannelKey = channelKey,
			Seed = _random.Next(1, int.MaxValue),
			FieldId = 1 + _random.Next(3),
			StartTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
		};
		battle.Players.AddRange(players);
		battle.FirstViewerId = battle.Players[_random.Next(battle.Players.Count)].ViewerId;
		if (battle.ChannelKey == null)
		{
			battle.ChannelKey = battle.Id.ToString();
		}
		_battles[battle.Id] = battle;
		Channel channel = GetChannel(battle.ChannelKey);
		channel.Battle = battle;
		foreach (Member member in channel.Members.Values)
		{
			member.Sent.Clear();
		}
		return battle;
	}

	/// <summary>The battle named by "battle_id", or the current battle of the room "room_id".</summary>
	private Battle FindBattle(Dictionary<string, object> request)
	{
		Battle battle;
		if (request.ContainsKey("battle_id") && _battles.TryGetValue(Convert.ToInt64(request["battle_id"]), out battle))
		{
			return battle;
		}
		Channel channel;
		if (request.ContainsKey("room_id") && _channels.TryGetValue(Json.GetInt(request, "room_id").ToString(), out channel))
		{
			return channel.Battle;
		}
		return null;
	}

	/// <summary>
	/// A battle's sides, stage, seed, results and log; with a "viewer_id", also how far that
	/// viewer's messages went (the battle messages it was sent, the last one it sent) and whether
	/// its mulligan was done, for a recovery.
	/// </summary>
	private Dictionary<string, object> BattleLog(Dictionary<string, object> request)
	{
		Battle battle = FindBattle(request);
		if (battle == null)
		{
			return new Dictionary<string, object> { { "result", 0 } };
		}
		int viewerId = Json.GetInt(request, "viewer_id");
		Channel channel = GetChannel(battle.ChannelKey);
		Member member;
		channel.Members.TryGetValue(viewerId, out member);
		return new Dictionary<string, object>
		{
			{ "play_seq", member != null ? member.Sent.Count : 0 },
			{ "pub_seq", member != null ? Math.Max(member.LastPubSeq, 1) : 1 },
			{ "is_mulligan_end", battle.Log.Any(e => Json.GetInt(e, "vid") == viewerId && Json.GetString(e, "uri") == MULLIGAN_URI) ? 1 : 0 },
			{ "result", 1 },
			{ "battle_id", battle.Id },
			{ "kind", battle.Kind },
			{ "seed", battle.Seed },
			{ "field_id", battle.FieldId },
			{ "first_viewer_id", battle.FirstViewerId },
			{ "start_time", battle.StartTime },
			{ "players", battle.Players.Select(p => (object)p.Data).ToList() },
			{ "play_list", Json.Copy(battle.Log.Cast<object>().ToList()) },
			{ "is_finished", battle.IsFinished },
			{ "results", battle.Results.ToDictionary(p => p.Key.ToString(), p => (object)p.Value) },
		};
	}

	private Dictionary<string, object> BattleFinish(Dictionary<string, object> request)
	{
		Battle battle = FindBattle(request);
		if (battle == null)
		{
			return new Dictionary<string, object> { { "result", 0 } };
		}
		battle.Results[Json.GetInt(request, "viewer_id")] = Json.GetInt(request, "is_win");
		battle.IsFinished = true;
		return new Dictionary<string, object> { { "result", 1 } };
	}
}
