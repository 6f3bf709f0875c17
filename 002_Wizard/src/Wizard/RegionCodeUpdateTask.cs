using System;

using LitJson;

using Cute;

namespace Wizard
{
	/// <summary>
	/// リージョンコードの変更
	/// </summary>
	public class RegionCodeUpdateTask : BaseTask
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public RegionCodeUpdateTask()
		{
			type = ApiType.Type.RegionCodeUpdate;
		}

		/// <summary>
		/// パラメータの設定
		/// <param name="initialize_flag">初期化フラグ</param>
		/// </summary>
		public void SetParameter(int initialize_flag)
		{
			// Each call replaces Params with a new object holding only initialize_flag.
			RegionCodeUpdateTaskParam param = new RegionCodeUpdateTaskParam();
			param.initialize_flag = initialize_flag;
			Params = param;
		}

		/// <summary>
		/// Json解析
		/// </summary>
		/// <returns></returns>
		protected override int Parse()
		{
			// The response carries nothing this task reads; success is decided by the status
			// alone.
			int status = base.Parse();
			if (status != 1)
			{
				return status;
			}

			// 正常終了
			return status;
		}

		/// <summary>
		/// 送信用パラメータのクラス
		/// </summary>
		public class RegionCodeUpdateTaskParam : BaseParam
		{
			public int initialize_flag;
		}
	}
}
