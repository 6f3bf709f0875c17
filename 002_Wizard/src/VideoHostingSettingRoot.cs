using UnityEngine;

/// <summary>
/// The first page of the video hosting settings: one button for the recording settings and one
/// for the live broadcast settings. Each opens its settings in place of this dialog.
/// </summary>
public class VideoHostingSettingRoot : MonoBehaviour
{
	[SerializeField]
	private UIButton _buttonRecord;
	[SerializeField]
	private UILabel _labelRecord;
	[SerializeField]
	private UIButton _buttonPublish;
	[SerializeField]
	private UILabel _labelPublish;

	/// <summary>The dialog this page is shown in.</summary>
	private DialogBase _parent;

	private void Start()
	{
		Wizard.SystemText systemText = Wizard.Data.SystemText;
		_labelRecord.text = systemText.Get("VideoHosting_0002");
		_labelPublish.text = systemText.Get("VideoHosting_0003");
		_buttonRecord.onClick.Clear();
		_buttonRecord.onClick.Add(new EventDelegate(OnPushRecord));
		_buttonPublish.onClick.Clear();
		_buttonPublish.onClick.Add(new EventDelegate(OnPushPublish));
	}

	public void SetParent(DialogBase dialog)
	{
		_parent = dialog;
	}

	private void OnPushRecord()
	{
		OpenSetting(Wizard.Dialog.Setting.SettingBase.Type.VIDEOHOSTING_SETTING_RECORD);
	}

	private void OnPushPublish()
	{
		OpenSetting(Wizard.Dialog.Setting.SettingBase.Type.VIDEOHOSTING_SETTING_PUBLISH);
	}

	private void OpenSetting(Wizard.Dialog.Setting.SettingBase.Type type)
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		if (_parent != null)
		{
			_parent.CloseWithoutSelect();
		}
		DialogBase dialog = UIManager.GetInstance().createSetting(type);
		dialog.SetTitleLabel(VideoHostingUtil.GetVideoHostingSettingTitle());
	}
}
