using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard.RoomMatch
{
	/// <summary>The invitations the player received (on my page), one row per inviting friend.</summary>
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
				_rows.Add(row);
			}
			_dialog = UIManager.GetInstance().CreateDialogClose(false);
			_dialog.SetTitleLabel(Data.SystemText.Get("RoomBattle_0063"));
			_dialog.SetObj(gameObject);
			_dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
			_dialog.SetButtonText(Data.SystemText.Get("Common_0005"));
		}
	}
}
