/*
 * Fetches sent friend applications into Data.SendFriendApplyInfo: Initizalize runs, one
 * FriendApply per element of send_applies is appended in order, and then the remaining count,
 * maximum count and server time are stored.
 */
using UnityEngine;

namespace Wizard
{
	public class SendFriendApplyInfoTask : BaseTask
	{
		public SendFriendApplyInfoTask()
		{
			type = ApiType.Type.SendFriendApplyInfo;
		}

		public void SetParameter()
		{
			SendFriendApplyInfoTaskParam param = new SendFriendApplyInfoTaskParam();

			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if( result != 1 )
			{
				return result;
			}
			
			Data.SendFriendApplyInfo.Initizalize();

			LitJson.JsonData send_applies = ResponseData[ "data" ][ "send_applies" ];
			for( int i = 0 ; i < send_applies.Count ; i++ )
			{
				LitJson.JsonData send_apply = send_applies[ i ];
				FriendApply friendApply = new FriendApply( send_apply );
				Data.SendFriendApplyInfo.data.applyList.Add( friendApply );
			}
			
			// Both counts use LitJson's explicit int conversion, as ReceiveFriendApplyInfoTask
			// does for its approve count, while the server time goes through ToInt.
			Data.SendFriendApplyInfo.data.remainingApplyCount = (int)ResponseData[ "data" ][ "remaining_apply_count" ];
			Data.SendFriendApplyInfo.data.sendApplyMaxCount = (int)ResponseData[ "data" ][ "send_apply_max_count" ];

			Data.SendFriendApplyInfo.servertime = ResponseData[ "data_headers" ][ "servertime" ].ToInt();

			return result;
		}
		
		public class SendFriendApplyInfoTaskParam : BaseParam
		{
		}
	}
}
