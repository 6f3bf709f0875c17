/*
 * Fetches the friend list and fills Data.FriendInfo: Initialize runs first, then one UserFriend
 * per entry of friends is appended in response order, followed by the friend count, maximum count
 * and server time.
 */
using UnityEngine;

namespace Wizard
{
	public class FriendInfoTask : BaseTask
	{
		public FriendInfoTask()
		{
			type = ApiType.Type.FriendInfo;
		}

		public void SetParameter()
		{
			FriendInfoTaskParam param = new FriendInfoTaskParam();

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

			LitJson.JsonData friends = ResponseData[ "data" ][ "friends" ];
			for( int i = 0 ; i < friends.Count ; i++ )
			{
				LitJson.JsonData friend = friends[ i ];
				UserFriend friend_info = new UserFriend( friend );
				Data.FriendInfo.data.friendList.Add( friend_info );
			}
			
			Data.FriendInfo.data.friendCount = ResponseData[ "data" ][ "friend_count" ].ToInt();
			Data.FriendInfo.data.friendMaxCount = ResponseData[ "data" ][ "friend_max_count" ].ToInt();

			// Server time comes from data_headers rather than data, as in the invite list tasks
			// that also fill Data.FriendInfo.
			Data.FriendInfo.servertime = ResponseData[ "data_headers" ][ "servertime" ].ToInt();

			
			return result;
		}
		
		public class FriendInfoTaskParam : BaseParam
		{
		}
	}
}
