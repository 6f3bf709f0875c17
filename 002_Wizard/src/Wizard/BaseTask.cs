using UnityEngine;
using Cute;

namespace Wizard
{
	/// <summary>
	/// Base of the game's API tasks. A task sets type to its ApiType.Type; the request goes to the
	/// application server under the path ApiType.ApiList gives for it.
	/// </summary>
	public class BaseTask : NetworkTask
	{
		/// <summary>
		/// The server's result codes as the task parsers compare them.
		/// </summary>
		public new static class ResultCode
		{
			public const int SUCCESS = 1;
		}

		public ApiType.Type type;

		public BaseTask()
		{
		}

		public override string Url
		{
			get
			{
				return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), ApiType.ApiList[type]);
			}
		}

		protected override int Parse()
		{
			return base.Parse();
		}

		/// <summary>
		/// Default failure callback: the framework has already shown its dialog, so this only logs.
		/// </summary>
		public static void OnRequestFailed(NetworkTask.ResultCode code)
		{
			Debug.LogWarning("Request failed: " + code);
		}

		/// <summary>
		/// Default result-code callback: the framework has already shown its dialog, so this only
		/// logs.
		/// </summary>
		public static void OnFailedErrorCode(int code)
		{
			Debug.LogWarning("Request returned result code " + code);
		}

		/// <summary>
		/// Success callback for requests whose only work is the task's own parsing.
		/// </summary>
		public static void OnRequestFinishedEmpty(NetworkTask.ResultCode code)
		{
		}
	}
}
