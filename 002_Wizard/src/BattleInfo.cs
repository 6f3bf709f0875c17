/// <summary>
/// Kinds of battle the arena offers.
/// </summary>
public static class BattleInfo
{
	/// <summary>
	/// The arena mode numbers the server uses (two pick is 1).
	/// </summary>
	public enum GameType
	{
		NONE = 0,
		TWOPICK = 1,
	}
}
