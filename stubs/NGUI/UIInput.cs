// Stand-in for NGUI's UIInput, UIProgressBar, UISlider and UIScrollBar. An input field takes the
// focus when tapped (UICamera's OnSelect), then takes typed characters from Input.inputString;
// Enter submits. Its value goes to its label, and changes run onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum KeyboardType
	{
		Default,
		ASCIICapable,
		NumbersAndPunctuation,
		URL,
		NumberPad,
		PhonePad,
		NamePhonePad,
		EmailAddress,
	}

	/// <summary>The input whose onSubmit or onChange delegates are running.</summary>
	public static UIInput current;

	/// <summary>The input that has the focus.</summary>
	static UIInput sSelection;

	public UILabel label;
	public KeyboardType keyboardType = KeyboardType.Default;

	/// <summary>Most characters the value holds; 0 is no limit.</summary>
	public int characterLimit;

	public bool selectAllTextOnFocus = true;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField]
	string mValue = string.Empty;

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? string.Empty;
			if (characterLimit > 0 && v.Length > characterLimit)
			{
				v = v.Substring(0, characterLimit);
			}
			if (v == mValue)
			{
				return;
			}
			mValue = v;
			if (label == null)
			{
				label = GetComponentInChildren<UILabel>();
			}
			if (label != null)
			{
				label.text = v;
			}
			Run(onChange);
		}
	}

	public bool isSelected
	{
		get { return sSelection == this; }
	}

	void Run(List<EventDelegate> list)
	{
		UIInput prev = current;
		current = this;
		try
		{
			EventDelegate.Execute(list);
		}
		finally
		{
			current = prev;
		}
	}

	void Submit()
	{
		Run(onSubmit);
	}

	/// <summary>Drops the focus.</summary>
	public void RemoveFocus()
	{
		if (UICamera.selectedObject == gameObject)
		{
			UICamera.selectedObject = null;
		}
		else if (isSelected)
		{
			OnDeselectEvent();
		}
	}

	void OnSelect(bool isSelected)
	{
		if (isSelected)
		{
			OnSelectEvent();
		}
		else
		{
			OnDeselectEvent();
		}
	}

	protected virtual void OnSelectEvent()
	{
		sSelection = this;
	}

	protected virtual void OnDeselectEvent()
	{
		if (sSelection == this)
		{
			sSelection = null;
		}
	}

	/// <summary>While focused, types Input.inputString: backspace deletes, Enter submits.</summary>
	protected virtual void Update()
	{
		if (!isSelected)
		{
			return;
		}
		string typed = Input.inputString;
		if (string.IsNullOrEmpty(typed))
		{
			return;
		}
		string v = mValue;
		foreach (char c in typed)
		{
			if (c == '\b')
			{
				if (v.Length > 0)
				{
					v = v.Substring(0, v.Length - 1);
				}
			}
			else if (c == '\n' || c == '\r')
			{
				value = v;
				Submit();
				return;
			}
			else if (c >= ' ')
			{
				v += c;
			}
		}
		value = v;
	}
}

public class UIProgressBar : MonoBehaviour
{
	[SerializeField]
	float mValue = 1f;

	/// <summary>From 0 to 1.</summary>
	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UIProgressBar
{
}
