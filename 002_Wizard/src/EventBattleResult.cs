/// <summary>
/// Result of one battle of a room event match, as the server sends it in the result maps.
/// </summary>
public enum EventBattleResult
{
	NONE = 0,
	WIN = 1,
	LOSE = 2,
	DRAW = 3
}
