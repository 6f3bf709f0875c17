/*
 * Reads the user's owned sleeves, an array under data, and calls Acquired on each matching master
 * sleeve.
 */
using System;
using Wizard;
using Cute;
using LitJson;

namespace Wizard
{
	public class SleeveListTask : BaseTask
	{
		#region -- constructor
		public SleeveListTask()
		{
			type = ApiType.Type.SleeveList;
		}
		#endregion

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)ResultCode.SUCCESS)
			{
				return result;
			}
			JsonData dataHeaders = ResponseData["data"];
			for (int i = 0; i < dataHeaders.Count; ++i)
			{
				int sleeveId = dataHeaders[i]["sleeve_id"].ToInt();
				// Ids with no entry in SleeveIdDic are skipped, so unknown sleeves from the server
				// are ignored rather than added.
				if (Data.Master.SleeveIdDic.ContainsKey(sleeveId))
				{
					Data.Master.SleeveIdDic[sleeveId].Acquired();
				}
			}
			return result;
		}

	}
}
