/*
 * Fills Data.FriendInfo from the InviteGetList response, treating data itself as the array of
 * friends rather than a friends member, then copies the server time from data_headers.
 */
using UnityEngine;

namespace Wizard
{
	public class InviteGetListTask : BaseTask
	{
		public InviteGetListTask()
		{
			type = ApiType.Type.InviteGetList;
		}

		public void SetParameter()
		{
			InviteGetListTaskParam param = new InviteGetListTaskParam();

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

			// Data.FriendInfo is shared with FriendInfoTask and InviteGetFriendListTask, so all
			// three write to the same friend list.
			LitJson.JsonData data = ResponseData[ "data" ];
			for( int i = 0 ; i < data.Count ; i++ )
			{
				LitJson.JsonData friend = data[ i ];
				UserFriend friend_info = new UserFriend( friend );
				Data.FriendInfo.data.friendList.Add( friend_info );
			}

			Data.FriendInfo.servertime = ResponseData[ "data_headers" ][ "servertime" ].ToInt();
			
			return result;
		}
		
		public class InviteGetListTaskParam : BaseParam
		{
		}
	}
}
