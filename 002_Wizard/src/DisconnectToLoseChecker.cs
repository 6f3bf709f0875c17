/// <summary>The player's own lost connection: after its limit the player has lost the battle.</summary>
public class DisconnectToLoseChecker : NetworkIntervalChecker
{
	public DisconnectToLoseChecker(float limitSeconds) : base(limitSeconds)
	{
	}

	/// <summary>The connection was lost for longer than the limit.</summary>
	public bool IsDisconnect()
	{
		return isDisp;
	}
}
