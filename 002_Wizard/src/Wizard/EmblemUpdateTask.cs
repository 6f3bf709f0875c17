/*
 * Sends one emblem id and returns the base Parse result unchanged. Unlike EmblemInfoTask, it reads
 * no response data and marks nothing acquired.
 */
using System;
using LitJson;
using Cute;

namespace Wizard
{
	public class EmblemUpdateTask : BaseTask
	{
		#region -- constructor
		public EmblemUpdateTask()
		{
			this.type = ApiType.Type.EmblemUpdate;
		}
		#endregion

		/// <summary>
		/// パラメータを設定する
		/// </summary>
		public void SetParameter(int emblem_id)
		{
			var param = new EmblemUpdateTaskParam();
			param.emblem_id = emblem_id;

			this.Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)ResultCode.SUCCESS)
			{
				return result;
			}

			return result;
		}

		public class EmblemUpdateTaskParam : BaseParam
		{
			public int emblem_id;
		}
	}
}
