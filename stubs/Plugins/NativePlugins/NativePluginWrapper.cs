// Stands in for the game's wrapper of small native device calls: the clipboard, toast messages and
// the web cache. The clipboard is kept in memory and logged; a toast is written to the log and
// remembered.
using UnityEngine;

namespace Cute
{
	public static class NativePluginWrapper
	{
		/// <summary>The text last copied to the clipboard.</summary>
		public static string Clipboard { get; private set; }

		/// <summary>The text of the last toast shown.</summary>
		public static string LastToast { get; private set; }

		public static void SetStringToClipboard(string text)
		{
			Clipboard = text;
			Debug.Log("Clipboard: " + text);
		}

		public static void ShowToast(string message)
		{
			LastToast = message;
			Debug.Log("Toast: " + message);
		}

		/// <summary>Clears the cache of web downloads; nothing is cached here.</summary>
		public static void ClearWWWCache()
		{
		}
	}
}
