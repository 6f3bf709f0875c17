using System;
using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.TotalBpReward
{
	/// <summary>
	/// The period of a total battle point reward campaign. Reply keys: period_id, begin_time,
	/// end_time (Unix time or date text). No data gives an empty period.
	/// </summary>
	public class Period
	{
		public int id;
		public DateTime beginTime;
		public DateTime endTime;

		public Period(JsonData data)
		{
			if (data == null)
			{
				return;
			}
			id = data["period_id"].ToInt();
			beginTime = ReadTime(data, "begin_time");
			endTime = ReadTime(data, "end_time");
		}

		/// <summary>
		/// A time as Unix seconds (UTC) or as date text; null gives DateTime.MinValue.
		/// </summary>
		public static DateTime ReadTime(JsonData data, string key)
		{
			JsonData value = data[key];
			if (value == null)
			{
				return DateTime.MinValue;
			}
			if (value.IsInt || value.IsLong)
			{
				long seconds = value.IsInt ? (int)value : (long)value;
				return DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
			}
			DateTime time;
			return DateTime.TryParse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out time) ? time : DateTime.MinValue;
		}
	}
}
