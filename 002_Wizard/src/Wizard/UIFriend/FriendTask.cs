namespace Wizard.UIFriend
{
    using System.Collections.Generic;
    using Cute;
    using UnityEngine;
    using Wizard.UIFriend.Friend;

    /// <summary>
    /// Sends a friend application to a player met in a room: asks first, sends it, and reports
    /// the outcome. Its dialogs are closed when the room closes its dialogs or starts a match.
    /// The room holds it as a serialized field.
    /// </summary>
    [System.Serializable]
    public class FriendTask
    {
        private const string FRIEND_DATA_DIALOG_PATH = "UI/layoutParts/FriendDataDialog";

        private readonly List<DialogBase> _dialogs = new List<DialogBase>();

        private bool _isStopped;

        /// <summary>Asks whether to apply to player; loadedList holds images loaded by the room.</summary>
        public void Init(PlayerData player, List<string> loadedList)
        {
            _isStopped = false;
            GameObject original = (GameObject)Resources.Load(FRIEND_DATA_DIALOG_PATH);
            FriendDataDialog component = Object.Instantiate(original).GetComponent<FriendDataDialog>();
            component.SetPlayerData(loadedList, player, "Friend_0004");
            DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose();
            dialogBase.SetTitleLabel(Data.SystemText.Get("Common_0021"));
            dialogBase.SetObj(component.gameObject);
            dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialogBase.onPushButton1 = delegate
            {
                Send(player);
            };
            AddDialog(dialogBase);
        }

        private void AddDialog(DialogBase dialog)
        {
            _dialogs.Add(dialog);
            dialog.OnClose = (System.Action)System.Delegate.Combine(dialog.OnClose, (System.Action)delegate
            {
                _dialogs.Remove(dialog);
            });
        }

        private void Send(PlayerData player)
        {
            FriendApplySendTask friendApplySendTask = new FriendApplySendTask();
            friendApplySendTask.SetParameter(player.ViewerId);
            UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(friendApplySendTask, delegate
            {
                if (_isStopped)
                {
                    return;
                }
                DialogBase dialog = UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Friend_0005", player.Name));
                AddDialog(dialog);
            }));
        }

        /// <summary>Closes every dialog this task opened.</summary>
        public void DialogDestroy()
        {
            foreach (DialogBase item in new List<DialogBase>(_dialogs))
            {
                if (item != null)
                {
                    item.CloseWithoutSelect();
                }
            }
            _dialogs.Clear();
        }

        /// <summary>Closes the dialogs and drops answers still to come (a match is starting).</summary>
        public void DialogStop()
        {
            _isStopped = true;
            DialogDestroy();
        }
    }
}
