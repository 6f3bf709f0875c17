/*
 * Shows the scrollable list of friends who can be invited to a room battle, and sends the invite.
 * Init stores the player list, the loaded list and the two room classes, then sets up a wrap
 * content whose indices run from 0 down to minus the last list index. _OnInitializeItem fills each
 * row from the negated index and wires the row's button to InviteFriendDialog with that list
 * index. The confirm dialog stores _choicePlayerIndex, which InviteConnect and InviteSuccessDialog
 * read afterwards. Each dialog is added to the invite class's DialogList, which also sets its
 * panel depth.
 */
namespace Wizard.RoomMatch
{
	using System.Collections.Generic;
	using System.Linq;
	using UIFriend.Friend;
	using UnityEngine;

	/// <summary>
	///
	/// UIWrapContent用 
	/// 
	/// フレンド対戦招待ダイアログ
	/// </summary>
	public class RoomInviteDialog : MonoBehaviour
	{
		// サーバーから送られてくる対戦ルールの数字
		// 通常対戦が 1
		public const int SERVER_ROOM_RULE_NORMAL = 1;
		// 2Pick対戦が 2
		public const int SERVER_ROOM_RULE_TWOPICK = 2;

		[SerializeField]
		protected UIWrapContent WrapContents;

		[SerializeField]
		protected WrapContentsScrollBarSize WrapScrollbarSize;

		[SerializeField]
		protected GameObject ScrollViewObject;

		[SerializeField]
		protected GameObject ScrollBarObject;

		[SerializeField]
		protected GameObject ScrollAreaObject;

		[SerializeField]
		protected GameObject _inviteCheckDialogPrefab;

		protected List<PlayerData> _playerList;
		protected List<string> _loadedList;
		protected RoomInviteFriend _roomInviteClass = null;
		protected RoomBase _roomUI = null;
		protected int _choicePlayerIndex;

		/// <summary>
		/// データの初期化
		/// </summary>
		/// <param name="inPlayerList">プレイヤーリスト</param>
		/// <param name="inLoadedList">プレイヤーのデータがロードされたか</param>
		/// <param name="inRoomUIClass">RoomUIクラスの参照</param>
		/// <param name="inRoomInviteClass">RoomInviteFriendクラスの参照</param>
		public void Init(List<PlayerData> inPlayerList, List<string> inLoadedList, RoomBase inRoomUIClass, RoomInviteFriend inRoomInviteClass)
		{

			_playerList = inPlayerList;
			_loadedList = inLoadedList;
			_roomUI = inRoomUIClass;
			_roomInviteClass = inRoomInviteClass;

			// Rows are filled lazily by this callback whenever the wrap content places an item.
			WrapContents.onInitializeItem = _OnInitializeItem;

			// 最大は0固定
			WrapContents.maxIndex = 0;

			// スクロールバーにコンテンツを伝える
			var scrollbar = ScrollBarObject.GetComponent<UIScrollBarWrapContent>();
			scrollbar.m_WrapContents = WrapContents;

			// Indices run negative, so with 3 players minIndex is -2 and realIndex takes 0, -1 and
			// -2, which map to list entries 0, 1 and 2.
			WrapContents.minIndex = -(_playerList.Count - 1);
			WrapScrollbarSize.ContentUpdate();
			WrapContents.SortBasedOnScrollMovement();

			// 表示領域とコンテンツの比較
			var viewPanel = ScrollViewObject.GetComponent<UIPanel>();
			// With 4 players and itemSize 100 the content is 400 tall. If the panel is taller than
			// that, the scroll bar and scroll area are hidden and the view is reset to its start.
			if (viewPanel.height > _playerList.Count * WrapContents.itemSize)
			{
				ScrollBarObject.SetActive(false);
				ScrollAreaObject.SetActive(false);
				ScrollViewObject.GetComponent<UIScrollView>().ResetPosition();
			}
			else
			{
				ScrollBarObject.SetActive(true);
				ScrollAreaObject.SetActive(true);
			}

			// リストの先頭に合わせる
			ScrollBarObject.GetComponent<UIScrollBar>().value = 0.0f;
		}

		/// <summary>
		///	WrapContentsの初期化
		/// </summary>
		/// <param name="go"></param>
		/// <param name="wrapIndex"></param>
		/// <param name="realIndex"></param>
		protected void _OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
		{
			// WrapContentsの仕様で新しい順番のindex値が引数で渡されてくる
			// リストの件数をオーバーしてたらダミーとして扱う
			var setIndex = realIndex * (-1);

			// setIndex is the negated realIndex. Any value outside 0 to Count-1 turns the row into
			// a blank dummy.
			go.name = setIndex.ToString();
			var childs = go.GetComponentsInChildren<Transform>(true);
			// GetComponentsInChildren includes the row's own transform, so a dummy row is
			// deactivated together with all its children.
			if (setIndex >= _playerList.Count || setIndex < 0)
			{
				foreach (var child in childs)
				{
					child.gameObject.SetActive(false);
				}
			}
			else
			{
				foreach (var child in childs)
				{
					child.gameObject.SetActive(true);
				}

				var playerPrefab = go.transform.GetComponent<RoomInviteFriendColum>();
				playerPrefab.SetPlayerData(_playerList[setIndex], _loadedList);

				// 選択した時に情報と招待確認を表示
				var callEvent = new EventDelegate(this, nameof(InviteFriendDialog));
				// Parameter 0 is InviteFriendDialog's index argument. It is bound to this row's
				// list index, so a click opens the dialog for the right player.
				var para = callEvent.parameters[0];
				para.value = setIndex;

				var prefab = go.GetComponent<RoomInviteFriendColum>();
				// Rows are recycled as the list scrolls. Clearing first stops a reused row from
				// also firing the handler of the player it showed before.
				prefab.ButtonObject.onClick.Clear();
				prefab.ButtonObject.onClick.Add(callEvent);

				// 最下段のアンダーラインの非表示
				if (setIndex + 1 == _playerList.Count)
				{
					// Only the row for the last list entry hides its underline.
					playerPrefab.UnderLineObject.SetActive(false);
				}
				else
				{
					playerPrefab.UnderLineObject.SetActive(true);
				}
			}

		}

		/// <summary>
		/// 招待するかの確認ダイアログの表示
		/// </summary>
		/// <param name="inPlayerListIndex"></param>
		protected void InviteFriendDialog(int inPlayerListIndex)
		{

			// システムテキストのインスタンスを取得
			SystemText systemText = Data.SystemText;

			// 確認ダイアログの生成
			var dialogCheckObj = Instantiate(_inviteCheckDialogPrefab);
			// Kept so that InviteConnect and the success dialog know which player was chosen.
			_choicePlayerIndex = inPlayerListIndex;
			var comp = dialogCheckObj.GetComponent<Wizard.UIFriend.FriendDataDialog>();
			comp.SetPlayerData(_loadedList, _playerList[inPlayerListIndex], "RoomBattle_0060");

			var dialog = UIManager.GetInstance().CreateDialogClose(animation: false);
			dialog.SetTitleLabel(systemText.Get("Common_0021"));
			dialog.SetObj(dialogCheckObj);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
			dialog.SetButtonText(
				systemText.Get("RoomBattle_0058"),
				systemText.Get("Common_0005"), null);
			// Depth grows with the number of open dialogs. With one already open, this one gets
			// 100 and stacks above it.
			dialog.SetPanelDepth(_roomInviteClass.DialogList.Count * 100);

			// Sending the invite leaves this confirm dialog open; it is closed later through
			// DialogAllClose.
			dialog.onPushButton1 = InviteConnect;

			dialog.onPushButton2 = () =>
			{
				dialog.Close();
			};

			dialog.OnClose = () =>
			{
				// The dialog removes itself from DialogList when closed, keeping the count used
				// for depth accurate.
				_roomInviteClass.DialogList.Remove(dialog);
			};

			_roomInviteClass.DialogList.Add(dialog);
		}

		/// <summary>
		/// 招待する
		/// </summary>
		protected void InviteConnect()
		{
			var task = new InviteFriendTask();
			int rule = 1;
			// The Normal rule sends 1 to the server; any other rule sends 2.
			if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.Normal)
			{
				rule = SERVER_ROOM_RULE_NORMAL;
			}
			else
			{
				rule = SERVER_ROOM_RULE_TWOPICK;
			}
			task.SetParameter(_playerList[_choicePlayerIndex].ViewerId, rule, RoomBase.ConnectController.RoomID);
			// The request runs as a coroutine, and InviteSuccessDialog is called with its result
			// code.
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task,
				InviteSuccessDialog,
				null,
				null,
				true, false, true));
		}

		/// <summary>
		/// 招待に成功したらダイアログを表示
		/// </summary>
		/// <param name="inResult">結果パラメーター</param>
		protected void InviteSuccessDialog(Cute.NetworkTask.ResultCode inResult)
		{

			// システムテキストのインスタンスを取得
			SystemText systemText = Data.SystemText;

			var dialog = UIManager.GetInstance().CreateDialogClose(animation: false);
			dialog.SetTitleLabel(systemText.Get("Common_0021"));
			dialog.SetText(systemText.Get("RoomBattle_0061"), pLayLinkFreeSound: false);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialog.SetPanelDepth(_roomInviteClass.DialogList.Count * 100);

			dialog.OnClose = () =>
			{
				// Closing the success dialog records the invited friend and then closes every
				// dialog in DialogList, including the confirm dialog.
				_roomInviteClass.InviteFriend = _playerList[_choicePlayerIndex];
				_roomInviteClass.DialogAllClose();
			};

			// マッチしていない時は画面表示だけグレーアウトした対戦相手の情報を表示させる
			if (_roomUI.IsExistOppo == false)
			{
				// When no opponent is present yet, the invited friend is shown at once as
				// grayed-out opponent info.
				_roomInviteClass.InviteFriend = _playerList[_choicePlayerIndex];
				_roomInviteClass.SetGrayEnemyInfo(_playerList[_choicePlayerIndex], true);
			}

			// Added to the list so that depth and DialogAllClose include it.
			_roomInviteClass.DialogList.Add(dialog);
		}
	}
}
