// Stands in for BestHTTP's Socket.IO packet types; the values are the Socket.IO v4 packet type
// digits.
namespace BestHTTP.SocketIO
{
	public enum SocketIOEventTypes
	{
		Unknown = -1,
		Connect = 0,
		Disconnect = 1,
		Event = 2,
		Ack = 3,
		Error = 4,
		BinaryEvent = 5,
		BinaryAck = 6
	}
}
