// Stand-in for the Unity engine's Application, SystemInfo, PlayerPrefs and Random. Paths lie
// under a temp folder; OpenURL records the URL (OpenedUrls) and logs it; Quit sends
// OnApplicationQuit and, unless a receiver calls CancelQuit, sets HasQuit for the start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		Chinese = 6,
		English = 10,
		French = 14,
		German = 15,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Portuguese = 28,
		Russian = 30,
		Spanish = 34,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42
	}

	public static class Application
	{
		static string s_root;
		static bool s_cancelQuit;

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		/// <summary>Every URL that OpenURL was given, in order.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();

		/// <summary>Set when Application.Quit went through (no receiver cancelled it).</summary>
		public static bool HasQuit { get; private set; }

		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>The folder that holds the persistent data folder, the saved prefs and the screen's size and mode (default: a temp folder); setting it reads the prefs and the screen kept there.</summary>
		public static string DataRoot
		{
			get
			{
				if (s_root == null)
				{
					s_root = Path.Combine(Path.GetTempPath(), "wizard-engine");
				}
				return s_root;
			}
			set
			{
				s_root = value;
				PlayerPrefs.Read();
				Screen.Read();
			}
		}

		static string Dir(string name)
		{
			string p = Path.Combine(DataRoot, name);
			Directory.CreateDirectory(p);
			return p.Replace('\\', '/');
		}

		public static string persistentDataPath => Dir("persistent");
		public static string streamingAssetsPath => Path.Combine(Resources.DataRoot, "StreamingAssets").Replace('\\', '/');

		public static void OpenURL(string url)
		{
			OpenedUrls.Add(url);
			Debug.Log("OpenURL: " + url);
		}

		/// <summary>Sends OnApplicationQuit to every behaviour; a CancelQuit there keeps the game running.</summary>
		public static void Quit()
		{
			s_cancelQuit = false;
			Engine.SendToAll("OnApplicationQuit");
			if (!s_cancelQuit)
			{
				HasQuit = true;
				Debug.Log("Application.Quit");
			}
		}

		public static void CancelQuit()
		{
			s_cancelQuit = true;
		}

		public static void CaptureScreenshot(string filename)
		{
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}

		internal static void Reset()
		{
			HasQuit = false;
			OpenedUrls.Clear();
		}
	}

	public static class SystemInfo
	{
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static string graphicsDeviceName => "Null Device";
	}

	/// <summary>A preference store in memory; Save writes it into the data folder, as the engine writes a device's.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

		static string FilePath => Path.Combine(Application.DataRoot, "prefs.txt");

		public static void SetInt(string key, int value) => s_values[key] = value;
		public static void SetFloat(string key, float value) => s_values[key] = value;
		public static void SetString(string key, string value) => s_values[key] = value;

		public static int GetInt(string key, int defaultValue = 0) => s_values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => s_values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => s_values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

		public static bool HasKey(string key) => s_values.ContainsKey(key);
		public static void DeleteKey(string key) => s_values.Remove(key);
		public static void DeleteAll() => s_values.Clear();

		/// <summary>Writes the prefs into the data folder, one line a pref: its type (i, f or s), key and value.</summary>
		public static void Save()
		{
			Directory.CreateDirectory(Application.DataRoot);
			File.WriteAllLines(FilePath, s_values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t"
				+ Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}

		/// <summary>The prefs saved in the data folder, or none.</summary>
		internal static void Read()
		{
			s_values.Clear();
			foreach (string[] pref in File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(line => line.Split('\t')) : Enumerable.Empty<string[]>())
			{
				string v = Uri.UnescapeDataString(pref[2]);
				s_values[Uri.UnescapeDataString(pref[1])] = pref[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : pref[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
			}
		}
	}

	public static class Random
	{
		static System.Random s_rng = new System.Random(0);

		/// <summary>Starts the random numbers again from the given seed.</summary>
		public static void InitState(int seed) => s_rng = new System.Random(seed);

		/// <summary>A float in [0, 1] (both ends included).</summary>
		public static float value => (float)(s_rng.Next(0, 16777217) / 16777216.0);

		/// <summary>An int in [min, max) (max excluded; min when max &lt;= min).</summary>
		public static int Range(int min, int max) => max <= min ? min : s_rng.Next(min, max);

		/// <summary>A float in [min, max] (both included).</summary>
		public static float Range(float min, float max) => min + (max - min) * value;
	}
}
