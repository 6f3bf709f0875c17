using System.Collections;
using System.Text;

namespace Cute
{
	/// <summary>
	/// Text helpers of the framework.
	/// </summary>
	public static class Utility
	{
		/// <summary>
		/// Splits CSV text into records (ArrayLists of field strings). Quoted fields may hold
		/// commas, line breaks and doubled quotes; blank lines are skipped. With isSkipHeader the
		/// first record (the column names) is left out.
		/// </summary>
		public static ArrayList ConvertCSV(string text, bool isSkipHeader = true)
		{
			ArrayList records = new ArrayList();
			if (string.IsNullOrEmpty(text))
			{
				return records;
			}

			ArrayList record = new ArrayList();
			StringBuilder field = new StringBuilder();
			bool inQuotes = false;
			bool fieldStarted = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (inQuotes)
				{
					if (c == '"')
					{
						if (i + 1 < text.Length && text[i + 1] == '"')
						{
							field.Append('"');
							i++;
						}
						else
						{
							inQuotes = false;
						}
					}
					else
					{
						field.Append(c);
					}
					continue;
				}
				switch (c)
				{
					case '"':
						inQuotes = true;
						fieldStarted = true;
						break;
					case ',':
						record.Add(field.ToString());
						field.Length = 0;
						fieldStarted = true;
						break;
					case '\r':
						break;
					case '\n':
						EndRecord(records, record, field, fieldStarted);
						record = new ArrayList();
						fieldStarted = false;
						break;
					default:
						field.Append(c);
						fieldStarted = true;
						break;
				}
			}
			EndRecord(records, record, field, fieldStarted);

			if (isSkipHeader && records.Count > 0)
			{
				records.RemoveAt(0);
			}
			return records;
		}

		private static void EndRecord(ArrayList records, ArrayList record, StringBuilder field, bool fieldStarted)
		{
			if (fieldStarted || record.Count > 0)
			{
				record.Add(field.ToString());
				records.Add(record);
			}
			field.Length = 0;
		}
	}
}
