// Stands in for the game's application (API) server and the deck builder's API server: a plain
// HTTP server on loopback that answers the client's tasks from one JSON file of user state. It
// reads the state at start (a working copy of Data/user.json unless a state file is given) and
// writes it back whenever a handler changes it, so what one request saves the next one loads.
//
// Requests are POSTs of {"viewer_id", "udid", "sid", "params": {...}}; replies are
// {"data_headers": {"result_code", "viewer_id", "sid", "servertime", ...}, "data": {...}}.
// Handlers are static methods marked [GameApi("path")] anywhere in this assembly (one class per
// area); a request is routed to the handler whose path ends its URL path, so one server serves
// both the application server's paths and the deck builder's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using LitJson;

/// <summary>
/// The game server stand-in. Start it once; the client's server hosts must be pointed at
/// <see cref="BaseUrl"/> (the engine stand-in's WWW.Redirects).
/// </summary>
public static class GameServer
{
	/// <summary>The result code of a successful request.</summary>
	public const int RESULT_CODE_SUCCESS = 1;

	/// <summary>The result code of a request from another player than the signed-up one.</summary>
	public const int RESULT_CODE_SESSION_ERROR = 201;

	/// <summary>The API that hands out the viewer id, which any device may call.</summary>
	private const string SIGNUP_PATH = "tool/signup";

	private static readonly object s_lock = new object();
	private static readonly Dictionary<string, Func<GameApiRequest, JsonData>> s_handlers = new Dictionary<string, Func<GameApiRequest, JsonData>>(StringComparer.Ordinal);
	private static HttpListener s_listener;
	private static Thread s_thread;

	/// <summary>"http://127.0.0.1:port/" while running, else null.</summary>
	public static string BaseUrl { get; private set; }

	/// <summary>The state file in use.</summary>
	public static string StateFilePath { get; private set; }

	/// <summary>
	/// The user state. Lock on <see cref="SyncRoot"/> to read it while the server runs. An account
	/// moved to this device replaces it (kept in this server's state file from then on).
	/// </summary>
	public static JsonData State { get; internal set; }

	public static object SyncRoot
	{
		get { return s_lock; }
	}

	/// <summary>The shipped initial user state.</summary>
	public static string InitialStatePath
	{
		get { return Path.Combine(AppContext.BaseDirectory, "GameServerData", "user.json"); }
	}

	/// <summary>
	/// Starts the server on a free loopback port and returns its base URL. The state is read from
	/// stateFilePath; when that file does not exist it is first copied from the shipped initial
	/// state. Without a path a fresh working copy in the temp folder is used. A second call while
	/// running returns the running server's URL.
	/// </summary>
	public static string Start(string stateFilePath = null)
	{
		lock (s_lock)
		{
			if (BaseUrl != null)
			{
				return BaseUrl;
			}
			if (s_handlers.Count == 0)
			{
				RegisterHandlers();
			}
			if (string.IsNullOrEmpty(stateFilePath))
			{
				stateFilePath = Path.Combine(Path.GetTempPath(), "gameserver-" + Guid.NewGuid().ToString("N") + ".json");
			}
			if (!File.Exists(stateFilePath))
			{
				string dir = Path.GetDirectoryName(Path.GetFullPath(stateFilePath));
				Directory.CreateDirectory(dir);
				File.Copy(InitialStatePath, stateFilePath);
			}
			StateFilePath = stateFilePath;
			State = JsonMapper.ToObject(File.ReadAllText(stateFilePath, Encoding.UTF8));

			int port = FreePort();
			string url = "http://127.0.0.1:" + port + "/";
			s_listener = new HttpListener();
			s_listener.Prefixes.Add(url);
			s_listener.Start();
			s_thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
			s_thread.Start(s_listener);
			BaseUrl = url;
			return url;
		}
	}

	/// <summary>Stops the server; the state file stays as it is.</summary>
	public static void Stop()
	{
		HttpListener listener;
		lock (s_lock)
		{
			listener = s_listener;
			s_listener = null;
			BaseUrl = null;
		}
		if (listener != null)
		{
			listener.Close();
		}
	}

	/// <summary>Writes the state to the state file.</summary>
	internal static void SaveState()
	{
		File.WriteAllText(StateFilePath, JsonToText(State), Encoding.UTF8);
	}

	private static void RegisterHandlers()
	{
		foreach (Type type in typeof(GameServer).Assembly.GetTypes())
		{
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
			{
				foreach (GameApiAttribute api in method.GetCustomAttributes<GameApiAttribute>())
				{
					if (s_handlers.ContainsKey(api.Path))
					{
						throw new InvalidOperationException("Two handlers for " + api.Path);
					}
					s_handlers.Add(api.Path, (Func<GameApiRequest, JsonData>)Delegate.CreateDelegate(typeof(Func<GameApiRequest, JsonData>), method));
				}
			}
		}
	}

	private static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	private static void Serve(object state)
	{
		HttpListener listener = (HttpListener)state;
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (HttpListenerException)
			{
				return;
			}
			catch (ObjectDisposedException)
			{
				return;
			}
			try
			{
				Answer(context);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("GameServer: " + context.Request.Url.AbsolutePath + ": " + e);
				Reply(context, 500, "text/plain", e.Message);
			}
		}
	}

	private static void Answer(HttpListenerContext context)
	{
		string urlPath = context.Request.Url.AbsolutePath.Trim('/');
		Func<GameApiRequest, JsonData> handler = null;
		string apiPath = null;
		foreach (KeyValuePair<string, Func<GameApiRequest, JsonData>> pair in s_handlers)
		{
			bool matches = urlPath == pair.Key || urlPath.EndsWith("/" + pair.Key, StringComparison.Ordinal);
			if (matches && (apiPath == null || pair.Key.Length > apiPath.Length))
			{
				handler = pair.Value;
				apiPath = pair.Key;
			}
		}
		if (handler == null)
		{
			Reply(context, 404, "text/plain", "No API at " + urlPath);
			return;
		}

		string body;
		using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
		{
			body = reader.ReadToEnd();
		}
		JsonData request = string.IsNullOrWhiteSpace(body) ? new JsonData() : JsonMapper.ToObject(body);
		if (!request.IsObject)
		{
			request.SetJsonType(JsonType.Object);
		}

		JsonData reply = new JsonData();
		reply.SetJsonType(JsonType.Object);
		byte[] rawBody = null;
		string rawContentType = null;
		Dictionary<string, string> rawHeaders = null;
		lock (s_lock)
		{
			GameApiRequest apiRequest = new GameApiRequest(apiPath, request, State);
			JsonData data;
			int resultCode = RESULT_CODE_SUCCESS;
			try
			{
				CheckViewer(apiRequest);
				data = handler(apiRequest);
			}
			catch (GameApiException e)
			{
				resultCode = e.ResultCode;
				data = null;
			}
			if (apiRequest.IsChanged)
			{
				SaveState();
			}
			JsonData headers = apiRequest.Headers;
			headers["result_code"] = resultCode;
			if (!headers.ContainsKey("viewer_id"))
			{
				headers["viewer_id"] = State.ContainsKey("viewer_id") ? State["viewer_id"] : new JsonData(0);
			}
			if (!headers.ContainsKey("sid"))
			{
				headers["sid"] = State.ContainsKey("session_id") ? State["session_id"] : new JsonData(string.Empty);
			}
			headers["servertime"] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			reply["data_headers"] = headers;
			if (data == null)
			{
				data = new JsonData();
				data.SetJsonType(JsonType.Object);
			}
			reply["data"] = data;
			rawBody = apiRequest.RawBody;
			rawContentType = apiRequest.RawContentType;
			rawHeaders = apiRequest.RawHeaders;
		}
		if (rawBody != null)
		{
			foreach (KeyValuePair<string, string> header in rawHeaders)
			{
				context.Response.AddHeader(header.Key, header.Value);
			}
			ReplyBytes(context, 200, rawContentType, rawBody);
			return;
		}
		Reply(context, 200, "application/json", JsonToText(reply));
	}

	/// <summary>
	/// A request that carries another viewer id than the signed-up player's, or comes from a device
	/// the account is not on (moved from it by a transition code), is a session error.
	/// </summary>
	private static void CheckViewer(GameApiRequest request)
	{
		int viewerId = GameJson.GetInt(State, "viewer_id");
		string udid = GameJson.GetString(State, "udid");
		if (request.Path != SIGNUP_PATH && request.Body.ContainsKey("viewer_id") && viewerId != 0 && (request.ViewerId != viewerId || udid.Length > 0 && request.Udid != udid))
		{
			throw new GameApiException(RESULT_CODE_SESSION_ERROR);
		}
	}

	private static void Reply(HttpListenerContext context, int status, string contentType, string text)
	{
		ReplyBytes(context, status, contentType + "; charset=utf-8", Encoding.UTF8.GetBytes(text));
	}

	private static void ReplyBytes(HttpListenerContext context, int status, string contentType, byte[] bytes)
	{
		context.Response.StatusCode = status;
		context.Response.ContentType = contentType;
		context.Response.ContentLength64 = bytes.Length;
		// Each answer closes its connection (as the realtime server's do): the listener drops a connection
		// idle for 15 s, and a request sent on it just then would fail.
		context.Response.KeepAlive = false;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.OutputStream.Close();
	}

	internal static string JsonToText(JsonData json)
	{
		StringBuilder text = new StringBuilder();
		JsonWriter writer = new JsonWriter(text) { PrettyPrint = true, IndentValue = 1 };
		json.ToJson(writer);
		return text.ToString();
	}
}

/// <summary>
/// Marks a static method <c>JsonData Name(GameApiRequest request)</c> as the handler of an API
/// path (as the client's ApiType/CuteNetworkDefine tables name it, e.g. "load/index"). The method
/// returns the reply's data, or throws <see cref="GameApiException"/> to answer a result code.
/// </summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public sealed class GameApiAttribute : Attribute
{
	public GameApiAttribute(string path)
	{
		Path = path;
	}

	public string Path { get; private set; }
}

/// <summary>Answers a request with a result code other than success.</summary>
public sealed class GameApiException : Exception
{
	public GameApiException(int resultCode) : base("result code " + resultCode)
	{
		ResultCode = resultCode;
	}

	public int ResultCode { get; private set; }
}

/// <summary>One request as a handler sees it.</summary>
public sealed class GameApiRequest
{
	internal GameApiRequest(string path, JsonData body, JsonData state)
	{
		Path = path;
		Body = body;
		State = state;
		Params = body.ContainsKey("params") && body["params"] != null ? body["params"] : new JsonData();
		if (!Params.IsObject)
		{
			Params.SetJsonType(JsonType.Object);
		}
		Headers = new JsonData();
		Headers.SetJsonType(JsonType.Object);
	}

	/// <summary>The API path that routed here.</summary>
	public string Path { get; private set; }

	/// <summary>The whole request body.</summary>
	public JsonData Body { get; private set; }

	/// <summary>The task's parameters.</summary>
	public JsonData Params { get; private set; }

	/// <summary>The user state; call <see cref="Save"/> after changing it.</summary>
	public JsonData State { get; private set; }

	/// <summary>Extra data_headers of the reply (result_code, servertime are set by the server).</summary>
	public JsonData Headers { get; private set; }

	internal bool IsChanged { get; private set; }

	internal byte[] RawBody { get; private set; }

	internal string RawContentType { get; private set; }

	internal Dictionary<string, string> RawHeaders { get; private set; }

	/// <summary>
	/// Answers with these bytes instead of the JSON reply (an API that returns an image), with
	/// the given HTTP headers.
	/// </summary>
	public void SetRawReply(byte[] body, string contentType, Dictionary<string, string> headers)
	{
		RawBody = body;
		RawContentType = contentType;
		RawHeaders = headers ?? new Dictionary<string, string>();
	}

	/// <summary>The state is written to the state file once the handler returns.</summary>
	public void Save()
	{
		IsChanged = true;
	}

	/// <summary>The viewer id the client sent (0 before sign-up).</summary>
	public int ViewerId
	{
		get { return Body.ContainsKey("viewer_id") && Body["viewer_id"] != null && Body["viewer_id"].IsInt ? (int)Body["viewer_id"] : 0; }
	}

	public string Udid
	{
		get { return Body.ContainsKey("udid") && Body["udid"] != null ? Body["udid"].ToString() : string.Empty; }
	}

	public int GetInt(string key, int fallback = 0)
	{
		return GameJson.GetInt(Params, key, fallback);
	}

	public string GetString(string key, string fallback = "")
	{
		return GameJson.GetString(Params, key, fallback);
	}
}

/// <summary>Small reads and builders for the state and the replies.</summary>
public static class GameJson
{
	public static JsonData Object()
	{
		JsonData json = new JsonData();
		json.SetJsonType(JsonType.Object);
		return json;
	}

	public static JsonData Array()
	{
		JsonData json = new JsonData();
		json.SetJsonType(JsonType.Array);
		return json;
	}

	/// <summary>A deep copy, so a reply never shares nodes with the state.</summary>
	public static JsonData Copy(JsonData json)
	{
		if (json == null)
		{
			return null;
		}
		// Written afresh: ToJson() keeps the text of its first call, which misses later changes
		// to the nodes under it.
		StringBuilder text = new StringBuilder();
		json.ToJson(new JsonWriter(text));
		if (json.IsObject || json.IsArray)
		{
			return JsonMapper.ToObject(text.ToString());
		}
		// A lone value is copied through a list, since the reader takes only objects and lists.
		return JsonMapper.ToObject("[" + text + "]")[0];
	}

	public static int GetInt(JsonData json, string key, int fallback = 0)
	{
		if (json == null || !json.IsObject || !json.ContainsKey(key) || json[key] == null)
		{
			return fallback;
		}
		JsonData value = json[key];
		if (value.IsInt)
		{
			return (int)value;
		}
		if (value.IsLong)
		{
			return (int)(long)value;
		}
		if (value.IsDouble)
		{
			return (int)(double)value;
		}
		if (value.IsBoolean)
		{
			return (bool)value ? 1 : 0;
		}
		int number;
		return int.TryParse(value.ToString(), out number) ? number : fallback;
	}

	public static string GetString(JsonData json, string key, string fallback = "")
	{
		if (json == null || !json.IsObject || !json.ContainsKey(key) || json[key] == null)
		{
			return fallback;
		}
		return json[key].ToString();
	}

	/// <summary>The object under key, made (empty) when missing.</summary>
	public static JsonData Child(JsonData json, string key)
	{
		if (!json.ContainsKey(key) || json[key] == null)
		{
			json[key] = Object();
		}
		return json[key];
	}

	/// <summary>The list under key, made (empty) when missing.</summary>
	public static JsonData List(JsonData json, string key)
	{
		if (!json.ContainsKey(key) || json[key] == null)
		{
			json[key] = Array();
		}
		return json[key];
	}
}
