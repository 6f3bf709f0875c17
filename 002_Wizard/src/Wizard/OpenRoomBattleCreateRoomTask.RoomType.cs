/*
 * Lists the room types that the create-room request accepts. Each value is copied from a
 * RoomConnectController server room-type constant, so the number sent matches the one room
 * matching uses.
 */
namespace Wizard
{
	public partial class OpenRoomBattleCreateRoomTask
	{
		/// <summary>The room types create_room takes (the server's room types).</summary>
		public enum eRoomType
		{
			ROOMTYPE_RANKING_NORMAL = RoomMatch.RoomConnectController.SERVER_ROOM_TYPE_NORMAL,
			ROOMTYPE_RANKING_TWO_PICK_DRAFT = RoomMatch.RoomConnectController.SERVER_ROOM_TYPE_TWOPICK,
			ROOMTYPE_RANKING_TWO_PICK_BLIND = RoomMatch.RoomConnectController.SERVER_ROOM_TYPE_TWOPICK_BACK_DRAFT,
			ROOMTYPE_RANKING_NORMAL_BO3 = RoomMatch.RoomConnectController.SERVER_ROOM_TYPE_BO3,
			ROOMTYPE_RANKING_NORMAL_BO5 = RoomMatch.RoomConnectController.SERVER_ROOM_TYPE_BO5,
		}
	}
}
