// Stands in for BestHTTP's Socket.IO manager: a Socket.IO v4 client over one Engine.IO v4
// WebSocket connection (System.Net.WebSockets). Text framing: "0{...}" open, "2"/"3" ping/pong,
// "40" connect, "41" disconnect, "42[name,...]" event, "42<id>[...]" event with ack, "43<id>[...]"
// ack, "44{...}" connect error; byte[] arguments travel as "45<n>-"/"46<n>-" packets followed by
// n binary frames. Network work runs on threads of its own; state changes and every callback run
// on the engine's main thread (see HTTPManager).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.JSON;

namespace BestHTTP.SocketIO
{
	public sealed class SocketManager
	{
		public enum States
		{
			/// <summary>Made, never opened.</summary>
			Initial,
			/// <summary>Closed by <see cref="Close"/>, or given up after the allowed reconnection tries.</summary>
			Closed,
			/// <summary>The first connection is being made.</summary>
			Opening,
			/// <summary>The Engine.IO connection is up.</summary>
			Open,
			/// <summary>Unused by this client; kept for callers that compare against it.</summary>
			Paused,
			/// <summary>The connection was lost or failed and is being tried again.</summary>
			Reconnecting
		}

		private static readonly System.Random _random = new System.Random();
		private static readonly List<SocketManager> s_managers = new List<SocketManager>();
		private static readonly TimeSpan REPLY_WAIT = TimeSpan.FromMilliseconds(500);
		private DateTime _replyDue;

		private readonly Dictionary<string, Socket> _sockets = new Dictionary<string, Socket>();
		private BestHTTP.WebSocket.WebSocket _transport;
		private CancellationTokenSource _runCancel;
		private int _epoch;

		public SocketManager(Uri uri, SocketOptions options)
		{
			Uri = uri;
			Options = options ?? new SocketOptions();
			State = States.Initial;
			HTTPManager.Setup();
			lock (s_managers)
			{
				s_managers.Add(this);
			}
			if (Options.AutoConnect)
			{
				Open();
			}
		}

		public Uri Uri { get; private set; }

		public SocketOptions Options { get; private set; }

		public States State { get; private set; }

		/// <summary>The Engine.IO session id of the current connection.</summary>
		public string Sid { get; private set; }

		/// <summary>The number of the reconnection try under way, 0 while none is.</summary>
		public int ReconnectAttempts { get; private set; }

		/// <summary>The socket of the main namespace "/".</summary>
		public Socket Socket { get { return GetSocket("/"); } }

		/// <summary>The socket of a namespace, made on first use (and connected once the manager is open).</summary>
		public Socket GetSocket(string nsp = "/")
		{
			if (string.IsNullOrEmpty(nsp))
			{
				nsp = "/";
			}
			Socket socket;
			if (!_sockets.TryGetValue(nsp, out socket))
			{
				socket = new Socket(this, nsp);
				_sockets.Add(nsp, socket);
				if (State == States.Open)
				{
					SendConnect(socket);
				}
			}
			return socket;
		}

		/// <summary>Whether a manager waits for its connection or an ack that is due (see <see cref="HTTPManager.OnUpdate"/>).</summary>
		internal static bool IsAnyAwaitingReply()
		{
			lock (s_managers)
			{
				return s_managers.Any(m => DateTime.UtcNow < m._replyDue && m._sockets.Values.Any(s => !s.IsOpen || s.HasPendingAcks));
			}
		}

		/// <summary>A reply is due: the connection asked for, or the ack of a message.</summary>
		internal void ExpectReply()
		{
			_replyDue = DateTime.UtcNow + REPLY_WAIT;
		}

		/// <summary>Starts connecting, unless a connection is already open or being made.</summary>
		public void Open()
		{
			if (State != States.Initial && State != States.Closed)
			{
				return;
			}
			HTTPManager.Setup();
			State = States.Opening;
			ReconnectAttempts = 0;
			ExpectReply();
			_epoch++;
			int epoch = _epoch;
			_runCancel = new CancellationTokenSource();
			CancellationToken cancel = _runCancel.Token;
			Uri url = BuildUrl();
			var options = new SocketOptions
			{
				Reconnection = Options.Reconnection,
				ReconnectionAttempts = Options.ReconnectionAttempts,
				ReconnectionDelay = Options.ReconnectionDelay,
				ReconnectionDelayMax = Options.ReconnectionDelayMax,
				RandomizationFactor = Options.RandomizationFactor,
				Timeout = Options.Timeout
			};
			Task.Run(() => RunAsync(epoch, url, options, cancel));
		}

		/// <summary>
		/// Disconnects every namespace (each open socket raises "disconnect" at once), closes the
		/// connection and drops the sockets with their handlers; <see cref="Socket"/> then makes a new one.
		/// </summary>
		public void Close()
		{
			_epoch++;
			var transport = _transport;
			_transport = null;
			foreach (var socket in _sockets.Values.ToList())
			{
				if (socket.IsOpen && transport != null)
				{
					transport.Send("41" + (socket.Namespace == "/" ? string.Empty : socket.Namespace + ","));
				}
			}
			if (transport != null)
			{
				transport.Close();
			}
			if (_runCancel != null)
			{
				_runCancel.Cancel();
				_runCancel = null;
			}
			foreach (var socket in _sockets.Values.ToList())
			{
				socket.OnDisconnected("io client disconnect");
			}
			_sockets.Clear();
			State = States.Closed;
			ReconnectAttempts = 0;
		}

		/// <summary>Sends one Socket.IO packet and its attachments; false when no connection is open.</summary>
		internal bool Send(string packet, List<byte[]> attachments)
		{
			var transport = _transport;
			if (State != States.Open || transport == null)
			{
				return false;
			}
			transport.Send("4" + packet);
			if (attachments != null)
			{
				foreach (var bytes in attachments)
				{
					transport.Send(bytes);
				}
			}
			return true;
		}

		private void SendConnect(Socket socket)
		{
			_transport.Send("40" + (socket.Namespace == "/" ? string.Empty : socket.Namespace + ","));
		}

		private Uri BuildUrl()
		{
			var builder = new UriBuilder(Uri);
			builder.Scheme = (Uri.Scheme == "https" || Uri.Scheme == "wss") ? "wss" : "ws";
			if (string.IsNullOrEmpty(builder.Path) || builder.Path == "/")
			{
				builder.Path = "/socket.io/";
			}
			var query = new StringBuilder(builder.Query.TrimStart('?'));
			if (query.Length > 0)
			{
				query.Append('&');
			}
			query.Append("EIO=4&transport=websocket");
			if (Options.AdditionalQueryParams != null)
			{
				foreach (var pair in Options.AdditionalQueryParams)
				{
					query.Append('&').Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value ?? string.Empty));
				}
			}
			builder.Query = query.ToString();
			return builder.Uri;
		}

		/// <summary>Runs an action on the main thread, unless Close or a new Open came in between.</summary>
		private void Post(int epoch, Action action)
		{
			HTTPManager.RunOnMainThread(() =>
			{
				if (epoch == _epoch)
				{
					action();
				}
			});
		}

		/// <summary>Connects, and after a loss or failure tries again with growing waits, until closed or out of tries.</summary>
		private async Task RunAsync(int epoch, Uri url, SocketOptions options, CancellationToken cancel)
		{
			int retries = 0;
			bool first = true;
			while (!cancel.IsCancellationRequested)
			{
				if (!first)
				{
					retries++;
					if (retries > options.ReconnectionAttempts)
					{
						Post(epoch, OnReconnectFailed);
						return;
					}
					try
					{
						await Task.Delay(GetReconnectDelay(options, retries - 1), cancel).ConfigureAwait(false);
					}
					catch (OperationCanceledException)
					{
						return;
					}
					int attempt = retries;
					Post(epoch, () => OnReconnecting(attempt));
				}
				first = false;
				bool opened = await ConnectOnceAsync(epoch, url, options, cancel).ConfigureAwait(false);
				if (cancel.IsCancellationRequested || !options.Reconnection)
				{
					return;
				}
				if (opened)
				{
					retries = 0;
				}
			}
		}

		private static TimeSpan GetReconnectDelay(SocketOptions options, int failures)
		{
			double delay = options.ReconnectionDelay.TotalMilliseconds * Math.Pow(2, Math.Min(failures, 16));
			double max = options.ReconnectionDelayMax.TotalMilliseconds;
			double jitter;
			lock (_random)
			{
				jitter = (_random.NextDouble() * 2 - 1) * options.RandomizationFactor;
			}
			delay = Math.Min(delay, max) * (1 + jitter);
			return TimeSpan.FromMilliseconds(Math.Max(0, Math.Min(delay, max)));
		}

		/// <summary>Makes one connection and lives until it ends; true when the server's open packet came.</summary>
		private async Task<bool> ConnectOnceAsync(int epoch, Uri url, SocketOptions options, CancellationToken cancel)
		{
			var ended = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
			var ws = new BestHTTP.WebSocket.WebSocket(url);
			ws.ConnectTimeout = options.Timeout;
			ws.ReceiveTimeout = options.Timeout;
			bool opened = false;
			Packet waitingForAttachments = null;

			Action<string> end = error =>
			{
				if (ended.TrySetResult(opened))
				{
					bool wasOpened = opened;
					Post(epoch, () => OnTransportLost(ws, error, wasOpened));
				}
				ws.Close();
			};

			ws.OnMessage = (socket, text) =>
			{
				if (text.Length == 0)
				{
					return;
				}
				switch (text[0])
				{
					case '0':
					{
						var handshake = Json.Decode(text.Substring(1)) as Dictionary<string, object>;
						string sid = GetString(handshake, "sid");
						double interval = GetNumber(handshake, "pingInterval", 25000);
						double timeout = GetNumber(handshake, "pingTimeout", 20000);
						ws.ReceiveTimeout = TimeSpan.FromMilliseconds(interval + timeout);
						opened = true;
						Post(epoch, () => OnEngineOpen(ws, sid));
						break;
					}
					case '1':
						end(null);
						break;
					case '2':
						ws.Send("3" + text.Substring(1));
						break;
					case '4':
					{
						Packet packet = ParsePacket(text.Substring(1));
						if (packet == null)
						{
							break;
						}
						if (packet.AttachmentCount > 0)
						{
							waitingForAttachments = packet;
						}
						else
						{
							Post(epoch, () => Dispatch(packet));
						}
						break;
					}
				}
			};
			ws.OnBinary = (socket, data) =>
			{
				Packet packet = waitingForAttachments;
				if (packet == null)
				{
					return;
				}
				packet.Attachments.Add(data);
				if (packet.Attachments.Count == packet.AttachmentCount)
				{
					waitingForAttachments = null;
					packet.Args = (object[])ReplacePlaceholders(packet.Args, packet.Attachments);
					Post(epoch, () => Dispatch(packet));
				}
			};
			ws.OnClosed = (socket, code, reason) => end(null);
			ws.OnError = (socket, error) => end(error);

			using (cancel.Register(() =>
			{
				ended.TrySetResult(opened);
				ws.Close();
			}))
			{
				ws.Open();
				return await ended.Task.ConfigureAwait(false);
			}
		}

		private void OnEngineOpen(BestHTTP.WebSocket.WebSocket ws, string sid)
		{
			_transport = ws;
			Sid = sid;
			int attempt = ReconnectAttempts;
			GetSocket("/");
			State = States.Open;
			ReconnectAttempts = 0;
			foreach (var socket in _sockets.Values.ToList())
			{
				if (attempt > 0)
				{
					socket.Fire("reconnect", null, attempt);
				}
				SendConnect(socket);
			}
		}

		private void OnTransportLost(BestHTTP.WebSocket.WebSocket ws, string error, bool wasOpened)
		{
			if (_transport == ws)
			{
				_transport = null;
			}
			foreach (var socket in _sockets.Values.ToList())
			{
				socket.OnDisconnected("transport close");
				if (error != null)
				{
					socket.Fire("error", null, new Error(SocketIOErrors.Internal, error));
				}
			}
			State = Options.Reconnection ? States.Reconnecting : States.Closed;
		}

		/// <summary>
		/// The server ended a namespace ("41"). Once no namespace is left open the connection is
		/// closed for good, without reconnection, and the state reads Closed.
		/// </summary>
		internal void OnServerDisconnect()
		{
			if (_sockets.Values.Any(socket => socket.IsOpen))
			{
				return;
			}
			_epoch++;
			if (_runCancel != null)
			{
				_runCancel.Cancel();
				_runCancel = null;
			}
			if (_transport != null)
			{
				_transport.Close();
				_transport = null;
			}
			State = States.Closed;
			ReconnectAttempts = 0;
		}

		private void OnReconnecting(int attempt)
		{
			ReconnectAttempts = attempt;
			foreach (var socket in _sockets.Values.ToList())
			{
				socket.Fire("reconnecting", null, attempt);
			}
		}

		private void OnReconnectFailed()
		{
			State = States.Closed;
			ReconnectAttempts = 0;
			foreach (var socket in _sockets.Values.ToList())
			{
				socket.Fire("reconnect_failed", null);
			}
		}

		private void Dispatch(Packet packet)
		{
			Socket socket;
			if (_sockets.TryGetValue(packet.Namespace, out socket))
			{
				socket.OnPacket(packet);
			}
		}

		/// <summary>Reads "type[attachments-][/nsp,][id][json]" into a packet; null for what isn't one.</summary>
		private static Packet ParsePacket(string text)
		{
			if (text.Length == 0 || text[0] < '0' || text[0] > '6')
			{
				return null;
			}
			var type = (SocketIOEventTypes)(text[0] - '0');
			int i = 1;
			int attachments = 0;
			if (type == SocketIOEventTypes.BinaryEvent || type == SocketIOEventTypes.BinaryAck)
			{
				int dash = text.IndexOf('-', i);
				if (dash < 0 || !int.TryParse(text.Substring(i, dash - i), out attachments))
				{
					return null;
				}
				i = dash + 1;
			}
			string nsp = "/";
			if (i < text.Length && text[i] == '/')
			{
				int comma = text.IndexOf(',', i);
				int end = comma < 0 ? text.Length : comma;
				nsp = text.Substring(i, end - i);
				i = comma < 0 ? text.Length : comma + 1;
			}
			int idStart = i;
			while (i < text.Length && char.IsDigit(text[i]))
			{
				i++;
			}
			int id = i > idStart ? int.Parse(text.Substring(idStart, i - idStart)) : -1;
			string payload = i < text.Length ? text.Substring(i) : null;
			var packet = new Packet(type, nsp, id, payload);
			packet.AttachmentCount = attachments;
			object decoded = payload != null ? Json.Decode(payload) : null;
			var list = decoded as List<object>;
			switch (type)
			{
				case SocketIOEventTypes.Event:
				case SocketIOEventTypes.BinaryEvent:
					if (list == null || list.Count == 0)
					{
						return null;
					}
					packet.EventName = list[0] as string;
					packet.Args = list.Skip(1).ToArray();
					break;
				case SocketIOEventTypes.Ack:
				case SocketIOEventTypes.BinaryAck:
					packet.Args = list != null ? list.ToArray() : new object[0];
					break;
				default:
					packet.Args = decoded != null ? new object[] { decoded } : new object[0];
					break;
			}
			return packet;
		}

		private static object ReplacePlaceholders(object value, List<byte[]> attachments)
		{
			var table = value as Dictionary<string, object>;
			if (table != null)
			{
				object flag;
				object num;
				if (table.TryGetValue("_placeholder", out flag) && flag is bool && (bool)flag && table.TryGetValue("num", out num))
				{
					int index = Convert.ToInt32(num);
					return index >= 0 && index < attachments.Count ? attachments[index] : null;
				}
				foreach (var key in table.Keys.ToList())
				{
					table[key] = ReplacePlaceholders(table[key], attachments);
				}
				return table;
			}
			var list = value as List<object>;
			if (list != null)
			{
				for (int i = 0; i < list.Count; i++)
				{
					list[i] = ReplacePlaceholders(list[i], attachments);
				}
				return list;
			}
			var array = value as object[];
			if (array != null)
			{
				for (int i = 0; i < array.Length; i++)
				{
					array[i] = ReplacePlaceholders(array[i], attachments);
				}
				return array;
			}
			return value;
		}

		private static string GetString(Dictionary<string, object> table, string key)
		{
			object value;
			return table != null && table.TryGetValue(key, out value) && value != null ? value.ToString() : null;
		}

		private static double GetNumber(Dictionary<string, object> table, string key, double fallback)
		{
			object value;
			return table != null && table.TryGetValue(key, out value) && value != null ? Convert.ToDouble(value) : fallback;
		}
	}
}
