/*
 * Holds total-BP reward data: a period, a reward list and the total BP value. The JSON constructor
 * fills it from a response object. An empty object leaves the defaults from Initialize in place:
 * period null, an empty list and 0.
 */
using LitJson;
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TableData.TotalBpReward;

namespace Wizard.Scripts.Network.Data.TaskData.TotalBpReward
{
    public class RewardInfo
    {
        public Period period;
        public List<Reward> rewards;
        public int totalBp;

        public RewardInfo()
        {
            Initialize();
        }

        public RewardInfo(JsonData data)
        {
            Initialize();

            // With empty data, period stays null, so callers must check it before use.
            if (data.Count < 1)
                return;

            period = new Period(data["period"]);
            // Rewards are added in the order of the response array, and each element is wrapped in
            // a Reward.
            for (var i = 0; i < data["rewards"].Count; i++)
            {
                var rewardData = data["rewards"][i];
                var setReward = new Reward(rewardData);
                rewards.Add(setReward);
            }
            totalBp = data["total_bp"].ToInt();
        }

        private void Initialize()
        {
            period = null;
            rewards = new List<Reward>();
            totalBp = 0;
        }
    }
}
