// Stand-in for the Unity engine's Time and Debug. Time advances by the frame loop's fixed step;
// Debug writes to standard output and hands each message to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public static class Time
	{
		static float s_timeScale = 1f;

		public static int frameCount { get; private set; }
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }

		/// <summary>Time since the start in unscaled frame time (deterministic, not the wall clock).</summary>
		public static float realtimeSinceStartup => unscaledTime;

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = Math.Max(0f, value); }
		}

		internal static void BeginFrame(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			unscaledTime += step;
			deltaTime = step * s_timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			frameCount = 0;
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
			s_timeScale = 1f;
		}
	}

	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public static class Debug
	{
		/// <summary>Whether messages are written to standard output (they always reach logMessageReceived).</summary>
		public static bool Echo = true;

		static void Write(LogType type, string message, string stackTrace)
		{
			if (Echo)
			{
				string prefix = type == LogType.Log ? "[log] " : type == LogType.Warning ? "[warn] " : "[error] ";
				Console.Out.WriteLine(prefix + message);
			}
			Application.RaiseLog(message, stackTrace, type);
		}

		public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null", "");
		public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null", "");
		public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null", "");

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
			if (Echo)
			{
				Console.Out.WriteLine(exception.StackTrace);
			}
		}
	}
}
