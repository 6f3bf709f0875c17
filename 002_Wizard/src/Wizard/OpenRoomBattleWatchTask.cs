/*
 * Joins an open room as a spectator and, on success, records the result reason, both players'
 * profiles, the node server URL, the admin flag, the room's rule and the battle type. Callers read
 * the public fields after the task completes. owner_info and visitor_info keep their previous
 * values (null on a new task) unless their keys are present and result_reason is zero.
 */
using System;

namespace Wizard
{
	public class OpenRoomBattleWatchTask : BaseTask
	{
		/// <summary>
		/// Flat player profile copied from the reply's owner_info or visitor_info object.
		/// </summary>
		public class UserInfo
		{
			public int battlePoint;

			public int degreeId;

			public int emblemId;

			public string countryCode;

			public int rank;

			public string userName;

			public int viewerId;

			public bool IsOfficialUser { get; set; }
		}

		public class OpenRoomBattleWatchTaskParam : BaseParam
		{
			public int room_id;
		}

		/// <summary>
		/// Zero means the room could be watched; any other value skips the profile and URL parsing.
		/// </summary>
		public int result_reason;
		public string node_server_url;
		public UserInfo owner_info;
		public UserInfo visitor_info;

		/// <summary>
		/// 取得したデータから、部屋を作った人が使用するルールタイプを取得する
		/// </summary>
		public RoomMatch.RoomConnectController.eRule rule;

		public OpenRoomBattleWatchTask ()
		{
			this.type = ApiType.Type.OpenRoomBattleWatch;
		}

		public void SetParameter (int room_id)
		{
			var param = new OpenRoomBattleWatchTaskParam ();
			param.room_id = room_id;
			this.Params = param;
		}

		protected override int Parse ()
		{
			var result = base.Parse ();
			if (result != ResultCode.SUCCESS)
				return result;

			var data = ResponseData ["data"];
			result_reason = data ["result_reason"].ToInt ();
			if (result_reason == 0) {
				if (data.Keys.Contains ("owner_info")) {
					ParseUserInfo (data ["owner_info"], ref owner_info);
				}
				if (data.Keys.Contains ("visitor_info")) {
					ParseUserInfo (data ["visitor_info"], ref visitor_info);
				}
				node_server_url = data ["node_server_url"].ToString ();
			}

			// The admin flag is reset to false when the key is absent, so an earlier value is not
			// carried over; a present value is true when nonzero, e.g. 1 gives true and 0 false.
			if (data.Keys.Contains ("is_admin")) {
				GameMgr.GetIns ().IsAdmin = (System.Convert.ToBoolean (data ["is_admin"].ToInt ()));
			} else {
				GameMgr.GetIns ().IsAdmin = false;
			}

			// The rule and battle type are set whatever result_reason is.
			rule = RoomMatch.RoomConnectController.ServerRuleToRoomRule (ResponseData ["data"] ["room_type"].ToInt ());

			// 2Pickコンベションかどうか
			if (rule == RoomMatch.RoomConnectController.eRule.TwoPick || rule == RoomMatch.RoomConnectController.eRule.TwoPickBackDraft) {
				GameMgr.GetIns ().GetDataMgrIns ().m_BattleType = DataMgr.BattleType.ROOMTWOPICK;
			} else {
				GameMgr.GetIns ().GetDataMgrIns ().m_BattleType = DataMgr.BattleType.ROOMBATTLE;
			}

			return result;
		}

		/// <summary>
		/// ref lets it replace the caller's field with a new object; a null receive leaves the
		/// field untouched.
		/// </summary>
		void ParseUserInfo (LitJson.JsonData receive, ref UserInfo info)
		{
			if (receive == null)
				return;
			
			info = new UserInfo ();

			info.viewerId = receive ["viewer_id"].ToInt ();
			info.battlePoint = receive ["battlePoint"].ToInt ();
			info.degreeId = receive ["degreeId"].ToInt ();
			info.emblemId = receive ["emblemId"].ToInt ();
			info.countryCode = receive ["country_code"].ToString ();
			info.rank = receive ["rank"].ToInt ();
			info.userName = receive ["userName"].ToString ();
			// Only exactly 1 counts as official; 0 or 2 give false.
			info.IsOfficialUser = receive ["isOfficial"].ToInt () == 1 ? true : false;
		}
	}
}
