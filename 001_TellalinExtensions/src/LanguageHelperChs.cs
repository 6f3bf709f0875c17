using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Tellalin.Extensions
{
	/// <summary>
	/// Simplified Chinese adjustments of the game's text tables: when the text language is Chs, a
	/// table's entries are overridden by those of its "_chs" table, when one ships.
	/// </summary>
	public static class LanguageHelperChs
	{
		public const string LANGUAGE = "Chs";
		/// <summary>The saved text language ("Jpn", "Eng", "Chs", ...).</summary>
		private const string LANGUAGE_SETTING_KEY = "LANG_SETTING";
		private const string OVERRIDE_SUFFIX = "_chs";

		/// <summary>
		/// Adds the Chs override table of a master text table (the same JSON form, key to text) to
		/// dic; with isTrimKey surrounding blanks are cut from the keys. Other languages are left
		/// as they are.
		/// </summary>
		public static void Wizard_Master_LoadJsonAndParse(IDictionary<string, string> dic, string fileName, bool isTrimKey)
		{
			if (PlayerPrefs.GetString(LANGUAGE_SETTING_KEY, string.Empty) != LANGUAGE)
			{
				return;
			}
			TextAsset text = Resources.Load<TextAsset>(fileName + OVERRIDE_SUFFIX);
			if (text == null || string.IsNullOrEmpty(text.text))
			{
				return;
			}
			using (JsonDocument document = JsonDocument.Parse(text.text))
			{
				foreach (JsonProperty entry in document.RootElement.EnumerateObject())
				{
					if (entry.Value.ValueKind == JsonValueKind.String)
					{
						dic[isTrimKey ? entry.Name.Trim() : entry.Name] = entry.Value.GetString();
					}
				}
			}
		}
	}
}
