/*
 * Fetches pack settings and rebuilds Data.PackInfo.dataList from pack_config_list. Each PackConfig
 * gets its title from CardSetNameMgr by parent_gacha_id, a detail text with escaped line breaks
 * turned into real ones, start and end dates, a sleeve id and its child gacha entries. Child
 * entries that carry both item_id and item_number also update the ticket count in
 * PlayerStaticData.
 */
using LitJson;

namespace Wizard
{
    /// <summary>
    /// パック数等の情報を取得する
    /// </summary>
    public class PackInfoTask : BaseTask
    {
        public bool isNewCardPack; 
        public PackInfoTask()
        {
            //Serverに送るtypeを選択する
            type = ApiType.Type.PackInfo;
        }

        public void SetParameter()
        {
            PackInfoTaskParam param = new PackInfoTaskParam();
            this.Params = param;
        }

        /// <summary>
        /// The list is cleared only after a normal status, so a failed call keeps the old pack
        /// list.
        /// </summary>
        protected override int Parse()
        {
            int ret = base.Parse();

            if (ret != NetworkDefine.NORMAL_API_RESPONSE)
            {
                return ret;
            }

            // Clearing first makes each parse replace the list instead of adding to it.
            Data.PackInfo.dataList.Clear();
            JsonData packConfigList = ResponseData["data"]["pack_config_list"];
            for (int i = 0; i < packConfigList.Count; i++)
            {
                JsonData packConfig = packConfigList[i];
                PackConfig config = new PackConfig();
                // These explicit casts on JsonData need the value to be stored as an int.
                config.parent_gacha_id = (int) packConfig["parent_gacha_id"];
                config.gacha_type = (int) packConfig["gacha_type"];
                // The title lookup uses the id as a string; for example, parent_gacha_id 10001 is
                // looked up as "10001".
                config.gacha_title = Data.Master.CardSetNameMgr.Get(config.parent_gacha_id.ToString()).LongName;

                string gachaDetail = packConfig["gacha_detail"].ToString();
                // "\\n" in C# is the two characters backslash and n. For example, the text
                // Line1\nLine2 becomes two lines.
                config.gacha_detail = gachaDetail.Replace("\\n", "\n");
                config.commence_date = (string) packConfig["commence_date"];
                config.complete_date = (string) packConfig["complete_date"];
                // A config without sleeve_id gets DeckData.DEFAULT_SLEEVE_ID.
                if (packConfig.Keys.Contains("sleeve_id"))
                {
                    config._sleeve_id = packConfig["sleeve_id"].ToInt();
                }
                else
                {
                    config._sleeve_id = DeckData.DEFAULT_SLEEVE_ID;
                }

                JsonData detailList = packConfig["child_gacha_info"];
                for (int j = 0; j < detailList.Count; j++)
                {
                    JsonData detail = detailList[j];
                    PackChildGachaInfo childGacha = new PackChildGachaInfo();
                    childGacha.gacha_id = (int) detail["gacha_id"];
                    childGacha.type_detail = (int) detail["type_detail"];
                    childGacha.cost = (int) detail["cost"];
                    childGacha.count = (int) detail["count"];

                    // item_number is read only when item_id is present, so an item_number alone is
                    // ignored.
                    if (detail.Keys.Contains("item_id"))
                    {
                        childGacha.item_id = (string) detail["item_id"];
                        if (detail.Keys.Contains("item_number"))
                        {
                            PlayerStaticData.UpdatePackTicketNum(childGacha.item_id, (int)detail["item_number"]);
                        }
                    }

                    // When is_daily_single is absent, the entry counts as not daily-single.
                    if (detail.Keys.Contains("is_daily_single"))
                    {
                        childGacha.is_daily_single = (bool)detail["is_daily_single"];
                    }
                    else
                    {
                        childGacha.is_daily_single = false;
                    }

                    // Each child entry is added to its parent config, and the config is added to
                    // the shared list after all its children.
                    config.child_gacha_info.Add(childGacha);
                }

                Data.PackInfo.dataList.Add(config);
            }
            
            return ret;
        }

        public class PackInfoTaskParam : BaseParam
        {
        }
    }
}
