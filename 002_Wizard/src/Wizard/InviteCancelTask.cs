/*
 * Sends the InviteCancel request with two viewer ids, the receiving one and the inviting one;
 * Parse only returns the base result and stores nothing.
 */
using UnityEngine;

namespace Wizard
{
	public class InviteCancelTask : BaseTask
	{
		public InviteCancelTask()
		{
			type = ApiType.Type.InviteCancel;
		}

		public void SetParameter( int receiveViewerId, int inviteViewerId )
		{
			InviteCancelTaskParam param = new InviteCancelTaskParam();
			param.receive_viewer_id = receiveViewerId;
			param.invite_viewer_id = inviteViewerId;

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
		
		public class InviteCancelTaskParam : BaseParam
		{
			public int receive_viewer_id;
			public int invite_viewer_id;
		}
	}
}
