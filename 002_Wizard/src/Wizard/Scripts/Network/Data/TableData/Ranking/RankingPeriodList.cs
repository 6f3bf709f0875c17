using System.Collections.Generic;
using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Ranking
{
	/// <summary>
	/// The ranking periods of each ranking kind. Reply keys: master_point, rank_match_class_win,
	/// two_pick_win, each a list of periods.
	/// </summary>
	public class RankingPeriodList
	{
		public List<RankingPeriod> _masterPoint;
		public List<RankingPeriod> _rankMatchClassWin;
		public List<RankingPeriod> _twoPickWin;

		public RankingPeriodList(JsonData data)
		{
			_masterPoint = ReadList(data, "master_point");
			_rankMatchClassWin = ReadList(data, "rank_match_class_win");
			_twoPickWin = ReadList(data, "two_pick_win");
		}

		private static List<RankingPeriod> ReadList(JsonData data, string key)
		{
			List<RankingPeriod> list = new List<RankingPeriod>();
			JsonData periods = data[key];
			for (int i = 0; i < periods.Count; i++)
			{
				list.Add(new RankingPeriod(periods[i]));
			}
			return list;
		}
	}
}
