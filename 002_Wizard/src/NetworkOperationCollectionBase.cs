using Wizard.Battle.View.Vfx;

/// <summary>
/// The operations one received battle message makes on the board, for the side that sent it
/// (isPlayer: the viewing side). Execute takes the message into the battle data and returns the
/// vfx of its operations.
/// </summary>
public abstract class NetworkOperationCollectionBase
{
	protected readonly NetworkBattleManagerBase _networkBattleMgr;
	protected readonly OperateMgr _operateMgr;
	protected readonly NetworkBattleReceiver.ReceiveData _receivedData;
	protected readonly NetworkBattleData _networkBattleData;
	protected readonly bool _isPlayer;

	protected NetworkOperationCollectionBase(NetworkBattleManagerBase networkBattleMgr, OperateMgr operateMgr, NetworkBattleReceiver.ReceiveData receivedData, NetworkBattleData networkBattleData, bool isPlayer)
	{
		_networkBattleMgr = networkBattleMgr;
		_operateMgr = operateMgr;
		_receivedData = receivedData;
		_networkBattleData = networkBattleData;
		_isPlayer = isPlayer;
	}

	public VfxBase Execute()
	{
		_receivedData.isPlayer = _isPlayer;
		_networkBattleData.SetReceiveData(_receivedData);
		OperateReceive receive = _networkBattleMgr.OperateReceive;
		switch (_receivedData.actionType)
		{
			case NetworkBattleReceiver.NetworkBattleDataType.FirstCard:
				return receive.ReceiveFirstCard(_receivedData);
			case NetworkBattleReceiver.NetworkBattleDataType.Mulligan:
				return receive.ReceiveMulligan(_receivedData);
			case NetworkBattleReceiver.NetworkBattleDataType.TurnStart:
				return receive.ReceiveTurnStart(_receivedData);
			case NetworkBattleReceiver.NetworkBattleDataType.Play:
				return receive.ReceivePlay(_receivedData);
			case NetworkBattleReceiver.NetworkBattleDataType.Attack:
				return receive.ReceiveAttack(_receivedData);
			case NetworkBattleReceiver.NetworkBattleDataType.Evolve:
				return receive.ReceiveEvolve(_receivedData);
			case NetworkBattleReceiver.NetworkBattleDataType.TurnEnd:
				return receive.ReceiveTurnEnd(_receivedData);
			default:
				return NullVfx.GetInstance();
		}
	}
}
