using System;
using System.Collections;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The client's trace logs, kept on the device until sent to the server: the trace log of
	/// the game's steps and the last-battle log, whose lines carry the turn they happened in.
	/// </summary>
	public static class LocalLog
	{
		public enum TRACELOG_TYPE
		{
			TRACE_LOG,
			TRACE_LAST_LOG,
		}

		private const string TRACE_LOG_KEY = "LOCAL_TRACE_LOG";
		private const string LAST_TRACE_LOG_KEY = "LOCAL_LAST_TRACE_LOG";

		private static int _lastTraceLogTurn;

		public static void AccumulateTraceLog(string log)
		{
			Append(TRACE_LOG_KEY, DateTime.Now.ToString("HH:mm:ss") + " " + log);
		}

		public static void AccumulateLastTraceLog(string log)
		{
			Append(LAST_TRACE_LOG_KEY, "[" + _lastTraceLogTurn + "] " + log);
		}

		/// <summary>The turn the next last-battle log lines belong to.</summary>
		public static void SetLastTraceLogTurn(int turn)
		{
			_lastTraceLogTurn = turn;
		}

		public static void ClearTraceLog()
		{
			PlayerPrefs.DeleteKey(TRACE_LOG_KEY);
		}

		/// <summary>Drops the last-battle log.</summary>
		public static void ClearLastLogKey()
		{
			PlayerPrefs.DeleteKey(LAST_TRACE_LOG_KEY);
		}

		public static void ClearAllLog()
		{
			ClearTraceLog();
			ClearLastLogKey();
			_lastTraceLogTurn = 0;
		}

		/// <summary>
		/// Sends the trace log, if there is one, and clears it once the server has it; then calls
		/// onFinish.
		/// </summary>
		public static void SendTraceLog(Action onFinish = null)
		{
			Send(TRACELOG_TYPE.TRACE_LOG, TRACE_LOG_KEY, onFinish);
		}

		/// <summary>
		/// Sends the last-battle log, if there is one, and clears it once the server has it; then
		/// calls onFinish.
		/// </summary>
		public static void SendLastTraceLog(Action onFinish = null)
		{
			Send(TRACELOG_TYPE.TRACE_LAST_LOG, LAST_TRACE_LOG_KEY, onFinish);
		}

		private static void Send(TRACELOG_TYPE type, string key, Action onFinish)
		{
			string log = PlayerPrefs.GetString(key, string.Empty);
			if (string.IsNullOrEmpty(log))
			{
				Cute.EventExtension.Call(onFinish);
				return;
			}
			SendTraceLogTask task = new SendTraceLogTask(type);
			task.SetParameter(log);
			task.SkipAllNetworkChecks();
			Cute.Toolbox.NetworkManager.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task,
				result =>
				{
					PlayerPrefs.DeleteKey(key);
					Cute.EventExtension.Call(onFinish);
				},
				result => Cute.EventExtension.Call(onFinish),
				code => Cute.EventExtension.Call(onFinish),
				false, true, false));
		}

		private static void Append(string key, string line)
		{
			string log = PlayerPrefs.GetString(key, string.Empty);
			PlayerPrefs.SetString(key, string.IsNullOrEmpty(log) ? line : log + "\n" + line);
		}
	}
}
