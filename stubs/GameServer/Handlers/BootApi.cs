// Stands in for the game server's boot and title APIs: sign-up, the game start check, languages,
// the terms and privacy agreements, the player's whole data (load/index), name, region, country,
// tutorial steps, trace logs and dropping a battle to recover.
using System;
using LitJson;

namespace GameServerHandlers
{
	public static class BootApi
	{
		/// <summary>The application version the server serves; an older client must update.</summary>
		private const string APP_VERSION = "1.0.0";

		private const int RC_APP_VERSION_UP = 214;
		private const int RC_AGREEMENT_VERSION_ERROR = 1031;
		private const int RC_NG_WORD_ERROR = 207;

		private const int AGREEMENT_TYPE_TOS = 1;
		private const int AGREEMENT_TYPE_PRIVACY_POLICY = 2;

		/// <summary>The state keys load/index hands back as they are.</summary>
		private static readonly string[] LoadKeys =
		{
			"user_info", "user_crystal_count", "user_tutorial", "user_deck_list", "default_setting",
			"user_emblem_list", "user_degree_list", "user_leader_skin_list", "user_sleeve_list",
			"user_card_list", "user_class_list", "user_rank_match_list", "default_deck_list",
			"user_rank", "user_rank_match_total_count", "user_rank_match_total_win",
			"user_promotion_match", "rank_info", "class_exp", "loading_exclusion_card_list",
			"battle_recovery_status", "arena_info", "daily_login_bonus",
		};

		/// <summary>Languages offered: the device language's name, its language name, display name and font.</summary>
		private static readonly string[][] Languages =
		{
			new[] { "Japanese", "Jpn", "日本語", "A-OTF-KaiminTuStd-Bold" },
			new[] { "English", "Eng", "English", "A-OTF-KaiminTuStd-Bold" },
			new[] { "Korean", "Kor", "한국어", "YoonGothic" },
			new[] { "ChineseTraditional", "Cht", "繁體中文", "DFKaiShu" },
			new[] { "ChineseSimplified", "Chs", "简体中文", "DFKaiShuGB" },
			new[] { "French", "Fre", "Français", "A-OTF-KaiminTuStd-Bold" },
			new[] { "German", "Ger", "Deutsch", "A-OTF-KaiminTuStd-Bold" },
			new[] { "Italian", "Ita", "Italiano", "A-OTF-KaiminTuStd-Bold" },
		};

		/// <summary>
		/// Signs this device up. The server holds one player: the device gets its viewer id, and
		/// the udid it sent is echoed back.
		/// </summary>
		[GameApi("tool/signup")]
		public static JsonData SignUp(GameApiRequest request)
		{
			JsonData state = request.State;
			state["viewer_id"] = GameJson.GetInt(state, "signup_viewer_id");
			state["short_udid"] = GameJson.GetInt(state, "signup_short_udid");
			state["udid"] = request.Udid;
			state["session_id"] = NewSessionId();
			request.Save();

			request.Headers["viewer_id"] = state["viewer_id"];
			request.Headers["short_udid"] = state["short_udid"];
			request.Headers["udid"] = state["udid"];
			return GameJson.Object();
		}

		/// <summary>
		/// Starts a session: checks the client version and names the linked social accounts.
		/// </summary>
		[GameApi("check/game_start")]
		public static JsonData GameStart(GameApiRequest request)
		{
			string appVersion = request.GetString("app_version", APP_VERSION);
			if (new Version(appVersion) < new Version(APP_VERSION))
			{
				throw new GameApiException(RC_APP_VERSION_UP);
			}
			request.State["session_id"] = NewSessionId();
			request.Save();

			JsonData data = GameJson.Object();
			data["social_account_type_list"] = GameJson.Copy(GameJson.List(request.State, "social_account_type_list"));
			data["tutorial_step"] = GameJson.GetInt(request.State["user_tutorial"], "tutorial_step");
			return data;
		}

		[GameApi("check/get_language")]
		public static JsonData GetLanguage(GameApiRequest request)
		{
			JsonData allowed = GameJson.Object();
			JsonData display = GameJson.Array();
			JsonData font = GameJson.Object();
			foreach (string[] language in Languages)
			{
				allowed[language[0]] = language[1];
				display.Add(language[2]);
				font[language[0]] = language[3];
			}
			JsonData data = GameJson.Object();
			data["allowed_languages"] = allowed;
			data["languages_display"] = display;
			data["font"] = font;
			return data;
		}

		/// <summary>
		/// The current terms and privacy policy and whether the player agreed to them: 0 never, 1
		/// agreed, 2 agreed to an earlier version.
		/// </summary>
		[GameApi("check/check_agreement")]
		public static JsonData CheckAgreement(GameApiRequest request)
		{
			JsonData agreement = GameJson.Child(request.State, "agreement");
			JsonData data = GameJson.Object();
			data["tos_id"] = GameJson.GetInt(agreement, "tos_id");
			data["tos_state"] = AgreementState(GameJson.GetInt(agreement, "tos_agreed_id"), GameJson.GetInt(agreement, "tos_id"));
			data["policy_id"] = GameJson.GetInt(agreement, "policy_id");
			data["policy_state"] = AgreementState(GameJson.GetInt(agreement, "policy_agreed_id"), GameJson.GetInt(agreement, "policy_id"));
			return data;
		}

		/// <summary>
		/// Records the player's agreement to the current terms (type 1) or privacy policy (type 2);
		/// an agreement to another version than the current one is refused.
		/// </summary>
		[GameApi("check/accept_agreement")]
		public static JsonData AcceptAgreement(GameApiRequest request)
		{
			JsonData agreement = GameJson.Child(request.State, "agreement");
			int type = request.GetInt("agreement_type");
			string prefix = type == AGREEMENT_TYPE_TOS ? "tos" : type == AGREEMENT_TYPE_PRIVACY_POLICY ? "policy" : null;
			if (prefix == null || request.GetInt("agreement_id") != GameJson.GetInt(agreement, prefix + "_id"))
			{
				throw new GameApiException(RC_AGREEMENT_VERSION_ERROR);
			}
			agreement[prefix + "_agreed_id"] = GameJson.GetInt(agreement, prefix + "_id");
			request.Save();
			return GameJson.Object();
		}

		/// <summary>The player's whole data, as the state keeps it.</summary>
		[GameApi("load/index")]
		public static JsonData Load(GameApiRequest request)
		{
			LoginBonusApi.Update(request.State);
			request.Save();
			JsonData data = GameJson.Object();
			foreach (string key in LoadKeys)
			{
				if (request.State.ContainsKey(key))
				{
					data[key] = GameJson.Copy(request.State[key]);
				}
			}
			return data;
		}

		[GameApi("account/update_name")]
		public static JsonData UpdateName(GameApiRequest request)
		{
			string name = request.GetString("name").Trim();
			if (name.Length == 0)
			{
				throw new GameApiException(RC_NG_WORD_ERROR);
			}
			GameJson.Child(request.State, "user_info")["name"] = name;
			request.Save();
			return GameJson.Object();
		}

		/// <summary>The store region changed (0) or was first recorded (1).</summary>
		[GameApi("account/update_region_code")]
		public static JsonData UpdateRegionCode(GameApiRequest request)
		{
			request.State["region_update_type"] = request.GetInt("initialize_flag");
			request.Save();
			return GameJson.Object();
		}

		[GameApi("config/update_country_code")]
		public static JsonData UpdateCountryCode(GameApiRequest request)
		{
			GameJson.Child(request.State, "user_info")["country_code"] = request.GetString("country_code");
			request.Save();
			return GameJson.Object();
		}

		[GameApi("tutorial/update")]
		public static JsonData UpdateTutorial(GameApiRequest request)
		{
			JsonData tutorial = GameJson.Child(request.State, "user_tutorial");
			tutorial["tutorial_step"] = request.GetInt("tutorial_step");
			request.Save();
			JsonData data = GameJson.Object();
			data["tutorial_step"] = tutorial["tutorial_step"];
			return data;
		}

		/// <summary>A step inside the tutorial; it moves the tutorial on, never back.</summary>
		[GameApi("tutorial/update_action")]
		public static JsonData UpdateTutorialAction(GameApiRequest request)
		{
			JsonData tutorial = GameJson.Child(request.State, "user_tutorial");
			int step = request.GetInt("tutorial_step");
			if (step > GameJson.GetInt(tutorial, "tutorial_step"))
			{
				tutorial["tutorial_step"] = step;
				request.Save();
			}
			JsonData data = GameJson.Object();
			data["tutorial_step"] = tutorial["tutorial_step"];
			return data;
		}

		/// <summary>The client's trace logs; the server keeps the last one of each kind.</summary>
		[GameApi("rank_battle/add_client_log")]
		public static JsonData AddClientLog(GameApiRequest request)
		{
			request.State["last_client_log"] = request.GetString("log");
			request.Save();
			return GameJson.Object();
		}

		[GameApi("rank_battle/add_last_turn_log")]
		public static JsonData AddLastTurnLog(GameApiRequest request)
		{
			request.State["last_turn_log"] = request.GetString("log");
			request.Save();
			return GameJson.Object();
		}

		private static int AgreementState(int agreedId, int currentId)
		{
			if (agreedId == 0)
			{
				return 0;
			}
			return agreedId == currentId ? 1 : 2;
		}

		private static string NewSessionId()
		{
			return Guid.NewGuid().ToString("N");
		}
	}
}
