using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TaskData;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
	public class BuildDeckProductInfo
	{
		/// <summary>
		/// Both lists exist from construction. saleInfo has no default and stays null until
		/// assigned.
		/// </summary>
		private List<BuildDeckCard> _cardList = new List<BuildDeckCard>();
		private List<ShopCommonRewardInfo> _rewardInfoList = new List<ShopCommonRewardInfo>();

		/// <summary>
		/// 商品id
		/// </summary>
		public int product_id { get; set; }

		/// <summary>
		/// デッキコード
		/// </summary>
		public string deck_code { get; set; }

		/// <summary>
		/// リーダーキャラID
		/// </summary>
		public int leader_id { get; set; }

		/// <summary>
		/// 購入上限数
		/// </summary>
		public int purchase_num_max { get; set; }

		/// <summary>
		/// 現在の購入数
		/// </summary>
		public int purchase_num_current { get; set; }

		/// <summary>
		/// 初回購入扱いの価格が適用されているか
		/// </summary>
		public bool is_first_price { get; set; }

		/// <summary>
		/// 全て購入済みであるかどうか
		/// </summary>
		public bool is_purchased
		{
			get
			{
				// Uses <=, so a count at or above the limit reads as sold out: max 1 and current 1
				// gives true. A max of 0 with current 0 also reads as purchased.
				if (purchase_num_max <= purchase_num_current)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// 商品価格情報
		/// </summary>
		public ShopCommonSaleInfo saleInfo { get; set; }
		/// <summary>
		/// デッキに入っているカード情報
		/// </summary>
		public List<BuildDeckCard> cardList
		{
			get { return _cardList; }
		}

		/// <summary>
		/// 報酬情報リスト
		/// </summary>
		public List<ShopCommonRewardInfo> rewardInfoList
		{
			get { return _rewardInfoList; }
		}
	}
}
