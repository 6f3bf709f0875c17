/*
 * Claims a single total BP reward, identified by period id and reward id. A successful Parse
 * applies the same updates as ReceiveAllTask: mission info from the data node, new reward info
 * from total_bp_reward, and three currency totals.
 */
using System;
using Cute;
using LitJson;
using Wizard.Scripts.Network.Data.TaskData.TotalBpReward;
using UnityEngine.SceneManagement;

namespace Wizard.Scripts.Network.Task.TotalBpReward
{
	public class ReceiveTask : BaseTask
	{
		#region コンストラクタ

		public ReceiveTask()
		{
			type = ApiType.Type.TotalBpRewardReceive;
		}

		#endregion
		
		/// <summary>
		/// パラメータを設定する
		/// </summary>
		public void SetParameter(int periodId, int rewardId)
		{
			// Both ids go into ReceiveParam through its constructor, period first and reward
			// second.
			var param = new ReceiveParam(periodId, rewardId);
			Params = param;
		}
		
		/// <summary>
		/// 解析
		/// </summary>
		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)ResultCode.SUCCESS)
			{
				return result;
			}
			
			// ミッション
			JsonData missionData = ResponseData["data"];
			Wizard.Data.MissionInfo.data = new MissionInfoDetail(missionData);

			// 報酬
			var rewardData = ResponseData["data"]["total_bp_reward"];
			// The reward info object is replaced, not merged, so its contents come only from this
			// response.
			Wizard.Data.TotalBpRewardInfo = new RewardInfo(rewardData);
			
			// クリスタル
			JsonData crystalData = ResponseData["data"]["user_crystal_count"];
			// free_crystal and charge_crystal are left as they were; only these three totals come
			// from the response.
			Wizard.Data.Load.data.user_crystal_count.total_crystal = crystalData["total_crystal"].ToInt();
			Wizard.Data.Load.data.user_crystal_count.red_ether = crystalData["red_ether"].ToInt();
			Wizard.Data.Load.data.user_crystal_count.rupy = crystalData["rupy"].ToInt();
			
			return result;
		}
		
		/// <summary>
		/// API引数
		/// </summary>
		internal class ReceiveParam : BaseParam
		{
			public int period_id;
			public int reward_id;
			public ReceiveParam(int periodId, int rewardId)
			{
				period_id = periodId;
				reward_id = rewardId;
				return;
			}
		}
	}

}
