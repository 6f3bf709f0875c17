/*
 * Sends a friend id under the same FriendApplySend API type as FriendApplySendTask, with an
 * equivalent parameter shape; Parse only returns the base result and stores nothing.
 */
using UnityEngine;

namespace Wizard
{
	public class FriendRequestTask : BaseTask
	{
		public FriendRequestTask()
		{
			type = ApiType.Type.FriendApplySend;
		}

		public void SetParameter( int friend_id )
		{
			FriendRequestTaskParam param = new FriendRequestTaskParam();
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
		
		public class FriendRequestTaskParam : BaseParam
		{
			public int friend_id;
		}
	}
}
