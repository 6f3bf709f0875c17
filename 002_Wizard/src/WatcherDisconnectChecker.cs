/// <summary>A watcher's connection: no battle message for a while shows the disconnection notice.</summary>
public class WatcherDisconnectChecker : NetworkIntervalChecker
{
	/// <summary>Seconds without a message before the notice.</summary>
	private const float LIMIT_SECONDS = 40f;

	public WatcherDisconnectChecker() : base(LIMIT_SECONDS)
	{
	}
}
