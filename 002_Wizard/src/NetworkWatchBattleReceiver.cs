/// <summary>The receiver of a watched battle: both sides' messages come from the battle's log.</summary>
public class NetworkWatchBattleReceiver : NetworkBattleReceiver
{
	public NetworkWatchBattleReceiver(NetworkWatchBattleMgr networkBattleMgr) : base(networkBattleMgr)
	{
	}
}
