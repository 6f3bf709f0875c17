// Stands in for BestHTTP's Socket.IO callback delegates.
namespace BestHTTP.SocketIO.Events
{
	/// <summary>An event handler: the socket, the packet that carried the event, and its arguments.</summary>
	public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);

	/// <summary>An acknowledgement handler: the socket, the packet that was acknowledged, and the ack's arguments.</summary>
	public delegate void SocketIOAckCallback(Socket socket, Packet originalPacket, params object[] args);
}
