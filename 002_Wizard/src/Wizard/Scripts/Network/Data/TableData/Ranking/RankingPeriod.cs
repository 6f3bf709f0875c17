using System;
using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Ranking
{
    /// <summary>
    /// One period a ranking was counted over: its id, kind of ranking (detail type), begin and end
    /// times and whether its result can still be viewed.
    /// </summary>
    public class RankingPeriod
    {
        public int id;

        public int _detailType;

        public DateTime beginTime;

        public DateTime endTime;

        public bool hasHistory;

        public RankingPeriod()
        {
        }

        public RankingPeriod(JsonData data)
        {
            if (data == null || data.Count < 1)
            {
                return;
            }
            id = data["id"].ToInt();
            _detailType = data.Keys.Contains("detail_type") ? data["detail_type"].ToInt() : 0;
            beginTime = DateTime.Parse(data["begin_time"].ToString());
            endTime = DateTime.Parse(data["end_time"].ToString());
            hasHistory = data.Keys.Contains("has_history") && data["has_history"].ToBoolean();
        }
    }
}
