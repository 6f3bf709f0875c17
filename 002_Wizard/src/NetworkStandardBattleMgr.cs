using Wizard.BattleMgr;

/// <summary>
/// A player's own network battle (rank, free, room): the battle of NetworkBattleManagerBase, which
/// may also be rebuilt from its log after the application ended.
/// </summary>
public class NetworkStandardBattleMgr : NetworkBattleManagerBase
{
	public NetworkStandardBattleMgr(IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
	{
	}

	/// <summary>A battle made to be resumed is a recovery from its start.</summary>
	protected override void FirstRecoverySetting()
	{
		IsRecovery = RecoveryManager != null;
	}
}
