/*
 * Shows the player's friends. CreateFriendList shows a centre loading indicator and starts a
 * friend info request. On success, OnFriendInfo closes the indicator, replaces the old rows and
 * writes the count label. Each row is a new label object built from Wizard.Data.FriendInfo.data,
 * not from the callback's result.
 */
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;

/// <summary>
/// The friend list shown in a dialog (UIManager.creatFriendList): fetches the player's friends
/// and lists each with their rank and whether they are online.
/// </summary>
public class FriendBase : MonoBehaviour
{
	[SerializeField]
	private GameObject _listRoot;

	[SerializeField]
	private UILabel _countLabel;

	private DialogBase _dialog;

	private readonly List<GameObject> _rows = new List<GameObject>();

	public void CreateFriendList(DialogBase dialog)
	{
		_dialog = dialog;
		UIManager.GetInstance().createInSceneCenterLoading();
		FriendInfoTask friendInfoTask = new FriendInfoTask();
		friendInfoTask.SetParameter();
		StartCoroutine(Toolbox.NetworkManager.Connect(friendInfoTask, OnFriendInfo));
	}

	private void OnFriendInfo(NetworkTask.ResultCode result)
	{
		UIManager.GetInstance().closeInSceneCenterLoading();
		for (int i = 0; i < _rows.Count; i++)
		{
			// Earlier rows are destroyed first, so repeated calls never stack duplicates; _rows
			// tracks only what this component created.
			Object.Destroy(_rows[i]);
		}
		_rows.Clear();
		FriendInfoDetail data = Wizard.Data.FriendInfo.data;
		if (_countLabel != null)
		{
			_countLabel.text = data.friendCount + "/" + data.friendMaxCount;
		}
		// When no list root is assigned, the rows go under this component's own object.
		GameObject parent = (_listRoot != null) ? _listRoot : base.gameObject;
		foreach (UserFriend friend in data.friendList)
		{
			GameObject gameObject = new GameObject("Friend_" + friend.viewer_id);
			gameObject.transform.parent = parent.transform;
			gameObject.transform.localScale = Vector3.one;
			// A rank 12 friend who is online shows their name followed by "  Rank 12  *". Offline
			// friends lack the trailing star.
			gameObject.AddComponent<UILabel>().text = string.Format("{0}  Rank {1}{2}", friend.name, friend.rank, friend.is_online ? "  *" : string.Empty);
			_rows.Add(gameObject);
		}
		Debug.Log("[FriendList] " + data.friendCount + "/" + data.friendMaxCount);
	}
}
