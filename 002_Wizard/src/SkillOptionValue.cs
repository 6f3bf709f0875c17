using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A skill's option text, "key=value" pairs joined by '&amp;'. A value is a number, a text, or the
/// name of a figure of the board that SkillCollectionBase.SetupOptionValue sets before the skill
/// runs (see SkillOptionValue.Variable).
/// </summary>
public class SkillOptionValue
{
	/// <summary>
	/// Board figures an option value may name.
	/// </summary>
	public static class Variable
	{
		public const string SELF_INPLAY_COUNT = "self_inplay_count";
		public const string OPPONENT_INPLAY_COUNT = "opponent_inplay_count";
		public const string SELF_HAND_COUNT = "self_hand_count";
		public const string SELF_CEMETERY_COUNT = "self_cemetery_count";
		public const string SELF_PLAY_COUNT = "self_play_count";
		public const string SELF_PP_TOTAL = "self_pp_total";
		public const string OWNER_CHARGE_COUNT = "owner_charge_count";
		public const string OWNER_ATK = "owner_atk";
		public const string OWNER_LIFE = "owner_life";
	}

	private readonly Dictionary<string, string> _options = new Dictionary<string, string>();
	private readonly Dictionary<string, int> _variables = new Dictionary<string, int>();

	public SkillOptionValue(string option)
	{
		Text = option ?? string.Empty;
		foreach (var part in Text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = part.IndexOf('=');
			if (eq <= 0)
			{
				_options[part.Trim()] = string.Empty;
				continue;
			}
			_options[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim();
		}
	}

	/// <summary>
	/// The option text as written.
	/// </summary>
	public string Text { get; private set; }

	/// <summary>
	/// The raw value of a key, or the default when absent.
	/// </summary>
	public string GetOption(SkillFilterCreator.ContentKeyword key, string defaultValue)
	{
		string value;
		return _options.TryGetValue(key.ToString(), out value) ? value : defaultValue;
	}

	public string GetString(SkillFilterCreator.ContentKeyword key, string defaultValue)
	{
		return GetOption(key, defaultValue);
	}

	/// <summary>
	/// The value of a key as a number (a figure's name is resolved), or the default.
	/// </summary>
	public int GetInt(SkillFilterCreator.ContentKeyword key, int defaultValue)
	{
		string value;
		if (!_options.TryGetValue(key.ToString(), out value))
		{
			return defaultValue;
		}
		int result;
		return TryParseInt(value, out result) ? result : defaultValue;
	}

	/// <summary>
	/// A number written in a filter, or the name of a figure or option key.
	/// </summary>
	public int ParseInt(string text)
	{
		int result;
		return TryParseInt(text, out result) ? result : 0;
	}

	private bool TryParseInt(string text, out int result)
	{
		result = 0;
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		if (int.TryParse(text, out result))
		{
			return true;
		}
		if (_variables.TryGetValue(text, out result))
		{
			return true;
		}
		string value;
		if (_options.TryGetValue(text, out value) && value != text)
		{
			return TryParseInt(value, out result);
		}
		return false;
	}

	/// <summary>
	/// Sets a board figure that values may name.
	/// </summary>
	public void SetVariable(string name, int value)
	{
		_variables[name] = value;
	}

	/// <summary>
	/// Token ids written as "id:id:id" (',' also separates).
	/// </summary>
	public static IEnumerable<int> ParseOptionTokenID(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return Enumerable.Empty<int>();
		}
		return text.Split(new[] { ':', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => int.Parse(s.Trim())).ToList();
	}
}
