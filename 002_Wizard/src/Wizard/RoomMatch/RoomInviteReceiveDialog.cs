using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard.RoomMatch
{
	/// <summary>The invitations the player received (on my page), one row per inviting friend; a row chosen accepts it.</summary>
	public class RoomInviteReceiveDialog : MonoBehaviour
	{
		private readonly List<GameObject> _rows = new List<GameObject>();
		private DialogBase _dialog;

		public MyPageUINew MyPageUINewClass { get; set; }

		/// <summary>Fetches and shows the invitations.</summary>
		public void SetFriendList()
		{
			var task = new InviteGetListTask();
			task.SetParameter();
			StartCoroutine(Toolbox.NetworkManager.Connect(task, result => ShowList(), null, null, true, false, true));
		}

		private void ShowList()
		{
			foreach (GameObject row in _rows)
			{
				Destroy(row);
			}
			_rows.Clear();
			foreach (UserFriend friend in Data.FriendInfo.data.friendList)
			{
				var row = new GameObject("Invite_" + friend.viewer_id);
				row.transform.parent = transform;
				row.transform.localScale = Vector3.one;
				row.AddComponent<UILabel>().text = friend.name;
				int viewerId = friend.viewer_id;
				EventDelegate.Set(row.AddComponent<UIButton>().onClick, () => Accept(viewerId));
				_rows.Add(row);
			}
			_dialog = UIManager.GetInstance().CreateDialogClose(false);
			_dialog.SetTitleLabel(Data.SystemText.Get("RoomBattle_0063"));
			_dialog.SetObj(gameObject);
			_dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
			_dialog.SetButtonText(Data.SystemText.Get("Common_0005"));
		}

		/// <summary>Accepts the friend's invitation and enters its room as a visitor, as the room number entry does.</summary>
		private void Accept(int friendViewerId)
		{
			var task = new InviteAcceptTask();
			task.SetParameter(friendViewerId);
			StartCoroutine(Toolbox.NetworkManager.Connect(task, result =>
			{
				MyPageUINewClass.StartCoroutine(MyPageUINewClass.JoinRoom(RoomConnectController.eMODE.VISITOR, Data.InviteFriendBattle.Rule, Data.InviteFriendBattle.RoomId, false, true));
				_dialog.Close();
			}, null, null, true, false, true));
		}
	}
}
