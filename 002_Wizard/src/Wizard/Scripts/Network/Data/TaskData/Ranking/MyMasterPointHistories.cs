/*
 * Parses a master point history response into a list of MyMasterRanking entries, one per element
 * of the histories array, in array order. Initialize allocates an empty list before anything else,
 * so the list is never null after either constructor. An empty JSON object returns at that point
 * with no entries.
 */
using System.Collections.Generic;
using LitJson;
using Wizard.Scripts.Network.Data.TableData.Ranking;

namespace Wizard.Scripts.Network.Data.TaskData.Ranking
{
    public class MyMasterPointHistories : HeaderData
    {
        public List<MyMasterRanking>    rankingHistories;

        public MyMasterPointHistories()
        {
            Initialize();
        }

        public MyMasterPointHistories(JsonData data)
        {
            Initialize();

            if (data.Count < 1)
            {
                return;
            }

            for (int i = 0; i < data["histories"].Count; i++)
            {
                JsonData total = data["histories"][i];

                MyMasterRanking info = new MyMasterRanking(total);

                rankingHistories.Add(info);
            }
        }

        public void Initialize()
        {
            rankingHistories    = new List<MyMasterRanking>();
        }
    }
}
