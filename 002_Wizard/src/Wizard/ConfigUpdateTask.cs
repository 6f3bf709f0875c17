/*
 * Sends the gacha-effect skip setting. When the server reports success, the cached user config is
 * replaced with a fresh UserConfig.
 */
using System;
using Cute;
using LitJson;

namespace Wizard
{
	public class ConfigUpdateTask : BaseTask
	{
		#region -- constructor
		public ConfigUpdateTask()
		{
			this.type = ApiType.Type.ConfigUpdate;
		}
		#endregion

		/// <summary>
		/// パラメータを設定する
		/// </summary>
		public void SetParameter(int is_skip_gacha_effect)
		{
			var param = new ConfigUpdateTaskParam();
			param.is_skip_gacha_effect = is_skip_gacha_effect;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)ResultCode.SUCCESS)
			{
				return result;
			}
			// This runs only after a success code. The old config object is discarded rather than
			// edited, and no field from the response is copied into the new one here.
			Data.Load.data.user_config = new UserConfig();
			return result;
		}
		
		public class ConfigUpdateTaskParam : BaseParam
		{
			public int is_skip_gacha_effect;
		}
	}
}
