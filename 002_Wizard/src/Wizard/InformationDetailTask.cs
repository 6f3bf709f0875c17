/*
 * Sends the InformationDetail request with an empty parameter object; Parse returns the base
 * result and stores nothing from the response.
 */
using UnityEngine;

namespace Wizard
{
	public class InformationDetailTask : BaseTask
	{
		public InformationDetailTask()
		{
			type = ApiType.Type.InformationDetail;
		}

		public void SetParameter()
		{
			InformationDetailTaskParam param = new InformationDetailTaskParam();

			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if( result != 1 )
			{
				return result;
			}
			
			return result;
		}
		
		public class InformationDetailTaskParam : BaseParam
		{
		}
	}
}
