/*
 * Sends a friend viewer id with a room rule and a room id; the rule travels in the room_type
 * field, and Parse only returns the base result.
 */
using UnityEngine;

namespace Wizard
{
	public class InviteFriendTask : BaseTask
	{
		public InviteFriendTask()
		{
			type = ApiType.Type.InviteFriend;
		}

		public void SetParameter( int friendViewerId, int roomRule, int roomId )
		{
			InviteFriendTaskParam param = new InviteFriendTaskParam();
			param.friend_viewer_id = friendViewerId;
			param.room_type = roomRule;
			param.room_id = roomId;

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
		
		public class InviteFriendTaskParam : BaseParam
		{
			public int friend_viewer_id;
			public int room_type;
			public int room_id;
		}
	}
}
