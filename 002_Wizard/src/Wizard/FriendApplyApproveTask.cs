/*
 * Sends the FriendApplyApprove request with one application id; Parse returns the base result
 * without reading the response, so no local friend data is changed here.
 */
using UnityEngine;

namespace Wizard
{
	public class FriendApplyApproveTask : BaseTask
	{
		public FriendApplyApproveTask()
		{
			type = ApiType.Type.FriendApplyApprove;
		}

		public void SetParameter( int apply_id )
		{
			FriendApplyApproveTaskParam param = new FriendApplyApproveTaskParam();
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
		
		public class FriendApplyApproveTaskParam : BaseParam
		{
			public int apply_id;
		}
	}
}
