/// <summary>The received side of a watched battle: both sides are received.</summary>
public class NetworkWatchBattleData : NetworkBattleData
{
	public NetworkWatchBattleData(BattleMgrBase battleMgr) : base(battleMgr)
	{
	}
}
