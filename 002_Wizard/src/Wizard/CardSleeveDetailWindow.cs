/*
 * Fills a sleeve product's detail window. The description comes from the product name with
 * newlines removed. Reward items are created under the grid through the base class, and the grid
 * is then repositioned to lay out those new children.
 */
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.SleevePurchase;

namespace Wizard {
    public class CardSleeveDetailWindow : CardSleeveRewardBase {
        [SerializeField] private UIGrid _rewardGrid = null;
        [SerializeField] private UILabel _labelDescription = null;

        public void SetData(SleeveProductInfo productInfo) {
            var systemText = Data.SystemText;
            _labelDescription.text = systemText.Get("Shop_0102", new string[] { productInfo.saleInfo.name.Replace("\n", string.Empty) });

            SetRewardItems(productInfo.rewardInfoList, _rewardGrid.gameObject);
            _rewardGrid.Reposition();
        }
    }
}
