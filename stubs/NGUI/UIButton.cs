// Stand-in for NGUI's UIButtonColor, UIButton and UIToggle: scripts that answer the OnPress and
// OnClick messages of UICamera. A button keeps its state and swaps its sprite name and widget
// colour with it (at once: nothing is drawn), and runs its onClick delegates when enabled; a
// toggle flips its value and runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	protected State mState = State.Normal;
	protected UIWidget mWidget;
	bool mInitDone;
	Color mDefaultColor = Color.white;

	public Color disabledColor = Color.grey;

	/// <summary>The widget's colour in the normal state; taken from the widget at first use.</summary>
	public Color defaultColor
	{
		get
		{
			Init();
			return mDefaultColor;
		}
		set
		{
			Init();
			mDefaultColor = value;
		}
	}

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	protected void Init()
	{
		if (mInitDone)
		{
			return;
		}
		mInitDone = true;
		mWidget = NGUITools.Existing<UIWidget>(gameObject);
		if (mWidget != null)
		{
			mDefaultColor = mWidget.color;
		}
	}

	public virtual void SetState(State state, bool instant)
	{
		Init();
		if (mState == state)
		{
			return;
		}
		mState = state;
		UpdateColor(instant);
	}

	/// <summary>Gives the widget the colour of the current state.</summary>
	public void UpdateColor(bool instant)
	{
		Init();
		if (mWidget != null)
		{
			mWidget.color = mState == State.Disabled ? disabledColor : mDefaultColor;
		}
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled)
		{
			SetState(isPressed ? State.Pressed : State.Normal, false);
		}
	}
}

public class UIButton : UIButtonColor
{
	static UIButton sCurrent;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>Run when the button is pressed down.</summary>
	public List<EventDelegate> onPress = new List<EventDelegate>();

	/// <summary>Run when the button is released.</summary>
	public List<EventDelegate> onRelease = new List<EventDelegate>();

	public string pressedSprite;
	public string disabledSprite;

	[SerializeField]
	string mNormalSprite;
	bool mEnabled = true;

	/// <summary>The button's own sprite, if it has one; its first name is the normal sprite.</summary>
	UISprite FindSprite()
	{
		UISprite sprite = NGUITools.Existing<UISprite>(gameObject);
		if (sprite != null && string.IsNullOrEmpty(mNormalSprite))
		{
			mNormalSprite = sprite.spriteName;
		}
		return sprite;
	}

	/// <summary>The sprite of the normal state; taken from the sprite at first use.</summary>
	public string normalSprite
	{
		get
		{
			FindSprite();
			return mNormalSprite;
		}
		set
		{
			UISprite sprite = FindSprite();
			mNormalSprite = value;
			if (sprite != null && mState == State.Normal)
			{
				sprite.spriteName = value;
			}
		}
	}

	/// <summary>Enabled, and its collider (when it has one) is on: NGUI's touches only hit enabled colliders.</summary>
	public override bool isEnabled
	{
		get
		{
			if (!enabled)
			{
				return false;
			}
			Collider col = NGUITools.Existing<Collider>(gameObject);
			return col != null ? col.enabled : mEnabled;
		}
		set
		{
			Collider col = NGUITools.Existing<Collider>(gameObject);
			if (col != null)
			{
				col.enabled = value;
			}
			mEnabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	/// <summary>Also shows the state's sprite: pressed or disabled when set, else the normal one.</summary>
	public override void SetState(State state, bool instant)
	{
		UISprite sprite = FindSprite();
		base.SetState(state, instant);
		if (sprite == null)
		{
			return;
		}
		string name = mNormalSprite;
		if (mState == State.Pressed && !string.IsNullOrEmpty(pressedSprite))
		{
			name = pressedSprite;
		}
		else if (mState == State.Disabled && !string.IsNullOrEmpty(disabledSprite))
		{
			name = disabledSprite;
		}
		if (!string.IsNullOrEmpty(name))
		{
			sprite.spriteName = name;
		}
	}

	protected override void OnPress(bool isPressed)
	{
		if (!isEnabled)
		{
			return;
		}
		base.OnPress(isPressed);
		EventDelegate.Execute(isPressed ? onPress : onRelease);
	}

	protected virtual void OnClick()
	{
		if (sCurrent == null && isEnabled)
		{
			sCurrent = this;
			try
			{
				EventDelegate.Execute(onClick);
			}
			finally
			{
				sCurrent = null;
			}
		}
	}
}

public class UIToggle : MonoBehaviour
{
	[SerializeField]
	bool mIsActive;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>Setting a new value runs onChange.</summary>
	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value)
			{
				return;
			}
			mIsActive = value;
			EventDelegate.Execute(onChange);
		}
	}

	void OnClick()
	{
		if (enabled)
		{
			value = !value;
		}
	}
}
