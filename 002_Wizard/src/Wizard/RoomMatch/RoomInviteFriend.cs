using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard.RoomMatch
{
	using Wizard.UIFriend.Friend;

	/// <summary>
	/// The owner's invitation of a friend to the room: the friends are listed (RoomInviteDialog),
	/// one is invited, and until someone enters the invited friend shows greyed as the opponent.
	/// </summary>
	public class RoomInviteFriend
	{
		private const string INVITE_DIALOG_PREFAB = "Prefab/UI/Room/RoomInviteDialog";

		private readonly RoomBase _room;

		public RoomInviteFriend(RoomBase room)
		{
			_room = room;
			DialogList = new List<DialogBase>();
		}

		/// <summary>The invitation's dialogs, newest last.</summary>
		public List<DialogBase> DialogList { get; private set; }

		/// <summary>The friend invited (null while nobody is).</summary>
		public Wizard.UIFriend.Friend.PlayerData InviteFriend { get; set; }

		/// <summary>Lists the friends to invite.</summary>
		public void OnInviteFriendButton()
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			var task = new InviteGetFriendListTask();
			task.SetParameter();
			_room.StartCoroutine(Toolbox.NetworkManager.Connect(task, result => OpenFriendList(), null, null, true, false, true));
		}

		private void OpenFriendList()
		{
			var players = Data.FriendInfo.data.friendList.Select(friend =>
			{
				var player = new Wizard.UIFriend.Friend.PlayerData();
				player.ViewerId = friend.viewer_id;
				player.Name = friend.name;
				player.EmblemId = friend.emblem_id;
				player.DegreeId = friend.degree_id;
				player.Country = friend.country_code;
				player.Rank = friend.rank;
				return player;
			}).ToList();

			GameMgr.GetIns().GetPrefabMgrIns().Load(INVITE_DIALOG_PREFAB);
			GameObject listObj = Object.Instantiate(GameMgr.GetIns().GetPrefabMgrIns().Get(INVITE_DIALOG_PREFAB)) as GameObject;
			RoomInviteDialog inviteDialog = listObj.GetComponent<RoomInviteDialog>() ?? listObj.AddComponent<RoomInviteDialog>();
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetTitleLabel(Data.SystemText.Get("RoomBattle_0057"));
			dialog.SetObj(listObj);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
			dialog.SetButtonText(Data.SystemText.Get("Common_0005"));
			dialog.OnClose = () => DialogList.Remove(dialog);
			DialogList.Add(dialog);
			inviteDialog.Init(players, new List<string>(), _room, this);
		}

		/// <summary>The invitation is taken back.</summary>
		public void OnClickInviteCancel()
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_CANCEL);
			if (InviteFriend != null)
			{
				var task = new InviteCancelTask();
				task.SetParameter(InviteFriend.ViewerId, PlayerStaticData.UserViewerID);
				_room.StartCoroutine(Toolbox.NetworkManager.Connect(task, null, null, null, true, false, true));
			}
			InviteFriend = null;
			_room.OnInviteCancel();
		}

		/// <summary>Closes every dialog of the invitation.</summary>
		public void DialogAllClose()
		{
			foreach (DialogBase dialog in DialogList.ToList())
			{
				if (dialog != null)
				{
					dialog.Close();
				}
			}
			DialogList.Clear();
		}

		/// <summary>Shows the invited friend greyed as the coming opponent (or clears it).</summary>
		public void SetGrayEnemyInfo(Wizard.UIFriend.Friend.PlayerData friend, bool isGray)
		{
			if (!isGray || friend == null || friend.ViewerId == 0)
			{
				return;
			}
			var visitor = new RoomVisitor();
			visitor.ViewerId = friend.ViewerId;
			visitor.Name = friend.Name;
			visitor.Emblem = friend.EmblemId;
			visitor.Degree = friend.DegreeId;
			visitor.Country = friend.Country;
			visitor.Rank = friend.Rank;
			visitor.IsFriend = true;
			_room.StartCoroutine(_room.DisplayInviteFriendInfo(visitor));
		}
	}
}
