/*
 * Sends the FriendReject request with one friend id; Parse only returns the base result, so
 * nothing from the response is stored.
 */
using UnityEngine;

namespace Wizard
{
	public class FriendRejectTask : BaseTask
	{
		public FriendRejectTask()
		{
			type = ApiType.Type.FriendReject;
		}

		public void SetParameter( int friend_id )
		{
			FriendRejectTaskParam param = new FriendRejectTaskParam();
			param.friend_id = friend_id;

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
		
		public class FriendRejectTaskParam : BaseParam
		{
			public int friend_id;
		}
	}
}
