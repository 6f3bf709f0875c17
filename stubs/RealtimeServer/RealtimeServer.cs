// Stands in for the game's realtime battle server (a Socket.IO server): a plain loopback server
// that accepts Engine.IO v4 / Socket.IO v4 clients over WebSocket on /socket.io/, matches two
// players, relays their battle and room events in order, and keeps each battle's log for
// watchers, replays and recoveries. It also answers a few plain HTTP requests of the application
// server stand-in (matching entries, battle logs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// The realtime battle server stand-in. <see cref="Start"/> it once per process; the application
/// server stand-in hands <see cref="BaseUrl"/> to the client as the node server URL.
/// </summary>
public static class RealtimeServer
{
	/// <summary>The environment variable that carries the running server's URL to the application server stand-in.</summary>
	public const string URL_ENVIRONMENT_VARIABLE = "WIZARD_REALTIME_SERVER_URL";

	/// <summary>The environment variable naming a fixed port, so that two processes share one server.</summary>
	public const string PORT_ENVIRONMENT_VARIABLE = "WIZARD_REALTIME_SERVER_PORT";

	private static readonly object s_lock = new object();
	private static TcpListener s_listener;
	private static CancellationTokenSource s_cancel;

	/// <summary>"http://127.0.0.1:port/" while running, else null.</summary>
	public static string BaseUrl { get; private set; }

	/// <summary>The matching, battles and rooms of this server.</summary>
	internal static BattleHub Hub { get; private set; }

	/// <summary>
	/// Starts the server on loopback and returns its base URL; the URL is also put in the
	/// process environment (<see cref="URL_ENVIRONMENT_VARIABLE"/>). The port is the one named by
	/// <see cref="PORT_ENVIRONMENT_VARIABLE"/>, else a free one; when that fixed port is taken by
	/// another process's server, that server's URL is returned. A second call returns the running
	/// server's URL.
	/// </summary>
	public static string Start()
	{
		lock (s_lock)
		{
			if (BaseUrl != null)
			{
				return BaseUrl;
			}
			int port = 0;
			int.TryParse(Environment.GetEnvironmentVariable(PORT_ENVIRONMENT_VARIABLE), out port);
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			try
			{
				listener.Start();
			}
			catch (SocketException) when (port != 0)
			{
				string shared = "http://127.0.0.1:" + port + "/";
				Environment.SetEnvironmentVariable(URL_ENVIRONMENT_VARIABLE, shared);
				return shared;
			}
			port = ((IPEndPoint)listener.LocalEndpoint).Port;
			s_listener = listener;
			s_cancel = new CancellationTokenSource();
			Hub = new BattleHub();
			BaseUrl = "http://127.0.0.1:" + port + "/";
			Environment.SetEnvironmentVariable(URL_ENVIRONMENT_VARIABLE, BaseUrl);
			Task.Run(() => AcceptLoop(listener, s_cancel.Token));
			return BaseUrl;
		}
	}

	/// <summary>
	/// Drops the connections of a viewer without a goodbye, as a lost network would; the client
	/// connects again by itself.
	/// </summary>
	public static int DropConnections(int viewerId)
	{
		return Hub != null ? Hub.DropConnections(viewerId) : 0;
	}

	private static async Task AcceptLoop(TcpListener listener, CancellationToken cancel)
	{
		while (!cancel.IsCancellationRequested)
		{
			TcpClient client;
			try
			{
				client = await listener.AcceptTcpClientAsync(cancel).ConfigureAwait(false);
			}
			catch (Exception)
			{
				return;
			}
			_ = Task.Run(() => Serve(client, cancel));
		}
	}

	private static async Task Serve(TcpClient client, CancellationToken cancel)
	{
		client.NoDelay = true;
		NetworkStream stream = client.GetStream();
		try
		{
			HttpRequestHead head = await HttpRequestHead.ReadAsync(stream, cancel).ConfigureAwait(false);
			if (head == null)
			{
				client.Close();
				return;
			}
			string upgrade;
			if (head.Headers.TryGetValue("upgrade", out upgrade) && upgrade.Equals("websocket", StringComparison.OrdinalIgnoreCase))
			{
				await AcceptWebSocket(client, stream, head, cancel).ConfigureAwait(false);
				return;
			}
			byte[] body = await head.ReadBodyAsync(stream, cancel).ConfigureAwait(false);
			string reply;
			int status = 200;
			try
			{
				reply = Hub.AnswerHttp(head.Path, Encoding.UTF8.GetString(body));
			}
			catch (Exception e)
			{
				status = 500;
				reply = "{\"error\":" + System.Text.Json.JsonSerializer.Serialize(e.Message) + "}";
			}
			if (reply == null)
			{
				status = 404;
				reply = "{}";
			}
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			string header = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Error") + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n";
			byte[] headerBytes = Encoding.ASCII.GetBytes(header);
			await stream.WriteAsync(headerBytes, 0, headerBytes.Length, cancel).ConfigureAwait(false);
			await stream.WriteAsync(bytes, 0, bytes.Length, cancel).ConfigureAwait(false);
			client.Close();
		}
		catch (Exception)
		{
			client.Close();
		}
	}

	private static async Task AcceptWebSocket(TcpClient client, NetworkStream stream, HttpRequestHead head, CancellationToken cancel)
	{
		string key;
		head.Headers.TryGetValue("sec-websocket-key", out key);
		string accept = Convert.ToBase64String(SHA1.HashData(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
		string response = "HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n";
		byte[] bytes = Encoding.ASCII.GetBytes(response);
		await stream.WriteAsync(bytes, 0, bytes.Length, cancel).ConfigureAwait(false);
		WebSocket socket = WebSocket.CreateFromStream(stream, new WebSocketCreationOptions { IsServer = true, KeepAliveInterval = TimeSpan.Zero });
		var connection = new SocketIoConnection(client, socket, head.Query, Hub);
		await connection.RunAsync(cancel).ConfigureAwait(false);
	}

	/// <summary>The request line and headers of one HTTP request.</summary>
	private sealed class HttpRequestHead
	{
		public string Method;
		public string Path;
		public Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public static async Task<HttpRequestHead> ReadAsync(Stream stream, CancellationToken cancel)
		{
			var buffer = new List<byte>();
			var one = new byte[1];
			while (true)
			{
				int read = await stream.ReadAsync(one, 0, 1, cancel).ConfigureAwait(false);
				if (read == 0)
				{
					return null;
				}
				buffer.Add(one[0]);
				int n = buffer.Count;
				if (n >= 4 && buffer[n - 4] == '\r' && buffer[n - 3] == '\n' && buffer[n - 2] == '\r' && buffer[n - 1] == '\n')
				{
					break;
				}
				if (n > 65536)
				{
					return null;
				}
			}
			string[] lines = Encoding.ASCII.GetString(buffer.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.None);
			string[] first = lines[0].Split(' ');
			if (first.Length < 2)
			{
				return null;
			}
			var head = new HttpRequestHead { Method = first[0] };
			string target = first[1];
			int question = target.IndexOf('?');
			head.Path = question < 0 ? target : target.Substring(0, question);
			if (question >= 0)
			{
				foreach (string pair in target.Substring(question + 1).Split('&'))
				{
					if (pair.Length == 0)
					{
						continue;
					}
					int eq = pair.IndexOf('=');
					string name = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
					string value = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
					head.Query[name] = value;
				}
			}
			for (int i = 1; i < lines.Length; i++)
			{
				int colon = lines[i].IndexOf(':');
				if (colon > 0)
				{
					head.Headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
				}
			}
			return head;
		}

		public async Task<byte[]> ReadBodyAsync(Stream stream, CancellationToken cancel)
		{
			string lengthText;
			int length = 0;
			if (Headers.TryGetValue("content-length", out lengthText))
			{
				int.TryParse(lengthText, out length);
			}
			var body = new byte[length];
			int offset = 0;
			while (offset < length)
			{
				int read = await stream.ReadAsync(body, offset, length - offset, cancel).ConfigureAwait(false);
				if (read == 0)
				{
					break;
				}
				offset += read;
			}
			return body;
		}
	}
}
