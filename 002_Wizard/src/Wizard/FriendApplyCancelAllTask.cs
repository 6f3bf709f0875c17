/*
 * Sends the FriendApplyCancelAll request with an empty parameter object; Parse only returns the
 * base result, so no local data is changed here.
 */
using UnityEngine;

namespace Wizard
{
	public class FriendApplyCancelAllTask : BaseTask
	{
		public FriendApplyCancelAllTask()
		{
			type = ApiType.Type.FriendApplyCancelAll;
		}

		public void SetParameter()
		{
			FriendApplyCancelAllTaskParam param = new FriendApplyCancelAllTaskParam();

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
		
		public class FriendApplyCancelAllTaskParam : BaseParam
		{
		}
	}
}
