using System.Collections.Generic;

namespace Wizard.Scripts.Network.Data.TaskData.SkinPurchase
{
	/// <summary>
	/// A leader skin series on sale: its products, the series sale (all products together) and the
	/// bonus for owning the whole series.
	/// </summary>
	public class SkinSeriesPurchaseInfo
	{
		/// <summary>State of the whole-series bonus.</summary>
		public enum RewardStatus
		{
			not_got = 0,
			got = 1,
		}

		public int series_id { get; set; }

		/// <summary>Every product of the series is owned.</summary>
		public bool is_completed { get; set; }

		public RewardStatus _rewardStatus { get; set; }

		/// <summary>The sale of the whole series; null when it isn't sold as one.</summary>
		public ShopCommonSaleInfo saleInfo { get; set; }

		private readonly List<SkinProductInfo> _productList = new List<SkinProductInfo>();
		public List<SkinProductInfo> productList
		{
			get { return _productList; }
		}

		private readonly List<ShopCommonRewardInfo> _rewardInfoList = new List<ShopCommonRewardInfo>();
		/// <summary>What buying the whole series gives besides its skins.</summary>
		public List<ShopCommonRewardInfo> rewardInfoList
		{
			get { return _rewardInfoList; }
		}
	}
}
