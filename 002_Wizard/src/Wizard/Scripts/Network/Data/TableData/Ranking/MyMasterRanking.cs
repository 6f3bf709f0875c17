using System;
using LitJson;
using Wizard.Scripts.Network.Data.TableData.TotalBpReward;

namespace Wizard.Scripts.Network.Data.TableData.Ranking
{
	/// <summary>
	/// The user's master point result of one ranking season. Reply keys: period_id, begin_time,
	/// end_time, is_calculated, rank, score.
	/// </summary>
	public class MyMasterRanking
	{
		public int periodId;
		public DateTime beginTime;
		public DateTime endTime;
		/// <summary>False while the season's ranking is still being counted.</summary>
		public bool isCalculated;
		/// <summary>Place in the ranking; 0 when not ranked.</summary>
		public int rank;
		/// <summary>Master points of the season.</summary>
		public int score;

		public MyMasterRanking(JsonData data)
		{
			periodId = data["period_id"].ToInt();
			beginTime = Period.ReadTime(data, "begin_time");
			endTime = Period.ReadTime(data, "end_time");
			isCalculated = data["is_calculated"].ToBoolean();
			rank = data["rank"].ToInt();
			score = data["score"].ToInt();
		}
	}
}
