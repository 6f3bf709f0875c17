/*
 * Builds one skin-series record from a row of string columns read in fixed order: id, name, set
 * name, introduction, path. The three text columns are looked up in the master text dictionary.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// スキンシリーズマスタクラス
	/// </summary>
    public class LeaderSkinSeries
    {
		public int id;
		public string name;
		public string set_name;
		public string introduction;
		public string path;

		/// <summary>
		/// Column cursor, starting at 0 and advanced once per field read.
		/// </summary>
		private int index;

		public LeaderSkinSeries(string[] columns)
		{
			id = int.Parse(columns[index++]);
			name = ConvSeriesText(columns[index++]);
			set_name = ConvSeriesText(columns[index++]);
			introduction = ConvSeriesText(columns[index++]);
			path = columns[index++];
		}
		
		/// <summary>
		/// Returns the dictionary text for the key, or the key itself when absent.
		/// </summary>
		private string ConvSeriesText(string id)
		{
			IDictionary<string ,string> textDictionary = Data.Master.LeaderSkinSeriesTextDic;
			
			return textDictionary.ContainsKey(id) ? textDictionary[id] : id;
		}
    }

}
