/// <summary>
/// Converts a stored tick count into the whole seconds elapsed since then, by the absolute clock.
/// </summary>
public static class NetworkUtility
{
	public static int GetTimeSpanSecond(long oldTimer)
	{
		// A zero tick count is treated as never started and reports zero seconds.
		if (oldTimer == 0L)
		{
			return 0;
		}
		System.DateTime nowTime = Cute.TimeUtil.GetAbsoluteTime();
		long elapsedTicks = nowTime.Ticks - oldTimer;
		// The int cast truncates, so 25,000,000 ticks (2.5 seconds) returns 2.
		return (int)new System.TimeSpan(elapsedTicks).TotalSeconds;
	}
}
