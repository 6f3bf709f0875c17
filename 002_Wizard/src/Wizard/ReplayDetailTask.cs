/*
 * Fetches one replay by viewer id and battle id. On a normal status it replaces
 * Data.ReplayBattleInfo with a ReplayDetail built from the data object.
 */
using LitJson;

namespace Wizard
{
    /// <summary>
    ///     リプレイ情報
    /// </summary>
    public class ReplayDetailTask : BaseTask
    {
        public ReplayDetailTask()
        {
            //Serverに送るtypeを選択する
            type = ApiType.Type.ReplayDetail;
        }

        public void SetParameter(int viewerId, long battleId)
        {
            ReplayDetailTaskParam param = new ReplayDetailTaskParam();
            param.viewer_id = viewerId;
            param.battle_id = battleId;
            this.Params = param;
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != NetworkDefine.NORMAL_API_RESPONSE)
            {
                return ret;
            }

            //データを整形して格納
            JsonData data = ResponseData["data"];
            Data.ReplayBattleInfo = new ReplayDetail(data);

            return ret;
        }

        public class ReplayDetailTaskParam : BaseParam
        {
            public int viewer_id;

            /// <summary>
            /// battle_id is a long, matching the long parameter of SetParameter.
            /// </summary>
            public long battle_id;
        }
    }
}
