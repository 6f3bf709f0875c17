/*
 * Requests the user's emblems without parameters. On success it calls EmblemMgr.Acquired for each
 * emblem_id in user_emblem_list; emblems that are not listed are left untouched by this code.
 */
using System;
using LitJson;
using Cute;

namespace Wizard
{
	public class EmblemInfoTask : BaseTask
	{
		#region -- constructor
		public EmblemInfoTask()
		{
			this.type = ApiType.Type.EmblemInfo;
		}
		#endregion

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)ResultCode.SUCCESS)
			{
				return result;
			}
			var emblemList = ResponseData ["data"] ["user_emblem_list"];
			for (int i = 0; i < emblemList.Count; ++i)
			{
				Data.Master.EmblemMgr.Acquired((int)emblemList[i]["emblem_id"]);
			}
			return result;
		}
	}
}
