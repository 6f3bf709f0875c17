/*
 * Fetches the build deck shop catalogue and rebuilds Data.BuildDeckPurchaseInfo.seriesList from
 * it, merging server data with the client's master data. A series in the reply is kept only if the
 * master data knows its id; its paths and introduction come from that master entry, while is_new
 * and the products come from the server. Each product carries purchase counts, prices, a free
 * flag, rewards and the card list from the master data.
 */
using System;
using UnityEngine;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
	public class BuildDeckPurchaseInfoTask : BaseTask
	{
		public class BuildDeckPurchaseInfoTaskParam : BaseParam
		{
		}

		public BuildDeckPurchaseInfoTask ()
		{
			this.type = ApiType.Type.BuildDeckInfo;
		}

		public void SetParameter ()
		{
			var param = new BuildDeckPurchaseInfoTaskParam ();
			this.Params = param;
		}

		protected override int Parse ()
		{
			var result = base.Parse ();
			if (result != ResultCode.SUCCESS)
				return result;

			// Cleared first so each successful call replaces the list; on failure the old list
			// stays.
			Wizard.Data.BuildDeckPurchaseInfo.seriesList.Clear ();

			//	クライアントが持っているマスターデータ(urlに入ってるやつ)
			var ProductText = Wizard.Data.Master.BuildDeckProductTextDic;

			var _data = ResponseData ["data"];
			for (int i = 0; i < _data.Count; i++) {

				//	シリーズのデータを設定する
				var seriesid = _data [i] ["series_id"].ToInt ();
				if (!Wizard.Data.Master.BuildDeckSeriesIdDic.ContainsKey (seriesid)) {
					// クライアントに存在しないシリーズは弾かれる
					continue;
				}

				var seriesInfo = new BuildDeckSeriesPurchaseInfo ();

				seriesInfo._seriesId = seriesid;
				seriesInfo._drumrollPath = Wizard.Data.Master.BuildDeckSeriesIdDic [seriesInfo._seriesId]._drumrollPath;
				seriesInfo._titlePath = Wizard.Data.Master.BuildDeckSeriesIdDic [seriesInfo._seriesId]._titlePath;
				seriesInfo._introduction = Wizard.Data.Master.BuildDeckSeriesIdDic [seriesInfo._seriesId]._introduction;
				seriesInfo._isNew = _data [i] ["is_new"].ToBoolean ();

				//	その中の商品情報を取得する
				var products = _data [i] ["products"];
				for (int j = 0; j < products.Count; j++) {
					var Info = new BuildDeckProductInfo ();
					Info.product_id = products [j] ["product_id"].ToInt ();
					Info.leader_id = products [j] ["leader_id"].ToInt ();
					Info.deck_code = products [j] ["deck_code"].ToString ();
					Info.purchase_num_max = products [j] ["purchase_num_max"].ToInt ();
					Info.purchase_num_current = products [j] ["purchase_num_current"].ToInt ();
					Info.is_first_price = products [j] ["is_first_price"].ToBoolean ();

					var saleInfo = new ShopCommonSaleInfo ();
					var productname = products [j] ["product_name"].ToString ();
					// product_name is used as a key into the master text table; if no entry
					// exists, the raw name is shown.
					saleInfo.name = ProductText.ContainsKey (productname) ? ProductText [productname] : productname;
					// path holds the product id as text.
					saleInfo.path = products [j] ["product_id"].ToString ();

					if (products [j].Keys.Contains ("price_crystal")) {
						saleInfo.costCrystal = products [j] ["price_crystal"].ToInt ();
					}
					if (products [j].Keys.Contains ("price_rupy")) {
						saleInfo.costRupy = products [j] ["price_rupy"].ToInt ();
					}
					// Free only when both prices are non-null and neither is above zero: crystal 0
					// and rupy 0 gives true, while crystal 0 with rupy absent or 100 stays false.
					saleInfo.isFree = false;
					if (saleInfo.costCrystal != null) {
						if (saleInfo.costRupy != null) {
							var cr = saleInfo.costCrystal;
							if (cr != null && !(cr.Value > 0)) {
								var ru = saleInfo.costRupy;
								if (ru != null && !(ru.Value > 0)) {
									saleInfo.isFree = true;
								}
							}
						}
					}
					Info.saleInfo = saleInfo;

					//	商品購入時に何が例えられるか
					var rewards = products [j] ["rewards"];
					for (int k = 0; k < rewards.Count; k++) {
						var rewardInfo = new ShopCommonRewardInfo ();
						rewardInfo.Type = rewards [k] ["reward_type"].ToInt ();
						rewardInfo.DetailId = rewards [k] ["reward_detail_id"].ToInt ();
						rewardInfo.Num = rewards [k] ["reward_number"].ToInt ();
						Info.rewardInfoList.Add (rewardInfo);
					}

					//	含まれているカード情報
					if (!Wizard.Data.Master.BuildDeckCardListDic.ContainsKey (Info.product_id))
						continue;
					for (int k = 0; k < Wizard.Data.Master.BuildDeckCardListDic [Info.product_id].Count; k++) {
						Info.cardList.Add (Wizard.Data.Master.BuildDeckCardListDic [Info.product_id] [k]);
					}

					// Reached only when the master data has a card list for this product_id;
					// otherwise the product is skipped and never added to the series.
					seriesInfo.productList.Add (Info);
				}

				Wizard.Data.BuildDeckPurchaseInfo.seriesList.Add (seriesInfo);
			}

			return result;
		}
	}
}
