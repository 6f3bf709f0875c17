using UnityEngine;

/// <summary>
/// The game's debug print: warnings go to the engine's log.
/// </summary>
public static class Dprint
{
	public static void LogWarning(string message)
	{
		Debug.LogWarning(message);
	}
}
