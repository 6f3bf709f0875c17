// Stands in for the native time plug-in the battle recovery asks how many seconds the device ran on
// beyond the last recorded battle event. The game here never runs on while suspended, so the answer
// is always 0.
public static class TimeNativePlugin
{
	public static double GetDeviceOperatingTime()
	{
		return 0.0;
	}
}
