using LitJson;

namespace Cute
{
	/// <summary>
	/// Looks up the account linked to a social service account. The result stays readable in
	/// ChainedPlayData after the task is gone; an empty ChainedViewerId means no account is linked.
	/// </summary>
	public class GetGameDataBySocialAccountTask : NetworkTask
	{
		public static GetGameDataByTransitionCode.ChainedPlayData ChainedPlayData { get; private set; }

		/// <summary>Name and rank of the account now on this device, for the confirmation.</summary>
		public static string NowUserName { get; private set; }

		public static string NowUserRank { get; private set; }

		public GetGameDataBySocialAccountTask()
		{
			ChainedPlayData = new GetGameDataByTransitionCode.ChainedPlayData();
		}

		public override string Url
		{
			get
			{
				return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList[CuteNetworkDefine.ApiType.GetGameDataBySocialAccount]);
			}
		}

		/// <param name="socialAccountId">The player's id at the social service.</param>
		/// <param name="socialAccountType">The service, as the number of CuteNetworkDefine.ACCOUNT_TYPE.</param>
		public void SetParameter(string socialAccountId, string socialAccountType)
		{
			SocialAccountParams p = new SocialAccountParams();
			p.social_account_id = socialAccountId;
			p.social_account_type = socialAccountType;
			Params = p;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)CuteDefine.RESULT_CODE.RESULT_CODE_SUCCESS)
			{
				return result;
			}

			JsonData data = ResponseData["data"];
			ChainedPlayData.ChainedViewerId = ReadText(data, "chained_viewer_id", string.Empty);
			ChainedPlayData.UserName = ReadText(data, "name", " - ");
			ChainedPlayData.UserRank = ReadText(data, "rank", " - ");
			NowUserName = ReadText(data, "now_name", " - ");
			NowUserRank = ReadText(data, "now_rank", " - ");
			return result;
		}

		private static string ReadText(JsonData data, string key, string fallback)
		{
			if (data.IsObject && data.Keys.Contains(key) && data[key] != null && data[key].ToString() != string.Empty)
			{
				return data[key].ToString();
			}
			return fallback;
		}

		private class SocialAccountParams : PostParams
		{
			public string social_account_id = string.Empty;
			public string social_account_type = string.Empty;
		}
	}
}
