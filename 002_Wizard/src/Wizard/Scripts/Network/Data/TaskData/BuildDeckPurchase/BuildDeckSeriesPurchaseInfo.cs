using System.Collections.Generic;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
	/// <summary>
	/// 構築済みデッキのシリーズ単位の購入情報
	/// </summary>
	public class BuildDeckSeriesPurchaseInfo
	{
		/// <summary>
		/// Created eagerly, so productList is not null. Products are added through the getter.
		/// </summary>
		private List<BuildDeckProductInfo> _productList = new List<BuildDeckProductInfo>();

		/// <summary>
		/// シリーズID
		/// </summary>
		public int _seriesId { get; set; }

		/// <summary>
		/// 紹介文
		/// </summary>
		public string _introduction { get; set; }

		/// <summary>
		/// タイトル画像パス
		/// </summary>
		public string _titlePath { get; set; }

		/// <summary>
		/// ドラムロール画像パス
		/// </summary>
		public string _drumrollPath { get; set; }

		/// <summary>
		/// 新着かどうか
		/// </summary>
		public bool _isNew { get; set; }

		/// <summary>
		/// 商品情報リスト
		/// </summary>
		public List<BuildDeckProductInfo> productList
		{
			get { return _productList; }
		}
	}
}
