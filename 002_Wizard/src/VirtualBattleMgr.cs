/// <summary>
/// The AI's simulations run on this manager: no views, no log, a random of its own (the simulations leave the battle's random as it is).
/// </summary>
public class VirtualBattleMgr : BattleMgrBase
{
	public VirtualBattleMgr(BattleMgrBase real)
		: base(real)
	{
	}

	/// <summary>
	/// The simulated sides an action runs on next (the board check after it reads them).
	/// </summary>
	public void UseSides(BattlePlayerBase side)
	{
		var other = side.Opponent;
		BattlePlayer = (BattlePlayer)(side.IsPlayer ? side : other);
		BattleEnemy = (BattleEnemy)(side.IsPlayer ? other : side);
	}
}
