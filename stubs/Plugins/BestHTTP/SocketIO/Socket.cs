// Stands in for BestHTTP's Socket.IO socket: one namespace of a SocketManager's connection. Event
// handlers are called on the engine's main thread, in the order the packets arrived.
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP.JSON;
using BestHTTP.SocketIO.Events;

namespace BestHTTP.SocketIO
{
	public sealed class Socket
	{
		private readonly Dictionary<string, List<SocketIOCallback>> _handlers = new Dictionary<string, List<SocketIOCallback>>();
		private readonly Dictionary<int, KeyValuePair<SocketIOAckCallback, Packet>> _pendingAcks = new Dictionary<int, KeyValuePair<SocketIOAckCallback, Packet>>();
		/// <summary>Packets emitted before the namespace was connected; they go out once it is.</summary>
		private readonly List<KeyValuePair<string, List<byte[]>>> _offlinePackets = new List<KeyValuePair<string, List<byte[]>>>();
		private int _nextAckId;

		internal Socket(SocketManager manager, string nsp)
		{
			Manager = manager;
			Namespace = nsp;
		}

		public SocketManager Manager { get; private set; }

		/// <summary>The namespace, "/" for the main one.</summary>
		public string Namespace { get; private set; }

		/// <summary>The id the server gave this socket when it connected.</summary>
		public string Id { get; private set; }

		/// <summary>Whether the server has accepted the namespace connection and it has not ended since.</summary>
		public bool IsOpen { get; private set; }

		/// <summary>Whether acks of sent messages are still to come.</summary>
		internal bool HasPendingAcks { get { return _pendingAcks.Count > 0; } }

		/// <summary>Adds a handler for an event name; "connect", "disconnect", "error", "reconnect", "reconnecting" and "reconnect_failed" are raised by the client itself.</summary>
		public Socket On(string eventName, SocketIOCallback callback)
		{
			List<SocketIOCallback> list;
			if (!_handlers.TryGetValue(eventName, out list))
			{
				list = new List<SocketIOCallback>();
				_handlers.Add(eventName, list);
			}
			list.Add(callback);
			return this;
		}

		/// <summary>Adds a handler for the connect, disconnect or error event.</summary>
		public Socket On(SocketIOEventTypes type, SocketIOCallback callback)
		{
			return On(GetReservedName(type), callback);
		}

		/// <summary>Sends an event with arguments; byte[] arguments go as binary attachments.</summary>
		public Socket Emit(string eventName, params object[] args)
		{
			return Emit(eventName, null, args);
		}

		/// <summary>Sends an event and calls <paramref name="callback"/> with the server's acknowledgement.</summary>
		public Socket Emit(string eventName, SocketIOAckCallback callback, params object[] args)
		{
			var payload = new List<object>();
			payload.Add(eventName);
			if (args != null)
			{
				payload.AddRange(args);
			}
			int id = -1;
			if (callback != null)
			{
				id = _nextAckId++;
				var sent = new Packet(SocketIOEventTypes.Event, Namespace, id, null);
				sent.EventName = eventName;
				sent.Args = args;
				_pendingAcks[id] = new KeyValuePair<SocketIOAckCallback, Packet>(callback, sent);
				Manager.ExpectReply();
			}
			Send(SocketIOEventTypes.Event, id, payload);
			return this;
		}

		private void Send(SocketIOEventTypes type, int id, List<object> payload)
		{
			var attachments = new List<byte[]>();
			string json = Json.Encode(ExtractBinary(payload, attachments));
			int typeDigit = (int)type;
			string header = attachments.Count > 0 ? (typeDigit + 3).ToString() + attachments.Count + "-" : typeDigit.ToString();
			string text = header + (Namespace == "/" ? string.Empty : Namespace + ",") + (id >= 0 ? id.ToString() : string.Empty) + json;
			if (IsOpen && Manager.Send(text, attachments))
			{
				return;
			}
			_offlinePackets.Add(new KeyValuePair<string, List<byte[]>>(text, attachments));
		}

		/// <summary>Replaces byte[] values by Socket.IO placeholders and collects the bytes in order.</summary>
		private static object ExtractBinary(object value, List<byte[]> attachments)
		{
			var bytes = value as byte[];
			if (bytes != null)
			{
				var placeholder = new Dictionary<string, object>();
				placeholder["_placeholder"] = true;
				placeholder["num"] = attachments.Count;
				attachments.Add(bytes);
				return placeholder;
			}
			var table = value as IDictionary;
			if (table != null)
			{
				var copy = new Dictionary<string, object>();
				foreach (DictionaryEntry entry in table)
				{
					copy[entry.Key.ToString()] = ExtractBinary(entry.Value, attachments);
				}
				return copy;
			}
			if (value is IList)
			{
				var copy = new List<object>();
				foreach (object item in (IList)value)
				{
					copy.Add(ExtractBinary(item, attachments));
				}
				return copy;
			}
			return value;
		}

		internal void OnConnected(string sid)
		{
			Id = sid;
			IsOpen = true;
			var waiting = new List<KeyValuePair<string, List<byte[]>>>(_offlinePackets);
			_offlinePackets.Clear();
			foreach (var packet in waiting)
			{
				if (!Manager.Send(packet.Key, packet.Value))
				{
					_offlinePackets.Add(packet);
				}
			}
			Fire("connect", null);
		}

		/// <summary>Ends the namespace connection; raises "disconnect" when it was open.</summary>
		internal void OnDisconnected(string reason)
		{
			if (!IsOpen)
			{
				return;
			}
			IsOpen = false;
			Fire("disconnect", null, reason);
		}

		internal void OnPacket(Packet packet)
		{
			switch (packet.SocketIOEvent)
			{
				case SocketIOEventTypes.Connect:
				{
					var data = packet.Args.Length > 0 ? packet.Args[0] as Dictionary<string, object> : null;
					object sid = null;
					if (data != null)
					{
						data.TryGetValue("sid", out sid);
					}
					OnConnected(sid as string);
					break;
				}
				case SocketIOEventTypes.Disconnect:
					OnDisconnected("io server disconnect");
					Manager.OnServerDisconnect();
					break;
				case SocketIOEventTypes.Event:
				case SocketIOEventTypes.BinaryEvent:
					if (packet.EventName != null)
					{
						Fire(packet.EventName, packet, packet.Args);
					}
					break;
				case SocketIOEventTypes.Ack:
				case SocketIOEventTypes.BinaryAck:
				{
					KeyValuePair<SocketIOAckCallback, Packet> pending;
					if (_pendingAcks.TryGetValue(packet.Id, out pending))
					{
						_pendingAcks.Remove(packet.Id);
						try
						{
							pending.Key(this, pending.Value, packet.Args);
						}
						catch (Exception e)
						{
							UnityEngine.Debug.LogException(e);
						}
					}
					break;
				}
				case SocketIOEventTypes.Error:
				{
					var data = packet.Args.Length > 0 ? packet.Args[0] : null;
					var table = data as Dictionary<string, object>;
					object message = data;
					if (table != null)
					{
						table.TryGetValue("message", out message);
					}
					Fire("error", packet, new Error(SocketIOErrors.User, message != null ? message.ToString() : string.Empty));
					break;
				}
			}
		}

		/// <summary>Calls the handlers of an event name, each on its own: one that throws is logged and the rest still run.</summary>
		internal void Fire(string eventName, Packet packet, params object[] args)
		{
			List<SocketIOCallback> list;
			if (!_handlers.TryGetValue(eventName, out list))
			{
				return;
			}
			foreach (var handler in list.ToArray())
			{
				try
				{
					handler(this, packet, args ?? new object[0]);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogException(e);
				}
			}
		}

		private static string GetReservedName(SocketIOEventTypes type)
		{
			switch (type)
			{
				case SocketIOEventTypes.Connect: return "connect";
				case SocketIOEventTypes.Disconnect: return "disconnect";
				case SocketIOEventTypes.Error: return "error";
				default: throw new ArgumentException("only Connect, Disconnect and Error have handlers by type", "type");
			}
		}
	}
}
