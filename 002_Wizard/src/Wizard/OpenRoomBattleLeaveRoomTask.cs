/*
 * Leaves an open or event room and passes the server's reason code, if any, out through
 * ResultReason.
 */
using System;

namespace Wizard
{
	public class OpenRoomBattleLeaveRoomTask : BaseTask
	{
		public class OpenRoomBattleLeaveRoomTaskParam : BaseParam
		{
			public int room_id;
		}

		public enum ResultReasonType
		{
			INVALID_VALUE = -1,
			CLOSED_ROOM = 9,
		}

		/// <summary>
		/// Stays INVALID_VALUE when the call fails or the reply carries no result_reason.
		/// </summary>
		public ResultReasonType ResultReason { get; set; }

		public OpenRoomBattleLeaveRoomTask (bool isConvention)
		{
			this.type = isConvention ? ApiType.Type.EventRoomBattleLeaveRoom : ApiType.Type.OpenRoomBattleLeaveRoom;
			ResultReason = ResultReasonType.INVALID_VALUE;
		}

		public void SetParameter (int room_id)
		{
			var param = new OpenRoomBattleLeaveRoomTaskParam ();
			param.room_id = room_id;
			this.Params = param;
		}
	
		protected override int Parse ()
		{
			var result = base.Parse ();
			if (result != ResultCode.SUCCESS)
				return result;

			var _response_data = this.ResponseData;
			
			if (_response_data.Keys.Contains ("data")) {
				var _data = _response_data ["data"];
				if (_data.Keys.Contains ("result_reason")) {
					// Any integer is cast as is: 9 becomes CLOSED_ROOM, while a value such as 5
					// becomes an unnamed ResultReasonType.
					ResultReason = (ResultReasonType)_data ["result_reason"].ToInt ();
				}
			}
			return result;
		}
	}
}
