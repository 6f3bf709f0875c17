/*
 * Fetches the replay list. The data value is read as an array, and each element becomes a
 * ReplayInfoItem in a new list in Data.ReplayInfo.Items.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    ///     リプレイリスト
    /// </summary>
    public class ReplayInfoTask : BaseTask
    {
        public ReplayInfoTask()
        {
            //Serverに送るtypeを選択する
            type = ApiType.Type.ReplayInfo;
        }

        public void SetParameter()
        {
            ReplayInfoTaskParam param = new ReplayInfoTaskParam();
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
            Data.ReplayInfo.Items = new List<ReplayInfoItem>();
            // An empty array still leaves Items as a new empty list.
            for (int i = 0; i < ResponseData["data"].Count; i++)
            {
                JsonData battleData = ResponseData["data"][i];
                // is_win is true only when its string form is exactly "1". battle_start_time goes
                // through DateTime.Parse, which throws on an unreadable string and stops the loop.
                Data.ReplayInfo.Items.Add(new ReplayInfoItem()
                {
                    battle_type = battleData["battle_type"].ToInt(),
                    battle_id = battleData["battle_id"].ToLong(),
                    opponent_name = battleData["opponent_name"].ToString(),
                    class_id = battleData["class_id"].ToInt(),
                    opponent_class_id = battleData["opponent_class_id"].ToInt(),
                    opponent_country_code = battleData["opponent_country_code"].ToString(),
                    opponent_emblem_id = battleData["opponent_emblem_id"].ToString(),
                    opponent_degree_id = battleData["opponent_degree_id"].ToString(),
                    is_win = battleData["is_win"].ToString().Equals("1") ? true : false,
                    battle_start_time = DateTime.Parse(battleData["battle_start_time"].ToString())
                });
            }

            return ret;
        }

        public class ReplayInfoTaskParam : BaseParam
        {
        }
    }
}
