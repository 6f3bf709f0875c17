/*
 * Builds the sleeve shop listing from the server response. On success, Parse clears
 * Data.SleevePurchaseInfo.seriesList and refills it with one SleeveSeriesPurchaseInfo per known
 * series. Each series gets one SleeveProductInfo per product, carrying a display name, prices, a
 * purchased flag, a free flag and a reward list. Series and products keep the order the response
 * gives.
 */
using System;
using System.Collections.Generic;
using Cute;
using Wizard.Scripts.Network.Data.TaskData.SleevePurchase;
using LitJson;

namespace Wizard
{
	public class SleevePurchaseInfoTask : BaseTask
	{
		#region -- constructor
		public SleevePurchaseInfoTask()
		{
			type = ApiType.Type.SleeveInfo;
		}
		#endregion

		/// <summary>
		/// パラメータを設定する
		/// </summary>
		public void SetParameter()
		{
			var param = new SleeveInfoTaskParam();
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)ResultCode.SUCCESS)
			{
				return result;
			}

			// Clearing first makes the list reflect only this response. If parsing throws partway,
			// the list holds just the series added before that point.
			Data.SleevePurchaseInfo.seriesList.Clear();
			JsonData sleeveListData = ResponseData["data"]["sleeve_list"];
			for (int seriesDataIndex = 0; seriesDataIndex < sleeveListData.Count; ++seriesDataIndex)
			{
				JsonData seriesData = sleeveListData[seriesDataIndex];

				int seriesId = (int)seriesData["series_id"];
				
				//定義外のシリーズIDをもらえる場合があるため
				if (!Data.Master.SleeveSeriesIdDic.ContainsKey(seriesId))
				{
					continue;
				}
				
				// A skipped unknown series contributes none of its products either.
				var seriesPurchaseInfo = new SleeveSeriesPurchaseInfo();
				seriesPurchaseInfo.series_id = seriesId;
				
				IDictionary<string, string> productNameDic = Data.Master.SleeveProductTextDic;
				
				JsonData productData = seriesData["product_info"];
				for (int productDataIndex = 0; productDataIndex < productData.Count; ++productDataIndex)
				{
					var productInfo = new SleeveProductInfo();
					productInfo.product_id = (int)productData[productDataIndex]["product_id"];
					
					ShopCommonSaleInfo saleInfo = new ShopCommonSaleInfo();
					// The name is a text key. A null name becomes an empty key, and a key missing
					// from SleeveProductTextDic is shown as the raw key.
					string productTextKey = productData[productDataIndex]["name"] != null ? productData[productDataIndex]["name"].ToString() : string.Empty;
					saleInfo.name = productNameDic.ContainsKey(productTextKey) ? productNameDic[productTextKey] : productTextKey;
					// Each price is read only when its key is present. Otherwise that cost keeps
					// the value the new ShopCommonSaleInfo started with.
					if (productData[productDataIndex].Keys.Contains("price_crystal"))
					{
						saleInfo.costCrystal = (int)productData[productDataIndex]["price_crystal"];
					}
					if (productData[productDataIndex].Keys.Contains("price_rupy"))
					{
						saleInfo.costRupy = (int)productData[productDataIndex]["price_rupy"];
					}
					
					productInfo.is_purchased = (bool)productData[productDataIndex]["is_purchased_product"];

					saleInfo.isFree = false;
					// A product is free only when both prices have values and neither is above 0.
					// Crystal 0 with rupy 0 is free; crystal 0 with rupy 100 is not, and neither
					// is a product whose rupy price has no value.
					if (saleInfo.costCrystal.HasValue && saleInfo.costRupy.HasValue && saleInfo.costCrystal <= 0 && saleInfo.costRupy <= 0)
					{
						saleInfo.isFree = true;
					}
					productInfo.saleInfo = saleInfo;

					// Each reward entry adds its type, detail id and number, in response order.
					productInfo.rewardInfoList.Clear();
					ShopCommonRewardInfo reward;
					JsonData rewardData = productData[productDataIndex]["rewards"];
					for (int j = 0; j < rewardData.Count; ++j)
					{
						reward = new ShopCommonRewardInfo();
						reward.Type = rewardData[j]["reward_type"].ToInt();
						reward.DetailId = rewardData[j]["reward_detail_id"].ToInt();
						reward.Num = rewardData[j]["reward_number"].ToInt();
						productInfo.rewardInfoList.Add(reward);
					}
					
					seriesPurchaseInfo.productList.Add(productInfo);
				}
				
				Data.SleevePurchaseInfo.seriesList.Add(seriesPurchaseInfo);
			}
			
			return result;
		}
		
		public class SleeveInfoTaskParam : BaseParam
		{
		}

	}
}
