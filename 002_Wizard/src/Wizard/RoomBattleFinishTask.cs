/*
 * Ends an open or event room match and, when the reply carries data, fills a new
 * RoomMatchFinishDetail through BattleFinishResponsProcessing.
 */
using System;

namespace Wizard
{
	public class RoomBattleFinishTask : FinishTaskBase
	{
		// 2PなどのConventionで利用するので、isConventionで処理を分ける
		public RoomBattleFinishTask (bool isConvention)
		{
			this.type = isConvention ? ApiType.Type.EventRoomMatchFinish : ApiType.Type.OpenRoomMatchFinish;
		}

		protected override int Parse ()
		{
			var result = base.Parse ();
			if (result != ResultCode.SUCCESS)
				return result;

			// An empty reply still counts as success but leaves the previous RoomMatchFinish data
			// in place.
			if (!IsResponseDataExist (ResponseData)) {
				return result;
			}

			Data.RoomMatchFinish.data = new RoomMatchFinishDetail ();
			// Experience and level start at zero before the shared processor fills the object.
			Data.RoomMatchFinish.data.class_chara_experience = 0;
			Data.RoomMatchFinish.data.class_chara_level = 0;

			new BattleFinishResponsProcessing ().Processing (ResponseData, Data.RoomMatchFinish.data);

			return result;
		}

	}
}
