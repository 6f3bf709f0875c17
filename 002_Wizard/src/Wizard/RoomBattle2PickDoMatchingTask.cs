/*
 * Runs open room 2Pick matching on the draft or normal 2Pick endpoint; parameters and response
 * parsing come from RoomBattleDoMatchingTask.
 */
using System;

namespace Wizard
{
	public class RoomBattle2PickDoMatchingTask : RoomBattleDoMatchingTask
	{
		public class RoomBattle2PickDoMatchingTaskParam : BaseParam
		{
			public int deck_no;
		}

		// 2pickバックドラフトなどのイベント用
		public RoomBattle2PickDoMatchingTask (bool isTwoPickDraft)
			: base (false)
		{
			// The base constructor sets the open room type first, and it is overwritten here.
			if (isTwoPickDraft) {
				this.type = ApiType.Type.OpenRoomBattle2PickDraftBattleDoMatching;
			} else {
				this.type = ApiType.Type.OpenRoomBattle2PickBattleDoMatching;
			}

			this.SkipCuteTimeOutPopup ();
			this.SkipCuteHttpStatusErrorPopup ();
			this.SkipAllCuteResultCodeCheckErrorPopup ();
		}
	}
}
