namespace Wizard
{
	/// <summary>
	/// Asks for the player's master points once the month has changed (they restart with each
	/// month) and keeps them in the load data.
	/// </summary>
	public class MasterResetMonthTask : BaseTask
	{
		public MasterResetMonthTask()
		{
			type = ApiType.Type.MasterResetMonth;
			Params = new BaseParam();
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ResultCode.SUCCESS)
			{
				return result;
			}

			LitJson.JsonData data = ResponseData["data"];
			if (data.Keys.Contains("master_point"))
			{
				Data.Load.data.user_rank.master_point = data["master_point"].ToInt();
			}

			return result;
		}
	}
}
