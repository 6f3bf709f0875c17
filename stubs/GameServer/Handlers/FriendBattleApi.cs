// Stands in for the game server's friend battles: a room owner invites one of its friends to its
// room, takes the invitation back, and the friend lists the invitations it received and accepts
// one (its room's id and rule). The invitations are kept by the realtime battle server stand-in,
// which every player's server asks (addressed by viewer id); one ends when it is accepted,
// cancelled or its room closes.
using LitJson;

namespace GameServerHandlers
{
	public static class FriendBattleApi
	{
		/// <summary>The result code of an invitation of a player who is not a friend.</summary>
		private const int RC_NOT_FRIEND = 1501;

		/// <summary>The friends to invite, as friend/info lists them.</summary>
		[GameApi("friend_battle/friend_list")]
		public static JsonData FriendList(GameApiRequest request)
		{
			JsonData data = GameJson.Object();
			data["friends"] = FriendApi.Info(request)["friends"];
			return data;
		}

		/// <summary>The owner of room_id invites the friend friend_viewer_id.</summary>
		[GameApi("friend_battle/invite")]
		public static JsonData Invite(GameApiRequest request)
		{
			int friendId = request.GetInt("friend_viewer_id");
			if (!FriendApi.IsFriend(request.State, friendId))
			{
				throw new GameApiException(RC_NOT_FRIEND);
			}
			JsonData ask = GameJson.Object();
			ask["room_id"] = request.GetInt("room_id");
			ask["viewer_id"] = GameJson.GetInt(request.State, "viewer_id");
			ask["friend_viewer_id"] = friendId;
			ask["owner"] = FriendApi.UserOf(request.State);
			RoomApi.Check(NetworkBattleApi.AskRealtime("room/invite", ask));
			return GameJson.Object();
		}

		/// <summary>The owner (invite_viewer_id) takes back its invitation of receive_viewer_id.</summary>
		[GameApi("friend_battle/cancel")]
		public static JsonData Cancel(GameApiRequest request)
		{
			End(request.GetInt("invite_viewer_id"), request.GetInt("receive_viewer_id"));
			return GameJson.Object();
		}

		/// <summary>The owners who invite the player, one per invitation.</summary>
		[GameApi("friend_battle/invitation_list")]
		public static JsonData InvitationList(GameApiRequest request)
		{
			return Invitations(request.State);
		}

		/// <summary>The player accepts friend_viewer_id's invitation: the room's id and rule (room_type).</summary>
		[GameApi("friend_battle/accept")]
		public static JsonData Accept(GameApiRequest request)
		{
			JsonData reply = End(request.GetInt("friend_viewer_id"), GameJson.GetInt(request.State, "viewer_id"));
			JsonData data = GameJson.Object();
			data["room_id"] = reply["room_id"];
			data["room_type"] = reply["rule"];
			return data;
		}

		/// <summary>The invitations the player received (my page counts them).</summary>
		internal static JsonData Invitations(JsonData state)
		{
			JsonData ask = GameJson.Object();
			ask["viewer_id"] = GameJson.GetInt(state, "viewer_id");
			return RoomApi.Check(NetworkBattleApi.AskRealtime("room/invitations", ask))["invitations"];
		}

		private static JsonData End(int ownerId, int friendId)
		{
			JsonData ask = GameJson.Object();
			ask["owner_viewer_id"] = ownerId;
			ask["friend_viewer_id"] = friendId;
			return RoomApi.Check(NetworkBattleApi.AskRealtime("room/invite_end", ask));
		}
	}
}
