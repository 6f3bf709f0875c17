/*
 * Accepts an invitation by the friend's viewer id and, on a result of 1, stores the returned room
 * id and a rule in Data.InviteFriendBattle.
 */
using UnityEngine;
using Wizard.RoomMatch;

namespace Wizard
{
	public class InviteAcceptTask : BaseTask
	{
		public InviteAcceptTask()
		{
			type = ApiType.Type.InviteAccept;
		}

		public void SetParameter( int friendViewerId )
		{
			InviteAcceptTaskParam param = new InviteAcceptTaskParam();
			param.friend_viewer_id = friendViewerId;

			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if( result != 1 )
			{
				return result;
			}
			
			Data.InviteFriendBattle.RoomId = ResponseData[ "data" ][ "room_id" ].ToInt();
			// room_type 1 maps to Normal; any other value, such as 0 or 2, maps to TwoPick.
			if(ResponseData[ "data" ][ "room_type" ].ToInt() == 1)
			{
				Data.InviteFriendBattle.Rule = RoomConnectController.eRule.Normal;
			}
			else
			{
				Data.InviteFriendBattle.Rule = RoomConnectController.eRule.TwoPick;
			}
			return result;
		}
		
		public class InviteAcceptTaskParam : BaseParam
		{
			public int friend_viewer_id;
		}
	}
}
