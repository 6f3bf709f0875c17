/*
 * Sends an empty parameter object and, on a result of 1, stores the response's empty_deck_num as
 * an integer in Data.EmptyDeckInfo.EmptyDeckID.
 */
using Wizard;
using UnityEngine;

namespace Wizard
{
	public class EmptyDeckInfoTask : BaseTask
	{
		public EmptyDeckInfoTask()
		{
			this.type = ApiType.Type.EmptyDeckInfo;
		}
		
		public void SetParameter()
		{
			EmptyDeckInfoTaskParam param = new EmptyDeckInfoTaskParam();
					
			this.Params = param;
		}
		
		protected override int Parse()
		{
			int result = base.Parse();
			if( result != 1 )
			{
				return result;
			}

			Data.EmptyDeckInfo.EmptyDeckID = this.ResponseData[ "data" ][ "empty_deck_num" ].ToInt();
			
			return result;
		}
		
		public class EmptyDeckInfoTaskParam : BaseParam
		{
			
		}
	}
}
