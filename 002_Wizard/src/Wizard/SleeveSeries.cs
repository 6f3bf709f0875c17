/*
 * Builds one sleeve-series record from a row ordered id, name, path, introduction, and derives a
 * logo texture name from the path. Unlike the other text, path is stored raw.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// カードスキンマスタクラス
	/// </summary>
    public class SleeveSeries
    {
		/// <summary>
		/// The {0} slot is filled with path by logoImageName.
		/// </summary>
		const string TEXTURE_NAME_PRE_SLEEVE_LOGO = "card_sleeve_logo_{0}";

		public int id;
		public string name;
		public string path;
		public string introduction;

		private int index;

		public SleeveSeries(string[] columns)
		{
			id = int.Parse(columns[index++]);
			name = ConvName(columns[index++]);
			path = columns[index++];
			introduction = ConvName(columns[index++]);
		}

		public string logoImageName
		{
			get
			{
				// For example, path "abc" gives "card_sleeve_logo_abc".
				return string.Format(TEXTURE_NAME_PRE_SLEEVE_LOGO, path);
			}
		}


		/// <summary>
		/// Returns the dictionary text for the key, or the key itself when absent.
		/// </summary>
		private string ConvName(string id)
		{
			IDictionary<string ,string> textDictionary = Data.Master.SleeveSeriesTextDic;
			
			return textDictionary.ContainsKey(id) ? textDictionary[id] : id;
		}
    }

}
