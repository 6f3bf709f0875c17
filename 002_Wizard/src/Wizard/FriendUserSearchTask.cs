/*
 * Looks up one user by viewer id and stores the match in Data.SearchUserInfo, calling Initizalize
 * before anything from the response is written.
 */
using UnityEngine;

namespace Wizard
{
	public class FriendUserSearchTask : BaseTask
	{
		public FriendUserSearchTask()
		{
			type = ApiType.Type.FriendUserSearch;
		}

		public void SetParameter( int search_viewer_id )
		{
			FriendUserSearchTaskParam param = new FriendUserSearchTaskParam();
			param.search_viewer_id = search_viewer_id;

			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if( result != 1 )
			{
				return result;
			}

			Data.SearchUserInfo.Initizalize();

			LitJson.JsonData userInfo = ResponseData[ "data" ][ "user_info" ];
			// When user_info has no members, user is not assigned and keeps whatever Initizalize
			// left there.
			if( 0 < userInfo.Count )
			{
				Data.SearchUserInfo.data.user = new UserFriend( userInfo );
			}
			
			return result;
		}
		
		public class FriendUserSearchTaskParam : BaseParam
		{
			public int search_viewer_id;
		}
	}
}
