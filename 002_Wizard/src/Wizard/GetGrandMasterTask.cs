/*
 * Fetches grand master progress into Data.Load.data.user_rank.grandMasterData. It sets
 * IsGrandMasterAvailability true when the reply's data object has entries and false when it is
 * empty.
 */
using System;
using LitJson;
using UnityEngine;

namespace Wizard
{
    public class GetGrandMasterTask : BaseTask
    {
        public GetGrandMasterTask()
            : base()
        {
            type = ApiType.Type.GrandMaster;
        }


        protected override int Parse()
        {
            int state = base.Parse();
            if (state != (int)DataMgrBase.State.OK)
            {
                return state;
            }

            // An empty data object changes only the flag; earlier targets and points stay as they
            // were.
            if (ResponseData["data"].Count != 0)
            {
                Data.Load.data.user_rank.grandMasterData.targetMasterPointOfMonth = ResponseData["data"]["monthly_promotion_point"].ToInt();
                Data.Load.data.user_rank.grandMasterData.targetMasterPointOfPeriod = ResponseData["data"]["period_promotion_point"].ToInt();

                // Writes by index into the existing period and masterPoint arrays, so they must
                // have at least as many slots as user_period_master_point has entries.
                for (int i = 0; i < ResponseData["data"]["user_period_master_point"].Count; i++)
                {
                    Data.Load.data.user_rank.grandMasterData.period[i] = ResponseData["data"]["user_period_master_point"][i]["ranking_period_id"].ToInt();
                    Data.Load.data.user_rank.grandMasterData.masterPoint[i] = ResponseData["data"]["user_period_master_point"][i]["master_point"].ToInt();
                }

                Data.Load.data.user_rank.grandMasterData.IsGrandMasterAvailability = true;
            }
            else
            {
                Data.Load.data.user_rank.grandMasterData.IsGrandMasterAvailability = false;
            }

            return state;
        }
    }
}
