using UnityEngine;

/// <summary>
/// The on-screen controls of live broadcasting or recording, shown while either mode is on: the
/// play button starts the broadcast or recording, stops it while it runs and resumes it when it
/// was paused; the setting button opens the running one's menu, or the video hosting settings.
/// The HUD follows the states the site reports through VideoHostingUtil.
/// </summary>
public class VideoHostingHUD : MonoBehaviour
{
	public enum HUDMode
	{
		Recording,
		Publishing,
	}

	private enum State
	{
		Idle,
		Running,
		Paused,
	}

	/// <summary>Layer of the control buttons outside battle.</summary>
	public static readonly int CONTROLBUTTON_LAYER_DEFAULT = LayerMask.NameToLayer("SystemUI");

	/// <summary>Layer of the control buttons in battle, where they sit in front of the field.</summary>
	public static readonly int CONTROLBUTTON_LAYER_BATTLE = LayerMask.NameToLayer("FrontUI");

	private const string SPRITE_PLAY = "icon_button_rec_resume";
	private const string SPRITE_STOP = "icon_button_rec_end";

	[SerializeField]
	private GameObject _controlButtonRoot;
	[SerializeField]
	private UIButton _buttonPlay;
	[SerializeField]
	private UISprite _spritePlay;
	[SerializeField]
	private UIButton _buttonSetting;
	[SerializeField]
	private UILabel _labelStatus;
	[SerializeField]
	private Transform _faceCameraWindowLocator;
	[SerializeField]
	private UIButton _buttonFaceCameraAdjust;
	[SerializeField]
	private GameObject _faceCameraAdjustFrame;

	private HUDMode _mode = HUDMode.Recording;
	private State _state = State.Idle;
	private bool _isInitialized;
	private bool _isReqInitFromSystem;
	private bool _isFaceCameraAdjusting;
	private DialogBase _settingMenuDialog;

	private void Start()
	{
		_buttonPlay.onClick.Clear();
		_buttonPlay.onClick.Add(new EventDelegate(OnPushPlay));
		_buttonSetting.onClick.Clear();
		_buttonSetting.onClick.Add(new EventDelegate(OnPushSetting));
		_buttonFaceCameraAdjust.onClick.Clear();
		_buttonFaceCameraAdjust.onClick.Add(new EventDelegate(OnPushFaceCameraAdjust));
		_faceCameraAdjustFrame.SetActive(false);
		_isInitialized = true;
		Refresh();
	}

	/// <summary>Shows the HUD for a mode, in the state the site is in.</summary>
	public void Init(HUDMode mode)
	{
		_mode = mode;
		_state = ReadState();
		if (_isInitialized)
		{
			Refresh();
		}
	}

	/// <summary>Whether the HUD has set itself up (its first frame has run).</summary>
	public bool GetInitialized()
	{
		return _isInitialized;
	}

	/// <summary>
	/// The game made the HUD again after a restart that ended the last broadcast or recording: it
	/// starts from the site's present state.
	/// </summary>
	public void SetReqInitFromSystem(bool isReq)
	{
		_isReqInitFromSystem = isReq;
		if (_isReqInitFromSystem)
		{
			_state = ReadState();
			_isReqInitFromSystem = false;
			if (_isInitialized)
			{
				Refresh();
			}
		}
	}

	public void SetPushEnablePlay(bool isEnable)
	{
		_buttonPlay.isEnabled = isEnable;
	}

	public void SetPushEnableSetting(bool isEnable)
	{
		_buttonSetting.isEnabled = isEnable;
	}

	public void SetControlButtonLayer(int layer)
	{
		SetLayer(_controlButtonRoot.transform, layer);
	}

	/// <summary>Where the face camera's window sits by default.</summary>
	public Transform GetFaceCameraWindowLocator()
	{
		return _faceCameraWindowLocator;
	}

	/// <summary>Starts over the moving of the face camera window: not moving.</summary>
	public void InitFaceCameraAdjust()
	{
		_isFaceCameraAdjusting = false;
		_faceCameraAdjustFrame.SetActive(false);
	}

	public void EndFaceCameraAdjust()
	{
		_isFaceCameraAdjusting = false;
		_faceCameraAdjustFrame.SetActive(false);
	}

	/// <summary>Shows the switch that moves the face camera window (only while a broadcast shows the face camera).</summary>
	public void SetFaceCameraAdjustSwitchEnable(bool isEnable)
	{
		_buttonFaceCameraAdjust.gameObject.SetActive(isEnable);
	}

	/// <summary>Closes the running broadcast's or recording's menu when it is open.</summary>
	public void CloseSettingMenuDialog()
	{
		if (_settingMenuDialog != null)
		{
			_settingMenuDialog.Close();
			_settingMenuDialog = null;
		}
	}

	public void OnStartRecording()
	{
		SetState(HUDMode.Recording, State.Running);
	}

	public void OnFinishRecording()
	{
		SetState(HUDMode.Recording, State.Idle);
	}

	public void OnPauseRecording()
	{
		SetState(HUDMode.Recording, State.Paused);
	}

	public void OnResumeRecording()
	{
		SetState(HUDMode.Recording, State.Running);
	}

	public void OnStartPublishing()
	{
		SetState(HUDMode.Publishing, State.Running);
	}

	public void OnFinishPublishing()
	{
		SetState(HUDMode.Publishing, State.Idle);
		EndFaceCameraAdjust();
		SetFaceCameraAdjustSwitchEnable(false);
	}

	public void OnPausePublishing()
	{
		SetState(HUDMode.Publishing, State.Paused);
	}

	/// <summary>Starts, stops or resumes the broadcast or recording of the HUD's mode.</summary>
	private void OnPushPlay()
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		VideoHostingManager manager = SingletonMonoBehaviour<VideoHostingManager>.instance;
		if (!manager.IsVideoHostingSupported())
		{
			VideoHostingUtil.CreateDialogNotSupported();
			return;
		}
		if (_mode == HUDMode.Publishing)
		{
			if (!manager.IsPublising())
			{
				manager.StartPublishing();
			}
			else if (manager.IsPublishingPause())
			{
				manager.ResumePublishing();
			}
			else
			{
				manager.StopPublishing();
			}
		}
		else
		{
			if (!manager.IsRecording())
			{
				manager.StartRecording();
			}
			else if (manager.IsRecordingPause())
			{
				manager.ResumeRecording();
			}
			else
			{
				manager.StopRecording();
				VideoHostingUtil.CreateDialogStopRecording(VideoHostingUtil.CheckHUDSceneUploadEnable(VideoHostingUtil.GetHUDScene()), false);
			}
		}
	}

	/// <summary>While running, the mode's menu; otherwise the video hosting settings.</summary>
	private void OnPushSetting()
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		if (_state == State.Idle)
		{
			VideoHostingUtil.CreateVideoHostingSetting();
			return;
		}
		CloseSettingMenuDialog();
		Wizard.Dialog.Setting.SettingBase.Type type = (_mode == HUDMode.Publishing)
			? Wizard.Dialog.Setting.SettingBase.Type.VIDEOHOSTING_MENU_PUBLISH
			: Wizard.Dialog.Setting.SettingBase.Type.VIDEOHOSTING_MENU_RECORD;
		_settingMenuDialog = UIManager.GetInstance().createSetting(type);
	}

	private void OnPushFaceCameraAdjust()
	{
		_isFaceCameraAdjusting = !_isFaceCameraAdjusting;
		_faceCameraAdjustFrame.SetActive(_isFaceCameraAdjusting);
	}

	private State ReadState()
	{
		VideoHostingManager manager = SingletonMonoBehaviour<VideoHostingManager>.instance;
		if (_mode == HUDMode.Publishing)
		{
			if (!manager.IsPublising())
			{
				return State.Idle;
			}
			return manager.IsPublishingPause() ? State.Paused : State.Running;
		}
		if (!manager.IsRecording())
		{
			return State.Idle;
		}
		return manager.IsRecordingPause() ? State.Paused : State.Running;
	}

	private void SetState(HUDMode mode, State state)
	{
		_mode = mode;
		_state = state;
		if (_isInitialized)
		{
			Refresh();
		}
	}

	/// <summary>The play button shows stop while running; the status tells the mode and state.</summary>
	private void Refresh()
	{
		Wizard.SystemText systemText = Wizard.Data.SystemText;
		_spritePlay.spriteName = (_state == State.Running) ? SPRITE_STOP : SPRITE_PLAY;
		switch (_state)
		{
		case State.Running:
			_labelStatus.text = systemText.Get(_mode == HUDMode.Publishing ? "VideoHosting_0018" : "VideoHosting_0019");
			break;
		case State.Paused:
			_labelStatus.text = systemText.Get("VideoHosting_0020");
			break;
		default:
			_labelStatus.text = string.Empty;
			break;
		}
	}

	private static void SetLayer(Transform parent, int layer)
	{
		parent.gameObject.layer = layer;
		for (int i = 0; i < parent.childCount; i++)
		{
			SetLayer(parent.GetChild(i), layer);
		}
	}
}
