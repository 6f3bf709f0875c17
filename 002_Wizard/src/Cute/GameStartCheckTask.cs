using System.Collections.Generic;
using LitJson;

namespace Cute
{
	/// <summary>
	/// Checks at the start of a session that this client may play: the server answers a version
	/// or maintenance result code otherwise. The reply also names the social accounts linked to
	/// the player, which the title uses to offer linking after the tutorial.
	/// </summary>
	public class GameStartCheckTask : NetworkTask
	{
		private const int TUTORIAL_CLEAR_STEP = 100;

		/// <summary>Social services the player's account is linked to.</summary>
		public static HashSet<CuteNetworkDefine.ACCOUNT_TYPE> IsSocialAccountDataTransSet = new HashSet<CuteNetworkDefine.ACCOUNT_TYPE>();

		/// <summary>True when the tutorial is done and no social account is linked.</summary>
		public static bool IsSocialAccountDataTransNotSetAndTutorialClear { get; private set; }

		public override string Url
		{
			get
			{
				return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList[CuteNetworkDefine.ApiType.GameStartCheck]);
			}
		}

		public void SetParameter()
		{
			GameStartCheckParams p = new GameStartCheckParams();
			p.app_version = Toolbox.DeviceManager.GetAppVersionName();
			p.resource_version = CustomPreference.GetVersionFolderName();
			p.client_type = Toolbox.DeviceManager.GetDeviceType().ToString();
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
			IsSocialAccountDataTransSet.Clear();
			JsonData linked = data["social_account_type_list"];
			for (int i = 0; i < linked.Count; i++)
			{
				IsSocialAccountDataTransSet.Add((CuteNetworkDefine.ACCOUNT_TYPE)linked[i].ToInt());
			}
			IsSocialAccountDataTransNotSetAndTutorialClear = IsSocialAccountDataTransSet.Count == 0 && data["tutorial_step"].ToInt() == TUTORIAL_CLEAR_STEP;
			return result;
		}

		private class GameStartCheckParams : PostParams
		{
			public string app_version = string.Empty;
			public string resource_version = string.Empty;
			public string client_type = string.Empty;
		}
	}
}
