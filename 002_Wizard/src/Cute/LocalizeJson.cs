using System.Collections.Generic;
using LitJson;

namespace Cute
{
	/// <summary>
	/// Reads localised text tables: a JSON object from text key to either one text for every
	/// region or an object from region code ("Jpn", "Eng", ...) to that region's text.
	/// </summary>
	public static class LocalizeJson
	{
		/// <summary>
		/// Adds the region's text of every key to dic (a key the region lacks is left out). With
		/// isTrimKey surrounding blanks are cut from the keys.
		/// </summary>
		public static void Parse(IDictionary<string, string> dic, string region, string json, bool isTrimKey = false)
		{
			if (string.IsNullOrEmpty(json))
			{
				return;
			}
			JsonData table = JsonMapper.ToObject(json);
			foreach (string key in table.Keys)
			{
				JsonData entry = table[key];
				string text;
				if (entry == null)
				{
					continue;
				}
				if (entry.IsObject)
				{
					if (!entry.Keys.Contains(region) || entry[region] == null)
					{
						continue;
					}
					text = entry[region].ToString();
				}
				else
				{
					text = entry.ToString();
				}
				dic[isTrimKey ? key.Trim() : key] = text;
			}
		}
	}
}
