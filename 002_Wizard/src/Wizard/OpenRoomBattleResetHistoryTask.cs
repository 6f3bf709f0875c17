/*
 * Selects the history reset endpoint for an open or event room; everything else comes from
 * BaseTask.
 */
using System;

namespace Wizard
{
	public class OpenRoomBattleResetHistoryTask : BaseTask
	{
		public OpenRoomBattleResetHistoryTask (bool isConvention)
		{
			this.type = isConvention ? ApiType.Type.EventRoomMultiResetHistory : ApiType.Type.OpenRoomMultiResetHistory;
		}
	}
}
