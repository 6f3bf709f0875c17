/// <summary>
/// A watched player's absence: after a player's disconnection is seen, its return is awaited
/// for a while before the watcher is told the player left.
/// </summary>
public class WatcherLeaveChecker : NetworkIntervalChecker
{
	/// <summary>Seconds a watched player may be away.</summary>
	private const float LIMIT_SECONDS = 60f;

	public WatcherLeaveChecker() : base(LIMIT_SECONDS)
	{
	}

	/// <summary>The battle being watched.</summary>
	public BattleMgrBase BattleMgr { get; private set; }

	public void SetBattleMgr(BattleMgrBase battleMgr)
	{
		BattleMgr = battleMgr;
	}
}
