using System;
using LitJson;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// One request to a game server. A task sets its Params, NetworkManager posts them to Url and
	/// hands the reply to Parse, which returns the reply's result code (1 is success).
	/// </summary>
	public class NetworkTask
	{
		/// <summary>
		/// How a request ended, as its callbacks receive it. Success has the value of the server's
		/// success code, so a server result code cast to this type reads the same way.
		/// </summary>
		public enum ResultCode
		{
			Success = 1,
			Error = -1,
			TimeOut = -2,
			HttpStatusError = -3,
		}

		/// <summary>
		/// Request parameters; their public fields and properties form the request body.
		/// </summary>
		public PostParams Params;

		/// <summary>
		/// The parsed reply: data_headers (result_code, viewer_id, servertime...) and data.
		/// </summary>
		public JsonData ResponseData { get; set; }

		/// <summary>
		/// Called with the finished request instead of Parse when set; the task then reads the raw
		/// reply itself and reports success through CallbackOnSuccess.
		/// </summary>
		public Action<WWW> CallbackOnWwwDone;

		/// <summary>
		/// The success callback given to NetworkManager.Connect.
		/// </summary>
		public Action<ResultCode> CallbackOnSuccess;

		protected int resultCode;

		private bool _skipTimeOutPopup;
		private bool _skipHttpStatusErrorPopup;
		private SkipCuteCheckResultCodes _skipResultCodes = new SkipCuteCheckResultCodes();

		public virtual string Url
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Whether the last parsed reply carried the success result code.
		/// </summary>
		public bool isServerResultCodeOK()
		{
			return resultCode == (int)ResultCode.Success;
		}

		/// <summary>
		/// Reads the result code from data_headers.
		/// </summary>
		protected virtual int Parse()
		{
			resultCode = ResponseData["data_headers"]["result_code"].ToInt();
			return resultCode;
		}

		internal int ParseResponse()
		{
			resultCode = Parse();
			return resultCode;
		}

		/// <summary>
		/// The parameters as the request body carries them.
		/// </summary>
		public virtual JsonData CreateParamsJson()
		{
			return (Params == null) ? JsonMapper.ToObject("{}") : JsonMapper.ToObject(JsonMapper.ToJson(Params));
		}

		/// <summary>
		/// A time-out goes straight to the failure callback instead of the retry dialog.
		/// </summary>
		public void SkipCuteTimeOutPopup()
		{
			_skipTimeOutPopup = true;
		}

		/// <summary>
		/// An HTTP error goes straight to the failure callback instead of the retry dialog.
		/// </summary>
		public void SkipCuteHttpStatusErrorPopup()
		{
			_skipHttpStatusErrorPopup = true;
		}

		/// <summary>
		/// A failing result code goes to the error-code callback without the framework's dialog.
		/// </summary>
		public void SkipAllCuteResultCodeCheckErrorPopup()
		{
			_skipResultCodes.setSkipAll(true);
		}

		/// <summary>
		/// Skips every dialog of the framework: time-out, HTTP error and result code.
		/// </summary>
		public void SkipAllNetworkChecks()
		{
			SkipCuteTimeOutPopup();
			SkipCuteHttpStatusErrorPopup();
			SkipAllCuteResultCodeCheckErrorPopup();
		}

		public bool IsSkipTimeOutPopup
		{
			get { return _skipTimeOutPopup; }
		}

		public bool IsSkipHttpStatusErrorPopup
		{
			get { return _skipHttpStatusErrorPopup; }
		}

		public bool IsSkipResultCodePopup(int code)
		{
			return _skipResultCodes.isSkipAll() || _skipResultCodes.Contains(code);
		}
	}
}
