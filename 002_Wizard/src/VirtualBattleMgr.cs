/// <summary>
/// The AI's simulations run on this manager: no views, no log, a random of its own (the simulations leave the battle's random as it is).
/// </summary>
public class VirtualBattleMgr : BattleMgrBase
{
	public VirtualBattleMgr(BattleMgrBase real)
		: base(real)
	{
	}
}
