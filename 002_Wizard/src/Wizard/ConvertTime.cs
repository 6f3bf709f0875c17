using System;

namespace Wizard
{
	/// <summary>
	/// Shows the server's times (Japan time, UTC+9) in the device's time zone.
	/// </summary>
	public static class ConvertTime
	{
		public enum FORMAT
		{
			/// <summary>2017/06/29 15:00</summary>
			TIME_DATE_LONG,
			/// <summary>06/29 15:00</summary>
			TIME_DATE_SHORT,
		}

		private static readonly TimeSpan ServerOffset = TimeSpan.FromHours(9);

		public static string ToLocal(DateTime serverTime, FORMAT format)
		{
			DateTime local = new DateTimeOffset(DateTime.SpecifyKind(serverTime, DateTimeKind.Unspecified), ServerOffset).LocalDateTime;
			return local.ToString(format == FORMAT.TIME_DATE_LONG ? "yyyy/MM/dd HH:mm" : "MM/dd HH:mm");
		}

		/// <summary>A server time given as text; text that is no time is shown as it is.</summary>
		public static string ToLocal(string serverTime, FORMAT format)
		{
			DateTime time;
			if (!DateTime.TryParse(serverTime, out time))
			{
				return serverTime;
			}
			return ToLocal(time, format);
		}

		/// <summary>A period: "begin ～ end".</summary>
		public static string ToLocal(DateTime beginTime, DateTime endTime, FORMAT format)
		{
			return ToLocal(beginTime, format) + " ～ " + ToLocal(endTime, format);
		}

		/// <summary>Unix seconds as local time.</summary>
		public static DateTime UnixTimeToDateTime(long unixSeconds)
		{
			return Cute.TimeUtil.FromUnixTime(unixSeconds);
		}
	}
}
