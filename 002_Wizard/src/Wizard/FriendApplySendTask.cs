/*
 * Sends the FriendApplySend request with one friend id, the same API type FriendRequestTask uses;
 * Parse only returns the base result and stores nothing.
 */
using UnityEngine;

namespace Wizard
{
	public class FriendApplySendTask : BaseTask
	{
		public FriendApplySendTask()
		{
			type = ApiType.Type.FriendApplySend;
		}

		public void SetParameter( int friend_id )
		{
			FriendApplySendTaskParam param = new FriendApplySendTaskParam();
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
		
		public class FriendApplySendTaskParam : BaseParam
		{
			public int friend_id;
		}
	}
}
