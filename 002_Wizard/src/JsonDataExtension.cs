using System;
using System.Globalization;
using LitJson;

/// <summary>
/// Number and flag reads of LitJson values as the tasks' parsers use them. Replies carry numbers as
/// JSON numbers or as strings, so both forms convert; a JSON null reads as 0 or false.
/// </summary>
public static class JsonDataExtension
{
	public static int ToInt(this JsonData json)
	{
		return (int)ToLong(json);
	}

	public static long ToLong(this JsonData json)
	{
		if (json == null)
		{
			return 0;
		}
		if (json.IsInt)
		{
			return (int)json;
		}
		if (json.IsLong)
		{
			return (long)json;
		}
		if (json.IsDouble)
		{
			return (long)(double)json;
		}
		if (json.IsBoolean)
		{
			return (bool)json ? 1 : 0;
		}
		string text = json.ToString();
		if (string.IsNullOrEmpty(text))
		{
			return 0;
		}
		return (long)double.Parse(text, CultureInfo.InvariantCulture);
	}

	public static bool ToBoolean(this JsonData json)
	{
		if (json == null)
		{
			return false;
		}
		if (json.IsBoolean)
		{
			return (bool)json;
		}
		if (json.IsString)
		{
			string text = json.ToString();
			bool flag;
			if (bool.TryParse(text, out flag))
			{
				return flag;
			}
			return !string.IsNullOrEmpty(text) && text != "0";
		}
		return ToLong(json) != 0;
	}
}
