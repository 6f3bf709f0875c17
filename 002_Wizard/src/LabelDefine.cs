using UnityEngine;

/// <summary>
/// Text colours the screens give their labels.
/// </summary>
public static class LabelDefine
{
	/// <summary>Ordinary text.</summary>
	public static readonly Color TEXT_COLOR_NORMAL = new Color(1f, 1f, 1f);
	/// <summary>Keywords in card texts.</summary>
	public static readonly Color TEXT_COLOR_KEYWORD = new Color(1f, 0.804f, 0.271f);
	/// <summary>Warnings (e.g. a text over its length).</summary>
	public static readonly Color TEXT_COLOR_RED = new Color(1f, 0.2f, 0.2f);
	/// <summary>Unselected tabs.</summary>
	public static readonly Color TEXT_COLOR_B0B0B0 = new Color(0.690f, 0.690f, 0.690f);
	/// <summary>Labels of buttons that can be pressed.</summary>
	public static readonly Color TEXT_COLOR_BUTTON_ENABLE = new Color(1f, 1f, 1f);
	/// <summary>Labels of greyed-out buttons.</summary>
	public static readonly Color TEXT_COLOR_BUTTON_DISABLE = new Color(0.5f, 0.5f, 0.5f);
}
