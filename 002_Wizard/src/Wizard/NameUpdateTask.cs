using System;

using LitJson;

using Cute;

namespace Wizard
{
	/// <summary>
	/// 名前を設定するクラス
	/// </summary>
	public class NameUpdateTask : BaseTask
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public NameUpdateTask()
		{
			type = ApiType.Type.NameUpdate;
		}

		/// <summary>
		/// パラメータの設定
		/// <param name="name">名前</param>
		/// </summary>
		public void SetParameter(string name)
		{
			// Each call builds a new param object, so the last call before sending decides the
			// name that goes out.
			NameUpdateTaskParam param = new NameUpdateTaskParam();
			param.name = name;
			Params = param;
		}

		/// <summary>
		/// Json解析
		/// </summary>
		/// <returns></returns>
		protected override int Parse()
		{
			// Nothing in the response body is read; only the status is passed on.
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
		public class NameUpdateTaskParam : BaseParam
		{
			public string name;
		}
	}
}
