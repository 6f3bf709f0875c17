using UnityEngine;

/// <summary>
/// The notice on broadcasting through the video site, shown before the video hosting settings
/// are first opened. Its dialog's OK button works once the player ticks the agreement; agreeing
/// is remembered and the settings open.
/// </summary>
public class VideoHostingNicoNicoNotification : MonoBehaviour
{
	[SerializeField]
	private UILabel _labelBody;
	[SerializeField]
	private UILabel _labelAgree;
	[SerializeField]
	private UIToggle _toggleAgree;

	/// <summary>The dialog this notice is shown in.</summary>
	private DialogBase _parent;

	private void Start()
	{
		Wizard.SystemText systemText = Wizard.Data.SystemText;
		_labelBody.text = systemText.Get("VideoHosting_0036");
		_labelAgree.text = systemText.Get("VideoHosting_0047");
		_toggleAgree.onChange.Clear();
		_toggleAgree.onChange.Add(new EventDelegate(UpdateOkButton));
		UpdateOkButton();
	}

	/// <summary>
	/// Takes the dialog's buttons: OK stays off until the agreement is ticked, so the notice,
	/// which is shown last, never leaves the dialog without a working button.
	/// </summary>
	public void SetParent(DialogBase dialog)
	{
		_parent = dialog;
		_parent.onPushButton1 = OnAgree;
		UpdateOkButton();
	}

	private void UpdateOkButton()
	{
		if (_parent != null)
		{
			_parent.SetButtonDisable(!_toggleAgree.value, false, false, false);
		}
	}

	private void OnAgree()
	{
		VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.NicoNicoNotificationAgreement, true);
		VideoHostingUtil.CreateVideoHostingSetting();
	}
}
