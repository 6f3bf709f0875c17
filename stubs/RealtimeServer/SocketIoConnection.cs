// Part of the realtime battle server stand-in: the server side of one Engine.IO v4 / Socket.IO v4
// connection over WebSocket (open "0{...}", ping "2" / pong "3", connect "40", disconnect "41",
// events "42[...]" and "45<n>-[...]" followed by n binary frames, acks "43<id>[...]").
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

/// <summary>One client connection; events of its main namespace go to the hub.</summary>
internal sealed class SocketIoConnection
{
	private const int PING_INTERVAL_MS = 25000;
	private const int PING_TIMEOUT_MS = 20000;

	private static int s_nextId;

	private readonly TcpClient _client;
	private readonly WebSocket _socket;
	private readonly BattleHub _hub;
	private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);
	private readonly CancellationTokenSource _closed = new CancellationTokenSource();
	private long _lastPongTicks = DateTime.UtcNow.Ticks;

	/// <summary>The event that waits for its binary attachments, with their count.</summary>
	private List<object> _pendingEvent;
	private int _pendingAckId;
	private int _pendingCount;
	private readonly List<byte[]> _pendingAttachments = new List<byte[]>();

	public SocketIoConnection(TcpClient client, WebSocket socket, Dictionary<string, string> query, BattleHub hub)
	{
		_client = client;
		_socket = socket;
		_hub = hub;
		Query = query;
		Id = "c" + Interlocked.Increment(ref s_nextId) + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);
	}

	/// <summary>The Engine.IO session id, also given as the socket id.</summary>
	public string Id { get; private set; }

	/// <summary>The connection URL's query (BattleId, User-Agent, EIO, transport).</summary>
	public Dictionary<string, string> Query { get; private set; }

	/// <summary>The viewer id the client's messages carry; 0 until the first message.</summary>
	public int ViewerId { get; set; }

	public bool IsOpen
	{
		get { return !_closed.IsCancellationRequested; }
	}

	public string GetQuery(string name)
	{
		string value;
		return Query.TryGetValue(name, out value) ? value : string.Empty;
	}

	public async Task RunAsync(CancellationToken serverCancel)
	{
		using (var linked = CancellationTokenSource.CreateLinkedTokenSource(serverCancel, _closed.Token))
		{
			CancellationToken cancel = linked.Token;
			SendText("0" + Json.Serialize(new Dictionary<string, object>
			{
				{ "sid", Id },
				{ "upgrades", new List<object>() },
				{ "pingInterval", PING_INTERVAL_MS },
				{ "pingTimeout", PING_TIMEOUT_MS },
				{ "maxPayload", 1000000 },
			}));
			Task pinger = PingLoop(cancel);
			try
			{
				await ReceiveLoop(cancel).ConfigureAwait(false);
			}
			catch (Exception)
			{
			}
			Close(false);
			try
			{
				await pinger.ConfigureAwait(false);
			}
			catch (Exception)
			{
			}
		}
	}

	/// <summary>Ends the connection; with a goodbye the client is told ("41") first.</summary>
	public void Close(bool sayGoodbye)
	{
		if (_closed.IsCancellationRequested)
		{
			return;
		}
		if (sayGoodbye)
		{
			SendText("41");
		}
		_closed.Cancel();
		try
		{
			_client.Close();
		}
		catch (Exception)
		{
		}
		_hub.OnDisconnected(this);
	}

	/// <summary>Sends an event; byte[] arguments travel as binary attachments.</summary>
	public void Emit(string eventName, params object[] args)
	{
		var payload = new List<object> { eventName };
		payload.AddRange(args);
		SendPacket("2", "5", -1, payload);
	}

	/// <summary>Answers an event that asked for an acknowledgement.</summary>
	public void Ack(int ackId, params object[] args)
	{
		if (ackId < 0)
		{
			return;
		}
		SendPacket("3", "6", ackId, new List<object>(args));
	}

	private void SendPacket(string type, string binaryType, int id, List<object> payload)
	{
		var attachments = new List<byte[]>();
		object replaced = ExtractBinary(payload, attachments);
		string idText = id >= 0 ? id.ToString() : string.Empty;
		string text = attachments.Count > 0
			? "4" + binaryType + attachments.Count + "-" + idText + Json.Serialize(replaced)
			: "4" + type + idText + Json.Serialize(replaced);
		Send(text, attachments);
	}

	private static object ExtractBinary(object value, List<byte[]> attachments)
	{
		var bytes = value as byte[];
		if (bytes != null)
		{
			var placeholder = new Dictionary<string, object> { { "_placeholder", true }, { "num", attachments.Count } };
			attachments.Add(bytes);
			return placeholder;
		}
		var table = value as Dictionary<string, object>;
		if (table != null)
		{
			var copy = new Dictionary<string, object>();
			foreach (var pair in table)
			{
				copy[pair.Key] = ExtractBinary(pair.Value, attachments);
			}
			return copy;
		}
		var list = value as List<object>;
		if (list != null)
		{
			var copy = new List<object>();
			foreach (object item in list)
			{
				copy.Add(ExtractBinary(item, attachments));
			}
			return copy;
		}
		return value;
	}

	private void SendText(string text)
	{
		Send(text, null);
	}

	/// <summary>Sends a text frame and its binary frames together, in order with other sends.</summary>
	private void Send(string text, List<byte[]> attachments)
	{
		if (_closed.IsCancellationRequested)
		{
			return;
		}
		_sendLock.Wait();
		try
		{
			_socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None).GetAwaiter().GetResult();
			if (attachments != null)
			{
				foreach (byte[] bytes in attachments)
				{
					_socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Binary, true, CancellationToken.None).GetAwaiter().GetResult();
				}
			}
		}
		catch (Exception)
		{
			Task.Run(() => Close(false));
		}
		finally
		{
			_sendLock.Release();
		}
	}

	private async Task PingLoop(CancellationToken cancel)
	{
		while (!cancel.IsCancellationRequested)
		{
			await Task.Delay(PING_INTERVAL_MS, cancel).ConfigureAwait(false);
			long sent = DateTime.UtcNow.Ticks;
			SendText("2");
			await Task.Delay(PING_TIMEOUT_MS, cancel).ConfigureAwait(false);
			if (Interlocked.Read(ref _lastPongTicks) < sent)
			{
				Close(false);
				return;
			}
		}
	}

	private async Task ReceiveLoop(CancellationToken cancel)
	{
		var buffer = new byte[64 * 1024];
		var message = new List<byte>();
		while (!cancel.IsCancellationRequested)
		{
			WebSocketReceiveResult result = await _socket.ReceiveAsync(new ArraySegment<byte>(buffer), cancel).ConfigureAwait(false);
			if (result.MessageType == WebSocketMessageType.Close)
			{
				return;
			}
			for (int i = 0; i < result.Count; i++)
			{
				message.Add(buffer[i]);
			}
			if (!result.EndOfMessage)
			{
				continue;
			}
			byte[] data = message.ToArray();
			message.Clear();
			if (result.MessageType == WebSocketMessageType.Binary)
			{
				OnBinary(data);
			}
			else
			{
				OnText(Encoding.UTF8.GetString(data));
			}
		}
	}

	private void OnText(string text)
	{
		if (text.Length == 0)
		{
			return;
		}
		switch (text[0])
		{
			case '1':
				Close(false);
				return;
			case '2':
				SendText("3" + text.Substring(1));
				return;
			case '3':
				Interlocked.Exchange(ref _lastPongTicks, DateTime.UtcNow.Ticks);
				return;
			case '4':
				OnPacket(text.Substring(1));
				return;
		}
	}

	/// <summary>Reads "type[n-][/nsp,][id][json]"; only the main namespace is served.</summary>
	private void OnPacket(string text)
	{
		if (text.Length == 0)
		{
			return;
		}
		char type = text[0];
		int i = 1;
		int attachments = 0;
		if (type == '5' || type == '6')
		{
			int dash = text.IndexOf('-', i);
			if (dash < 0)
			{
				return;
			}
			int.TryParse(text.Substring(i, dash - i), out attachments);
			i = dash + 1;
		}
		if (i < text.Length && text[i] == '/')
		{
			int comma = text.IndexOf(',', i);
			string nsp = comma < 0 ? text.Substring(i) : text.Substring(i, comma - i);
			if (nsp != "/")
			{
				if (type == '0')
				{
					SendText("44" + nsp + "," + Json.Serialize(new Dictionary<string, object> { { "message", "Invalid namespace" } }));
				}
				return;
			}
			i = comma < 0 ? text.Length : comma + 1;
		}
		int idStart = i;
		while (i < text.Length && char.IsDigit(text[i]))
		{
			i++;
		}
		int ackId = i > idStart ? int.Parse(text.Substring(idStart, i - idStart)) : -1;
		string payload = i < text.Length ? text.Substring(i) : null;
		switch (type)
		{
			case '0':
				// The sid sent back here is the Engine.IO session id. A real Socket.IO v4 server
				// gives each namespace socket an id of its own. Any auth object the client puts in
				// its connect packet is also ignored here, where a real server keeps it as the
				// socket's handshake auth.
				SendText("40" + Json.Serialize(new Dictionary<string, object> { { "sid", Id } }));
				_hub.OnConnected(this);
				return;
			case '1':
				Close(false);
				return;
			case '2':
			case '5':
			{
				var list = payload != null ? Json.Deserialize(payload) as List<object> : null;
				if (list == null || list.Count == 0)
				{
					return;
				}
				if (attachments > 0)
				{
					_pendingEvent = list;
					_pendingAckId = ackId;
					_pendingCount = attachments;
					_pendingAttachments.Clear();
					return;
				}
				DispatchEvent(list, ackId);
				return;
			}
		}
	}

	private void OnBinary(byte[] data)
	{
		if (_pendingEvent == null)
		{
			return;
		}
		_pendingAttachments.Add(data);
		if (_pendingAttachments.Count < _pendingCount)
		{
			return;
		}
		List<object> list = _pendingEvent;
		_pendingEvent = null;
		for (int i = 0; i < list.Count; i++)
		{
			list[i] = ReplacePlaceholders(list[i]);
		}
		DispatchEvent(list, _pendingAckId);
	}

	private object ReplacePlaceholders(object value)
	{
		var table = value as Dictionary<string, object>;
		if (table != null)
		{
			object flag;
			object num;
			if (table.TryGetValue("_placeholder", out flag) && flag is bool && (bool)flag && table.TryGetValue("num", out num))
			{
				int index = Convert.ToInt32(num);
				return index >= 0 && index < _pendingAttachments.Count ? _pendingAttachments[index] : null;
			}
			foreach (string key in new List<string>(table.Keys))
			{
				table[key] = ReplacePlaceholders(table[key]);
			}
			return table;
		}
		var list = value as List<object>;
		if (list != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				list[i] = ReplacePlaceholders(list[i]);
			}
		}
		return value;
	}

	private void DispatchEvent(List<object> list, int ackId)
	{
		string name = list[0] as string;
		var args = list.GetRange(1, list.Count - 1).ToArray();
		try
		{
			_hub.OnEvent(this, name, args, ackId);
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("RealtimeServer: " + name + ": " + e);
		}
	}
}
