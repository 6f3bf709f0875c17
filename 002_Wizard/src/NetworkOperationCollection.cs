/// <summary>The operations of a live message of the opponent.</summary>
public class NetworkOperationCollection : NetworkOperationCollectionBase
{
	public NetworkOperationCollection(NetworkBattleManagerBase networkBattleMgr, OperateMgr operateMgr, NetworkBattleReceiver.ReceiveData receivedData, NetworkBattleData networkBattleData)
		: base(networkBattleMgr, operateMgr, receivedData, networkBattleData, false)
	{
	}
}
