using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// Reads the game's JSON tables (the effect lists under "Json/").
/// </summary>
public static class JsonMgr
{
	/// <summary>
	/// The table at a resource path as a list of rows (each an IDictionary from column name to
	/// value); a missing table reads as no rows.
	/// </summary>
	public static IList GetJSON(string path)
	{
		TextAsset text = Resources.Load<TextAsset>(path);
		if (text == null || string.IsNullOrEmpty(text.text.Trim()))
		{
			return new ArrayList();
		}
		return JsonMapper.ToObject(text.text);
	}
}
