/*
 * Asks the server for an open room's battle history and stores both players' per-entry results in
 * the shared InitializeRoomBattle maps, using the same parser as OpenRoomInitilizeRoomBattle.
 */
using System;

public class OpenRoomBattleGetHistoryTask : Wizard.BaseTask
{
	public class OpenRoomBattleGetHistoryTaskParam : Wizard.BaseParam
	{
		public int room_id;
	}

	public OpenRoomBattleGetHistoryTask ()
	{
		this.type = ApiType.Type.OpenRoomMultiGetHistory;
	}

	public void SetParameter (int roomID)
	{
		var param = new OpenRoomBattleGetHistoryTaskParam ();
		param.room_id = roomID;
		this.Params = param;
	}

	protected override int Parse ()
	{
		var result = base.Parse ();
		var _response_data = this.ResponseData;
		var _data = _response_data ["data"];

		// Both maps are replaced with fresh dictionaries; a missing or empty key yields an empty
		// map rather than keeping old entries.
		Wizard.Data.InitializeRoomBattle.MyResultMap = Wizard.OpenRoomInitilizeRoomBattle.GetResultMap (_data, "my_battle_result");
		Wizard.Data.InitializeRoomBattle.OppoResultMap = Wizard.OpenRoomInitilizeRoomBattle.GetResultMap (_data, "opponent_battle_result");

		return result;
	}
}
