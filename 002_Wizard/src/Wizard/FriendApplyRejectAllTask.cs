/*
 * Sends the FriendApplyRejectAll request with an empty parameter object; Parse only returns the
 * base result, so no local data is changed here.
 */
using UnityEngine;

namespace Wizard
{
	public class FriendApplyRejectAllTask : BaseTask
	{
		public FriendApplyRejectAllTask()
		{
			type = ApiType.Type.FriendApplyRejectAll;
		}

		public void SetParameter()
		{
			FriendApplyRejectAllTaskParam param = new FriendApplyRejectAllTaskParam();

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
		
		public class FriendApplyRejectAllTaskParam : BaseParam
		{
		}
	}
}
