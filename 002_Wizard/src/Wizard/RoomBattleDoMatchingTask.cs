/*
 * Asks the server to match an open or event room battle with a chosen deck and stores battle_state
 * and matching_state in a new RoomBattleMatchingDetail.
 */
using System;

namespace Wizard
{
	public class RoomBattleDoMatchingTask : BaseTask
	{
		public class RoomBattleDoMatchingTaskParam : BaseParam
		{
			public int deck_no;
		}

		public RoomBattleDoMatchingTask (bool isConvention)
		{
			// Timeout, HTTP status and result code popups are all skipped, so the caller has to
			// react to failures itself.
			this.type = isConvention ? ApiType.Type.EventRoomBattleBattleDoMatching : ApiType.Type.OpenRoomBattleBattleDoMatching;
            SkipCuteTimeOutPopup();
            SkipCuteHttpStatusErrorPopup();
            SkipAllCuteResultCodeCheckErrorPopup();
        }

		public void SetParameter (int deck_no)
		{
			var param = new RoomBattleDoMatchingTaskParam ();
			param.deck_no = deck_no;
			this.Params = param;
		}

		protected override int Parse ()
		{
			var result = base.Parse ();
			if (result != ResultCode.SUCCESS)
				return result;

			var _response_data = this.ResponseData;
			
			// A new detail object replaces the previous one on each successful call, so no state
			// carries over between calls.
			Data.RoomBattleMatching.data = new RoomBattleMatchingDetail ();
			Data.RoomBattleMatching.data.battle_state = 0;
			Data.RoomBattleMatching.data.matching_state = 0;
			Data.RoomBattleMatching.data.battle_state = _response_data ["data"] ["battle_state"].ToInt ();
			Data.RoomBattleMatching.data.matching_state = _response_data ["data"] ["matching_state"].ToInt ();
			

			return result;
		}
	}
}
