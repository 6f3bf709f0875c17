/*
 * Sends three invitation settings; Parse only returns the base result, so nothing local is updated
 * from the response.
 */
using UnityEngine;

namespace Wizard
{
	public class InviteConfigUpdateTask : BaseTask
	{
		public InviteConfigUpdateTask()
		{
			type = ApiType.Type.InviteConfigUpdate;
		}

		public void SetParameter( bool receiveInvite, bool receiveInviteInBattle, bool receiveInviteInOffline )
		{
			InviteConfigUpdateTaskParam param = new InviteConfigUpdateTaskParam();
			// Each flag is sent as an integer, 1 for true and 0 for false, so (true, false, true)
			// becomes 1, 0, 1.
			param.receive_invitation = receiveInvite ? 1 : 0;
			param.receive_invitation_in_battle = receiveInviteInBattle ? 1 : 0;
			param.receive_invitation_in_offline = receiveInviteInOffline ? 1 : 0;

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
		
		public class InviteConfigUpdateTaskParam : BaseParam
		{
			public int receive_invitation;
			public int receive_invitation_in_battle;
			public int receive_invitation_in_offline;
		}
	}
}
