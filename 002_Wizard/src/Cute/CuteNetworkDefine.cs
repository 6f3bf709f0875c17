using System.Collections.Generic;

namespace Cute
{
	/// <summary>
	/// The framework's own application server APIs and their paths under the application server
	/// URL.
	/// </summary>
	public static class CuteNetworkDefine
	{
		/// <summary>
		/// SignUp comes first: SignUpTask leaves its api type at the default value.
		/// </summary>
		public enum ApiType
		{
			SignUp,
			GameStartCheck,
			GetLanguage,
			AccountMigration,
			GetGameDataBySocialAccount,
			GetGameDataByTransitionCode,
			GetTransitionCode,
			TransitionCodeMigration,
			BirthUpdate,
			PaymentItemList,
			PaymentStart,
			PaymentCancel,
			PaymentFinish,
			PaymentSendLog,
			PaymentPCItemList,
			PaymentPCStart,
			PaymentPCFinish,
			SteamMicroTxnInit,
		}

		/// <summary>
		/// Social services an account can be linked to, by the number the server uses.
		/// </summary>
		public enum ACCOUNT_TYPE
		{
			NONE = 0,
			GOOGLE_PLAY = 1,
			GAME_CENTER = 2,
			FACEBOOK = 3,
		}

		public static readonly Dictionary<ApiType, string> ApiUrlList = new Dictionary<ApiType, string>()
		{
			{ ApiType.SignUp, "tool/signup" },
			{ ApiType.GameStartCheck, "check/game_start" },
			{ ApiType.GetLanguage, "check/get_language" },
			{ ApiType.AccountMigration, "account/update_social_account" },
			{ ApiType.GetGameDataBySocialAccount, "account/get_game_data_by_social_account" },
			{ ApiType.GetGameDataByTransitionCode, "account/get_game_data_by_transition_code" },
			{ ApiType.GetTransitionCode, "account/publish_transition_code" },
			{ ApiType.TransitionCodeMigration, "account/migrate_by_transition_code" },
			{ ApiType.BirthUpdate, "account/update_birth" },
			{ ApiType.PaymentItemList, "payment/item_list" },
			{ ApiType.PaymentStart, "payment/start" },
			{ ApiType.PaymentCancel, "payment/cancel" },
			{ ApiType.PaymentFinish, "payment/finish" },
			{ ApiType.PaymentSendLog, "payment/send_log" },
			{ ApiType.PaymentPCItemList, "payment_pc/item_list" },
			{ ApiType.PaymentPCStart, "payment_pc/start" },
			{ ApiType.PaymentPCFinish, "payment_pc/finish" },
			{ ApiType.SteamMicroTxnInit, "steam/micro_txn_init" },
		};
	}
}
