using LitJson;

namespace Wizard.Scripts.Network.Data.TableData
{
    /// <summary>
    /// One item the player received: the reward type (Item.Id), detail id, count, the server time
    /// it came, and the text of where it came from.
    /// </summary>
    public class ItemAcquireHistory
    {
        public int rewardType;

        public int rewardDetailId;

        public int count;

        public int itemType;

        public string acquireTime = string.Empty;

        public string message = string.Empty;

        public ItemAcquireHistory(JsonData data)
        {
            rewardType = data["reward_type"].ToInt();
            rewardDetailId = data["reward_detail_id"].ToInt();
            count = data["count"].ToInt();
            itemType = data["item_type"].ToInt();
            acquireTime = data["acquire_time"].ToString();
            message = (data.Keys.Contains("message") && data["message"] != null) ? data["message"].ToString() : string.Empty;
        }
    }
}
