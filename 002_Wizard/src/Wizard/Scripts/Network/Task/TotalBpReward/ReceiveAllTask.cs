/*
 * Claims every total BP reward of a period at once. On success, Parse rebuilds the mission info
 * from the whole data node, replaces the total BP reward info and updates three currency totals.
 */
using System;
using Cute;
using LitJson;
using Wizard.Scripts.Network.Data.TaskData.TotalBpReward;
using UnityEngine.SceneManagement;

namespace Wizard.Scripts.Network.Task.TotalBpReward
{
	public class ReceiveAllTask : BaseTask
	{
		#region コンストラクタ

		public ReceiveAllTask()
		{
			type = ApiType.Type.TotalBpRewardReceiveAll;
		}

		#endregion
		
		/// <summary>
		/// パラメータを設定する
		/// </summary>
		public void SetParameter(int periodId)
		{
			// period_id is set through the ReceiveAllParam constructor, so the param always
			// carries the period passed here.
			var param = new ReceiveAllParam(periodId);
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
			// MissionInfoDetail is built from the whole data node, not a sub-node, while the
			// reward info below reads only total_bp_reward.
			Wizard.Data.MissionInfo.data = new MissionInfoDetail(missionData);

			// 報酬
			var rewardData = ResponseData["data"]["total_bp_reward"];
			Wizard.Data.TotalBpRewardInfo = new RewardInfo(rewardData);
			
			// クリスタル
			JsonData crystalData = ResponseData["data"]["user_crystal_count"];
			// Only total_crystal, red_ether and rupy are updated. Unlike in the purchase tasks,
			// free_crystal and charge_crystal keep their old values here.
			Wizard.Data.Load.data.user_crystal_count.total_crystal = crystalData["total_crystal"].ToInt();
			Wizard.Data.Load.data.user_crystal_count.red_ether = crystalData["red_ether"].ToInt();
			Wizard.Data.Load.data.user_crystal_count.rupy = crystalData["rupy"].ToInt();
			
			return result;
		}
		
		internal class ReceiveAllParam : BaseParam
		{
			public int period_id;
			public ReceiveAllParam(int periodId)
			{
				period_id = periodId;
				return;
			}
		}
	}

}
