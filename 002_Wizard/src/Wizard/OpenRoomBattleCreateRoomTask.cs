/*
 * Creates an open room or an event room, chosen by the flag. On success it writes the room id, and
 * the display id when the response has one, onto the RoomConnectController passed in. It also
 * stores the node server URL in CustomPreference.
 */
using System;
using LitJson;

namespace Wizard
{
	public partial class OpenRoomBattleCreateRoomTask : BaseTask
	{
		/// <summary>
		/// Supplied by the caller and filled during Parse, so the caller reads the new room ids
		/// from this object.
		/// </summary>
		protected RoomMatch.RoomConnectController m_room;

		public OpenRoomBattleCreateRoomTask( RoomMatch.RoomConnectController room, bool isEventRoom )
		{
			type = isEventRoom ? ApiType.Type.EventRoomBattleCreateRoom : ApiType.Type.OpenRoomBattleCreateRoom;
			m_room = room;
		}

		public void SetParameter( int roomType, int can_friend_watch )
		{
			OpenRoomBattleCreateRoomTaskParam param = new OpenRoomBattleCreateRoomTaskParam();
			param.room_type = roomType;
			param.can_friend_watch = can_friend_watch;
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

			m_room.RoomID = ResponseData[ "data" ][ "room_id" ].ToInt();
			// When display_room_id is absent, DisplayRoomID keeps whatever value the controller
			// already held.
			if( ResponseData[ "data" ].Keys.Contains( "display_room_id" ) )
			{
				m_room.DisplayRoomID = ResponseData[ "data" ][ "display_room_id" ].ToInt();
			}
			Cute.CustomPreference.SetNodeServerURL( ResponseData[ "data" ][ "node_server_url"].ToString() );

			return ret;
		}

		//--------------------------------------
		public class OpenRoomBattleCreateRoomTaskParam : BaseParam
		{
			public int room_type;
			public int can_friend_watch;
		}
	}
}
