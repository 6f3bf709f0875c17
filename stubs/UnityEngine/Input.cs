// Stand-in for the Unity engine's Input: keys, mouse buttons, touches and typed text are a state
// that the start sets (PressKey, HoldKey, PressMouseButton, SetMousePosition, TypeText); a press
// shows as "down" for one frame. The Screen keeps its size and mode in the data folder.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
		static readonly List<KeyValuePair<KeyCode, bool>> s_queued = new List<KeyValuePair<KeyCode, bool>>();
		static readonly List<Touch> s_touches = new List<Touch>();
		static string s_typed = "";

		public static Vector3 mousePosition { get; private set; }
		public static Vector2 mouseScrollDelta { get; private set; }
		public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.LandscapeLeft;

		/// <summary>
		/// Presses a key for the next frame: GetKeyDown and GetKey that frame, GetKeyUp the one after.
		/// Backspace and Return also type their characters ('\b', '\n'), as the engine's inputString has them.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			if (key == KeyCode.Backspace || key == KeyCode.Return || key == KeyCode.KeypadEnter)
			{
				TypeText(key == KeyCode.Backspace ? "\b" : "\n");
			}
			s_queued.Add(new KeyValuePair<KeyCode, bool>(key, true));
			s_queued.Add(new KeyValuePair<KeyCode, bool>(key, false));
		}

		/// <summary>Holds (true) or releases (false) a key from the next frame on.</summary>
		public static void HoldKey(KeyCode key, bool held)
		{
			s_queued.Add(new KeyValuePair<KeyCode, bool>(key, held));
		}

		public static void SetMousePosition(Vector2 screenPosition)
		{
			mousePosition = screenPosition;
		}

		internal static void BeginFrame()
		{
			inputString = s_typed;
			s_typed = "";
			s_down.Clear();
			s_up.Clear();
			// One press or release per key and frame; the rest waits for the next frames.
			HashSet<KeyCode> seen = new HashSet<KeyCode>();
			for (int i = 0; i < s_queued.Count; i++)
			{
				KeyValuePair<KeyCode, bool> kv = s_queued[i];
				if (!seen.Add(kv.Key))
				{
					continue;
				}
				s_queued.RemoveAt(i--);
				if (kv.Value && s_held.Add(kv.Key))
				{
					s_down.Add(kv.Key);
				}
				else if (!kv.Value && s_held.Remove(kv.Key))
				{
					s_up.Add(kv.Key);
				}
			}
		}

		internal static void Reset()
		{
			s_held.Clear();
			s_down.Clear();
			s_up.Clear();
			s_queued.Clear();
			s_touches.Clear();
			s_typed = inputString = "";
			mousePosition = Vector3.zero;
			mouseScrollDelta = Vector2.zero;
		}

		public static bool GetKey(KeyCode key) => s_held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => s_up.Contains(key);
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
		public static int touchCount => s_touches.Count;
		public static Touch GetTouch(int index) => s_touches[index];

		/// <summary>The characters typed this frame (TypeText sets them).</summary>
		public static string inputString { get; private set; } = "";

		/// <summary>Types text: it shows in inputString for the next frame.</summary>
		public static void TypeText(string text)
		{
			s_typed += text;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadEnter = 271,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}

	public enum DeviceOrientation
	{
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		FaceUp,
		FaceDown
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5,
		Landscape = 3
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	/// <summary>
	/// The screen: 1920x1080 windowed unless SetResolution changes it; its size and mode are kept in
	/// the data folder (screen.txt), as a desktop player keeps its window's from one start to the next.
	/// </summary>
	public static class Screen
	{
		static string FilePath => Path.Combine(Application.DataRoot, "screen.txt");

		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; private set; }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;

		public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };

		public static Resolution[] resolutions => new[]
		{
			new Resolution { width = 1280, height = 720 },
			new Resolution { width = 1920, height = 1080 }
		};

		public static void SetResolution(int w, int h, bool fullscreen)
		{
			width = w;
			height = h;
			fullScreen = fullscreen;
			Directory.CreateDirectory(Application.DataRoot);
			File.WriteAllText(FilePath, w + " " + h + " " + fullscreen);
		}

		/// <summary>The size and mode kept in the data folder, or 1920x1080 windowed.</summary>
		internal static void Read()
		{
			string[] kept = (File.Exists(FilePath) ? File.ReadAllText(FilePath) : "1920 1080 False").Split(' ');
			width = int.Parse(kept[0]);
			height = int.Parse(kept[1]);
			fullScreen = bool.Parse(kept[2]);
		}
	}
}
