/*
 * Buys a skin series. SetParameter sends the series id. A successful Parse copies the five
 * currency totals from user_crystal_count into the loaded user data, then starts a
 * LeaderSkinInfoTask so the owned leader skins are fetched again.
 */
using System;
using Cute;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.SkinPurchase
{
	public class SkinBuyMultiRewardTask : BaseTask
	{
		#region -- constructor
		public SkinBuyMultiRewardTask()
		{
			type = ApiType.Type.SkinBuyMultiReward;
		}
		#endregion

		/// <summary>
		/// パラメータを設定する
		/// </summary>
		public void SetParameter(int series_id)
		{
			var param = new SkinBuyMultiRewardTaskParam();
			param.series_id = series_id;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)ResultCode.SUCCESS)
			{
				return result;
			}

			// The response key crystal is stored as charge_crystal; the other four keys match
			// their field names.
			Wizard.Data.Load.data.user_crystal_count.total_crystal = ResponseData["data"]["user_crystal_count"]["total_crystal"].ToInt();
			Wizard.Data.Load.data.user_crystal_count.free_crystal = ResponseData["data"]["user_crystal_count"]["free_crystal"].ToInt();
			Wizard.Data.Load.data.user_crystal_count.charge_crystal = ResponseData["data"]["user_crystal_count"]["crystal"].ToInt();
			Wizard.Data.Load.data.user_crystal_count.red_ether = ResponseData["data"]["user_crystal_count"]["red_ether"].ToInt();
			Wizard.Data.Load.data.user_crystal_count.rupy = ResponseData["data"]["user_crystal_count"]["rupy"].ToInt();

			//所持リーダースキンの再取得
			var leaderSkinTask = new LeaderSkinInfoTask();
			// The refresh runs as a coroutine on the UIManager instance, so Parse returns before
			// it finishes. Callers may still see the old skin list right after this task.
			UIManager.GetInstance().StartCoroutine(
				Toolbox.NetworkManager.Connect(leaderSkinTask)
			);

			return result;
		}

		public class SkinBuyMultiRewardTaskParam : BaseParam
		{
			public int series_id;
			public int sales_type;
		}

	}
}
