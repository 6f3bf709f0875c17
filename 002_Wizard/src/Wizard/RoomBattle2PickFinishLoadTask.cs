/*
 * Signals load completion in an open room 2Pick battle, with draft and normal variants and error
 * popups suppressed, and sends an empty parameter object of its own type.
 */
using System;

namespace Wizard
{
	public class RoomBattle2PickFinishLoadTask : RoomBattleFinishLoadTask
	{
		public class RoomBattle2PickFinishLoadTaskParam : BaseParam
		{
		}

		// 2pickバックドラフトなどのイベント用
		public RoomBattle2PickFinishLoadTask (bool isTwoPickDraft)
			: base (false)
		{
			if (isTwoPickDraft) {
				this.type = ApiType.Type.OpenRoomBattle2PickDraftFinishLoad;
			} else {
				this.type = ApiType.Type.OpenRoomBattle2PickFinishLoad;
			}
			
			this.SkipCuteTimeOutPopup ();
			this.SkipCuteHttpStatusErrorPopup ();
			this.SkipAllCuteResultCodeCheckErrorPopup ();
		}

		/// <summary>
		/// Overrides the base version only to swap in this class's empty parameter type.
		/// </summary>
		public override void SetParameter ()
		{
			var param = new RoomBattle2PickFinishLoadTaskParam ();
			this.Params = param;
		}
	}
}
