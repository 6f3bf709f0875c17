using Cute;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.SkinPurchase
{
	/// <summary>
	/// The class skin shop listing: each series on sale with its skins, their prices, rewards and
	/// whether the user owns them already.
	/// </summary>
	public class SkinPurchaseInfoTask : BaseTask
	{
		public SkinPurchaseInfoTask()
		{
			type = ApiType.Type.SkinInfo;
		}

		/// <summary>The listing of the last successful answer.</summary>
		public SkinPurchaseInfo Info { get; private set; }

		public void SetParameter()
		{
			Params = new BaseParam();
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)ResultCode.SUCCESS)
			{
				return result;
			}
			Info = new SkinPurchaseInfo();
			JsonData seriesData = ResponseData["data"]["series_list"];
			for (int i = 0; i < seriesData.Count; i++)
			{
				SkinSeriesPurchaseInfo series = new SkinSeriesPurchaseInfo();
				series.series_id = seriesData[i]["series_id"].ToInt();
				series.is_completed = (bool)seriesData[i]["is_completed"];
				series._rewardStatus = (SkinSeriesPurchaseInfo.RewardStatus)seriesData[i]["reward_status"].ToInt();
				JsonData products = seriesData[i]["products"];
				for (int j = 0; j < products.Count; j++)
				{
					SkinProductInfo product = new SkinProductInfo();
					product.leader_skin_id = products[j]["leader_skin_id"].ToInt();
					product.cv_name = products[j]["cv_name"].ToString();
					product.description = products[j]["description"].ToString();
					product.is_purchased = (bool)products[j]["is_purchased"];
					product.saleInfo = ReadSaleInfo(products[j]);
					// The skin's pictures are named after it.
					product.saleInfo.path = product.leader_skin_id.ToString();
					JsonData rewards = products[j]["rewards"];
					for (int k = 0; k < rewards.Count; k++)
					{
						ShopCommonRewardInfo reward = new ShopCommonRewardInfo();
						reward.Type = rewards[k]["reward_type"].ToInt();
						reward.DetailId = rewards[k]["reward_detail_id"].ToInt();
						reward.Num = rewards[k]["reward_number"].ToInt();
						product.rewardInfoList.Add(reward);
					}
					series.productList.Add(product);
				}
				Info.seriesList.Add(series);
			}
			return result;
		}

		/// <summary>The name and the prices a product has (a price left out is not offered).</summary>
		private static ShopCommonSaleInfo ReadSaleInfo(JsonData product)
		{
			ShopCommonSaleInfo saleInfo = new ShopCommonSaleInfo();
			saleInfo.name = product["name"].ToString();
			if (product.Keys.Contains("price_crystal"))
			{
				saleInfo.costCrystal = product["price_crystal"].ToInt();
			}
			if (product.Keys.Contains("price_rupy"))
			{
				saleInfo.costRupy = product["price_rupy"].ToInt();
			}
			saleInfo.isFree = saleInfo.costCrystal.HasValue && saleInfo.costRupy.HasValue && saleInfo.costCrystal <= 0 && saleInfo.costRupy <= 0;
			return saleInfo;
		}
	}
}
