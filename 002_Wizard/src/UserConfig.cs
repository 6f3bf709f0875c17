/// <summary>
/// The user's settings kept by the server; invitations are received unless turned off.
/// </summary>
public class UserConfig
{
	/// <summary>Receive room invitations from friends.</summary>
	public bool ReceivedInvite = true;
	/// <summary>Receive invitations while in a battle.</summary>
	public bool ReceivedInviteInBattle = true;
	/// <summary>Receive invitations for offline events.</summary>
	public bool ReceivedInviteInOffline = true;
}
