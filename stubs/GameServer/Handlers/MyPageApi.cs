// Stands in for the game server's my page APIs: the home screen's figures (name, currencies,
// counts of unreceived mission rewards, friend applications, invitations and presents), the
// user's invitation settings, the banners (Data/mypage.json), and the news (which has nothing
// to show).
using System;
using System.IO;
using System.Text;
using LitJson;

namespace GameServerHandlers
{
	public static class MyPageApi
	{
		private static JsonData s_content;

		/// <summary>My page's content (GameServerData/mypage.json).</summary>
		internal static JsonData Content
		{
			get
			{
				if (s_content == null)
				{
					string path = Path.Combine(AppContext.BaseDirectory, "GameServerData", "mypage.json");
					s_content = JsonMapper.ToObject(File.ReadAllText(path, Encoding.UTF8));
				}
				return s_content;
			}
		}

		/// <summary>What my page shows of the player; the counts come from the other areas' state.</summary>
		[GameApi("mypage/index")]
		public static JsonData Index(GameApiRequest request)
		{
			JsonData state = request.State;
			JsonData data = GameJson.Object();
			JsonData userInfo = GameJson.Object();
			userInfo["name"] = GameJson.GetString(GameJson.Child(state, "user_info"), "name", "Player");
			data["user_info"] = userInfo;
			data["user_crystal_count"] = GameJson.Copy(GameJson.Child(state, "user_crystal_count"));
			data["unreceived_mission_reward_count"] = MissionApi.CountUnreceived(state);
			FriendApi.TakeApplies(request);
			data["receive_friend_apply_count"] = GameJson.List(state, FriendApi.RECEIVED_APPLY_KEY).Count;
			data["unread_present_count"] = GiftApi.CountUnreceived(state);
			data["last_announce_id"] = 0;
			data["last_announce_update_time"] = string.Empty;
			data["feature_maintenance_list"] = GameJson.Array();
			data["arena_info"] = TwoPickApi.ArenaInfo(state);
			data["user_offline_event"] = GameJson.Object();
			data["unfinished_battle_exists"] = GameJson.GetInt(state, "battle_recovery_status") != 0;
			data["battle_finish_wait_time"] = 0;
			data["total_bp_period"] = null;
			data["can_give_daily_login_bonus"] = false;
			data["user_config"] = GameJson.Copy(UserConfig(state));
			data["friend_battle_invite_count"] = FriendBattleApi.Invitations(state).Count;
			data["banner"] = GameJson.Copy(Content["banner"]);
			return data;
		}

		/// <summary>The count my page polls for: invitations to friend battles.</summary>
		[GameApi("mypage/refresh")]
		public static JsonData Refresh(GameApiRequest request)
		{
			JsonData data = GameJson.Object();
			data["friend_battle_invite_count"] = FriendBattleApi.Invitations(request.State).Count;
			return data;
		}

		/// <summary>The news: the client only checks that it answers.</summary>
		[GameApi("information/top")]
		public static JsonData InformationTop(GameApiRequest request)
		{
			return GameJson.Object();
		}

		/// <summary>Whether friends may invite the player, in and out of battles (all on at first).</summary>
		[GameApi("config/update_frind_battle_config")]
		public static JsonData UpdateInviteConfig(GameApiRequest request)
		{
			JsonData config = UserConfig(request.State);
			config["receive_invitation"] = request.GetInt("receive_invitation", GameJson.GetInt(config, "receive_invitation"));
			config["receive_invitation_in_battle"] = request.GetInt("receive_invitation_in_battle", GameJson.GetInt(config, "receive_invitation_in_battle"));
			config["receive_invitation_in_offline"] = request.GetInt("receive_invitation_in_offline", GameJson.GetInt(config, "receive_invitation_in_offline"));
			request.Save();
			return GameJson.Object();
		}

		internal static JsonData UserConfig(JsonData state)
		{
			bool isNew = !state.ContainsKey("user_config") || state["user_config"] == null;
			JsonData config = GameJson.Child(state, "user_config");
			if (isNew)
			{
				config["receive_invitation"] = 1;
				config["receive_invitation_in_battle"] = 1;
				config["receive_invitation_in_offline"] = 1;
			}
			return config;
		}
	}
}
