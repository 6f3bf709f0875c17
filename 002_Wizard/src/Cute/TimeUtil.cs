using System;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// Time as the server counts it: every reply's data_headers.servertime (Unix seconds) sets
	/// the clock, which then runs on with the device's real time.
	/// </summary>
	public static class TimeUtil
	{
		private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private static DateTime _serverTime = DateTime.UtcNow;
		private static float _serverTimeAt = 0f;
		private static bool _hasServerTime;

		public static void SetServerTime(long unixSeconds)
		{
			_serverTime = FromUnixTime(unixSeconds);
			_serverTimeAt = Time.realtimeSinceStartup;
			_hasServerTime = true;
		}

		/// <summary>
		/// Now, in local time, by the server's clock (the device's until a reply has come).
		/// </summary>
		public static DateTime GetAbsoluteTime()
		{
			if (!_hasServerTime)
			{
				return DateTime.Now;
			}
			return _serverTime.AddSeconds(Time.realtimeSinceStartup - _serverTimeAt).ToLocalTime();
		}

		/// <summary>Unix seconds as local time.</summary>
		public static DateTime FromUnixTime(long unixSeconds)
		{
			return UnixEpoch.AddSeconds(unixSeconds).ToLocalTime();
		}

		/// <summary>Seconds from one time to another.</summary>
		public static float GetElapsedTime(DateTime from, DateTime to)
		{
			return (float)(to - from).TotalSeconds;
		}
	}
}
