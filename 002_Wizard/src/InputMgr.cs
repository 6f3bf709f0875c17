using UnityEngine;

/// <summary>
/// The pointer and keyboard as the battle reads them, sampled once per frame: press, hold,
/// release, click, double click, drag and long press of the main button, and the battle's
/// keyboard shortcuts.
/// </summary>
public class InputMgr
{
	/// <summary>Screen pixels the pointer may move and still count as a click.</summary>
	public const float CLICK_MOVE_LIMIT = 10f;
	/// <summary>Seconds within which a second click counts as a double click.</summary>
	public const float DOUBLE_CLICK_TIME = 0.3f;
	/// <summary>Seconds of holding still that count as a long press.</summary>
	public const float LONG_PRESS_TIME = 0.5f;

	private enum State
	{
		None,
		Down,
		Press,
		Up,
	}

	/// <summary>
	/// Settings: whether the mouse shortcuts, the keyboard and its shortcuts are on. The battle
	/// reads them when it starts; the key checks below report the keys as pressed.
	/// </summary>
	public static bool MouseControl = true;
	public static bool KeyboardControl = false;
	public static bool KeyboardControlEvolution = false;
	public static bool KeyboardControlSpace = false;

	/// <summary>The space shortcut is held off while an attack is being chosen.</summary>
	public bool KeyboardEnableControlSpace = true;

	/// <summary>Whether the back key (escape) may close the current screen.</summary>
	public bool isBackKeyEnable = true;

	private State _state = State.None;
	private Vector2 _pos;
	private Vector2 _firstPos;
	private float _pressTime;
	private bool _isMoved;
	private bool _isClick;
	private bool _isDoubleClick;
	private float _lastClickTime = -1f;
	private float _keyboardEmotionWaitTime;

	/// <summary>Samples the input; called once per frame.</summary>
	public void Update()
	{
		_isClick = false;
		_isDoubleClick = false;
		_pos = Input.mousePosition;

		if (_keyboardEmotionWaitTime > 0f)
		{
			_keyboardEmotionWaitTime -= Time.deltaTime;
		}

		if (Input.GetMouseButtonDown(0))
		{
			_state = State.Down;
			_firstPos = _pos;
			_pressTime = Time.time;
			_isMoved = false;
			return;
		}

		if (Input.GetMouseButton(0))
		{
			_state = State.Press;
			if (Vector2.Distance(_pos, _firstPos) > CLICK_MOVE_LIMIT)
			{
				_isMoved = true;
			}
			return;
		}

		if (_state == State.Down || _state == State.Press)
		{
			_state = State.Up;
			if (!_isMoved)
			{
				_isClick = true;
				_isDoubleClick = _lastClickTime >= 0f && Time.time - _lastClickTime <= DOUBLE_CLICK_TIME;
				_lastClickTime = _isDoubleClick ? -1f : Time.time;
			}
			return;
		}

		_state = State.None;
	}

	public bool IsNone() { return _state == State.None; }
	/// <summary>The button went down this frame.</summary>
	public bool IsDown() { return _state == State.Down; }
	/// <summary>The button is held (also on the frame it went down).</summary>
	public bool IsPress() { return _state == State.Down || _state == State.Press; }
	/// <summary>The button came up this frame.</summary>
	public bool IsUp() { return _state == State.Up; }
	/// <summary>The button came up this frame near where it went down.</summary>
	public bool IsClick() { return _isClick; }
	public bool IsDoubleClick() { return _isDoubleClick; }
	/// <summary>The button is held and the pointer has left the click distance.</summary>
	public bool IsDownMoved() { return IsPress() && _isMoved; }
	/// <summary>Any mouse button is held or was pressed or let go this frame.</summary>
	public bool IsAnyMouse()
	{
		for (int button = 0; button < 3; button++)
		{
			if (Input.GetMouseButton(button) || Input.GetMouseButtonDown(button) || Input.GetMouseButtonUp(button))
			{
				return true;
			}
		}
		return false;
	}

	public bool IsLongPress() { return IsPress() && !_isMoved && Time.time - _pressTime >= LONG_PRESS_TIME; }

	/// <summary>Pointer position this frame, in screen pixels.</summary>
	public Vector2 GetPos() { return _pos; }
	/// <summary>Pointer position where the button went down.</summary>
	public Vector2 GetFirstPos() { return _firstPos; }

	/// <summary>Blocks the emotion key for seconds.</summary>
	public void SetKeyboardEmotionWaitTime(float seconds)
	{
		_keyboardEmotionWaitTime = seconds;
	}

	private static bool IsKey(KeyCode key)
	{
		return Input.GetKeyDown(key);
	}

	public bool IsKeyboardAny()
	{
		return IsKeyboardEnter() || IsKeyboardCancel() || IsKeyboardLeftArrow() || IsKeyboardRightArrow()
			|| IsKeyboardUpArrow() || IsKeyboardDownArrow() || IsKeyboardSpace() || IsKeyboardShift();
	}

	public bool IsKeyboardEnter() { return IsKey(KeyCode.Return) || IsKey(KeyCode.KeypadEnter); }
	public bool IsKeyboardCancel() { return IsKey(KeyCode.Escape) || IsKey(KeyCode.Backspace); }
	public bool IsKeyboardLeftArrow() { return IsKey(KeyCode.LeftArrow); }
	public bool IsKeyboardRightArrow() { return IsKey(KeyCode.RightArrow); }
	public bool IsKeyboardUpArrow() { return IsKey(KeyCode.UpArrow); }
	public bool IsKeyboardDownArrow() { return IsKey(KeyCode.DownArrow); }
	public bool IsKeyboardShift() { return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift); }
	public bool IsKeyboardSpace() { return IsKey(KeyCode.Space); }
	public bool IsKeyboardEvolve() { return IsKey(KeyCode.E); }
	public bool IsKeyboardBattleLog() { return IsKey(KeyCode.L); }
	public bool IsKeyboardBattleMenu() { return IsKey(KeyCode.M); }
	/// <summary>Held, not pressed: the class information shows while the key is down.</summary>
	public bool IsKeyboardClassInfomation() { return Input.GetKey(KeyCode.C); }
	public bool IsKeyboardEmotion() { return _keyboardEmotionWaitTime <= 0f && IsKey(KeyCode.T); }
}
