namespace Wizard.UIFriend
{
    using System.Collections.Generic;
    using UnityEngine;
    using Wizard.UIFriend.Friend;

    /// <summary>Dialog contents that show one player (name, rank, ID) and a question about them.</summary>
    public class FriendDataDialog : MonoBehaviour
    {
        [SerializeField]
        private UILabel _nameLabel;

        [SerializeField]
        private UILabel _rankLabel;

        [SerializeField]
        private UILabel _idLabel;

        [SerializeField]
        private UILabel _messageLabel;

        [SerializeField]
        private UITexture _emblemTexture;

        /// <summary>
        /// Shows player; textId is the system text of the question. loadedList holds the emblem
        /// images already loaded by the caller.
        /// </summary>
        public void SetPlayerData(List<string> loadedList, PlayerData player, string textId)
        {
            _nameLabel.text = player.Name;
            _rankLabel.text = player.Rank.ToString();
            _idLabel.text = player.ViewerId.ToString();
            _messageLabel.text = Data.SystemText.Get(textId, player.Name);
            Cute.ResourcesManager resourcesManager = Cute.Toolbox.ResourcesManager;
            string assetTypePath = resourcesManager.GetAssetTypePath(player.EmblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_S, true);
            if (loadedList != null && loadedList.Contains(resourcesManager.GetAssetTypePath(player.EmblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_S)))
            {
                _emblemTexture.mainTexture = resourcesManager.LoadObject<Texture>(assetTypePath, true, false);
            }
        }
    }
}
