/*
 * Finishes an open room 2Pick match; the base constructor's type is replaced with the draft or
 * normal 2Pick endpoint, and parsing is inherited.
 */
using System;

namespace Wizard
{
	public class RoomBattle2PickFinishTask : RoomBattleFinishTask
	{
		// 2pickバックドラフトなどのイベント用
		public RoomBattle2PickFinishTask (bool isTwoPickDraft)
			: base (false)
		{
			if (isTwoPickDraft) {
				this.type = ApiType.Type.OpenRoom2PickDraftMatchFinish;
			} else {
				this.type = ApiType.Type.OpenRoom2PickMatchFinish;
			}
		}
	}
}
