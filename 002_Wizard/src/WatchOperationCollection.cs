/// <summary>The operations of a logged message of either side (watching, replays, recoveries).</summary>
public class WatchOperationCollection : NetworkOperationCollectionBase
{
	public WatchOperationCollection(NetworkBattleManagerBase networkBattleMgr, OperateMgr operateMgr, NetworkBattleReceiver.ReceiveData receivedData, NetworkBattleData networkBattleData, bool isPlayer)
		: base(networkBattleMgr, operateMgr, receivedData, networkBattleData, isPlayer)
	{
	}
}
