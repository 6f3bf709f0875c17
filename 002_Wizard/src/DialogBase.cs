using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;

/// <summary>
/// The common dialog window that UIManager.CreateDialogClose copies: a title, a text, up to three
/// buttons laid out by SetButtonLayout, a close button and a background (fade) button. A button
/// plays its sound, sends its return message, runs its delegate and closes the dialog unless told
/// not to. Closing runs OnCloseStart, then OnClose, and destroys the window.
/// </summary>
public class DialogBase : MonoBehaviour
{
	public enum ButtonLayout
	{
		NONE = 0,
		OkBtn = 1,
		CloseBtn = 2,
		GrayBtn = 3,
		RedBtn = 4,
		YellowBtn = 5,
		DecisionBtn = 6,
		BackToTitleBtn = 7,
		BlueBtn_CancelBtn = 8,
		BlueBtn_GrayBtn = 9,
		RedBtn_CancelBtn = 10,
		BlueBtn_RedBtn = 11,
		BATTLE_MENU = 12
	}

	public enum Size
	{
		S = 0,
		M = 1,
		L = 2,
		XL = 3,
		BATTLE_LOG = 4,
		BATTLE_MENU = 5
	}

	public enum ButtonType
	{
		OK = 0,
		BackToTitle = 1
	}

	public enum KeyboardDialogSelect
	{
		Button1 = 0,
		Button2 = 1,
		Button3 = 2,
		CloseButton = 3
	}

	public static readonly Vector3 BATTLELOG_WINDOWSPRITE_POS = new Vector3(-330f, 0f, 0f);

	public static readonly Vector3 BATTLELOG_TITLELABEL_POS = new Vector3(0f, 300f, 0f);

	public static readonly Vector3 BATTLEMENU_WINDOWSPRITE_POS = new Vector3(0f, 0f, 0f);

	public static readonly Vector3 BATTLEMENU_TITLELABEL_POS = new Vector3(0f, 190f, 0f);

	public static readonly Vector3 BATTLEMENU_CLOSE_BUTTON_POS = new Vector3(330f, 190f, 0f);

	public const int BATTLEMENU_TITLELABEL_FONT_SIZE = 30;

	/// <summary>Window widths and heights of the sizes S, M, L, XL, BATTLE_LOG and BATTLE_MENU.</summary>
	private static readonly Vector2[] WINDOW_SIZES = new Vector2[6]
	{
		new Vector2(560f, 360f),
		new Vector2(760f, 480f),
		new Vector2(960f, 560f),
		new Vector2(1160f, 640f),
		new Vector2(640f, 700f),
		new Vector2(760f, 460f)
	};

	private const int BUTTON_NUM = 3;

	/// <summary>Buttons whose text SetButtonText set; SetButtonLayout keeps their texts.</summary>
	private bool[] _buttonTextSet = new bool[BUTTON_NUM];

	[SerializeField]
	private UIPanel _panel;

	[SerializeField]
	public UISprite WindowSprite;

	[SerializeField]
	private UISprite _windowFrame;

	[SerializeField]
	private UISprite _windowFrameLine;

	[SerializeField]
	public UISprite titleLine;

	[SerializeField]
	private UISprite _buttonLine;

	[SerializeField]
	private UILabel _titleLabel;

	[SerializeField]
	private UILabel _textLabel;

	[SerializeField]
	public UIButton button1;

	[SerializeField]
	public UIButton button2;

	[SerializeField]
	public UIButton button3;

	[SerializeField]
	private UILabel _button1Label;

	[SerializeField]
	private UILabel _button2Label;

	[SerializeField]
	private UILabel _button3Label;

	[SerializeField]
	private UIButton _closeButton;

	[SerializeField]
	private UIButton _fadeButton;

	[SerializeField]
	private UISprite _backView;

	[SerializeField]
	private UIButton _contactButton;

	[SerializeField]
	private UILabel _contactButtonLabel;

	[SerializeField]
	public GameObject InsideObject;

	[SerializeField]
	public UIScrollView ScrollView;

	[SerializeField]
	private UIScrollBar _vScrollBar;

	[SerializeField]
	public GameObject EscapeDialogPrefab;

	[NonSerialized]
	public NguiObjs InputAreaObjs;

	[NonSerialized]
	public CardDetailUI cardDetailDialog;

	public Action onPushButton1;

	public Action onPushButton2;

	public Action onPushButton3;

	public Action onCloseWithoutSelect;

	/// <summary>Runs when the dialog starts to close, before OnClose.</summary>
	public Action OnCloseStart;

	/// <summary>Runs once the dialog has closed, whichever way.</summary>
	public Action OnClose;

	public bool isNotCloseWindowButton1;

	public bool isNotCloseWindowButton2;

	public bool isNotCloseWindowButton3;

	public Se.TYPE ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE;

	public Se.TYPE ClickSe_Btn2 = Se.TYPE.SYS_BTN_CANCEL;

	public Se.TYPE ClickSe_Btn3 = Se.TYPE.SYS_BTN_DECIDE;

	public Se.TYPE OpenSe = Se.TYPE.SYS_DIALOG_OPEN;

	public Se.TYPE CloseSe = Se.TYPE.SYS_BTN_CANCEL;

	private GameObject _returnTarget;

	private readonly string[] _returnMsg = new string[4];

	private readonly EventDelegate[] _buttonDelegates = new EventDelegate[4];

	private ButtonLayout _layout;

	private Size _size = Size.M;

	private bool _isOpen = true;

	private bool _isClosing;

	private bool _isStarted;

	private bool _isFadeButtonEnabled = true;

	private bool _isCloseButtonVisible = true;

	private string _contactErrorCode;

	private readonly List<GameObject> _insideObjs = new List<GameObject>();

	private void Awake()
	{
		WireButtons();
	}

	private void Start()
	{
		_isStarted = true;
		PlaySe(OpenSe);
		Debug.Log("[Dialog] " + Describe());
	}

	/// <summary>Sets this dialog's handlers on its buttons.</summary>
	private void WireButtons()
	{
		if (button1 != null)
		{
			EventDelegate.Set(button1.onClick, OnClickButton1);
		}
		if (button2 != null)
		{
			EventDelegate.Set(button2.onClick, OnClickButton2);
		}
		if (button3 != null)
		{
			EventDelegate.Set(button3.onClick, OnClickButton3);
		}
		if (_closeButton != null)
		{
			EventDelegate.Set(_closeButton.onClick, OnClickCloseButton);
		}
		if (_fadeButton != null)
		{
			EventDelegate.Set(_fadeButton.onClick, OnClickFadeButton);
		}
		if (_contactButton != null)
		{
			EventDelegate.Set(_contactButton.onClick, OnClickContactButton);
			_contactButton.gameObject.SetActive(false);
		}
	}

	/// <summary>One line with the title, text and visible buttons, for the log.</summary>
	public string Describe()
	{
		List<string> list = new List<string>();
		UIButton[] buttons = GetButtons();
		UILabel[] labels = GetButtonLabels();
		for (int i = 0; i < BUTTON_NUM; i++)
		{
			if (buttons[i] != null && buttons[i].gameObject.activeSelf)
			{
				string text = (labels[i] != null) ? labels[i].text : string.Empty;
				list.Add(buttons[i].gameObject.name + ":" + text);
			}
		}
		if (_closeButton != null && _closeButton.gameObject.activeSelf)
		{
			list.Add(_closeButton.gameObject.name);
		}
		string title = (_titleLabel != null) ? _titleLabel.text : string.Empty;
		string body = (_textLabel != null) ? _textLabel.text : string.Empty;
		return string.Format("{0} | {1} | [{2}]", title, body, string.Join(", ", list.ToArray()));
	}

	public string GetTitleText()
	{
		return (_titleLabel != null) ? _titleLabel.text : string.Empty;
	}

	private UIButton[] GetButtons()
	{
		return new UIButton[BUTTON_NUM] { button1, button2, button3 };
	}

	private UILabel[] GetButtonLabels()
	{
		return new UILabel[BUTTON_NUM] { _button1Label, _button2Label, _button3Label };
	}

	private static void PlaySe(Se.TYPE type)
	{
		if (type == Se.TYPE.NONE || GameMgr.GetIns() == null)
		{
			return;
		}
		SoundMgr soundMgrIns = GameMgr.GetIns().GetSoundMgrIns();
		if (soundMgrIns != null)
		{
			soundMgrIns.PlaySe(type);
		}
	}

	private static string GetSystemText(string id)
	{
		if (Wizard.Data.SystemText == null)
		{
			return id;
		}
		return Wizard.Data.SystemText.Get(id);
	}

	public void SetTitleLabel(string title)
	{
		if (_titleLabel != null)
		{
			_titleLabel.text = title ?? string.Empty;
		}
	}

	public void SetTitleLabelFontSize(int fontSize)
	{
		if (_titleLabel != null)
		{
			_titleLabel.fontSize = fontSize;
		}
	}

	public void SetTitleLabelPosition(Vector3 pos)
	{
		if (_titleLabel != null)
		{
			_titleLabel.transform.localPosition = pos;
		}
	}

	public void SetTitleLineVisible(bool visible)
	{
		if (titleLine != null)
		{
			titleLine.gameObject.SetActive(visible);
		}
	}

	public void SetButtonLineVisible(bool visible)
	{
		if (_buttonLine != null)
		{
			_buttonLine.gameObject.SetActive(visible);
		}
	}

	/// <summary>
	/// Sets the body text. With pLayLinkFreeSound, a tap on the text plays the button sound, as
	/// texts holding a link do.
	/// </summary>
	public void SetText(string text, bool pLayLinkFreeSound = true)
	{
		if (_textLabel != null)
		{
			_textLabel.text = text ?? string.Empty;
			_textLabel.gameObject.SetActive(true);
			UIEventListener.Get(_textLabel.gameObject).onClick = (pLayLinkFreeSound ? new UIEventListener.VoidDelegate(OnClickText) : null);
		}
	}

	private void OnClickText(GameObject go)
	{
		PlaySe(Se.TYPE.SYS_BTN_DECIDE);
	}

	public void SetSize(Size size)
	{
		_size = size;
		Vector2 vector = WINDOW_SIZES[(int)size];
		if (WindowSprite != null)
		{
			WindowSprite.width = (int)vector.x;
			WindowSprite.height = (int)vector.y;
		}
	}

	public void SetWindowSprite(string atlasName, string spriteName)
	{
		if (WindowSprite != null)
		{
			WindowSprite.spriteName = spriteName;
			UIManager.GetInstance().AttachAtlas(WindowSprite.gameObject, false);
		}
	}

	public void SetWindowSpritePosition(Vector3 pos)
	{
		if (WindowSprite != null)
		{
			WindowSprite.transform.localPosition = pos;
		}
	}

	public void SetWindowFrameVisible(bool frameVisible, bool lineVisible)
	{
		if (_windowFrame != null)
		{
			_windowFrame.gameObject.SetActive(frameVisible);
		}
		if (_windowFrameLine != null)
		{
			_windowFrameLine.gameObject.SetActive(lineVisible);
		}
	}

	/// <summary>
	/// Shows the buttons of the layout with their default texts, except the texts SetButtonText
	/// has set (before or after). The close button stays as CloseOnOff left it.
	/// </summary>
	public void SetButtonLayout(ButtonLayout layout)
	{
		_layout = layout;
		string[] texts = new string[BUTTON_NUM];
		switch (layout)
		{
		case ButtonLayout.OkBtn:
		case ButtonLayout.DecisionBtn:
		case ButtonLayout.YellowBtn:
		case ButtonLayout.RedBtn:
			texts[0] = GetSystemText("Common_0004");
			break;
		case ButtonLayout.CloseBtn:
		case ButtonLayout.GrayBtn:
			texts[0] = GetSystemText("Common_0008");
			break;
		case ButtonLayout.BackToTitleBtn:
			texts[0] = GetSystemText("System_0006");
			break;
		case ButtonLayout.BlueBtn_CancelBtn:
		case ButtonLayout.RedBtn_CancelBtn:
			texts[0] = GetSystemText("Common_0004");
			texts[1] = GetSystemText("Common_0005");
			break;
		case ButtonLayout.BlueBtn_GrayBtn:
		case ButtonLayout.BlueBtn_RedBtn:
			texts[0] = GetSystemText("Common_0004");
			texts[1] = GetSystemText("Common_0008");
			break;
		case ButtonLayout.BATTLE_MENU:
			texts[0] = string.Empty;
			texts[1] = string.Empty;
			texts[2] = string.Empty;
			break;
		}
		UIButton[] buttons = GetButtons();
		UILabel[] labels = GetButtonLabels();
		for (int i = 0; i < BUTTON_NUM; i++)
		{
			if (buttons[i] == null)
			{
				continue;
			}
			buttons[i].gameObject.SetActive(texts[i] != null);
			if (texts[i] != null && labels[i] != null && !_buttonTextSet[i])
			{
				labels[i].text = texts[i];
			}
		}
	}

	/// <summary>A null text leaves that button's text as it is.</summary>
	public void SetButtonText(string btn1, string btn2 = null, string btn3 = null)
	{
		string[] array = new string[BUTTON_NUM] { btn1, btn2, btn3 };
		UILabel[] labels = GetButtonLabels();
		for (int i = 0; i < BUTTON_NUM; i++)
		{
			if (array[i] != null && labels[i] != null)
			{
				_buttonTextSet[i] = true;
				labels[i].text = array[i];
			}
		}
	}

	/// <summary>
	/// Sets the layout to one button of the given type. isClose false keeps the dialog open when
	/// it is pressed; onPush runs as onPushButton1.
	/// </summary>
	public void AddButton(ButtonType type, bool isClose, Action onPush)
	{
		SetButtonLayout((type == ButtonType.BackToTitle) ? ButtonLayout.BackToTitleBtn : ButtonLayout.OkBtn);
		isNotCloseWindowButton1 = !isClose;
		if (onPush != null)
		{
			onPushButton1 = (Action)Delegate.Combine(onPushButton1, onPush);
		}
	}

	public void SetButtonDisable(bool disable1, bool disable2, bool disable3, bool disableClose)
	{
		bool[] array = new bool[BUTTON_NUM] { disable1, disable2, disable3 };
		UIButton[] buttons = GetButtons();
		for (int i = 0; i < BUTTON_NUM; i++)
		{
			if (buttons[i] != null)
			{
				buttons[i].isEnabled = !array[i];
			}
		}
		if (_closeButton != null)
		{
			_closeButton.isEnabled = !disableClose;
		}
	}

	/// <summary>
	/// Targets for the buttons: msg1 to msg3 go with buttons 1 to 3, msg4 with a close without a
	/// selection. An empty name sends nothing.
	/// </summary>
	public void SetReturnMsg(GameObject target = null, string msg1 = "", string msg2 = "", string msg3 = "", string msg4 = "")
	{
		_returnTarget = target;
		_returnMsg[0] = msg1;
		_returnMsg[1] = msg2;
		_returnMsg[2] = msg3;
		_returnMsg[3] = msg4;
	}

	/// <summary>Delegates for buttons 1 to 3 and for a close without a selection.</summary>
	public void SetButtonDelegate(EventDelegate button1Delegate, EventDelegate button2Delegate = null, EventDelegate button3Delegate = null, EventDelegate closeDelegate = null)
	{
		_buttonDelegates[0] = button1Delegate;
		_buttonDelegates[1] = button2Delegate;
		_buttonDelegates[2] = button3Delegate;
		_buttonDelegates[3] = closeDelegate;
	}

	public void SetButtonDelegate(Action button1Action)
	{
		onPushButton1 = button1Action;
	}

	public void CloseOnOff(bool onoff)
	{
		_isCloseButtonVisible = onoff;
		if (_closeButton != null)
		{
			_closeButton.gameObject.SetActive(onoff);
		}
	}

	public void SetCloseButtonAnchors(Vector3 pos)
	{
		if (_closeButton != null)
		{
			_closeButton.transform.localPosition = pos;
		}
	}

	/// <summary>With the fade button disabled, a tap outside the window does not close it.</summary>
	public void SetFadeButtonEnabled(bool enabled)
	{
		_isFadeButtonEnabled = enabled;
		if (_fadeButton != null)
		{
			_fadeButton.isEnabled = enabled;
		}
	}

	public void SetVisibleContactButton(bool visible, string errorCode = null)
	{
		_contactErrorCode = errorCode;
		if (_contactButton != null)
		{
			_contactButton.gameObject.SetActive(visible);
		}
		if (visible && _contactButtonLabel != null)
		{
			_contactButtonLabel.text = GetSystemText("Contact_Dialog_001_Header");
		}
	}

	/// <summary>Marks the button chosen with the keyboard.</summary>
	public void KeyboardSelectButton(KeyboardDialogSelect select, bool isSelect)
	{
		UIButton uIButton = null;
		switch (select)
		{
		case KeyboardDialogSelect.Button1:
			uIButton = button1;
			break;
		case KeyboardDialogSelect.Button2:
			uIButton = button2;
			break;
		case KeyboardDialogSelect.Button3:
			uIButton = button3;
			break;
		case KeyboardDialogSelect.CloseButton:
			uIButton = _closeButton;
			break;
		}
		if (uIButton != null)
		{
			uIButton.defaultColor = (isSelect ? Color.yellow : Color.white);
		}
	}

	/// <summary>Puts obj inside the window (a child of the dialog), at its own local position unless one is given.</summary>
	public void SetObj(GameObject obj)
	{
		SetObj(obj, obj.transform.localPosition);
	}

	public void SetObj(GameObject obj, Vector3 localPosition)
	{
		obj.transform.parent = base.transform;
		obj.transform.localPosition = localPosition;
		obj.transform.localScale = Vector3.one;
		obj.SetActive(true);
		_insideObjs.Add(obj);
	}

	/// <summary>Puts the content under the dialog's scroll view.</summary>
	public void AttachToScrollView(Transform content)
	{
		if (ScrollView == null)
		{
			SetObj(content.gameObject);
			return;
		}
		content.parent = ScrollView.transform;
		content.localScale = Vector3.one;
		SetScrollViewActive(true);
	}

	public void SetScrollViewActive(bool active)
	{
		if (ScrollView != null)
		{
			ScrollView.gameObject.SetActive(active);
		}
	}

	public void AddVScrollBar(UIScrollView scrollView)
	{
		if (_vScrollBar != null && scrollView != null)
		{
			_vScrollBar.gameObject.SetActive(true);
			scrollView.verticalScrollBar = _vScrollBar;
		}
	}

	public void SetPanelDepth(int depth)
	{
		if (_panel != null)
		{
			_panel.depth = depth;
		}
	}

	public int GetPanelDepth()
	{
		return (_panel != null) ? _panel.depth : 0;
	}

	public void SetPanelSortingOrder(int order)
	{
		if (_panel != null)
		{
			_panel.sortingOrder = order;
		}
	}

	public void SetDepthAndSortingOrder(int depth, int order)
	{
		SetPanelDepth(depth);
		SetPanelSortingOrder(order);
	}

	/// <summary>Re-anchors the window's widgets to the screen.</summary>
	public void SetAnchors()
	{
		if (WindowSprite != null)
		{
			WindowSprite.UpdateAnchors();
		}
	}

	public void SetBackViewLayer(int layer)
	{
		if (_backView != null)
		{
			_backView.gameObject.layer = layer;
		}
	}

	public void SetBackViewPosition(Vector3 pos)
	{
		if (_backView != null)
		{
			_backView.transform.localPosition = pos;
		}
	}

	/// <summary>Hides the dark background behind the window.</summary>
	public void InactiveBackView()
	{
		if (_backView != null)
		{
			_backView.gameObject.SetActive(false);
		}
	}

	public void ResetBackViewAlpha()
	{
		if (_backView != null)
		{
			_backView.gameObject.SetActive(true);
			_backView.alpha = 1f;
		}
	}

	/// <summary>Shows or hides the dialog's object; a hidden dialog stays open.</summary>
	public void SetActive(bool isActive)
	{
		base.gameObject.SetActive(isActive);
	}

	/// <summary>Hides or shows the dialog without closing it.</summary>
	public void SetDisp(bool disp)
	{
		base.gameObject.SetActive(disp);
	}

	/// <summary>Shows a dialog hidden with SetDisp(false) again.</summary>
	public void ReOpen()
	{
		if (_isOpen)
		{
			base.gameObject.SetActive(true);
		}
	}

	public bool IsOpen()
	{
		return _isOpen;
	}

	private void OnClickButton1()
	{
		OnPushButton(0, ClickSe_Btn1, onPushButton1, isNotCloseWindowButton1);
	}

	private void OnClickButton2()
	{
		OnPushButton(1, ClickSe_Btn2, onPushButton2, isNotCloseWindowButton2);
	}

	private void OnClickButton3()
	{
		OnPushButton(2, ClickSe_Btn3, onPushButton3, isNotCloseWindowButton3);
	}

	private void OnPushButton(int index, Se.TYPE se, Action onPush, bool isNotClose)
	{
		if (!_isOpen)
		{
			return;
		}
		PlaySe(se);
		SendReturnMsg(index);
		if (_buttonDelegates[index] != null)
		{
			_buttonDelegates[index].Execute();
		}
		if (onPush != null)
		{
			onPush();
		}
		if (!isNotClose)
		{
			Close();
		}
	}

	private void OnClickCloseButton()
	{
		CloseWithoutSelect();
	}

	private void OnClickFadeButton()
	{
		if (_isFadeButtonEnabled && _isCloseButtonVisible)
		{
			CloseWithoutSelect();
		}
	}

	private void OnClickContactButton()
	{
		UIManager.GetInstance().CreateSupportDialog(_contactErrorCode);
	}

	private void SendReturnMsg(int index)
	{
		string text = _returnMsg[index];
		if (_returnTarget != null && !string.IsNullOrEmpty(text))
		{
			_returnTarget.SendMessage(text);
		}
	}

	/// <summary>Closes as the close button does: the fourth return message and onCloseWithoutSelect.</summary>
	public void CloseWithoutSelect()
	{
		if (!_isOpen)
		{
			return;
		}
		SendReturnMsg(3);
		if (_buttonDelegates[3] != null)
		{
			_buttonDelegates[3].Execute();
		}
		if (onCloseWithoutSelect != null)
		{
			onCloseWithoutSelect();
		}
		Close();
	}

	public void Close()
	{
		if (_isClosing)
		{
			return;
		}
		_isClosing = true;
		_isOpen = false;
		if (OnCloseStart != null)
		{
			OnCloseStart();
		}
		PlaySe(CloseSe);
		Debug.Log("[Dialog] closed: " + GetTitleText());
		base.gameObject.SetActive(false);
		if (OnClose != null)
		{
			OnClose();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Creates a dialog holding an image selection list; button 1 confirms the selected item.
	/// The list is its owner's to open again: closing puts it back where it was, hidden.
	/// </summary>
	public static DialogBase CreateImageSelectionDialog(Wizard.UI.Dialog.ImageSelection.ImageSelection selection, string titleTextId, Size size)
	{
		DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose();
		dialogBase.SetSize(size);
		dialogBase.SetTitleLabel(Wizard.Data.SystemText.Get(titleTextId));
		dialogBase.SetButtonLayout(ButtonLayout.BlueBtn_CancelBtn);
		Transform parent = selection.transform.parent;
		dialogBase.SetObj(selection.gameObject);
		dialogBase.OnCloseStart += delegate
		{
			selection.transform.parent = parent;
			selection.gameObject.SetActive(false);
		};
		return dialogBase;
	}
}
