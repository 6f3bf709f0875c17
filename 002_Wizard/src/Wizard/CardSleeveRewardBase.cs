/*
 * Lays out up to four rewards of a product as sleeve and emblem items under a parent, reusing item
 * instances across calls. The rewards are trimmed, sorted sleeves first, and then every pooled
 * item is hidden. Each reward takes the next pooled item of its kind or a new clone of the
 * matching template; other types are skipped. Items can also be marked as already owned.
 */
using System.Collections.Generic;
using Cute;
using Wizard;
using Wizard.Scripts.Network.Data.TaskData.SleevePurchase;
using UnityEngine;

namespace Wizard
{
    public class CardSleeveRewardBase : MonoBehaviour
    {
        private const int MAX_VIEW_REWARD = 4;
        private List<CardSleeveRewardItem> _sleeveItemList = new List<CardSleeveRewardItem>();
        private List<CardSleeveRewardItem> _emblemItemList = new List<CardSleeveRewardItem>();

        [SerializeField] private CardSleeveRewardItem _sleeveItemOriginal;
        [SerializeField] private CardSleeveRewardItem _emblemItemOriginal;

        /// <summary>
        /// When set, each item shows its already-got state, read from the user's sleeve list or the
        /// emblem master.
        /// </summary>
        [SerializeField] private bool _enableAlreadyGetCheck;

        /// <summary>
        /// Example: rewards [Emblem A, Sleeve B, Sleeve C, Emblem D, Sleeve E] trim to [A,B,C,D]
        /// and sort to [B,C,A,D]; E is dropped before sorting. The result lists the shown items in
        /// that order.
        /// </summary>
        protected List<CardSleeveRewardItem> SetRewardItems(List<ShopCommonRewardInfo> infoList, GameObject parent)
        {
            var viewList = GetViewRewardList(infoList);

            var sortList = SortRewardList(viewList);

            HideAllItems();
            int iSleeve = 0;
            int iEmblem = 0;
            var resultList = new List<CardSleeveRewardItem>();
            for (int i = 0; i < sortList.Count; ++i)
            {
                CardSleeveRewardItem create = null;
                //内容物のタイプがSleeveEmblemしか想定しない
                switch ((Item.Id)sortList[i].Type)
                {
                    case Item.Id.Sleeve:
                        if (iSleeve < _sleeveItemList.Count)
                        {
                            create = _sleeveItemList[iSleeve];
                        }
                        else
                        {
                            // Only new clones go under the given parent; pooled items are not
                            // reparented.
                            create = NGUITools.AddChild(parent, _sleeveItemOriginal.gameObject).GetComponent<CardSleeveRewardItem>();
                            _sleeveItemList.Add(create);
                        }
                        if (_enableAlreadyGetCheck)
                        {
                            create.SetArleadyGetVisible(Data.Load.data.user_sleeve_list.Contains(sortList[i].DetailId));
                        }
                        iSleeve++;
                        break;
                    case Item.Id.Emblem:
                        if (iEmblem < _emblemItemList.Count)
                        {
                            create = _emblemItemList[iEmblem];
                        }
                        else
                        {
                            create = NGUITools.AddChild(parent, _emblemItemOriginal.gameObject).GetComponent<CardSleeveRewardItem>();
                            _emblemItemList.Add(create);
                        }
                        if (_enableAlreadyGetCheck)
                        {
                            var emblem = Data.Master.EmblemMgr.Get(sortList[i].DetailId);
                            create.SetArleadyGetVisible(emblem.IsAcquired);
                        }
                        iEmblem++;
                        break;
                    // create stays null, so the reward is neither shown nor returned.
                    default:
                        break;
                }
                if (create != null)
                {
                    create.gameObject.SetActive(true);
                    create.SetReward(sortList[i]);
                    resultList.Add(create);
                }
            }
            return resultList;
        }

        private List<ShopCommonRewardInfo> GetViewRewardList(List<ShopCommonRewardInfo> infoList)
        {
            var result = new List<ShopCommonRewardInfo>();
            for (var i = 0; i < infoList.Count; ++i)
            {
                if (i >= MAX_VIEW_REWARD)
                {
                    break;
                }
                result.Add(infoList[i]);

            }
            return result;
        }

        private List<ShopCommonRewardInfo> SortRewardList(List<ShopCommonRewardInfo> infoList)
        {
            var result = new List<ShopCommonRewardInfo>();
            result.AddRange(infoList.FindAll(info => { return info.Type == (int)Item.Id.Sleeve; }));
            result.AddRange(infoList.FindAll(info => { return info.Type == (int)Item.Id.Emblem; }));
            return result;
        }

        private void HideAllItems()
        {
            // The templates are hidden as well, so only the clones that are in use appear.
            _sleeveItemOriginal.gameObject.SetActive(false);
            _emblemItemOriginal.gameObject.SetActive(false);
            for (int i = 0; i < _sleeveItemList.Count; i++)
            {
                _sleeveItemList[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < _emblemItemList.Count; i++)
            {
                _emblemItemList[i].gameObject.SetActive(false);
            }
        }
    }
}
