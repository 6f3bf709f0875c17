using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// スリーブマスタクラス. Column order is sleeve id, name; the name column is a key into
	/// SleeveTextDic.
	/// </summary>
	public class Sleeve
	{
		public int sleeve_id;
		public string sleeve_name;

		private int index;

		/// <summary>Whether the user holds the sleeve: read from the loaded user data, then set by Acquired.</summary>
		public bool IsAcquired { get; private set; }

		/// <summary>Set when the sleeve is acquired during this session, until it has been shown.</summary>
		public bool IsNew { get; private set; }

		public Sleeve(string[] columns)
		{
			sleeve_id = int.Parse(columns[index++]);
			sleeve_name = ConvName(columns[index++]);
			IsAcquired = Data.Load.data.user_sleeve_list.Contains(sleeve_id);
			IsNew = false;
		}

		/// <summary>Marks the sleeve as held; only a first acquisition sets NEW.</summary>
		public void Acquired()
		{
			if (!IsAcquired)
			{
				IsAcquired = true;
				IsNew = true;
			}
		}

		public void UnsetNew()
		{
			IsNew = false;
		}

		private string ConvName(string id)
		{
			IDictionary<string, string> textDictionary = Data.Master.SleeveTextDic;

			return textDictionary.ContainsKey(id) ? textDictionary[id] : id;
		}
	}
}
