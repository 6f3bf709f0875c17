/*
 * Requests the reward for one achievement stage and, on an OK reply, refreshes the shared mission
 * data and the user's currency totals. SetParameter is the only place the achievement type and
 * level go into Params, so it must run before the request is sent.
 */
using System;
using LitJson;


namespace Wizard
{
    public class AchievementReceiveRewardTask : BaseTask
    {
        public AchievementReceiveRewardTask()
            : base()
        {
            type = ApiType.Type.AchievementReceiveReward;
        }

        public void SetParameter(int achievement_type, int level)
        {
            AchievementReceiveRewardTaskParam p = new AchievementReceiveRewardTaskParam();
            p.achievement_type = achievement_type;
            p.level = level;

            Params = p;
        }


        /// <summary>
        /// Replaces Data.MissionInfo.data wholesale from the reply's data object. It then copies
        /// three currency fields into the existing Data.Load.data.user_crystal_count, so that
        /// object must already exist; LoadTask creates it.
        /// </summary>
        protected override int Parse()
        {
            //--------------------------------------
            // パース
            //--------------------------------------
            int state = base.Parse();
            // Any state other than OK returns before the mission or currency data is touched.
            if (state != (int)DataMgrBase.State.OK)
            {
                return state;
            }

            //--------------------------------------
            // アチーブメント・ミッション情報取得
            //--------------------------------------
            Data.MissionInfo.data = new MissionInfoDetail( ResponseData["data"] );

            //--------------------------------------
            // ユーザー通貨情報取得
            //--------------------------------------
			LitJson.JsonData user_crystal_count 			= ResponseData["data"]["user_crystal_count"];
            Data.Load.data.user_crystal_count.total_crystal	= user_crystal_count["total_crystal"].ToInt();
            Data.Load.data.user_crystal_count.red_ether		= user_crystal_count["red_ether"].ToInt();
            Data.Load.data.user_crystal_count.rupy			= user_crystal_count["rupy"].ToInt();

            return state;
        }

        public class AchievementReceiveRewardTaskParam : BaseParam
        {
            //---------------------------------------
            // 報酬受け取りを要求したアチーブメントのタイプと段階
            //---------------------------------------
			public int achievement_type;
			public int level;
        }
    }
}
