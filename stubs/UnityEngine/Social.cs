// Stand-in for the Unity engine's Social API (achievements), TouchScreenKeyboard and Caching.
// Social accepts and records what is reported; there is no platform behind it.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
	}

	public interface IAchievementDescription
	{
	}
}

namespace UnityEngine
{
	public static class Social
	{
		sealed class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
		}

		static readonly Dictionary<string, Achievement> s_progress = new Dictionary<string, Achievement>();

		/// <summary>Every ReportProgress call, in order (id, progress).</summary>
		public static readonly List<KeyValuePair<string, double>> Reports = new List<KeyValuePair<string, double>>();

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Reports.Add(new KeyValuePair<string, double>(achievementID, progress));
			s_progress[achievementID] = new Achievement { id = achievementID, percentCompleted = progress };
			callback?.Invoke(true);
		}

		public static void ShowAchievementsUI()
		{
			Debug.Log("Social.ShowAchievementsUI");
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback?.Invoke(new List<Achievement>(s_progress.Values).ToArray());
		}

		public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			callback?.Invoke(new IAchievementDescription[0]);
		}
	}

	/// <summary>The on-screen keyboard: there is none, so an opened one is cancelled at once.</summary>
	public class TouchScreenKeyboard
	{
		public string text { get; set; } = "";
		public bool wasCanceled => true;
		public bool done => true;

		public static TouchScreenKeyboard Open(string text)
		{
			return new TouchScreenKeyboard { text = text ?? "" };
		}
	}

	public static class Caching
	{
		public static bool ready => true;
	}
}

namespace UnityEngine.UI
{
	/// <summary>Keeps the namespace that a few files import; nothing in it is used.</summary>
	internal static class UINamespace
	{
	}
}
