// Stands in for BestHTTP's Socket.IO packet: one decoded Socket.IO v4 packet as handed to event
// and ack callbacks.
using System.Collections.Generic;

namespace BestHTTP.SocketIO
{
	public sealed class Packet
	{
		internal Packet(SocketIOEventTypes type, string nsp, int id, string payload)
		{
			SocketIOEvent = type;
			Namespace = nsp;
			Id = id;
			Payload = payload;
			Attachments = new List<byte[]>();
		}

		public SocketIOEventTypes SocketIOEvent { get; private set; }

		/// <summary>The namespace, "/" for the main one.</summary>
		public string Namespace { get; private set; }

		/// <summary>The ack id, or -1 when the packet asks for no ack.</summary>
		public int Id { get; private set; }

		/// <summary>The event name of an event packet, else null.</summary>
		public string EventName { get; internal set; }

		/// <summary>The packet's JSON text as it came over the wire.</summary>
		public string Payload { get; private set; }

		/// <summary>How many binary attachments the packet announced.</summary>
		public int AttachmentCount { get; internal set; }

		/// <summary>The binary attachments, in order.</summary>
		public List<byte[]> Attachments { get; private set; }

		/// <summary>The decoded arguments (the event name left out); placeholders of attachments are replaced by their bytes.</summary>
		internal object[] Args { get; set; }
	}
}
