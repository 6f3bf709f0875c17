/*
 * Requests the player's owned leader skins and, on a successful response, marks each matching skin
 * in the class character master data as acquired.
 */
using System;

using LitJson;

using Cute;

namespace Wizard
{
	/// <summary>
	/// リーダースキン取得API
	/// </summary>
	public class LeaderSkinInfoTask : BaseTask
	{
		public LeaderSkinInfoTask()
		{
			type = ApiType.Type.LeaderSkinInfo;
		}

		public void SetParameter()
		{
			Params = new BaseParam();
		}

		protected override int Parse()
		{
			int status = base.Parse();
			// Status 1 is success; any other status is returned unchanged and nothing is marked.
			if (status != 1)
			{
				return status;
			}

			// レスポンスデータの取得
			JsonData leaderSkinArray = ResponseData["data"]["user_leader_skin_ids"];

			// 取得したスキンIDに対応するスキンを所持済みにする
			for(int i = 0; i < leaderSkinArray.Count; ++i)
			{
				int leaderSkinId = leaderSkinArray[i].ToInt();
				ClassCharacterMasterData dmClassLeaderSkin = GameMgr.GetIns().GetDataMgrIns().GetCharaPrmBySkinId(leaderSkinId);
				// Skin ids with no master data entry are skipped.
				if (dmClassLeaderSkin != null)
				{
					dmClassLeaderSkin.Acquired();
				}
			}

			return status;
		}
	}
}
