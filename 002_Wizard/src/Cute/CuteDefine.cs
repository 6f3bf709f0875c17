namespace Cute
{
	/// <summary>
	/// Values the framework shares with the application server.
	/// </summary>
	public static class CuteDefine
	{
		/// <summary>
		/// Result codes of data_headers.result_code that the framework itself handles.
		/// </summary>
		public enum RESULT_CODE
		{
			RESULT_CODE_SUCCESS = 1,
			/// <summary>The whole service is in maintenance.</summary>
			RESULT_CODE_MAINTENANCE = 101,
			/// <summary>The session is no longer valid.</summary>
			RESULT_CODE_SESSION_ERROR = 201,
			/// <summary>The account is blocked.</summary>
			RESULT_CODE_ACCOUNT_BLOCK = 202,
			/// <summary>The resources on the device are older than the server's.</summary>
			RESULT_CODE_RESOURCE_VERSION_UP = 213,
			/// <summary>A newer version of the application is out.</summary>
			RESULT_CODE_APP_VERSION_UP = 214,
			/// <summary>First and last code of the maintenance of single features.</summary>
			RESULT_CODE_FUNCTION_MAINTENANCE_MIN = 2001,
			RESULT_CODE_FUNCTION_MAINTENANCE_MAX = 2099,
		}
	}
}
