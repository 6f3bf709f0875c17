using UnityEngine;
using Cute;

namespace Wizard
{
	/// <summary>
	/// The account transfer menu. At the title it offers to take over an account with its
	/// transition code or a linked social account; from the game's settings it also sets the
	/// transition code of the account in use. Linking and the confirmations run on UIManager.
	/// </summary>
	public class AccountBase : MonoBehaviour
	{
		/// <summary>Which menu opens: the title's transfer menu or the social link menu.</summary>
		public enum DisplayType
		{
			TITLE,
			ACCOUNT_LINK,
		}

		/// <summary>The screen the menu was opened from.</summary>
		public enum TransitionOriginalScreen
		{
			None_Transition,
			TITLE,
			OTHER,
		}

		/// <summary>Characters of a transition code password.</summary>
		private const int PASSWORD_LENGTH = 16;

		/// <summary>Digits of a viewer id.</summary>
		private const int VIEWER_ID_LENGTH = 9;

		[SerializeField]
		private UIButton _publishCodeButton;

		[SerializeField]
		private UIButton _inputCodeButton;

		[SerializeField]
		private UIButton _socialAccountButton;

		[SerializeField]
		private UIButton _facebookButton;

		[SerializeField]
		private UILabel _publishCodeLabel;

		[SerializeField]
		private UILabel _inputCodeLabel;

		[SerializeField]
		private UILabel _socialAccountLabel;

		[SerializeField]
		private UILabel _facebookLabel;

		private DialogBase _dialog;
		private string _inputViewerId;

		/// <summary>
		/// Opens the menu in a dialog and returns the dialog.
		/// </summary>
		public DialogBase Init(DisplayType type, TransitionOriginalScreen from)
		{
			SystemText text = Data.SystemText;
			_dialog = UIManager.GetInstance().CreateDialogClose();
			_dialog.SetSize(DialogBase.Size.M);
			_dialog.SetTitleLabel(text.Get(type == DisplayType.ACCOUNT_LINK ? "Account_0082" : "Account_0001"));
			_dialog.SetObj(gameObject);
			_dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);

			// A code is set for the account in use, so only the Other menu's transfer menu offers it,
			// and only the title's takes another account over; the social link menu offers the links.
			_publishCodeButton.gameObject.SetActive(type == DisplayType.TITLE && from == TransitionOriginalScreen.OTHER);
			_inputCodeButton.gameObject.SetActive(type == DisplayType.TITLE && from == TransitionOriginalScreen.TITLE);
			_publishCodeLabel.text = text.Get("Account_0002");
			_inputCodeLabel.text = text.Get("Account_0003");
			_socialAccountLabel.text = text.Get("Account_0004");
			_facebookLabel.text = text.Get("Account_0037");

			UIEventListener.Get(_publishCodeButton.gameObject).onClick = OnClickPublishCode;
			UIEventListener.Get(_inputCodeButton.gameObject).onClick = OnClickInputCode;
			UIEventListener.Get(_socialAccountButton.gameObject).onClick = OnClickSocialAccount;
			UIEventListener.Get(_facebookButton.gameObject).onClick = OnClickFacebook;
			return _dialog;
		}

		/// <summary>Asks for a password and sets it as the transition code.</summary>
		private void OnClickPublishCode(GameObject button)
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			SystemText text = Data.SystemText;
			DialogBase input = UIManager.GetInstance().CreateInputDialogClose(PASSWORD_LENGTH, PASSWORD_LENGTH);
			input.SetTitleLabel(text.Get("Account_0005"));
			input.SetPanelDepth(3000);
			input.onPushButton1 = () =>
			{
				string password = input.InputAreaObjs.labels[0].text;
				PublistTransitionCode task = new PublistTransitionCode();
				task.SetParameter(password);
				UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(task, result =>
				{
					DialogBase done = UIManager.GetInstance().CreateDialogClose();
					done.SetSize(DialogBase.Size.M);
					done.SetTitleLabel(text.Get("Account_0005"));
					done.SetText(string.Format(text.Get("Account_0006"), Certification.ViewerId, password));
					done.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
					done.SetPanelDepth(3000);
				}));
			};
		}

		/// <summary>Asks for the viewer id and the password of the account to take over.</summary>
		private void OnClickInputCode(GameObject button)
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			SystemText text = Data.SystemText;
			DialogBase idInput = UIManager.GetInstance().CreateInputDialogClose(VIEWER_ID_LENGTH, VIEWER_ID_LENGTH, UIInput.KeyboardType.NumberPad);
			idInput.SetTitleLabel(text.Get("Account_0007"));
			idInput.SetPanelDepth(3000);
			idInput.onPushButton1 = () =>
			{
				_inputViewerId = idInput.InputAreaObjs.labels[0].text;
				DialogBase passwordInput = UIManager.GetInstance().CreateInputDialogClose(PASSWORD_LENGTH, PASSWORD_LENGTH);
				passwordInput.SetTitleLabel(text.Get("Account_0008"));
				passwordInput.SetPanelDepth(3000);
				passwordInput.onPushButton1 = () =>
				{
					GetGameDataByTransitionCode task = new GetGameDataByTransitionCode();
					task.SetParameter(_inputViewerId, passwordInput.InputAreaObjs.labels[0].text);
					UIManager uiManager = UIManager.GetInstance();
					uiManager.StartCoroutine(Toolbox.NetworkManager.Connect(task, uiManager.ShowAccountMagritionConfirmByTransferCode));
				};
			};
		}

		/// <summary>Signs in to the platform's social service and looks up its linked account.</summary>
		private void OnClickSocialAccount(GameObject button)
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			UIManager uiManager = UIManager.GetInstance();
			uiManager.PressedTransitongButton = (CuteNetworkDefine.ACCOUNT_TYPE)SocialServiceUtility.GetSocialServiceType();
			uiManager.DataTransfer();
		}

		/// <summary>Confirms leaving for Facebook's sign-in, then looks up its linked account.</summary>
		private void OnClickFacebook(GameObject button)
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			UIManager uiManager = UIManager.GetInstance();
			uiManager.PressedTransitongButton = CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK;
			uiManager.CreateOpenURLWindow(UIManager.UrlType.FACEBOOK);
		}
	}
}
