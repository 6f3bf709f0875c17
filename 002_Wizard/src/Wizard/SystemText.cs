using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// The client's own texts (buttons, dialogs, labels) by key, for the current language. They
	/// ship with the client (Resources "text/systemtext") so the boot can show them before any
	/// master is downloaded.
	/// </summary>
	public class SystemText
	{
		/// <summary>
		/// Resource holding the texts, a text table as LocalizeJson reads it: {"Key": "Text"} or
		/// {"Key": {"Region": "Text", ...}}.
		/// </summary>
		public const string RESOURCE_PATH = "text/systemtext";
		/// <summary>Region used when the current one has no table or no entry for a key.</summary>
		public const string DEFAULT_REGION = "Eng";

		private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();
		private readonly Dictionary<string, string> _defaultTexts = new Dictionary<string, string>();

		/// <summary>
		/// The texts in use (the one Data holds).
		/// </summary>
		public static SystemText Instance
		{
			get { return Data.SystemText; }
		}

		/// <summary>
		/// The text language ("Jpn", "Eng", ...) the tables are read for.
		/// </summary>
		public string RegionCode { get; private set; }

		public SystemText()
		{
			RegionCode = DEFAULT_REGION;
		}

		/// <summary>
		/// (Re)reads the texts for the language set now.
		/// </summary>
		public void Initialize()
		{
			RegionCode = GetLanguage();
			if (string.IsNullOrEmpty(RegionCode))
			{
				RegionCode = DEFAULT_REGION;
			}
			_texts.Clear();
			_defaultTexts.Clear();
			string json = LoadText(RESOURCE_PATH);
			if (string.IsNullOrEmpty(json))
			{
				return;
			}
			Cute.LocalizeJson.Parse(_texts, RegionCode, json);
			Cute.LocalizeJson.Parse(_defaultTexts, DEFAULT_REGION, json);
		}

		/// <summary>
		/// The text language chosen in the settings.
		/// </summary>
		private static string GetLanguage()
		{
			return Cute.CustomPreference.GetLanguage();
		}

		/// <summary>
		/// The text of a resource shipped with the client; null when there is none.
		/// </summary>
		private static string LoadText(string path)
		{
			UnityEngine.TextAsset text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(path);
			return text != null ? text.text : null;
		}

		/// <summary>
		/// The text of a key; a key with no text gives the key itself, so a missing entry shows
		/// on screen instead of failing.
		/// </summary>
		public string Get(string key)
		{
			if (key == null)
			{
				return string.Empty;
			}
			string text;
			if (_texts.TryGetValue(key, out text) || _defaultTexts.TryGetValue(key, out text))
			{
				return text;
			}
			return key;
		}

		/// <summary>
		/// The text of a key with "{0}", "{1}", ... replaced by the arguments.
		/// </summary>
		public string Get(string key, params string[] args)
		{
			string text = Get(key);
			if (args == null)
			{
				return text;
			}
			for (int i = 0; i < args.Length; i++)
			{
				text = text.Replace("{" + i + "}", args[i] ?? string.Empty);
			}
			return text;
		}
	}
}
