namespace Cute
{
	/// <summary>
	/// The framework's debug log, which files name in place of UnityEngine.Debug
	/// (using Debug = Cute.Cute_Debug). Those files write no log through it.
	/// </summary>
	public static class Cute_Debug
	{
	}
}
