/*
 * Sends one degree id for the user and passes the base Parse result through. No local degree state
 * is changed here, even on success.
 */
using System;
using LitJson;
using Cute;

namespace Wizard
{
	public class DegreeUpdateTask : BaseTask
	{
		#region -- constructor
		public DegreeUpdateTask()
		{
			this.type = ApiType.Type.DegreeUpdate;
		}
		#endregion

		/// <summary>
		/// パラメータを設定する
		/// </summary>
		public void SetParameter(int degree_id)
		{
			var param = new DegreeUpdateTaskParam();
			param.degree_id = degree_id;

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

		public class DegreeUpdateTaskParam : BaseParam
		{
			public int degree_id;
		}
	}
}
