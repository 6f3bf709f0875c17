// Stands in for the game server's account transfer APIs: the transition code (a password the
// player sets to move the account to another device), links to social service accounts and the
// birth date. The accounts of the other players on this machine are their state files in the
// folders beside this one's (each player's own folder); an account moved here by its transition
// code becomes this server's state, and the record it was moved from keeps it with the code spent,
// this device's udid and a mark that it was moved out (no longer read as that player).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LitJson;

namespace GameServerHandlers
{
	public static class AccountApi
	{
		private const int RC_TRANSITION_CODE_NODATA_ERROR = 513;
		private const int RC_TRANSITION_CODE_PUBLIC_ERROR = 514;

		private const int CONNECT_TYPE_LINK = 1;
		private const int CONNECT_TYPE_MIGRATE = 3;

		/// <summary>Sets the transition code's password.</summary>
		[GameApi("account/publish_transition_code")]
		public static JsonData PublishTransitionCode(GameApiRequest request)
		{
			string password = request.GetString("password");
			if (password.Length == 0)
			{
				throw new GameApiException(RC_TRANSITION_CODE_PUBLIC_ERROR);
			}
			request.State["transition_code_password"] = password;
			request.Save();
			return GameJson.Object();
		}

		/// <summary>The account a transition code (viewer id and password) opens.</summary>
		[GameApi("account/get_game_data_by_transition_code")]
		public static JsonData GetGameDataByTransitionCode(GameApiRequest request)
		{
			string file;
			JsonData data = AccountSummary(TransitionCodeAccount(request, out file), request.State);
			data["password"] = request.GetString("password");
			return data;
		}

		/// <summary>
		/// Moves the account a transition code opens to this device: the record it was found in is
		/// written back with the code spent, this device's udid and the mark "moved_out", so its device
		/// no longer opens it and the players on this machine leave it out.
		/// </summary>
		[GameApi("account/migrate_by_transition_code")]
		public static JsonData MigrateByTransitionCode(GameApiRequest request)
		{
			string file;
			JsonData account = TransitionCodeAccount(request, out file);
			account["udid"] = request.Udid;
			account["transition_code_password"] = string.Empty;
			JsonData movedOut = GameJson.Copy(account);
			movedOut["moved_out"] = true;
			File.WriteAllText(file, GameServer.JsonToText(movedOut), Encoding.UTF8);
			GameServer.State = account;
			request.Save();
			JsonData data = GameJson.Object();
			data["chained_viewer_id"] = GameJson.GetInt(account, "viewer_id");
			return data;
		}

		/// <summary>
		/// Links (connect_type 1) or unlinks (2) a social service account, or moves the account
		/// linked to it to this device (3).
		/// </summary>
		[GameApi("account/update_social_account")]
		public static JsonData UpdateSocialAccount(GameApiRequest request)
		{
			int connectType = request.GetInt("connect_type");
			int accountType = request.GetInt("social_account_type");
			JsonData data = GameJson.Object();
			if (connectType == CONNECT_TYPE_MIGRATE)
			{
				request.State["udid"] = request.Udid;
				request.Save();
				data["chained_viewer_id"] = GameJson.GetInt(request.State, "viewer_id").ToString();
				data["connect_type"] = connectType;
				data["social_account_type"] = accountType;
				data["achieved_info"] = EmptyAchievedInfo();
				return data;
			}
			JsonData links = GameJson.List(request.State, "social_account_list");
			JsonData types = GameJson.List(request.State, "social_account_type_list");
			JsonData keptLinks = GameJson.Array();
			JsonData keptTypes = GameJson.Array();
			for (int i = 0; i < links.Count; i++)
			{
				if (GameJson.GetInt(links[i], "social_account_type") != accountType)
				{
					keptLinks.Add(links[i]);
					keptTypes.Add(GameJson.GetInt(links[i], "social_account_type"));
				}
			}
			if (connectType == CONNECT_TYPE_LINK)
			{
				JsonData link = GameJson.Object();
				link["social_account_type"] = accountType;
				link["social_account_id"] = request.GetString("social_account_id");
				keptLinks.Add(link);
				keptTypes.Add(accountType);
			}
			request.State["social_account_list"] = keptLinks;
			request.State["social_account_type_list"] = keptTypes;
			request.Save();

			data["chained_viewer_id"] = string.Empty;
			data["connect_type"] = connectType;
			data["social_account_type"] = accountType;
			data["achieved_info"] = EmptyAchievedInfo();
			data["user_crystal_count"] = GameJson.Copy(request.State["user_crystal_count"]);
			return data;
		}

		/// <summary>The account a social service account is linked to; nothing when none is.</summary>
		[GameApi("account/get_game_data_by_social_account")]
		public static JsonData GetGameDataBySocialAccount(GameApiRequest request)
		{
			int accountType = GameJson.GetInt(request.Params, "social_account_type");
			string accountId = request.GetString("social_account_id");
			JsonData links = GameJson.List(request.State, "social_account_list");
			for (int i = 0; i < links.Count; i++)
			{
				if (GameJson.GetInt(links[i], "social_account_type") == accountType && GameJson.GetString(links[i], "social_account_id") == accountId)
				{
					return AccountSummary(request.State, request.State);
				}
			}
			return GameJson.Object();
		}

		[GameApi("account/update_birth")]
		public static JsonData UpdateBirth(GameApiRequest request)
		{
			GameJson.Child(request.State, "user_info")["birth"] = request.GetString("birth");
			request.Save();
			return GameJson.Object();
		}

		/// <summary>
		/// The account (this one or another player's) whose viewer id and password the request gives,
		/// and its state file; of a moved account's records, the one whose code is not spent.
		/// </summary>
		private static JsonData TransitionCodeAccount(GameApiRequest request, out string file)
		{
			string viewerId = request.GetString("input_viewer_id");
			JsonData account = request.State;
			file = GameServer.StateFilePath;
			if (viewerId != GameJson.GetInt(account, "viewer_id").ToString())
			{
				var found = PlayerStateFiles().Select(path => new { path, state = JsonMapper.ToObject(File.ReadAllText(path)) })
					.FirstOrDefault(player => GameJson.GetInt(player.state, "viewer_id").ToString() == viewerId && GameJson.GetString(player.state, "transition_code_password") == request.GetString("password"));
				file = found?.path;
				account = found?.state;
			}
			string password = account == null ? string.Empty : GameJson.GetString(account, "transition_code_password");
			if (password.Length == 0 || request.GetString("password") != password)
			{
				throw new GameApiException(RC_TRANSITION_CODE_NODATA_ERROR);
			}
			return account;
		}

		/// <summary>The state files of the players on this machine, read from their folders; not the records accounts were moved out of.</summary>
		internal static IEnumerable<JsonData> PlayerStates()
		{
			return PlayerStateFiles().Select(path => JsonMapper.ToObject(File.ReadAllText(path))).Where(state => !state.ContainsKey("moved_out"));
		}

		/// <summary>The state files of the players on this machine, one in each player's folder.</summary>
		private static IEnumerable<string> PlayerStateFiles()
		{
			string name = Path.GetFileName(GameServer.StateFilePath);
			return Directory.GetDirectories(Path.GetDirectoryName(Path.GetDirectoryName(Path.GetFullPath(GameServer.StateFilePath))))
				.Select(folder => Path.Combine(folder, name))
				.Where(File.Exists);
		}

		/// <summary>The account's id, name and rank, and the name and rank of the one on this device.</summary>
		private static JsonData AccountSummary(JsonData state, JsonData device)
		{
			JsonData data = GameJson.Object();
			data["chained_viewer_id"] = GameJson.GetInt(state, "viewer_id").ToString();
			data["name"] = GameJson.GetString(state["user_info"], "name");
			data["rank"] = GameJson.GetString(state["user_rank"], "rank_name");
			data["now_name"] = GameJson.GetString(device["user_info"], "name");
			data["now_rank"] = GameJson.GetString(device["user_rank"], "rank_name");
			return data;
		}

		private static JsonData EmptyAchievedInfo()
		{
			JsonData achieved = GameJson.Object();
			achieved["achievement_list"] = GameJson.Array();
			achieved["mission_list"] = GameJson.Array();
			achieved["reward_list"] = GameJson.Array();
			return achieved;
		}
	}
}
