/// <summary>A battle being rebuilt after a lost connection: a long rebuild shows the waiting notice.</summary>
public class RecoveryToDispChecker : NetworkIntervalChecker
{
	private const float LIMIT_SECONDS = 10f;

	public RecoveryToDispChecker() : base(LIMIT_SECONDS)
	{
	}
}
