/*
 * Sends a kick request for an open or event room; the flag only selects the endpoint, and no data
 * is sent or read.
 */
using System;

namespace Wizard
{
	public class OpenRoomBattleKickRoomTask : BaseTask
	{
		public class OpenRoomBattleKickRoomTaskParam : BaseParam
		{
		}

		public OpenRoomBattleKickRoomTask (bool isConvention)
		{
			this.type = isConvention ? ApiType.Type.EventRoomBattleKickRoom : ApiType.Type.OpenRoomBattleKickRoom;
		}

		public void SetParameter ()
		{
			var param = new OpenRoomBattleKickRoomTaskParam ();
			this.Params = param;
		}

		protected override int Parse ()
		{
			var result = base.Parse ();
			if (result != ResultCode.SUCCESS)
				return result;

			return result;
		}

	}
}
