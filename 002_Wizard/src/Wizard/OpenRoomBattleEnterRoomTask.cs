/*
 * Enters an open room or an event room by room id. On success the server gives a result_reason.
 * Only when that reason is SUCCESS does Parse fill the opponent details, the node server URL, the
 * room ids (event rooms only) and the rule taken from room_type. Callers should check
 * result_reason before reading the other public fields.
 */
using System;
using LitJson;

namespace Wizard
{
	public class OpenRoomBattleEnterRoomTask : BaseTask
	{
		public int result_reason;//結果が帰ってきた理由.
		public int battlePoint;//相手バトルポイント.
		public int degreeId;//相手階級ID.
		public int emblemId;//相手の選択賞ID.
		public string countryCode;//相手の国コード.
		public int rank;//相手の順位.
		public string userName;//相手の名前.
		public int viewerId;//相手のID.
		public bool isFriend;//フレンドかどうか.
		public string node_server_url;

		/// <summary>
		/// Decides in Parse whether the response's room_id and display_room_id are read.
		/// </summary>
		private bool _isEventRoom;

		public RoomMatch.RoomConnectController.eRule rule;

		public OpenRoomBattleEnterRoomTask( bool isEventRoom )
		{
			type = isEventRoom ? ApiType.Type.EventRoomBattleEnterRoom : ApiType.Type.OpenRoomBattleEnterRoom;
			_isEventRoom = isEventRoom;
		}

		public bool IsOfficialUser
		{
			get;
			set;
		}

		public int RoomID
		{
			get;
			private set;
		}

		public int DisplayRoomID
		{
			get;
			private set;
		}

		public void SetParameter( int room_id )
		{
			OpenRoomBattleEnterRoomTaskParam param = new OpenRoomBattleEnterRoomTaskParam();
			param.room_id = room_id;
			Params = param;
		}

		//通信の結果解析.
		protected override int Parse()
		{
			int ret = base.Parse();
			if ( ret != 1 )
			{
				return ret;
			}

			// Set on every successful parse, even when entry was refused.
			result_reason = ResponseData[ "data" ][ "result_reason" ].ToInt();
			// For any other reason, none of the opponent fields are touched and they keep their
			// earlier values.
			if ( result_reason == ( int )Wizard.RoomMatch.EnterResult.SUCCESS )
			{
				// Only the value 1 counts as a friend; any other number gives false.
				isFriend = ( ResponseData[ "data" ][ "is_friend" ].ToInt() == 1 ) ? true : false;
				viewerId = ResponseData[ "data" ][ "oppo_info" ][ "oppoId" ].ToInt();
				battlePoint = ResponseData[ "data" ][ "oppo_info" ][ "battlePoint" ].ToInt();
				degreeId = ResponseData[ "data" ][ "oppo_info" ][ "degreeId" ].ToInt();
				emblemId = ResponseData[ "data" ][ "oppo_info" ][ "emblemId" ].ToInt();
				countryCode = ResponseData[ "data" ][ "oppo_info" ][ "country_code" ].ToString();
				rank = ResponseData[ "data" ][ "oppo_info" ][ "rank" ].ToInt();
				userName = ResponseData[ "data" ][ "oppo_info" ][ "userName" ].ToString();
				node_server_url = ResponseData[ "data" ][ "node_server_url" ].ToString();
				IsOfficialUser = ResponseData[ "data" ][ "oppo_info" ][ "isOfficial" ].ToInt() == 1;
				// For an open room, RoomID and DisplayRoomID are not set here and stay at their
				// earlier values.
				if ( _isEventRoom == true )
				{
					RoomID = ResponseData[ "data" ][ "room_id" ].ToInt();
					DisplayRoomID = ResponseData[ "data" ][ "display_room_id" ].ToInt();
				}
				// room_type 1 to 5 maps to Normal, TwoPick, TwoPickBackDraft, NormalBO3 and
				// NormalBO5. Any other value leaves rule unchanged.
				switch ( ResponseData[ "data" ][ "room_type" ].ToInt() )
				{
					case 1:
						rule = RoomMatch.RoomConnectController.eRule.Normal;
						break;

					case 2:
						rule = RoomMatch.RoomConnectController.eRule.TwoPick;
						break;

					case 3:
						rule = RoomMatch.RoomConnectController.eRule.TwoPickBackDraft;
						break;

					case 4:
						rule = RoomMatch.RoomConnectController.eRule.NormalBO3;
						break;

					case 5:
						rule = RoomMatch.RoomConnectController.eRule.NormalBO5;
						break;
				}
			}

			return ret;
		}

		public class OpenRoomBattleEnterRoomTaskParam : BaseParam
		{
			public int room_id;//部屋番号.
		}
	}
}
