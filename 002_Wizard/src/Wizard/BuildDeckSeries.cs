using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// Build Deckシリーズマスタクラス. Column order is series id, introduction, title image path,
	/// drumroll image path; the introduction is a key into BuildDeckSeriesTextDic.
	/// </summary>
	public class BuildDeckSeries
	{
		public int _id;
		public string _introduction;
		public string _titlePath;
		public string _drumrollPath;

		private int index;

		public BuildDeckSeries(string[] columns)
		{
			_id = int.Parse(columns[index++]);
			_introduction = ConvSeriesText(columns[index++]);
			_titlePath = columns[index++];
			_drumrollPath = columns[index++];
		}

		private string ConvSeriesText(string id)
		{
			IDictionary<string, string> textDictionary = Data.Master.BuildDeckSeriesTextDic;

			return textDictionary.ContainsKey(id) ? textDictionary[id] : id;
		}
	}
}
