// Stands in for the Photon client library (namespace ExitGames.Client.Photon). The client imports
// the namespace but calls none of it; this type only makes the namespace exist.
namespace ExitGames.Client.Photon
{
	public enum ConnectionProtocol
	{
		Udp,
		Tcp
	}
}
