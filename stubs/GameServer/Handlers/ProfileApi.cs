// Stands in for the game server's profile APIs: the degrees and class skins the player owns (the
// emblems are the shop's emblem/emblem_list), choosing the shown emblem and degree and a class's
// skin, grand master standing (none), and the game settings it keeps (skipping the pack opening
// effect).
using LitJson;

namespace GameServerHandlers
{
	public static class ProfileApi
	{
		/// <summary>The result code of choosing something the player doesn't own.</summary>
		private const int RC_NOT_OWNED = 1601;

		[GameApi("emblem/update_emblem")]
		public static JsonData UpdateEmblem(GameApiRequest request)
		{
			return Select(request, "user_emblem_list", "emblem_id", "selected_emblem_id");
		}

		/// <summary>The emblems the player owns.</summary>
		[GameApi("emblem/emblem_list")]
		public static JsonData EmblemList(GameApiRequest request)
		{
			JsonData data = GameJson.Object();
			data["user_emblem_list"] = GameJson.Copy(GameJson.List(request.State, "user_emblem_list"));
			return data;
		}

		[GameApi("degree/degree_list")]
		public static JsonData DegreeList(GameApiRequest request)
		{
			JsonData data = GameJson.Object();
			data["user_degree_list"] = GameJson.Copy(GameJson.List(request.State, "user_degree_list"));
			return data;
		}

		[GameApi("degree/update_degree")]
		public static JsonData UpdateDegree(GameApiRequest request)
		{
			return Select(request, "user_degree_list", "degree_id", "selected_degree_id");
		}

		/// <summary>The ids of the class skins the player owns.</summary>
		[GameApi("leader_skin/ids")]
		public static JsonData LeaderSkinIds(GameApiRequest request)
		{
			JsonData ids = GameJson.Array();
			JsonData skins = GameJson.List(request.State, "user_leader_skin_list");
			for (int i = 0; i < skins.Count; i++)
			{
				if (GameJson.GetInt(skins[i], "is_owned") != 0)
				{
					ids.Add(GameJson.GetInt(skins[i], "leader_skin_id"));
				}
			}
			JsonData data = GameJson.Object();
			data["user_leader_skin_ids"] = ids;
			return data;
		}

		/// <summary>Gives class class_id the owned skin leader_skin_id.</summary>
		[GameApi("leader_skin/set")]
		public static JsonData SetLeaderSkin(GameApiRequest request)
		{
			JsonData state = request.State;
			int skinId = request.GetInt("leader_skin_id");
			JsonData skin = UserRewards.Find(GameJson.List(state, "user_leader_skin_list"), "leader_skin_id", skinId);
			JsonData userClass = UserRewards.Find(GameJson.List(state, "user_class_list"), "class_id", request.GetInt("class_id"));
			if (skin == null || GameJson.GetInt(skin, "is_owned") == 0 || userClass == null)
			{
				throw new GameApiException(RC_NOT_OWNED);
			}
			userClass["leader_skin_id"] = skinId;
			request.Save();
			return GameJson.Object();
		}

		/// <summary>Grand master standing: the player holds none (an empty answer).</summary>
		[GameApi("profile/get_grand_master_data")]
		public static JsonData GrandMaster(GameApiRequest request)
		{
			return GameJson.Object();
		}

		[GameApi("config/update")]
		public static JsonData UpdateConfig(GameApiRequest request)
		{
			MyPageApi.UserConfig(request.State)["is_skip_gacha_effect"] = request.GetInt("is_skip_gacha_effect");
			request.Save();
			return GameJson.Object();
		}

		private static JsonData Select(GameApiRequest request, string listKey, string idKey, string selectedKey)
		{
			int id = request.GetInt(idKey);
			if (UserRewards.Find(GameJson.List(request.State, listKey), idKey, id) == null)
			{
				throw new GameApiException(RC_NOT_OWNED);
			}
			GameJson.Child(request.State, "user_info")[selectedKey] = id;
			request.Save();
			return GameJson.Object();
		}
	}
}
