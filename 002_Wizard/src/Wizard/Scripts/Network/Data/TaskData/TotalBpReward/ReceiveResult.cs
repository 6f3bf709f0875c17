/*
 * Holds received rewards; the constructor calls Initialize, and calling it again replaces the list
 * with a new empty one.
 */
using System.Collections.Generic;

namespace Wizard.Scripts.Network.Data.TaskData.TotalBpReward
{
    public class ReceiveResult
    {
        public List<ReceivedReward> rewards;

        public ReceiveResult()
        {
            Initialize();
        }

        public void Initialize()
        {
            this.rewards    = new List<ReceivedReward>();
        }
    }
}
