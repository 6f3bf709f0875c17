/*
 * Names every locally stored setting as a typed key that holds its PlayerPrefs name and its
 * default, and reads or writes the settings through overloads chosen by the key's type. Reading a
 * key that was never written returns that key's default, and every write saves PlayerPrefs at
 * once. On/off keys are int keys underneath, so GetBool and SetBool map them to nonzero and to 1
 * or 0.
 */
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The player's local settings and remembered choices, kept in PlayerPrefs. Each setting is a
	/// key object that knows its stored name, its kind and its default; flags are stored as 1 or 0
	/// and can also be written as numbers.
	/// </summary>
	public static class PlayerPrefsWrapper
	{
		/// <summary>A number setting.</summary>
		public class IntKey
		{
			/// <summary>
			/// Name is the PlayerPrefs key; renaming it leaves the stored value behind, and reads
			/// fall back to DefaultValue.
			/// </summary>
			public readonly string Name;
			public readonly int DefaultValue;

			public IntKey(string name, int defaultValue)
			{
				Name = name;
				DefaultValue = defaultValue;
			}
		}

		/// <summary>An on/off setting.</summary>
		public class BoolKey : IntKey
		{
			/// <summary>
			/// Deriving from IntKey lets the int overloads of GetValue and SetValue take a BoolKey.
			/// For example, SetValue(SOUND_MUTE, 5) stores 5, which GetBool reads as true.
			/// </summary>
			public BoolKey(string name, bool defaultValue) : base(name, defaultValue ? 1 : 0)
			{
			}
		}

		/// <summary>A fractional setting such as a volume (0 to 1).</summary>
		public class FloatKey
		{
			public readonly string Name;
			public readonly float DefaultValue;

			public FloatKey(string name, float defaultValue)
			{
				Name = name;
				DefaultValue = defaultValue;
			}
		}

		/// <summary>A text setting.</summary>
		public class StringKey
		{
			public readonly string Name;
			public readonly string DefaultValue;

			public StringKey(string name, string defaultValue)
			{
				Name = name;
				DefaultValue = defaultValue;
			}
		}

		// Sound
		public static readonly FloatKey BGM_VOLUME = new FloatKey("BGM_VOLUME", 1f);
		/// <summary>
		/// Each volume key starts at full volume, 1, while nothing is stored.
		/// </summary>
		public static readonly FloatKey SE_VOLUME = new FloatKey("SE_VOLUME", 1f);
		public static readonly FloatKey VOICE_VOLUME = new FloatKey("VOICE_VOLUME", 1f);
		public static readonly BoolKey SOUND_MUTE = new BoolKey("SOUND_MUTE", false);
		public static readonly BoolKey PLAY_SOUND_IN_BACKGROUND = new BoolKey("PLAY_SOUND_IN_BACKGROUND", false);

		// Display and controls
		public static readonly IntKey FRAMERATE = new IntKey("FRAMERATE", 0);
		public static readonly BoolKey DEVICE_ORIENTATION = new BoolKey("DEVICE_ORIENTATION", false);
		public static readonly BoolKey SIMPLE_STAGE = new BoolKey("SIMPLE_STAGE", false);
		public static readonly BoolKey AUTO_MESSAGE = new BoolKey("AUTO_MESSAGE", false);
		public static readonly BoolKey IS_SELECT_WSS = new BoolKey("IS_SELECT_WSS", false);
		/// <summary>
		/// Mouse and keyboard control default to on, unlike most other flags in this group.
		/// </summary>
		public static readonly BoolKey MOUSE_CONTROL = new BoolKey("MOUSE_CONTROL", true);
		public static readonly IntKey MOUSE_SHORTCUT_PLAY = new IntKey("MOUSE_SHORTCUT_PLAY", 0);
		public static readonly IntKey MOUSE_SHORTCUT_EVOLUTION = new IntKey("MOUSE_SHORTCUT_EVOLUTION", 0);
		public static readonly IntKey MOUSE_SHORTCUT_DETAIL = new IntKey("MOUSE_SHORTCUT_DETAIL", 0);
		public static readonly BoolKey KEYBOARD_CONTROL = new BoolKey("KEYBOARD_CONTROL", true);
		public static readonly BoolKey KEYBOARD_SHORTCUT_SPACE = new BoolKey("KEYBOARD_SHORTCUT_SPACE", true);
		public static readonly BoolKey KEYBOARD_SHORTCUT_EVOLUTION = new BoolKey("KEYBOARD_SHORTCUT_EVOLUTION", true);
		/// <summary>
		/// FIRST_TIPS is a text key whose default is the text "0", not a number; only the string
		/// overloads accept it.
		/// </summary>
		public static readonly StringKey FIRST_TIPS = new StringKey("FIRST_TIPS", "0");

		// Battle
		public static readonly BoolKey CONFIRM_EVOLVE = new BoolKey("CONFIRM_EVOLVE", false);
		/// <summary>
		/// Among the battle flags, evolve confirmation and battle effects default to off, while the
		/// rest of these confirmations and displays default to on.
		/// </summary>
		public static readonly BoolKey CONFIRM_TURN_END = new BoolKey("CONFIRM_TURN_END", true);
		public static readonly BoolKey SHOW_BATTLE_EFFECT = new BoolKey("SHOW_BATTLE_EFFECT", false);
		public static readonly BoolKey SHOW_LEADER_ANIMATION = new BoolKey("SHOW_LEADER_ANIMATION", true);
		public static readonly BoolKey SHOW_OPPONENT_EMOTE = new BoolKey("SHOW_OPPONENT_EMOTE", true);
		public static readonly BoolKey SHOW_PREDICTION_ICONS = new BoolKey("SHOW_PREDICTION_ICONS", true);
		public static readonly BoolKey FIXEDUSE_COST_INFO = new BoolKey("FIXEDUSE_COST_INFO", true);
		public static readonly IntKey BATTLE_DETAIL_PANEL_SIZE = new IntKey("BATTLE_DETAIL_PANEL_SIZE", 0);
		public static readonly IntKey BATTLE_WINNER_REWARD_GRADE = new IntKey("BATTLE_WINNER_REWARD_GRADE", 0);
		public static readonly StringKey BATTLE_WINNER_REWARD_STRING = new StringKey("BATTLE_WINNER_REWARD_STRING", string.Empty);
		/// <summary>
		/// The last battle's deck is kept as a pair of the deck id and whether it is a default
		/// deck; the last selection below is stored the same way.
		/// </summary>
		public static readonly IntKey LAST_BATTLE_DECK_ID = new IntKey("LAST_BATTLE_DECK_ID", 0);
		public static readonly BoolKey LAST_BATTLE_IS_DEFDECK = new BoolKey("LAST_BATTLE_IS_DEFDECK", false);
		public static readonly IntKey LAST_BATTLE_LEADER_ID = new IntKey("LAST_BATTLE_LEADER_ID", 0);
		public static readonly StringKey LAST_REPORT_DATETIME = new StringKey("LAST_REPORT_DATETIME", string.Empty);

		// Decks, story and shop
		public static readonly IntKey LAST_SELECT_DECK_ID = new IntKey("LAST_SELECT_DECK_ID", 0);
		public static readonly BoolKey LAST_SELECT_IS_DEFDECK = new BoolKey("LAST_SELECT_IS_DEFDECK", false);
		public static readonly BoolKey IS_COPY_SLEEVE_AND_SKIN = new BoolKey("IS_COPY_SLEEVE_AND_SKIN", true);
		public static readonly IntKey HOME_CENTER_CARD_INDEX = new IntKey("HOME_CENTER_CARD_INDEX", 0);
		/// <summary>
		/// Story starts at chapter 1 when none is stored, unlike the other id keys, which default
		/// to 0.
		/// </summary>
		public static readonly IntKey LAST_STORY_CHAPTER_ID = new IntKey("LAST_STORY_CHAPTER_ID", 1);
		public static readonly BoolKey IS_SKIP_CLEARED_STORY_BATTLE = new BoolKey("IS_SKIP_CLEARED_STORY_BATTLE", false);
		public static readonly IntKey LAST_PURCHASE_PACK_ID = new IntKey("LAST_PURCHASE_PACK_ID", 0);
		public static readonly IntKey LAST_PURCHASE_DECK_SERIES_ID = new IntKey("LAST_PURCHASE_DECK_SERIES_ID", 0);
		public static readonly IntKey LAST_PURCHASE_SLEEVE_SERIES_ID = new IntKey("LAST_PURCHASE_SLEEVE_SERIES_ID", 0);
		public static readonly IntKey LAST_PURCHASE_SKIN_SERIES_ID = new IntKey("LAST_PURCHASE_SKIN_SERIES_ID", 0);
		public static readonly StringKey CURRENT_REGION_CODE = new StringKey("CURRENT_REGION_CODE", string.Empty);
		public static readonly StringKey INSTALL_REGION_CODE = new StringKey("INSTALL_REGION_CODE", string.Empty);

		// Room match
		public static readonly IntKey ROOM_MATCH_ID = new IntKey("ROOM_MATCH_ID", 0);
		public static readonly IntKey ROOM_MATCH_DISPLAY_ID = new IntKey("ROOM_MATCH_DISPLAY_ID", 0);
		public static readonly IntKey ROOM_MATCH_RULE = new IntKey("ROOM_MATCH_RULE", 0);
		public static readonly BoolKey ROOM_MATCH_IS_CONVENTION = new BoolKey("ROOM_MATCH_IS_CONVENTION", false);
		public static readonly IntKey ROOM_MATCH_CONVENTION_ID = new IntKey("ROOM_MATCH_CONVENTION_ID", 0);
		public static readonly BoolKey ROOM_MATCH_ENEMY_IS_FRIEND = new BoolKey("ROOM_MATCH_ENEMY_IS_FRIEND", false);
		public static readonly BoolKey ROOM_MATCH_FRIEND_WATCH_PERMIT = new BoolKey("ROOM_MATCH_FRIEND_WATCH_PERMIT", true);
		public static readonly IntKey ROOM_MATCH_WIN_MINE = new IntKey("ROOM_MATCH_WIN_MINE", 0);
		public static readonly IntKey ROOM_MATCH_WIN_ENEMY = new IntKey("ROOM_MATCH_WIN_ENEMY", 0);
		/// <summary>
		/// Both emote keys default to -1, the same value Player gives LastEmoteId before any emote.
		/// </summary>
		public static readonly IntKey ROOM_MATCH_EMOTE_MINE = new IntKey("ROOM_MATCH_EMOTE_MINE", -1);
		public static readonly IntKey ROOM_MATCH_EMOTE_ENEMY = new IntKey("ROOM_MATCH_EMOTE_ENEMY", -1);
		public static readonly StringKey ROOM_MATCH_2PICK_DRAFT_MY_SELECT_DECK = new StringKey("ROOM_MATCH_2PICK_DRAFT_MY_SELECT_DECK", string.Empty);

		// Video hosting
		public static readonly IntKey VIDEOHOSTING_FLAGS = new IntKey("VIDEOHOSTING_FLAGS", 0);
		/// <summary>
		/// The microphone gain starts halfway, at 0.5, unlike the volume keys, which start at 1.
		/// </summary>
		public static readonly FloatKey VIDEOHOSTING_MICROPHONE_GAIN = new FloatKey("VIDEOHOSTING_MICROPHONE_GAIN", 0.5f);

		public static int GetValue(IntKey key)
		{
			return PlayerPrefs.GetInt(key.Name, key.DefaultValue);
		}

		public static void SetValue(IntKey key, int value)
		{
			// Save runs after every write, so setting several keys in a row saves once per key.
			PlayerPrefs.SetInt(key.Name, value);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Float keys are read and written only as floats; no bool or int reading is offered for
		/// them.
		/// </summary>
		public static float GetValue(FloatKey key)
		{
			return PlayerPrefs.GetFloat(key.Name, key.DefaultValue);
		}

		public static void SetValue(FloatKey key, float value)
		{
			PlayerPrefs.SetFloat(key.Name, value);
			PlayerPrefs.Save();
		}

		public static string GetValue(StringKey key)
		{
			return PlayerPrefs.GetString(key.Name, key.DefaultValue);
		}

		public static void SetValue(StringKey key, string value)
		{
			PlayerPrefs.SetString(key.Name, value);
			PlayerPrefs.Save();
		}

		public static bool GetBool(IntKey key)
		{
			// Any nonzero stored value reads true, for example 1, 5 or -1; only 0 reads false.
			return GetValue(key) != 0;
		}

		public static void SetBool(IntKey key, bool value)
		{
			// Goes through the int setter, so this also saves at once.
			SetValue(key, value ? 1 : 0);
		}
	}
}
