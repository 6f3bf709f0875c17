/*
 * Runs the friends screen, where all four tab buttons go through Fetch. Fetch clears the rows,
 * shows the search field only on the search tab, and sends the matching info task for the three
 * list tabs. Its callback calls ShowList, which reads the answer from the Data stores and builds
 * one text row per player, with child buttons for the actions. Every action goes through Send,
 * which posts its task and then fetches the current tab again, so the list reflects the state
 * after each change. The search tab fetches nothing; OnClickSearch fills it.
 */
namespace Wizard.UIFriend
{
    using System.Collections.Generic;
    using Cute;
    using UnityEngine;

    /// <summary>
    /// The friends screen (UIManager.ViewScene.Friend) with four tabs: the friend list (each
    /// friend with a remove button Remove_(viewer id)), the applications received
    /// (Approve_(apply id), Reject_(apply id)), the applications sent (Cancel_(apply id)), and the
    /// search by player ID (SearchButton, then Apply_(viewer id) on the found player).
    /// </summary>
    public class FriendUI : UIBase
    {
        /// <summary>
        /// Search has no list task, so Fetch treats it as the case with nothing to fetch.
        /// </summary>
        private enum Tab
        {
            FriendList = 0,
            Receive = 1,
            Send = 2,
            Search = 3
        }

        [SerializeField]
        private GameObject _listRoot;

        [SerializeField]
        private UILabel _countLabel;

        [SerializeField]
        private UIButton FriendListTab;

        [SerializeField]
        private UIButton ReceiveTab;

        [SerializeField]
        private UIButton SendTab;

        [SerializeField]
        private UIButton SearchTab;

        [SerializeField]
        private UIInput _searchInput;

        [SerializeField]
        private UIButton SearchButton;

        /// <summary>
        /// Rows of the shown list. The action buttons are children of their row, so destroying a
        /// row also removes its buttons.
        /// </summary>
        private readonly List<GameObject> _rows = new List<GameObject>();

        /// <summary>
        /// Fetch, ShowList and the answer callbacks all read this, so it must be set before Fetch
        /// is called.
        /// </summary>
        private Tab _tab;

        public override void onFirstStart()
        {
            IsShowFooterMenu = true;
            // The top bar and all bindings are made once, on first start; onOpen only resets the
            // tab and fetches.
            UIManager.GetInstance().CreateTopBar(base.gameObject, Data.SystemText.Get("Friend_0001"), UIManager.ViewScene.MyPage, true, null);
            EventDelegate.Set(FriendListTab.onClick, delegate
            {
                ChangeTab(Tab.FriendList);
            });
            EventDelegate.Set(ReceiveTab.onClick, delegate
            {
                ChangeTab(Tab.Receive);
            });
            EventDelegate.Set(SendTab.onClick, delegate
            {
                ChangeTab(Tab.Send);
            });
            EventDelegate.Set(SearchTab.onClick, delegate
            {
                ChangeTab(Tab.Search);
            });
            EventDelegate.Set(SearchButton.onClick, OnClickSearch);
            base.onFirstStart();
        }

        protected override void onOpen()
        {
            base.onOpen();
            // Every opening starts on the friend list, whichever tab was shown before.
            _tab = Tab.FriendList;
            Fetch(delegate
            {
                // The scene is reported ready only after the friend list answer arrives and its
                // rows are built.
                UIManager.GetInstance().OnReadyViewScene(true);
            });
        }

        private void ChangeTab(Tab tab)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            _tab = tab;
            // onFinish is null because the scene is already ready by the time a tab can be
            // pressed.
            Fetch(null);
        }

        /// <summary>Fetches the tab's list and shows it.</summary>
        private void Fetch(System.Action onFinish)
        {
            ClearRows();
            // The search field and button are visible only on the search tab; the other tabs hide
            // them before their request.
            _searchInput.gameObject.SetActive(_tab == Tab.Search);
            SearchButton.gameObject.SetActive(_tab == Tab.Search);
            BaseTask baseTask = null;
            switch (_tab)
            {
            case Tab.FriendList:
            {
                FriendInfoTask friendInfoTask = new FriendInfoTask();
                friendInfoTask.SetParameter();
                baseTask = friendInfoTask;
                break;
            }
            case Tab.Receive:
            {
                ReceiveFriendApplyInfoTask receiveFriendApplyInfoTask = new ReceiveFriendApplyInfoTask();
                receiveFriendApplyInfoTask.SetParameter();
                baseTask = receiveFriendApplyInfoTask;
                break;
            }
            case Tab.Send:
            {
                SendFriendApplyInfoTask sendFriendApplyInfoTask = new SendFriendApplyInfoTask();
                sendFriendApplyInfoTask.SetParameter();
                baseTask = sendFriendApplyInfoTask;
                break;
            }
            }
            // Only the search tab leaves baseTask null. In that case the count label is emptied
            // and onFinish runs at once, with no request.
            if (baseTask == null)
            {
                _countLabel.text = string.Empty;
                onFinish?.Invoke();
                return;
            }
            // The rows are built in the Connect callback, after the answer has been stored where
            // ShowList reads it.
            StartCoroutine(Toolbox.NetworkManager.Connect(baseTask, delegate
            {
                ShowList();
                onFinish?.Invoke();
            }));
        }

        private void ShowList()
        {
            // Cleared again here so that rows built from an earlier answer do not remain under
            // this one.
            ClearRows();
            switch (_tab)
            {
            case Tab.FriendList:
                // The count reads held/maximum, for example 12/30.
                _countLabel.text = Data.FriendInfo.data.friendCount + "/" + Data.FriendInfo.data.friendMaxCount;
                foreach (UserFriend friend in Data.FriendInfo.data.friendList)
                {
                    GameObject row = AddRow("Friend_" + friend.viewer_id, friend);
                    UserFriend target = friend;
                    // Removing a friend sends the reject task with the friend's viewer id, whereas
                    // the received-application buttons use the apply id.
                    AddButton(row, "Remove_" + friend.viewer_id, delegate
                    {
                        Send(CreateRejectTask(target.viewer_id));
                    });
                }
                break;
            case Tab.Receive:
                // The received tab shows only the number of applications, with no maximum.
                _countLabel.text = Data.ReceiveFriendApplyInfo.data.applyList.Count.ToString();
                foreach (FriendApply apply in Data.ReceiveFriendApplyInfo.data.applyList)
                {
                    GameObject receiveRow = AddRow("ReceiveApply_" + apply.apply_id, apply.user);
                    // Captured per row so each button acts on its own application.
                    int applyId = apply.apply_id;
                    AddButton(receiveRow, "Approve_" + applyId, delegate
                    {
                        FriendApplyApproveTask friendApplyApproveTask = new FriendApplyApproveTask();
                        friendApplyApproveTask.SetParameter(applyId);
                        Send(friendApplyApproveTask);
                    });
                    AddButton(receiveRow, "Reject_" + applyId, delegate
                    {
                        FriendApplyRejectTask friendApplyRejectTask = new FriendApplyRejectTask();
                        friendApplyRejectTask.SetParameter(applyId);
                        Send(friendApplyRejectTask);
                    });
                }
                break;
            case Tab.Send:
                // The sent tab shows the remaining applications against the maximum that can be
                // sent.
                _countLabel.text = Data.SendFriendApplyInfo.data.remainingApplyCount + "/" + Data.SendFriendApplyInfo.data.sendApplyMaxCount;
                foreach (FriendApply sentApply in Data.SendFriendApplyInfo.data.applyList)
                {
                    GameObject sentRow = AddRow("SendApply_" + sentApply.apply_id, sentApply.user);
                    int sentApplyId = sentApply.apply_id;
                    AddButton(sentRow, "Cancel_" + sentApplyId, delegate
                    {
                        FriendApplyCancelTask friendApplyCancelTask = new FriendApplyCancelTask();
                        friendApplyCancelTask.SetParameter(sentApplyId);
                        Send(friendApplyCancelTask);
                    });
                }
                break;
            }
        }

        private static FriendRejectTask CreateRejectTask(int viewerId)
        {
            FriendRejectTask friendRejectTask = new FriendRejectTask();
            friendRejectTask.SetParameter(viewerId);
            return friendRejectTask;
        }

        /// <summary>Sends a change and shows the tab again with the answer.</summary>
        private void Send(BaseTask task)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // Fetch runs only from the answer callback, so the tab is rebuilt from the state after
            // the change.
            StartCoroutine(Toolbox.NetworkManager.Connect(task, delegate
            {
                Fetch(null);
            }));
        }

        private void OnClickSearch()
        {
            int result;
            // Input that is not a whole number, including an empty field, is ignored with no sound
            // and no request.
            if (!int.TryParse(_searchInput.value, out result))
            {
                return;
            }
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            FriendUserSearchTask friendUserSearchTask = new FriendUserSearchTask();
            friendUserSearchTask.SetParameter(result);
            StartCoroutine(Toolbox.NetworkManager.Connect(friendUserSearchTask, delegate
            {
                // The previous rows are removed even when no player is found, so an unknown ID
                // leaves the list empty and only writes a log line.
                ClearRows();
                UserFriend user = Data.SearchUserInfo.data.user;
                if (user == null)
                {
                    Debug.Log("[Friend] no player " + result);
                    return;
                }
                GameObject row = AddRow("Found_" + user.viewer_id, user);
                // After the application is sent, Send fetches the search tab again, which clears
                // the found row.
                AddButton(row, "Apply_" + user.viewer_id, delegate
                {
                    FriendApplySendTask friendApplySendTask = new FriendApplySendTask();
                    friendApplySendTask.SetParameter(user.viewer_id);
                    Send(friendApplySendTask);
                });
            }));
        }

        private void ClearRows()
        {
            for (int i = 0; i < _rows.Count; i++)
            {
                Object.Destroy(_rows[i]);
            }
            _rows.Clear();
        }

        private GameObject AddRow(string name, UserFriend user)
        {
            GameObject gameObject = new GameObject(name);
            gameObject.transform.parent = _listRoot.transform;
            // Rows stack downwards 100 units apart by their place in _rows, so the first row of
            // each list sits at 0.
            gameObject.transform.localPosition = new Vector3(0f, -100f * _rows.Count, 0f);
            gameObject.transform.localScale = Vector3.one;
            gameObject.AddComponent<UILabel>().text = string.Format("{0}  ID:{1}  Rank {2}", user.name, user.viewer_id, user.rank);
            _rows.Add(gameObject);
            Debug.Log("[Friend] " + _tab + ": " + user.name + " (" + user.viewer_id + ")");
            return gameObject;
        }

        private static void AddButton(GameObject row, string name, EventDelegate.Callback onClick)
        {
            GameObject gameObject = new GameObject(name);
            gameObject.transform.parent = row.transform;
            gameObject.transform.localScale = Vector3.one;
            // Each action button is named after its action and id, such as Approve_ followed by
            // the apply id, and its click is bound with EventDelegate.Set.
            EventDelegate.Set(gameObject.AddComponent<UIButton>().onClick, onClick);
        }
    }
}
