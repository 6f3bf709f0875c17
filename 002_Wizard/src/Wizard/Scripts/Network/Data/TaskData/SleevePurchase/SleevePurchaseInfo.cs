/*
 * Models sleeve shop data in three levels. SleevePurchaseInfo lists series, each
 * SleeveSeriesPurchaseInfo lists products under its series_id, and each SleeveProductInfo carries
 * sale info, a reward list and a purchased flag. Every list is allocated empty at construction and
 * exposed only through a getter, so consumers fill it with Add rather than by assignment.
 * saleInfo, by contrast, is a settable property left null until assigned.
 */
using System.Collections.Generic;
namespace Wizard.Scripts.Network.Data.TaskData.SleevePurchase
{
    public class SleevePurchaseInfo
    {
        private List<SleeveSeriesPurchaseInfo> m_SeriesList = new List<SleeveSeriesPurchaseInfo>();
        public List<SleeveSeriesPurchaseInfo> seriesList
        {
            get
            {
                return m_SeriesList;
            }
        }
    }
    public class SleeveSeriesPurchaseInfo
    {
        public int series_id { get; set; }

        private List<SleeveProductInfo> m_ProductList = new List<SleeveProductInfo>();
        public List<SleeveProductInfo> productList
        {
            get
            {
                return m_ProductList;
            }
        }
    }
    public class SleeveProductInfo
    {
        public int product_id { get; set; }
        public ShopCommonSaleInfo saleInfo { get; set; }

        private List<ShopCommonRewardInfo> _rewardInfoList = new List<ShopCommonRewardInfo>();
        public List<ShopCommonRewardInfo> rewardInfoList
        {
            get
            {
                return _rewardInfoList;
            }
        }

        public bool is_purchased { get; set; }
    }
}
