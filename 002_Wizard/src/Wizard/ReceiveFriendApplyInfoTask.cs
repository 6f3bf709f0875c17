/*
 * Fetches received friend applications into Data.ReceiveFriendApplyInfo: Initizalize runs, one
 * FriendApply per element of receive_applies is appended in order, and then the approve count and
 * server time are stored.
 */
using UnityEngine;

namespace Wizard
{
	public class ReceiveFriendApplyInfoTask : BaseTask
	{
		public ReceiveFriendApplyInfoTask()
		{
			type = ApiType.Type.ReceiveFriendApplyInfo;
		}

		public void SetParameter()
		{
			ReceiveFriendApplyInfoTaskParam param = new ReceiveFriendApplyInfoTaskParam();

			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if( result != 1 )
			{
				return result;
			}
			
			Data.ReceiveFriendApplyInfo.Initizalize();

			LitJson.JsonData receive_applies = ResponseData[ "data" ][ "receive_applies" ];
			for( int i = 0 ; i < receive_applies.Count ; i++ )
			{
				LitJson.JsonData receive_apply = receive_applies[ i ];
				FriendApply friendApply = new FriendApply( receive_apply );
				Data.ReceiveFriendApplyInfo.data.applyList.Add( friendApply );
			}

			// This count uses LitJson's explicit int conversion of the JsonData instead of ToInt,
			// unlike the server time below.
			Data.ReceiveFriendApplyInfo.data.approveApplyCount = (int)ResponseData[ "data" ][ "approve_apply_count" ];

			Data.ReceiveFriendApplyInfo.servertime = ResponseData[ "data_headers" ][ "servertime" ].ToInt();
			
			return result;
		}
		
		public class ReceiveFriendApplyInfoTaskParam : BaseParam
		{
		}
	}
}
