/*
 * Builds a period notification record from optional JSON. PeriodInfo hands its data to a new
 * PeriodInfoDetail in both its constructor and Initialize. For null data, the detail builds a
 * Period from null and sets isNotified to true. Otherwise it reads the period object and maps
 * is_notified: 1 gives true, while 0 or 2 gives false.
 */
using Wizard.Scripts.Network.Data.TableData.TotalBpReward;

namespace Wizard.Scripts.Network.Data.TaskData.TotalBpReward
{
    public class PeriodInfo : HeaderData
    {
        public PeriodInfoDetail data;
        public PeriodInfo(LitJson.JsonData data = null)
        {
            this.Initialize(data);
        }
        /// <summary>
        /// Calling this again discards the current detail and rebuilds it from the given data.
        /// </summary>
        public void Initialize(LitJson.JsonData data = null)
        {
            this.data = new PeriodInfoDetail(data);
        }
    }

    public class PeriodInfoDetail
    {
        public Period   period;
        public bool     isNotified  = true;

        public PeriodInfoDetail(LitJson.JsonData data)
        {
            if (data == null)
            {
                period      = new Period(null);
                isNotified  = true;
            }
            else
            {
                period      = new Period(data["period"]);
                isNotified  = data["is_notified"].ToInt() == 1 ? true : false;
            }
        }
    }
}
