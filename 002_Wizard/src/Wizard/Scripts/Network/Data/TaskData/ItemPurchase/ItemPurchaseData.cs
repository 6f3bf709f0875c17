namespace Wizard.Scripts.Network.Data.TaskData.ItemPurchase
{
	/// <summary>
	/// 装備品や宝箱の購入情報
	/// </summary>
	public class ItemPurchaseData
	{
		/// <summary>
		/// Holds one shop entry: what is received (purchase_* fields) against what is paid
		/// (require_* fields). Times stay raw strings, and rest is the remaining purchase count.
		/// Nothing here checks these values against each other.
		/// </summary>
		public ItemPurchaseData()
		{
		}

		/// <summary>
		/// 購入商品ID
		/// </summary>
		public int purchase_id{ get; set; }

		/// <summary>
		/// 購入商品のアイテム種別
		/// </summary>
		public Item.Id purchase_item_type{ get; set; }

		/// <summary>
		/// 購入商品のアイテム詳細種別
		/// </summary>
		public Item.TicketType purchase_item_detail_type{ get; set; }

        /// <summary>
        /// 購入商品のアイテムID
        /// </summary>
        public int purchase_item_id{ get; set; }

		/// <summary>
		/// 購入商品個数
		/// </summary>
		public int purchase_item_num{ get; set; }

		/// <summary>
		/// 購入商品名
		/// </summary>
		public string purchase_name{ get; set; }

		/// <summary>
		/// 必要アイテムのアイテム種別
		/// </summary>
		public Item.Id require_item_type{ get; set; }

		/// <summary>
		/// 必要アイテムのアイテム詳細種別
		/// </summary>
		public Item.TicketType require_item_detail_type{ get; set; }

        /// <summary>
        /// 必要アイテムのアイテムID
        /// </summary>
        public int require_item_id{ get; set; }

		/// <summary>
		/// 必要アイテム個数
		/// </summary>
		public int require_item_num{ get; set; }

		/// <summary>
		/// 毎月リセットされるかどうか
		/// </summary>
		public bool isMonthryReset { get; set; }

		/// <summary>
		/// 購入商品開始時間
		/// </summary>
		public string purchase_begin_time{ get; set; }

		/// <summary>
		/// 購入商品終了時間
		/// </summary>
		public string purchase_end_time{ get; set; }

		/// <summary>
		/// 購入商品の残回数
		/// </summary>
		public int rest{ get; set; }

		/// <summary>
		/// テクスチャ名
		/// </summary>
		public string textureName { get; set; }
	}
}
