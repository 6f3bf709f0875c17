/*
 * Parses a ranking response into RankingUser entries, one per element of the ranking array, kept
 * in array order. Both constructors call Initialize first, so the list is empty, not null, when
 * data is an empty object. MonthlyRanking builds on this constructor to fill the same list.
 */
using System.Collections.Generic;
using LitJson;
using Wizard.Scripts.Network.Data.TableData.Ranking;

namespace Wizard.Scripts.Network.Data.TaskData.Ranking
{
    public class Ranking : HeaderData
    {
        public List<RankingUser>    rankingUserList;

        public Ranking()
        {
            Initialize();
        }

        public Ranking(JsonData data)
        {
            Initialize();

            if (data.Count < 1)
            {
                return;
            }

            for (int i = 0; i < data["ranking"].Count; i++)
            {
                JsonData total = data["ranking"][i];

                RankingUser info = new RankingUser(total);

                rankingUserList.Add(info);
            }
        }

        public void Initialize()
        {
            rankingUserList = new List<RankingUser>();
        }
    }
}
