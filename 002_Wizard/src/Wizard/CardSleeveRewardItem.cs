/*
 * Draws one reward: the texture comes from its image path and the label from its detail name, each
 * only when assigned. A toggle shows the already-got label and greys the texture.
 */
using Cute;
using UnityEngine;

namespace Wizard
{
    public class CardSleeveRewardItem : MonoBehaviour
    {
        [SerializeField] private UITexture _rewardTexture;
        [SerializeField] private UILabel   _rewardLabel;
        [SerializeField] private UILabel _alreadyGetLabel;

        public UITexture RewardTexture
        {
            get
            {
                return _rewardTexture;
            }
        }

        public ShopCommonRewardInfo Info { get; private set; }

        public void SetReward(ShopCommonRewardInfo rewardInfo)
        {
            // Info is stored even when neither the texture nor the label is assigned.
            Info = rewardInfo;
            if (RewardTexture != null)
            {
                var path = ShopCommonUtility.GetRewardImagePath(rewardInfo, true);
                RewardTexture.mainTexture = ResourcesManager.LoadObject<Texture>(path);
            }

            if (_rewardLabel != null)
            {
                _rewardLabel.text = ShopCommonUtility.GetRewardDetailName(rewardInfo);
            }
        }

        /// <summary>
        /// With no already-got label assigned, the texture is not greyed either.
        /// </summary>
        public void SetArleadyGetVisible(bool visible)
        {
            if (_alreadyGetLabel == null)
            {
                return;
            }
            _alreadyGetLabel.gameObject.SetActive(visible);
            if (RewardTexture != null)
            {
                UIManager.SetObjectToGrey(RewardTexture.gameObject, visible);
            }
        }
    }
}
