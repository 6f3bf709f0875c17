/*
 * Loads the per-room battle results when an open or event room battle starts and stores them in
 * the shared InitializeRoomBattle maps. GetResultMap is static and is also used by
 * OpenRoomBattleGetHistoryTask.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
	public class OpenRoomInitilizeRoomBattle : BaseTask
	{
		public class OpenRoomInitializeRoomBattleTaskParam : BaseParam
		{
			public int room_id;
		}

		public OpenRoomInitilizeRoomBattle (bool isConvention)
		{
			this.type = isConvention ? ApiType.Type.EventRoomInitializeRoomBattle : ApiType.Type.OpenRoomInitializeRoomBattle;
		}

		public void SetParameter (int room_id)
		{
			var param = new OpenRoomInitializeRoomBattleTaskParam ();
			param.room_id = room_id;
			this.Params = param;
		}

		protected override int Parse ()
		{
			var result = base.Parse ();
			var _response_data = this.ResponseData;

			// Parsing runs whenever the reply has data; an InvalidOperationException from it is
			// swallowed, and because MyResultMap is assigned first, a failure on the opponent side
			// keeps the new MyResultMap and the old OppoResultMap.
			if (_response_data.Keys.Contains ("data")) {
				var _data = _response_data ["data"];
				try {
					Wizard.Data.InitializeRoomBattle.MyResultMap = GetResultMap (_data, "my_battle_result");
					Wizard.Data.InitializeRoomBattle.OppoResultMap = GetResultMap (_data, "opponent_battle_result");
				} catch (InvalidOperationException) {
				}
			}
			return result;
		}

		/// <summary>
		/// Turns a two-level JSON object with numeric string keys into nested dictionaries, e.g.
		/// {"2": {"5": 1}} yields result[2][5] = (EventBattleResult)1. A missing or empty parentKey
		/// gives an empty map, and every key must parse as an integer.
		/// </summary>
		public static Dictionary<int, Dictionary<int, EventBattleResult>> GetResultMap (LitJson.JsonData data, string parentKey)
		{
			var result = new Dictionary<int, Dictionary<int, EventBattleResult>> ();
			if (data.Keys.Contains (parentKey) && data [parentKey].Count > 0) {
				foreach (var my_battle_result_key in data[parentKey].Keys) {
					int firstKey = int.Parse (my_battle_result_key);
					result [firstKey] = new Dictionary<int, EventBattleResult> ();
					foreach (var my_battle_result_sub_key in data[parentKey][my_battle_result_key].Keys) {
						int secondKey = int.Parse (my_battle_result_sub_key);
						result [firstKey] [secondKey] = (EventBattleResult)data [parentKey] [my_battle_result_key] [my_battle_result_sub_key].ToInt ();
					}
				}
			}

			return result;
		}
	}
}
