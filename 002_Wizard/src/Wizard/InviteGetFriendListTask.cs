/*
 * Fetches friends for invitation into Data.FriendInfo, the same store FriendInfoTask fills:
 * Initialize runs, each entry of data.friends becomes a UserFriend appended in order, and the
 * server time is copied from data_headers.
 */
using UnityEngine;

namespace Wizard
{
	public class InviteGetFriendListTask : BaseTask
	{
		public InviteGetFriendListTask()
		{
			type = ApiType.Type.InviteGetFriendList;
		}

		public void SetParameter()
		{
			InviteGetFriendListTaskParam param = new InviteGetFriendListTaskParam();

			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if( result != 1 )
			{
				return result;
			}
			
			Data.FriendInfo.Initialize();

			LitJson.JsonData data = ResponseData[ "data" ][ "friends" ];
			for( int i = 0 ; i < data.Count ; i++ )
			{
				LitJson.JsonData friend = data[ i ];
				UserFriend friend_info = new UserFriend( friend );
				Data.FriendInfo.data.friendList.Add( friend_info );
			}

			// Unlike FriendInfoTask, friendCount and friendMaxCount are not written here.
			Data.FriendInfo.servertime = ResponseData[ "data_headers" ][ "servertime" ].ToInt();
			
			return result;
		}
		
		public class InviteGetFriendListTaskParam : BaseParam
		{
		}
	}
}
