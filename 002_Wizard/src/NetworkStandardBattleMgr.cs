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
}
