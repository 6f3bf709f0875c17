using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide values: the languages, the font in use, the boot's load flag and the fixed
/// positions, scales and colours of the battle display.
/// </summary>
public static class Global
{
	/// <summary>
	/// Text and voice languages, by the names the settings store.
	/// </summary>
	public enum LANG_TYPE
	{
		Jpn,
		Eng,
		Kor,
		Cht,
		Chs,
		Fre,
		Ger,
		Ita,
	}

	/// <summary>True once SetUp has built the player's cards and decks from the loaded data.</summary>
	public static bool IS_LOAD_ALLDONE = false;

	/// <summary>Languages the server offers: language name to its display name.</summary>
	public static Dictionary<string, string> LanguageList = new Dictionary<string, string>();

	/// <summary>Font of each offered language: language name to font name.</summary>
	public static Dictionary<string, string> font_language_list = new Dictionary<string, string>();

	/// <summary>Font of the Japanese text.</summary>
	public static string jpn_font = "A-OTF-KaiminTuStd-Bold";

	/// <summary>The font the labels use, once FontChanger has loaded it.</summary>
	public static Font GAME_FONT = null;

	public static string GAME_FONT_NAME = "A-OTF-KaiminTuStd-Bold";

	// Card layout in battle.
	public static readonly Vector3 CARD_BASE_POS = new Vector3(0f, 0.02f, 0f);
	public static readonly Vector3 CARD_BASE_ROT = new Vector3(90f, 0f, 0f);
	public static readonly Vector3 CARD_BATTLE_ROTATION = new Vector3(90f, 0f, 0f);
	public static readonly Vector3 CARD_BATTLE_SCALE = new Vector3(0.7f, 0.7f, 0.7f);
	public static readonly Vector3 POSITION_COST_ICON = new Vector3(-0.42f, 0.62f, -0.01f);
	public static readonly Vector3 POSITION_NAME_TEXT = new Vector3(0f, 0.45f, -0.01f);
	public static readonly Vector3 POSITION_ATK_ICON = new Vector3(-0.42f, -0.62f, -0.01f);
	public static readonly Vector3 POSITION_LIFE_ICON = new Vector3(0.42f, -0.62f, -0.01f);
	public static readonly Vector3 SCALE_CARD_ICON = new Vector3(1f, 1f, 1f);
	public static readonly Vector3 SCALE_NAME_TEXT = new Vector3(1f, 1f, 1f);

	// Leaders and EP in battle.
	public static readonly Vector3 CLASS_BATTLE_POSITION_PLAYER = new Vector3(0f, 0f, -3.6f);
	public static readonly Vector3 CLASS_BATTLE_POSITION_ENEMY = new Vector3(0f, 0f, 3.6f);
	public static readonly Vector3 CLASS_BATTLE_SCALE = new Vector3(1f, 1f, 1f);
	public static readonly Vector3 EP_PANEL_POSITION_PLAYER = new Vector3(1.6f, 0f, -3.6f);

	// Card colours.
	public static readonly Color CARD_DEFAULT_COLOR = Color.white;
	public static readonly Color CARD_PASSIVE_COLOR = new Color(0.5f, 0.5f, 0.5f, 1f);
	public static readonly Color CARD_BLESS_EFFECT_COLOR = new Color(1f, 0.9f, 0.4f, 1f);
	public static readonly Color CARD_POWERDOWN_EFFECT_COLOR = new Color(0.5f, 0.5f, 1f, 1f);
	public static readonly Color CARD_LABEL_FRAME_ATTACK_COLOR = new Color(0.35f, 0.2f, 0.05f, 1f);
	public static readonly Color CARD_LABEL_FRAME_HEALTH_COLOR = new Color(0.35f, 0.05f, 0.05f, 1f);
	public static readonly Color CARD_LABEL_FRAME_LESS_THAN_MAX_COLOR = new Color(0.6f, 0f, 0f, 1f);
	public static readonly Color CARD_LABEL_FRAME_LESS_THAN_BASE_COLOR = new Color(0f, 0.2f, 0.6f, 1f);

	// Frame effects of playable and selectable cards.
	public static readonly Color FRAME_COLOR_CAN_ACT = new Color(0.2f, 0.6f, 1f, 1f);
	public static readonly Color FRAME_COLOR_SKILL_YELLOW = new Color(1f, 0.85f, 0.2f, 1f);
	public static readonly Color FRAME_COLOR_SKILL_PURPLE = new Color(0.7f, 0.3f, 1f, 1f);
	public static readonly Color FRAME_COLOR_SELECTABLE = new Color(0.3f, 1f, 0.3f, 1f);
	public static readonly Color EVOLVE_TRAIL_COLOR_NORMAL = new Color(1f, 0.8f, 0.3f, 1f);
	public static readonly Color EVOLVE_TRAIL_COLOR_SKILL = new Color(0.6f, 0.3f, 1f, 1f);

	// Protection marks.
	public static readonly Color PROTECTION_COLOR_DAMAGE_CUT = new Color(0.4f, 0.7f, 1f, 1f);
	public static readonly Color PROTECTION_COLOR_INDESTRUCTIBLE = new Color(1f, 0.85f, 0.3f, 1f);
	public static readonly Color PROTECTION_COLOR_MULTI_INVALID = new Color(0.5f, 1f, 0.5f, 1f);
	public static readonly Color PROTECTION_COLOR_DAMAGE_REFLECTION = new Color(1f, 0.4f, 0.4f, 1f);

	// Web view collider.
	public static readonly Vector3 WEBVIEW_NORMAL_SIZE = new Vector3(1040f, 520f, 1f);
	public static readonly Vector3 WEBVIEW_LARGE_SIZE = new Vector3(1240f, 620f, 1f);
	public static readonly Vector3 WEBVIEW_LARGE_PIBOT = new Vector3(0f, -20f, 0f);

	/// <summary>
	/// Puts a card name on its label.
	/// </summary>
	public static void SetRepositionNameLabel(UILabel label, string name, bool isVertical)
	{
		label.text = name;
	}

	/// <summary>
	/// The text as the label shows it; the label wraps it to its own width.
	/// </summary>
	public static string GetConvertWrapText(UILabel label, string text)
	{
		return text;
	}
}
