/// <summary>
/// Builds one side's effects that belong to the player rather than a card: play points spent,
/// evolution points, cards drawn.
/// </summary>
public interface IBattlePlayerVfxCreator
{
}
