/*
 * Fetches the current total BP reward period. SetParameter sends an empty parameter object. A
 * successful Parse resets TotalBpPeriodInfo, builds a Period from data.period and stores the
 * is_notified flag.
 */
using System;
using Cute;
using Wizard.Scripts.Network.Data.TableData.TotalBpReward;
namespace Wizard.Scripts.Network.Task.TotalBpReward
{
	public class PeriodInfoTask : BaseTask
	{
		#region コンストラクタ

		public PeriodInfoTask()
		{
			type = ApiType.Type.TotalBpInfo;
		}

		#endregion

		/// <summary>
		/// パラメータを設定する
		/// </summary>
		public void SetParameter()
		{
			var param = new PeriodInfoParam();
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

			//リセット
			Wizard.Data.TotalBpPeriodInfo.Initialize();
			
			//期間情報
			var periodData = ResponseData["data"]["period"];
			// Initialize runs before these two assignments, so the period and flag written here
			// are what remain after a successful call.
			Wizard.Data.TotalBpPeriodInfo.data.period = new Period(periodData);
			
			//通知済みか
			Wizard.Data.TotalBpPeriodInfo.data.isNotified = ResponseData["data"]["is_notified"].ToBoolean();
			
			return result;
		}
		
		/// <summary>
		/// API引数
		/// </summary>
		internal class PeriodInfoParam : BaseParam
		{
			
		}
	}
}
