/*
 * Buys one skin product. SetParameter sends the product id and the sales type as its int value. A
 * successful Parse updates all five currency totals, then requests the owned leader skins again.
 */
using System;
using Cute;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.SkinPurchase
{
	public class SkinBuySingleTask : BaseTask
	{
		#region -- constructor
		public SkinBuySingleTask()
		{
			type = ApiType.Type.SkinBuySingle;
		}
		#endregion

		/// <summary>
		/// パラメータを設定する
		/// </summary>
		public void SetParameter(int productId, ShopCommonUtility.SalesType sales_type)
		{
			var param = new SkinBuySingleTaskParam();
			param.product_id = productId;
			// The enum is sent as its underlying integer, so the server and
			// ShopCommonUtility.SalesType must agree on the numbers.
			param.sales_type = (int)sales_type;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)ResultCode.SUCCESS)
			{
				return result;
			}

			// The fields are written one by one straight from the response. The key crystal fills
			// charge_crystal.
			Wizard.Data.Load.data.user_crystal_count.total_crystal = ResponseData["data"]["user_crystal_count"]["total_crystal"].ToInt();
			Wizard.Data.Load.data.user_crystal_count.free_crystal = ResponseData["data"]["user_crystal_count"]["free_crystal"].ToInt();
			Wizard.Data.Load.data.user_crystal_count.charge_crystal = ResponseData["data"]["user_crystal_count"]["crystal"].ToInt();
			Wizard.Data.Load.data.user_crystal_count.red_ether = ResponseData["data"]["user_crystal_count"]["red_ether"].ToInt();
			Wizard.Data.Load.data.user_crystal_count.rupy = ResponseData["data"]["user_crystal_count"]["rupy"].ToInt();

			//所持リーダースキンの再取得
			var leaderSkinTask = new LeaderSkinInfoTask();
			// Parse does not wait for this coroutine, so the leader skin data is updated later
			// than the currency totals.
			UIManager.GetInstance().StartCoroutine(
				Toolbox.NetworkManager.Connect(leaderSkinTask)
			);

			return result;
		}

		public class SkinBuySingleTaskParam : BaseParam
		{
			public int product_id;
			public int sales_type;
		}

	}
}
