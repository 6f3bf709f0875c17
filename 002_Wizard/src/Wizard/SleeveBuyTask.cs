/*
 * Buys a sleeve product. SetParameter sends the series id, product id and sales type as an int. A
 * successful Parse copies the five currency totals from user_crystal_count into the loaded user
 * data.
 */
using System;

namespace Wizard
{
	public class SleeveBuyTask : BaseTask
	{
		#region -- constructor
		public SleeveBuyTask()
		{
			type = ApiType.Type.SleeveBuy;
		}
		#endregion

		/// <summary>
		/// パラメータを設定する
		/// </summary>
		public void SetParameter(int series_id, int productId, ShopCommonUtility.SalesType sales_type)
		{
			var param = new SleeveBuyTaskParam();
			param.series_id = series_id;
			param.product_id = productId;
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
			// The response key crystal fills charge_crystal. Unlike the skin purchase tasks, no
			// follow-up request runs here, so this class does not refetch owned sleeves.
			Data.Load.data.user_crystal_count.total_crystal = ResponseData["data"]["user_crystal_count"]["total_crystal"].ToInt();
			Data.Load.data.user_crystal_count.free_crystal = ResponseData["data"]["user_crystal_count"]["free_crystal"].ToInt();
			Data.Load.data.user_crystal_count.charge_crystal = ResponseData["data"]["user_crystal_count"]["crystal"].ToInt();
			Data.Load.data.user_crystal_count.red_ether = ResponseData["data"]["user_crystal_count"]["red_ether"].ToInt();
			Data.Load.data.user_crystal_count.rupy = ResponseData["data"]["user_crystal_count"]["rupy"].ToInt();
			return result;
		}

		public class SleeveBuyTaskParam : BaseParam
		{
			public int series_id;
			public int product_id;
			public int sales_type;
		}
		
	}
}
