/// <summary>The receiver of a replay: the log is played as it was, pauses and skips aside.</summary>
public class NetworkReplayBattleReceiver : NetworkWatchBattleReceiver
{
	public NetworkReplayBattleReceiver(NetworkReplayBattleMgr networkBattleMgr) : base(networkBattleMgr)
	{
	}
}
