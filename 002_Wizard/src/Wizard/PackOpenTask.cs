/*
 * Opens card packs. SetParameter sends the parent and child gacha ids, the gacha type and the pack
 * number. On a normal status Parse reuses or creates Data.PackOpen.data and overwrites the user's
 * currency counts from user_crystal_count. It then records each drawn card, raises owned-card
 * counts in the data manager and stores the reward list.
 */
using System.Collections.Generic;
using LitJson;
using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard
{
    /// <summary>
    /// カードパック開封
    /// </summary>
    public class PackOpenTask : BaseTask
    {
        public PackOpenTask()
        {
            //Serverに送るtypeを選択する
            type = ApiType.Type.PackOpen;
        }

        /// <summary>
        /// All four values go unchanged into a new PackOpenTaskParam, which replaces any earlier
        /// Params.
        /// </summary>
        public void SetParameter(int parent_gacha_id, int gacha_id, int gacha_type, int pack_number)
        {
            PackOpenTaskParam param = new PackOpenTaskParam();
            param.parent_gacha_id = parent_gacha_id;
            param.gacha_id = gacha_id;
            param.gacha_type = gacha_type;
            param.pack_number = pack_number;
            this.Params = param;
        }

        public class PackOpenTaskParam : BaseParam
        {
            public int parent_gacha_id;
            public int gacha_id;
            public int gacha_type;
            public int pack_number;
        }

        protected override int Parse()
        {
            int ret = base.Parse();

            if (ret != NetworkDefine.NORMAL_API_RESPONSE)
            {
                return ret;
            }

            // The first call creates the detail and both lists; later calls clear them, so the
            // data always holds only the latest opening.
            if (Data.PackOpen.data == null)
            {
                Data.PackOpen.data = new PackOpenDetail();
                Data.PackOpen.data.pack_list = new List<CardPack>();
                Data.PackOpen.data.reward_list = new List<Reward>();
            }
            else
            {
                Data.PackOpen.data.pack_list.Clear();
                Data.PackOpen.data.reward_list.Clear();
            }

            Data.Load.data.user_crystal_count.total_crystal = ResponseData["data"]["user_crystal_count"]["total_crystal"].ToInt();
            Data.Load.data.user_crystal_count.free_crystal = ResponseData["data"]["user_crystal_count"]["free_crystal"].ToInt();
            // charge_crystal is read from the key "crystal"; the other fields use keys matching
            // their names.
            Data.Load.data.user_crystal_count.charge_crystal = ResponseData["data"]["user_crystal_count"]["crystal"].ToInt();
            Data.Load.data.user_crystal_count.red_ether = ResponseData["data"]["user_crystal_count"]["red_ether"].ToInt();
            Data.Load.data.user_crystal_count.rupy = ResponseData["data"]["user_crystal_count"]["rupy"].ToInt();

            JsonData packList = ResponseData["data"]["pack_list"];
            for (int i = 0; i < packList.Count; i++)
            {
                JsonData pack = packList[i];
                CardPack cardPack = new CardPack();
                cardPack.card_id = (int) pack["card_id"];
                cardPack.rarity = (int) pack["rarity"];
                Data.PackOpen.data.pack_list.Add(cardPack);
            }

            // A card not yet owned is added to the id list with count 1 and marked new; an owned
            // card's count goes up by 1. Two copies of a new card in one opening give 1 and then
            // 2, because the second copy takes the else path.
            foreach (CardPack cardPack in Data.PackOpen.data.pack_list)
            {
                if (!GameMgr.GetIns().GetDataMgrIns().GetUserOwnCardData().ContainsKey(cardPack.card_id))
                {
                    //未所持カード
                    GameMgr.GetIns().GetDataMgrIns().GetUserOwnCardIdList().Add(cardPack.card_id);
                    GameMgr.GetIns().GetDataMgrIns().GetUserOwnCardData().Add(cardPack.card_id, 1);
                    GameMgr.GetIns().GetDataMgrIns().GetAllPrm(cardPack.card_id).SetIsNew(true);
                }
                else
                {
                    //現在所持しているカード
                    GameMgr.GetIns().GetDataMgrIns().GetUserOwnCardData()[cardPack.card_id] =
                        GameMgr.GetIns().GetDataMgrIns().GetUserOwnCardData()[cardPack.card_id] + 1;
                }
            }

            // Each reward entry is turned into a Reward through its constructor and added in reply
            // order.
            JsonData rewardList = ResponseData["data"]["rewards"];
            for (int i = 0; i < rewardList.Count; i++)
            {
                Data.PackOpen.data.reward_list.Add(new Reward(rewardList[i]));
            }

            return ret;
        }
    }
}
