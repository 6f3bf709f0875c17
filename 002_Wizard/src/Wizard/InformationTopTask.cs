/*
 * Sends the InformationTop request with an empty parameter object; Parse returns the base result
 * and stores nothing from the response.
 */
using UnityEngine;

namespace Wizard
{
	public class InformationTopTask : BaseTask
	{
		public InformationTopTask()
		{
			type = ApiType.Type.InformationTop;
		}

		public void SetParameter()
		{
			InformationTopTaskParam param = new InformationTopTaskParam();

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
		
		public class InformationTopTaskParam : BaseParam
		{
		}
	}
}
