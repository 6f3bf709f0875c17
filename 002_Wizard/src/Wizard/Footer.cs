using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The menu bar under my page and the screens reached from it. Each button opens its my page
	/// menu: on my page it switches the menu in place, elsewhere it changes the scene to my page with
	/// that menu.
	/// </summary>
	public class Footer : MonoBehaviour
	{
		public enum FooterUI
		{
			MY_PAGE = 0,
			QUEST = 1,
			BATTLE = 2,
			ARENA = 3,
			CARD = 4,
			SHOP = 5,
			OTHER = 6
		}

		[SerializeField]
		public GameObject _footerMenuObj;

		[SerializeField]
		public UIButton[] _underButtons;

		[SerializeField]
		private UISprite[] _selectedSprites;

		[SerializeField]
		private GameObject _inviteIcon;

		private int _currentIndex;

		public int CurrentIndex => _currentIndex;

		private void Awake()
		{
			if (_underButtons == null)
			{
				return;
			}
			for (int i = 0; i < _underButtons.Length; i++)
			{
				if (_underButtons[i] == null)
				{
					continue;
				}
				int index = i;
				EventDelegate.Set(_underButtons[i].onClick, delegate
				{
					OnClickButton(index);
				});
			}
			if (_inviteIcon != null)
			{
				_inviteIcon.SetActive(false);
			}
		}

		private void OnClickButton(int index)
		{
			UIManager uIManager = UIManager.GetInstance();
			if (uIManager.IsLocked())
			{
				return;
			}
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			if (uIManager.IsCurrentScene(UIManager.ViewScene.MyPage) && MyPageUINew.GetInstance() != null)
			{
				if (index != _currentIndex)
				{
					MyPageUINew.GetInstance().ChangeMenu(index);
				}
				return;
			}
			UIManager.ChangeViewSceneParam changeViewSceneParam = new UIManager.ChangeViewSceneParam();
			changeViewSceneParam.MyPageMenuIndex = index;
			uIManager.ChangeViewScene(UIManager.ViewScene.MyPage, changeViewSceneParam);
		}

		/// <summary>Marks the button of the given menu as the current one.</summary>
		public void UpdateCurrentIndex(int index)
		{
			_currentIndex = index;
			if (_selectedSprites == null)
			{
				return;
			}
			for (int i = 0; i < _selectedSprites.Length; i++)
			{
				if (_selectedSprites[i] != null)
				{
					_selectedSprites[i].gameObject.SetActive(i == index);
				}
			}
		}

		public void SetButtonEnable(int index, bool isEnable)
		{
			_underButtons[index].isEnabled = isEnable;
		}

		public void ShowFooterMenu(bool isShow)
		{
			_footerMenuObj.SetActive(isShow);
		}

		/// <summary>Shows the mark that a friend has invited the player to a room.</summary>
		public void InviteIconDisp(bool isDisp)
		{
			if (_inviteIcon != null)
			{
				_inviteIcon.SetActive(isDisp);
			}
		}
	}
}
