/*
 * Sends the FriendApplyReject request carrying one application id; Parse only returns the base
 * result, so no local data is changed by this task.
 */
using UnityEngine;

namespace Wizard
{
	public class FriendApplyRejectTask : BaseTask
	{
		public FriendApplyRejectTask()
		{
			type = ApiType.Type.FriendApplyReject;
		}

		public void SetParameter( int apply_id )
		{
			FriendApplyRejectTaskParam param = new FriendApplyRejectTaskParam();
			param.apply_id = apply_id;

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
		
		public class FriendApplyRejectTaskParam : BaseParam
		{
			public int apply_id;
		}
	}
}
