using System.Collections.Generic;

/// <summary>
/// One country of the country master (etc/country_data) a user can show as their flag.
/// Columns: country id (its code, also the flag image name), name text key, category text key.
/// </summary>
public class Country
{
	public readonly string _countryId;
	public readonly string _name;
	/// <summary>The group (region) the country is listed under.</summary>
	public readonly string _categoryText;

	public Country(string[] rec, Dictionary<string, string> texts)
	{
		_countryId = rec[0].Trim();
		_name = GetText(texts, rec.Length > 1 ? rec[1].Trim() : _countryId);
		_categoryText = GetText(texts, rec.Length > 2 ? rec[2].Trim() : string.Empty);
	}

	/// <summary>
	/// The text of a key in the country text master; the key itself when it has none.
	/// </summary>
	private static string GetText(Dictionary<string, string> texts, string key)
	{
		string text;
		if (texts != null && texts.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}
}
