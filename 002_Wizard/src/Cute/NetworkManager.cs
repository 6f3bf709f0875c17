using System;
using System.Collections;
using System.Text;
using LitJson;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// Sends tasks to the game servers. Connect posts a task's parameters to its Url through WWW,
	/// lets the task parse the reply and calls back: the success callback on result code 1, the
	/// error-code callback with any other code (after the framework's dialog for that code unless
	/// the task skips it), and the failure callback when the request times out or fails at HTTP
	/// level (after the retry dialog, unless the task skips it). The error dialogs send "Retry",
	/// "ReturnToTitle" and "GoToMypage" to this object.
	/// </summary>
	public class NetworkManager : MonoBehaviour, IManager
	{
		/// <summary>Seconds a request may take before it counts as timed out.</summary>
		public const float TIME_OUT_SECONDS = 30.0f;

		/// <summary>How often the retry dialog may resend one request.</summary>
		public const int MAX_RETRY_COUNT = 3;

		private enum RetryChoice
		{
			None,
			Retry,
			ReturnToTitle,
		}

		/// <summary>
		/// The game's dialogs and loading screen for requests (NetworkManager.NetworkUI, on the
		/// type or on the instance).
		/// </summary>
		internal static INetworkUI s_networkUI;

		/// <summary>Made by Certification() at boot.</summary>
		public static Certification _certification;

		/// <summary>True while a request is on its way.</summary>
		public bool isConnect;

		/// <summary>True when the last request timed out.</summary>
		public bool isTimeOut;

		/// <summary>True when the last request failed at HTTP level.</summary>
		public bool isError;

		private RetryChoice _retryChoice;

		private void Start()
		{
			Toolbox.NetworkManager = this;
		}

		/// <summary>
		/// Creates the credentials holder; the viewer id and udid are read from what this device
		/// kept.
		/// </summary>
		public static void Certification()
		{
			_certification = new Cute.Certification();
		}

		/// <summary>
		/// Sends a task and calls back when it is done. Run it as a coroutine.
		/// </summary>
		/// <param name="task">The request.</param>
		/// <param name="onSuccessCallback">Called on result code 1, after the task has parsed the reply.</param>
		/// <param name="onFailedCallback">Called when the request timed out or failed at HTTP level and is not retried.</param>
		/// <param name="onErrorCallback">Called with any other result code.</param>
		/// <param name="isShowLoading">Shows the loading screen while the request runs.</param>
		/// <param name="isBackground">Runs without loading screen and without any dialog.</param>
		/// <param name="isRetry">Offers the retry dialog on a time-out or HTTP error.</param>
		public IEnumerator Connect(NetworkTask task, Action<NetworkTask.ResultCode> onSuccessCallback = null, Action<NetworkTask.ResultCode> onFailedCallback = null, Action<int> onErrorCallback = null, bool isShowLoading = true, bool isBackground = false, bool isRetry = true)
		{
			bool showDialogs = !isBackground && s_networkUI != null;
			bool showLoading = isShowLoading && showDialogs;
			task.CallbackOnSuccess = onSuccessCallback;
			// The deck builder server takes plain requests; only the application server gets the
			// player's credentials.
			bool withCredentials = task.Url.StartsWith(CustomPreference.GetApplicationServerURL(), StringComparison.Ordinal);
			int retryCount = 0;

			while (true)
			{
				isConnect = true;
				isTimeOut = false;
				isError = false;
				if (showLoading)
				{
					s_networkUI.StartLoading(true);
				}

				WWW www = new WWW(task.Url, CreatePostData(task, withCredentials));
				float startTime = Time.realtimeSinceStartup;
				while (!www.isDone)
				{
					if (Time.realtimeSinceStartup - startTime > TIME_OUT_SECONDS)
					{
						isTimeOut = true;
						break;
					}
					yield return null;
				}
				if (!isTimeOut && !string.IsNullOrEmpty(www.error))
				{
					isError = true;
					Debug.LogWarning("HTTP error " + www.error + " from " + task.Url);
				}

				isConnect = false;
				if (showLoading)
				{
					s_networkUI.StopLoading();
				}

				if (!isTimeOut && !isError)
				{
					if (task.CallbackOnWwwDone != null)
					{
						task.CallbackOnWwwDone(www);
						www.Dispose();
						yield break;
					}
					string text = www.text;
					www.Dispose();
					task.ResponseData = JsonMapper.ToObject(text);
					ReadDataHeaders(task.ResponseData);
					int resultCode = task.ParseResponse();
					if (resultCode == (int)CuteDefine.RESULT_CODE.RESULT_CODE_SUCCESS)
					{
						if (onSuccessCallback != null)
						{
							onSuccessCallback(NetworkTask.ResultCode.Success);
						}
					}
					else
					{
						if (showDialogs && !task.IsSkipResultCodePopup(resultCode))
						{
							OpenResultCodeErrorPopUp(resultCode, task.ResponseData);
						}
						if (onErrorCallback != null)
						{
							onErrorCallback(resultCode);
						}
					}
					yield break;
				}
				www.Dispose();

				NetworkTask.ResultCode failure = isTimeOut ? NetworkTask.ResultCode.TimeOut : NetworkTask.ResultCode.HttpStatusError;
				bool skipPopup = isTimeOut ? task.IsSkipTimeOutPopup : task.IsSkipHttpStatusErrorPopup;
				if (!showDialogs || skipPopup)
				{
					if (onFailedCallback != null)
					{
						onFailedCallback(failure);
					}
					yield break;
				}
				if (!isRetry)
				{
					if (isTimeOut)
					{
						s_networkUI.OpenTimeOutErrorPopUp();
					}
					else
					{
						s_networkUI.OpenHttpStatusErrorPopUp();
					}
					if (onFailedCallback != null)
					{
						onFailedCallback(failure);
					}
					yield break;
				}
				if (retryCount >= MAX_RETRY_COUNT || s_networkUI.IsKeepLastRequest())
				{
					// Out of retries, or another request's retry dialog is up: this one fails.
					s_networkUI.OpenRetryFailErrorPopup();
					if (onFailedCallback != null)
					{
						onFailedCallback(failure);
					}
					yield break;
				}

				retryCount++;
				_retryChoice = RetryChoice.None;
				s_networkUI.OpenRetryAndToTitleErrorPopUp(s_networkUI.GetText("Error_0002"), s_networkUI.GetText(isTimeOut ? "Error_0006" : "Error_0012"), ((int)failure).ToString());
				while (_retryChoice == RetryChoice.None)
				{
					yield return null;
				}
				if (_retryChoice == RetryChoice.ReturnToTitle)
				{
					yield break;
				}
			}
		}

		/// <summary>
		/// The request body: the task's parameters under "params", beside the player's credentials
		/// for the application server.
		/// </summary>
		private static byte[] CreatePostData(NetworkTask task, bool withCredentials)
		{
			JsonData body = new JsonData();
			body.SetJsonType(JsonType.Object);
			if (withCredentials)
			{
				body["viewer_id"] = Cute.Certification.ViewerId;
				body["udid"] = Cute.Certification.Udid;
				body["sid"] = Cute.Certification.SessionId ?? string.Empty;
			}
			body["params"] = task.CreateParamsJson();
			return Encoding.UTF8.GetBytes(body.ToJson());
		}

		/// <summary>
		/// Keeps what every reply's data_headers carries: the session id and the server time.
		/// </summary>
		private static void ReadDataHeaders(JsonData response)
		{
			if (response == null || !response.IsObject || !response.Keys.Contains("data_headers"))
			{
				return;
			}
			JsonData headers = response["data_headers"];
			if (headers.Keys.Contains("sid") && headers["sid"] != null)
			{
				Cute.Certification.SessionId = headers["sid"].ToString();
			}
			if (headers.Keys.Contains("servertime") && headers["servertime"] != null)
			{
				TimeUtil.SetServerTime(headers["servertime"].ToLong());
			}
		}

		/// <summary>
		/// Shows the framework's dialog for a failing result code.
		/// </summary>
		private static void OpenResultCodeErrorPopUp(int resultCode, JsonData response)
		{
			switch (resultCode)
			{
				case (int)CuteDefine.RESULT_CODE.RESULT_CODE_MAINTENANCE:
					string endTime = string.Empty;
					JsonData headers = response["data_headers"];
					if (headers.Keys.Contains("maintenance_end_time") && headers["maintenance_end_time"] != null)
					{
						endTime = headers["maintenance_end_time"].ToString();
					}
					s_networkUI.OpenAllMaintenancePopUp(resultCode, endTime);
					return;
				case (int)CuteDefine.RESULT_CODE.RESULT_CODE_SESSION_ERROR:
					s_networkUI.OpenSessionErrorPopUp();
					return;
				case (int)CuteDefine.RESULT_CODE.RESULT_CODE_ACCOUNT_BLOCK:
					s_networkUI.OpenAccountBlockErrorPopUp(resultCode);
					return;
				case (int)CuteDefine.RESULT_CODE.RESULT_CODE_RESOURCE_VERSION_UP:
					s_networkUI.OpenResourceVersionUpPopUp();
					return;
				case (int)CuteDefine.RESULT_CODE.RESULT_CODE_APP_VERSION_UP:
					s_networkUI.OpenGotoStoreErrorPopup();
					return;
			}
			if (s_networkUI.isCloseDialogGroupError(resultCode))
			{
				s_networkUI.OpenCloseOnlyErrorPopUp(resultCode);
			}
			else if (resultCode >= (int)CuteDefine.RESULT_CODE.RESULT_CODE_FUNCTION_MAINTENANCE_MIN && resultCode <= (int)CuteDefine.RESULT_CODE.RESULT_CODE_FUNCTION_MAINTENANCE_MAX)
			{
				s_networkUI.OpenEachFunctionMaintenancePopUp(resultCode);
			}
			else
			{
				s_networkUI.OpenOtherServerErrorPopUp(resultCode);
			}
		}

		/// <summary>Retry button of the retry dialog: sends the request again.</summary>
		public void Retry()
		{
			_retryChoice = RetryChoice.Retry;
		}

		/// <summary>Return-to-title button of the error dialogs: restarts the game.</summary>
		public void ReturnToTitle()
		{
			_retryChoice = RetryChoice.ReturnToTitle;
			if (s_networkUI != null)
			{
				s_networkUI.SoftwareRest();
			}
		}

		/// <summary>Return-to-my-page button of the error dialogs.</summary>
		public void GoToMypage()
		{
			if (s_networkUI != null)
			{
				s_networkUI.GoToMypage();
			}
		}
	}
}
