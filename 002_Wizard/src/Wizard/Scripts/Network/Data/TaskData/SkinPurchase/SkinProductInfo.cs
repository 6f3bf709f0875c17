using System.Collections.Generic;

namespace Wizard.Scripts.Network.Data.TaskData.SkinPurchase
{
	/// <summary>
	/// One leader skin on sale: the skin, its voice actor and description, price and rewards.
	/// </summary>
	public class SkinProductInfo
	{
		private List<ShopCommonRewardInfo> _rewardInfoList = new List<ShopCommonRewardInfo>();

		public int leader_skin_id { get; set; }

		public string cv_name { get; set; }

		public string description { get; set; }

		public bool is_purchased { get; set; }

		/// <summary>Starts null, unlike the reward list, which exists from construction.</summary>
		public ShopCommonSaleInfo saleInfo { get; set; }

		public List<ShopCommonRewardInfo> rewardInfoList
		{
			get { return _rewardInfoList; }
		}
	}
}
