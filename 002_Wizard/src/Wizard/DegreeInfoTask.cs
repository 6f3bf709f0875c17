/*
 * Requests the user's degree list and marks each returned degree id as acquired in the degree
 * master manager.
 */
using System;
using LitJson;
using Cute;

namespace Wizard
{
	public class DegreeInfoTask : BaseTask
	{
		#region -- constructor
		public DegreeInfoTask()
		{
			this.type = ApiType.Type.DegreeInfo;
		}
		#endregion

		/// <summary>
		/// パラメータを設定する
		/// </summary>
		public void SetParameter(int degree_id = 0)
		{
			// degree_id is 0 when the caller passes nothing.
			var param = new DegreeInfoTaskParam();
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
			// Each entry must carry a degree_id. The loop only calls Acquired and clears nothing
			// first, so degrees absent from the list keep whatever state they had.
			var degreeList = ResponseData["data"]["user_degree_list"];
			for (int i = 0; i < degreeList.Count; ++i)
			{
				Data.Master.DegreeMgr.Acquired((int)degreeList[i]["degree_id"]);
			}
			return result;
		}

		public class DegreeInfoTaskParam : BaseParam
		{
			public int degree_id;
		}

	}
}
