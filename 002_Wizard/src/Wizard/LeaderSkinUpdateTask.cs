/*
 * Sends a class id and a leader skin id. After a successful response, it makes that skin's
 * character the class's current character in DataMgr.
 */
using System;

using LitJson;

using Cute;

namespace Wizard
{
	/// <summary>
	/// リーダースキン設定API
	/// </summary>
	public class LeaderSkinUpdateTask : BaseTask
	{
		public class LeaderSkinUpdateTaskParam : BaseParam {
			public int class_id;
			public int leader_skin_id;
		}
		/// <summary>
		/// Kept from SetParameter so that Parse can read the ids that were sent; SetParameter must
		/// run before the response is parsed.
		/// </summary>
		private LeaderSkinUpdateTaskParam _param;

		public LeaderSkinUpdateTask()
		{
			type = ApiType.Type.LeaderSkinUpdate;

			_param = null;
		}

		/**
		 * @brief		パラメータ設定API
		 */
		public void SetParameter(int class_id, int leader_skin_id)
		{
			_param = new LeaderSkinUpdateTaskParam();
			_param.class_id = class_id;
			_param.leader_skin_id = leader_skin_id;
			Params = _param;
		}

		/**
		 * @brief		レスポンスをパース
		 */
		protected override int Parse()
		{
			int status = base.Parse();
			if (status != 1)
			{
				return status;
			}

			DataMgr dataMgr = GameMgr.GetIns().GetDataMgrIns();
			ClassCharacterMasterData charaPrm = dataMgr.GetCharaPrmBySkinId(_param.leader_skin_id);
			// Looks up the character for the sent skin id and stores its chara_id on the class
			// given by class_id.
			dataMgr.GetClassPrm(_param.class_id).SetCurrentCharaId(charaPrm.chara_id);
			return status;
		}
	}
}
