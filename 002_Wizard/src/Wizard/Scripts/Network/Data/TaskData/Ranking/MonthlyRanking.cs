//=====================================================================
// 月間ランキング情報（個別）
//=====================================================================

using LitJson;
using Wizard.Scripts.Network.Data.TableData.Ranking;

namespace Wizard.Scripts.Network.Data.TaskData.Ranking
{
    /// <summary>
    /// Adds a ranking period on top of the base class's ranking user list.
    /// </summary>
    public class MonthlyRanking : Network.Data.TaskData.Ranking.Ranking
    {
        // 集計期間
        public RankingPeriod period;

        public MonthlyRanking()
        {
            Initialize();
        }

        /// <summary>
        /// base(data) runs first and parses the ranking array; Initialize then sets a default
        /// period, which non-empty data replaces.
        /// </summary>
        public MonthlyRanking(JsonData data)
            : base(data)
        {
            Initialize();

            // An empty JSON object keeps the default period; a non-empty one must contain a period
            // key.
            if (data.Count < 1) return;

            period = new RankingPeriod(data["period"]);
        }

        public void Initialize()
        {
            period = new RankingPeriod();
        }
    }
}
