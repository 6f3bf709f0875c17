// Part of the realtime battle server stand-in: rooms (an owner, a guest and watchers), the room
// messages relayed between them, the state watchers poll, the battles fought in a room, and the
// owners' invitations of friends to their rooms (kept here, where every program's server asks).
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class BattleHub
{
	private const int ERROR_ROOM_NOT_FOUND = 1751;
	private const int ERROR_ROOM_FULL = 1752;

	private readonly Dictionary<int, Room> _rooms = new Dictionary<int, Room>();
	private readonly List<Invitation> _invitations = new List<Invitation>();

	/// <summary>One room: its players, what the owner told about the series, and its message log.</summary>
	internal sealed class Room
	{
		public int Id;
		public int Rule;
		public bool PermitWatch;
		public Profile Owner;
		public Profile Guest;
		public bool IsClosed;
		public int BattleNum;
		public int OwnerWins;
		public int GuestWins;
		public HashSet<int> Ready = new HashSet<int>();
		/// <summary>The players' decks for the next battle, as each asked to be matched.</summary>
		public Dictionary<int, Profile> Entries = new Dictionary<int, Profile>();
		/// <summary>The room messages watchers replay (two pick drafting and notices).</summary>
		public List<Dictionary<string, object>> Log = new List<Dictionary<string, object>>();

		public string Key
		{
			get { return Id.ToString(); }
		}
	}

	/// <summary>A room owner's invitation of a friend (by viewer ids); the owner as the friend's list shows it.</summary>
	internal sealed class Invitation
	{
		public int RoomId;
		public int OwnerId;
		public int FriendId;
		public Dictionary<string, object> Owner;
	}

	private Dictionary<string, object> Result(int result)
	{
		return new Dictionary<string, object> { { "result", result } };
	}

	private Room FindRoom(Dictionary<string, object> request)
	{
		Room room;
		return _rooms.TryGetValue(Json.GetInt(request, "room_id"), out room) && !room.IsClosed ? room : null;
	}

	private Dictionary<string, object> RoomCreate(Dictionary<string, object> request)
	{
		int id;
		do
		{
			id = 10000 + _random.Next(90000);
		}
		while (_rooms.ContainsKey(id));
		var room = new Room
		{
			Id = id,
			Rule = Json.GetInt(request, "rule", 1),
			PermitWatch = Json.GetInt(request, "permit_watch") != 0,
			Owner = new Profile { Data = request["player"] as Dictionary<string, object> },
		};
		_rooms.Add(id, room);
		GetChannel(room.Key).Room = room;
		var reply = Result(0);
		reply["room_id"] = id;
		return reply;
	}

	private Dictionary<string, object> RoomEnter(Dictionary<string, object> request)
	{
		Room room = FindRoom(request);
		if (room == null)
		{
			return Result(ERROR_ROOM_NOT_FOUND);
		}
		var player = new Profile { Data = request["player"] as Dictionary<string, object> };
		if (room.Guest != null && room.Guest.ViewerId != player.ViewerId || room.Owner.ViewerId == player.ViewerId)
		{
			return Result(ERROR_ROOM_FULL);
		}
		room.Guest = player;
		var reply = Result(0);
		reply["rule"] = room.Rule;
		reply["owner"] = room.Owner.Data;
		return reply;
	}

	private Dictionary<string, object> RoomWatch(Dictionary<string, object> request)
	{
		Room room = FindRoom(request);
		if (room == null || !room.PermitWatch)
		{
			return Result(ERROR_ROOM_NOT_FOUND);
		}
		var reply = Result(0);
		reply["rule"] = room.Rule;
		reply["owner"] = room.Owner.Data;
		if (room.Guest != null)
		{
			reply["guest"] = room.Guest.Data;
		}
		return reply;
	}

	private Dictionary<string, object> RoomLeave(Dictionary<string, object> request)
	{
		Room room = FindRoom(request);
		if (room == null)
		{
			var closed = Result(0);
			closed["closed"] = 1;
			return closed;
		}
		int viewerId = Json.GetInt(request, "viewer_id");
		if (room.Owner.ViewerId == viewerId)
		{
			room.IsClosed = true;
		}
		else if (room.Guest != null && room.Guest.ViewerId == viewerId)
		{
			room.Guest = null;
			room.Ready.Remove(viewerId);
		}
		var reply = Result(0);
		reply["closed"] = room.IsClosed ? 1 : 0;
		return reply;
	}

	private Dictionary<string, object> RoomClose(Dictionary<string, object> request)
	{
		Room room = FindRoom(request);
		if (room != null)
		{
			room.IsClosed = true;
		}
		return Result(0);
	}

	/// <summary>The open invitations: an invitation ends with its room.</summary>
	private List<Invitation> Invitations()
	{
		_invitations.RemoveAll(i => _rooms[i.RoomId].IsClosed);
		return _invitations;
	}

	/// <summary>The owner of room_id invites friend_viewer_id (an invitation of the same friend before is replaced).</summary>
	private Dictionary<string, object> RoomInvite(Dictionary<string, object> request)
	{
		Room room = FindRoom(request);
		int ownerId = Json.GetInt(request, "viewer_id");
		if (room == null || room.Owner.ViewerId != ownerId)
		{
			return Result(ERROR_ROOM_NOT_FOUND);
		}
		int friendId = Json.GetInt(request, "friend_viewer_id");
		Invitations().RemoveAll(i => i.OwnerId == ownerId && i.FriendId == friendId);
		_invitations.Add(new Invitation { RoomId = room.Id, OwnerId = ownerId, FriendId = friendId, Owner = request["owner"] as Dictionary<string, object> });
		return Result(0);
	}

	/// <summary>The owners who invite viewer_id, as its list shows them.</summary>
	private Dictionary<string, object> RoomInvitations(Dictionary<string, object> request)
	{
		int viewerId = Json.GetInt(request, "viewer_id");
		var reply = Result(0);
		reply["invitations"] = Invitations().Where(i => i.FriendId == viewerId).Select(i => (object)i.Owner).ToList();
		return reply;
	}

	/// <summary>The invitation of friend_viewer_id by owner_viewer_id ends (cancelled or accepted); an accepted one names its room.</summary>
	private Dictionary<string, object> RoomInviteEnd(Dictionary<string, object> request)
	{
		int ownerId = Json.GetInt(request, "owner_viewer_id");
		int friendId = Json.GetInt(request, "friend_viewer_id");
		Invitation invitation = Invitations().FirstOrDefault(i => i.OwnerId == ownerId && i.FriendId == friendId);
		if (invitation == null)
		{
			return Result(ERROR_ROOM_NOT_FOUND);
		}
		_invitations.Remove(invitation);
		var reply = Result(0);
		reply["room_id"] = invitation.RoomId;
		reply["rule"] = _rooms[invitation.RoomId].Rule;
		return reply;
	}

	/// <summary>
	/// A room player asks to be matched with its deck; once both have, the room's battle is made.
	/// The owner hears "owner" (1), the guest "success" (2).
	/// </summary>
	private Dictionary<string, object> RoomMatching(Dictionary<string, object> request)
	{
		Room room = FindRoom(request);
		if (room == null)
		{
			return Result(ERROR_ROOM_NOT_FOUND);
		}
		var player = new Profile { Data = request["player"] as Dictionary<string, object> };
		Channel channel = GetChannel(room.Key);
		if (room.Entries.Count == 0 && channel.Battle != null && channel.Battle.IsFinished)
		{
			channel.Battle = null;
		}
		room.Entries[player.ViewerId] = player;
		Battle battle = channel.Battle;
		if (battle == null && room.Guest != null && room.Entries.ContainsKey(room.Owner.ViewerId) && room.Entries.ContainsKey(room.Guest.ViewerId))
		{
			battle = NewBattle(room.Rule == 1 || room.Rule >= 4 ? "room" : "room_two_pick", room.Key, new[] { room.Entries[room.Owner.ViewerId], room.Entries[room.Guest.ViewerId] });
			room.Entries.Clear();
			room.Ready.Clear();
			room.BattleNum++;
		}
		var reply = Result(0);
		reply["matching_state"] = room.Owner.ViewerId == player.ViewerId ? 1 : 2;
		reply["battle_state"] = 0;
		if (battle != null)
		{
			reply["battle_id"] = battle.Id;
		}
		return reply;
	}

	private void OnRoomMessage(Channel channel, Member member, string uri, Dictionary<string, object> message)
	{
		Room room = channel.Room;
		if (room == null)
		{
			return;
		}
		List<Member> others = channel.Members.Values.Where(m => m.ViewerId != member.ViewerId && !m.IsWatcher).ToList();
		var forward = Forward(message);
		switch (uri)
		{
			case "RoomCreate":
			case "Alive":
				if (uri == "Alive")
				{
					others.ForEach(o => SendRaw(o, forward));
				}
				return;
			case "InitRoom":
				if (room.Owner.ViewerId == member.ViewerId)
				{
					room.BattleNum = Json.GetInt(message, "battleNum", room.BattleNum);
					room.OwnerWins = Json.GetInt(message, "ownerWin");
					room.GuestWins = Json.GetInt(message, "guestWin");
				}
				return;
			case "RoomEntry":
			{
				Profile guest = room.Guest != null && room.Guest.ViewerId == member.ViewerId ? room.Guest : null;
				if (guest != null)
				{
					forward["userName"] = Json.GetString(guest.Data, "userName");
					forward["emblemId"] = Json.GetInt(guest.Data, "emblemId");
					forward["degreeId"] = Json.GetInt(guest.Data, "degreeId");
					forward["countryCode"] = Json.GetString(guest.Data, "country_code");
					forward["rank"] = Json.GetInt(guest.Data, "rank");
					forward["oppoId"] = guest.ViewerId;
					forward["isOfficial"] = Json.GetInt(guest.Data, "isOfficial");
					forward["battleNum"] = room.BattleNum;
					forward["ownerWin"] = room.OwnerWins;
					forward["guestWin"] = room.GuestWins;
				}
				room.Ready.Clear();
				others.ForEach(o => SendRaw(o, forward));
				return;
			}
			case "SetupComplete":
				room.Ready.Add(member.ViewerId);
				others.ForEach(o => SendRaw(o, forward));
				if (room.Guest != null && room.Ready.Contains(room.Owner.ViewerId) && room.Ready.Contains(room.Guest.ViewerId))
				{
					foreach (Member player in channel.Members.Values.Where(m => !m.IsWatcher))
					{
						SendRaw(player, Message("RoomReady"));
					}
				}
				return;
			case "SetupCancel":
				room.Ready.Remove(member.ViewerId);
				others.ForEach(o => SendRaw(o, forward));
				return;
			case "ChatStamp":
				forward["chatStamp"] = new Dictionary<string, object> { { "stamp", Json.GetString(message, "stamp") } };
				others.ForEach(o => SendRaw(o, forward));
				return;
			case "Leave":
			case "Kick":
				if (room.Guest != null && (uri == "Leave" ? room.Guest.ViewerId == member.ViewerId : room.Owner.ViewerId == member.ViewerId))
				{
					channel.Members.Remove(room.Guest.ViewerId);
					room.Ready.Clear();
					room.Guest = null;
				}
				others.ForEach(o => SendRaw(o, forward));
				return;
			case "Release":
			case "ForceRelease":
				room.IsClosed = true;
				others.ForEach(o => SendRaw(o, forward));
				foreach (Member watcher in channel.Members.Values.Where(m => m.IsWatcher))
				{
					var release = Message("Watch");
					release["release"] = 1;
					SendRaw(watcher, release);
				}
				return;
		}

		// Deck choices, notices and drafting: relayed, and logged for watchers.
		var entry = Forward(message);
		entry["seq"] = room.Log.Count + 1;
		room.Log.Add(entry);
		others.ForEach(o => SendRaw(o, forward));
	}

	/// <summary>A room player's state as watchers see it: -1 away, 0 in, 1 ready, 2 loading, 3 loaded, 4 battling.</summary>
	private int WatchState(Room room, Battle battle, Profile player)
	{
		if (player == null)
		{
			return -1;
		}
		if (battle != null && !battle.IsFinished && battle.Get(player.ViewerId) != null)
		{
			if (battle.Loaded.Count >= 2)
			{
				return 4;
			}
			return battle.Loaded.Contains(player.ViewerId) ? 3 : 2;
		}
		return room.Ready.Contains(player.ViewerId) ? 1 : 0;
	}

	/// <summary>
	/// The room's state for a watcher's poll; the guest's profile ("userInfo") only when that
	/// guest is new to the watcher (the watcher shows a guest's entry once).
	/// </summary>
	private void AddRoomStateForWatch(Channel channel, Member watcher, Dictionary<string, object> reply, int fromSeq)
	{
		Room room = channel.Room;
		if (room == null)
		{
			return;
		}
		if (room.IsClosed)
		{
			reply["release"] = 1;
		}
		Battle battle = channel.Battle;
		var roomInfo = new Dictionary<string, object>();
		roomInfo[room.Owner.ViewerId.ToString()] = WatchState(room, battle, room.Owner);
		if (room.Guest != null)
		{
			roomInfo[room.Guest.ViewerId.ToString()] = WatchState(room, battle, room.Guest);
			if (watcher.ToldGuestId != room.Guest.ViewerId)
			{
				watcher.ToldGuestId = room.Guest.ViewerId;
				reply["userInfo"] = room.Guest.Data.Where(p => p.Key != "deck").ToDictionary(p => p.Key, p => p.Value);
			}
		}
		else
		{
			watcher.ToldGuestId = 0;
		}
		reply["roomInfo"] = roomInfo;
		reply["battleNum"] = room.BattleNum;
		if (battle != null && !battle.IsFinished)
		{
			reply["firstTurn"] = battle.FirstViewerId;
			reply["fieldId"] = battle.FieldId;
			reply["seed"] = battle.Seed;
			reply["uinfoList"] = battle.Players.Select(p => (object)Info(battle, p, true)).ToList();
		}
		reply["playlist_room"] = Json.Copy(room.Log.Where(e => Json.GetInt(e, "seq") > fromSeq).Cast<object>().ToList());
	}
}
