/*
 * Models gacha pack listings in two levels: PackInfo holds PackConfig entries, and each PackConfig
 * holds PackChildGachaInfo entries along with its own id, type, title, detail, sleeve id and date
 * strings. Both lists are allocated at construction and exposed only through getters, so callers
 * fill them in place but cannot replace them with null. PackChildGachaInfo.item_number is computed
 * on every read by asking PlayerStaticData for the ticket count of item_id, and it returns 0 when
 * item_id is null.
 */
using System.Collections.Generic;
namespace Wizard
{
    public class PackInfo : HeaderData
    {
        private List<PackConfig> m_dataList = new List<PackConfig>();
        public List<PackConfig> dataList
        {
            get
            {
                return m_dataList;
            }
        }
    }
    public class PackConfig
    {
        private List<PackChildGachaInfo> m_child_gacha_info = new List<PackChildGachaInfo>();
        public List<PackChildGachaInfo> child_gacha_info
        {
            get
            {
                return m_child_gacha_info;
            }
        }
        public int parent_gacha_id { get; set; }
        public int gacha_type { get; set; }
        public string commence_date { get; set; }
        public string complete_date { get; set; }
        public string gacha_title { get; set; }
        public string gacha_detail { get; set; }
        public int _sleeve_id { get; set; }
    }

    public class PackChildGachaInfo
    {
        public int gacha_id { get; set; }
        public int type_detail { get; set; }
        public int cost { get; set; }
        public int count { get; set; }
        public string item_id { get; set; }

        /// <summary>
        /// パック開封券の所持数
        /// </summary>
        public int item_number
        {
            get
            {
                if(item_id != null)
                    return PlayerStaticData.GetPackTicketNum(item_id);
                else
                    return 0;
            }
        }
        public bool is_daily_single { get; set; }
    }
}
