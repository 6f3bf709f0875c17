namespace Wizard
{
	/// <summary>
	/// Fetches the player's missions and achievements into Data.MissionInfo.
	/// </summary>
	public class MissionInfoTask : BaseTask
	{
		public MissionInfoTask()
		{
			type = ApiType.Type.MissionInfo;
		}

		public void SetParameter()
		{
			Params = new BaseParam();
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ResultCode.SUCCESS)
			{
				return result;
			}

			Data.MissionInfo.data = new MissionInfoDetail(ResponseData["data"]);

			return result;
		}
	}
}
