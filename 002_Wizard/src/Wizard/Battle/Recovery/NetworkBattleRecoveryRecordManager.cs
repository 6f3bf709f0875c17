namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// The record of a player's network battle: the player's own operations
	/// (recovery_network.json); the rest comes back from the realtime server's log.
	/// </summary>
	public class NetworkBattleRecoveryRecordManager : RecoveryRecordManagerBase
	{
		protected override OperationRecorderBase CreateRecorder()
		{
			return new NetworkBattleOperationRecorder(OperationRecorderBase.RecordDirectoryPath + NETWORK_RECORD_FILE);
		}
	}
}
