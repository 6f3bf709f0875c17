namespace Wizard.Battle.Recovery
{
	/// <summary>The record of a battle against the enemy AI: its setup and every operation (recovery_single.json).</summary>
	public class SingleBattleRecoveryRecordManager : RecoveryRecordManagerBase
	{
		protected override OperationRecorderBase CreateRecorder()
		{
			return new SingleBattleOperationRecorder(OperationRecorderBase.RecordDirectoryPath + SINGLE_RECORD_FILE);
		}
	}
}
