/*
 * Sends the FriendApplyCancel request carrying one application id; Parse only returns the base
 * result, so no local data is changed by this task.
 */
using UnityEngine;

namespace Wizard
{
	public class FriendApplyCancelTask : BaseTask
	{
		public FriendApplyCancelTask()
		{
			type = ApiType.Type.FriendApplyCancel;
		}

		public void SetParameter( int apply_id )
		{
			FriendApplyCancelTaskParam param = new FriendApplyCancelTaskParam();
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
		
		public class FriendApplyCancelTaskParam : BaseParam
		{
			public int apply_id;
		}
	}
}
