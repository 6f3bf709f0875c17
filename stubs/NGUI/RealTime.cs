// Stands in for NGUI's RealTime: the time that runs on whatever Time.timeScale is.
using UnityEngine;

public static class RealTime
{
	/// <summary>The last frame's length, unscaled.</summary>
	public static float deltaTime
	{
		get { return Time.unscaledDeltaTime; }
	}
}
