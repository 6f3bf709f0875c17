/*
 * Lets the player pick a text language and a voice language, then saves them.
 * CreateSwitchLanguageDialog sets up a parent dialog, loads the saved choices and wires its
 * confirm button, so it must run before the two picker methods that use that dialog and the lists
 * it fills. CreateSwitchTextLanguageDialog and CreateSwitchVoiceLanguageDialog hide the parent and
 * show a drum-roll picker; on confirm they write _selectTextLanguage or _selectVoiceLanguage and
 * reopen the parent. The voice options depend on the chosen text language through
 * _dictTableVoiceLanguage, with display names from _dictTableVoiceLanguageViewText. Final
 * confirmation saves the settings and re-initialises the framework, resource paths and text data.
 */
using System;
using System.Collections.Generic;
using Cute;
using Wizard;
using UnityEngine;

public class SwitchLanguage : MonoBehaviour
{
    public SwitchLanguage()
    {
    }

    /// <summary>
    /// Index 0 of each voice table row is that text language's default voice language. It is also
    /// the fallback position in the text list when the saved text language is not found.
    /// </summary>
    private const int DEFAULT_INDEX = 0;

    [SerializeField] private UILabel _labelSelectTextLanguage = default;
    [SerializeField] private UILabel _labelSelectVoiceLanguage = default;

    /// <summary>
    /// 音声言語初期値テーブル
    /// </summary>
    private static readonly Dictionary<string, string[]> _dictTableVoiceLanguage = new Dictionary<string, string[]>()
    {
        // Key 画面上の言語 Value { DefaultKey, OtherKey... }
        { Global.LANG_TYPE.Eng.ToString(), new string[] { Global.LANG_TYPE.Eng.ToString(), Global.LANG_TYPE.Jpn.ToString() } },
        { Global.LANG_TYPE.Kor.ToString(), new string[] { Global.LANG_TYPE.Kor.ToString(), Global.LANG_TYPE.Jpn.ToString() } },
        { Global.LANG_TYPE.Cht.ToString(), new string[] {  Global.LANG_TYPE.Jpn.ToString() } },
        { Global.LANG_TYPE.Fre.ToString(), new string[] { Global.LANG_TYPE.Eng.ToString(), Global.LANG_TYPE.Jpn.ToString() } },
        { Global.LANG_TYPE.Ita.ToString(), new string[] { Global.LANG_TYPE.Eng.ToString(), Global.LANG_TYPE.Jpn.ToString() } },
        { Global.LANG_TYPE.Ger.ToString(), new string[] { Global.LANG_TYPE.Eng.ToString(), Global.LANG_TYPE.Jpn.ToString() } },
    };

    /// <summary>
    /// 言語選択の言語キーと、画面表示用の言語名の対応付け
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> _dictTableVoiceLanguageViewText = new Dictionary<string, Dictionary<string, string>>()
    {
        // 画面上の言語キー
        { Global.LANG_TYPE.Eng.ToString(),
            new Dictionary<string, string>()
            {
                // 音声言語キー　画面表示用テキストキー
                { Global.LANG_TYPE.Eng.ToString(), "System_Eng_Eng" },
                { Global.LANG_TYPE.Jpn.ToString(), "System_Eng_Jpn" },
            }
        },
        { Global.LANG_TYPE.Kor.ToString(),
            new Dictionary<string, string>()
            {
                // 音声言語キー　画面表示用テキストキー
                { Global.LANG_TYPE.Kor.ToString(), "System_Kor_Kor" },
                { Global.LANG_TYPE.Jpn.ToString(), "System_Kor_Jpn" },
            }
        },
        { Global.LANG_TYPE.Cht.ToString(),
            new Dictionary<string, string>()
            {
                // 音声言語キー　画面表示用テキストキー
                { Global.LANG_TYPE.Jpn.ToString(), "System_Cht_Jpn" },
            }
        },
        { Global.LANG_TYPE.Fre.ToString(),
            new Dictionary<string, string>()
            {
                // 音声言語キー　画面表示用テキストキー
                { Global.LANG_TYPE.Eng.ToString(), "System_Fre_Eng" },
                { Global.LANG_TYPE.Jpn.ToString(), "System_Fre_Jpn" },
            }
        },
        { Global.LANG_TYPE.Ita.ToString(),
            new Dictionary<string, string>()
            {
                // 音声言語キー　画面表示用テキストキー
                { Global.LANG_TYPE.Eng.ToString(), "System_Ita_Eng" },
                { Global.LANG_TYPE.Jpn.ToString(), "System_Ita_Jpn" },
            }
        },
        { Global.LANG_TYPE.Ger.ToString(),
            new Dictionary<string, string>()
            {
                // 音声言語キー　画面表示用テキストキー
                { Global.LANG_TYPE.Eng.ToString(), "System_Ger_Eng" },
                { Global.LANG_TYPE.Jpn.ToString(), "System_Ger_Jpn" },
            }
        },
    };

    /// <summary>
    /// Drum-roll positions, updated by onSelectTextLanguage and onSelectVoiceLanguage as the roll
    /// moves and read when the picker's button is pressed.
    /// </summary>
    private int _currentTextIndex = 0;
    private int _currentVoiceIndex = 0;

    private DialogBase _switchLanguageDialog = null;

    /// <summary>
    /// Filled in parallel from Global.LanguageList, so one index gives both a key and its display
    /// name; the text picker relies on this pairing.
    /// </summary>
    private List<string> _languageTextList = new List<string>();    // 表示される名前
    private List<string> _languageKeyList = new List<string>();     // 言語キー

    /// <summary>
    /// Rebuilt each time the voice picker opens, from the current text language's row of the voice
    /// table.
    /// </summary>
    private List<string> _languageTextListVoice = new List<string>();   // 表示される名前（音声）

    /// <summary>
    /// Pending choices shown in the labels; they reach save data only when the confirmation
    /// dialog's button is pressed.
    /// </summary>
    private string _selectTextLanguage = string.Empty;
    private string _selectVoiceLanguage = string.Empty;

    /// <summary>
    /// 音声言語の初期値取得
    /// </summary>
    public static string GetDefaultVoiceLanguage(string languageKey)
    {
        // テーブルにない言語はJpnを返却
        if (_dictTableVoiceLanguage.ContainsKey(languageKey))
        {
            // For example, "Fre" maps to {Eng, Jpn}, so the default is "Eng", while "Cht" lists
            // only Jpn. Keys outside the table, including "Jpn" itself, fall through to Jpn.
            return _dictTableVoiceLanguage[languageKey][DEFAULT_INDEX];
        }

        return Global.LANG_TYPE.Jpn.ToString();
    }

    public void CreateSwitchLanguageDialog(DialogBase dialog, bool isForceConfirmDialog, Action decideCallback, Action decideCallbackWhenSameChoice = null)
    {
        var systemText = Data.SystemText;

        _switchLanguageDialog = dialog;
        _switchLanguageDialog.SetSize(DialogBase.Size.M);
        _switchLanguageDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        _switchLanguageDialog.SetButtonText(systemText.Get("Common_0004"));
        _switchLanguageDialog.SetTitleLabel(systemText.Get("Dia_Language_003_Title"));

        _languageKeyList.Clear();
        _languageTextList.Clear();
        foreach (var item in Global.LanguageList)
        {
            _languageKeyList.Add(item.Key);
            _languageTextList.Add(item.Value);
        }

        // If no voice language is stored, it falls back to the default for the saved text
        // language.
        _selectTextLanguage = SavedataManager.GetString("LANG_SETTING", Global.LANG_TYPE.Jpn.ToString());
        _selectVoiceLanguage = SavedataManager.GetString("LANG_SOUND_SETTING", GetDefaultVoiceLanguage(_selectTextLanguage));

        UpdateSelectLanguageLabel();

        // If the selection equals the saved settings and no confirmation is forced, this only
        // marks first-set and calls decideCallbackWhenSameChoice, skipping the save and reload.
        _switchLanguageDialog.SetButtonDelegate(() =>
        {
            // 現在の設定と同設定を選択した場合
            if (IsSameCurrentLanguage() && !isForceConfirmDialog)
            {
                SavedataManager.SetString("LANG_FIRST_SET", "1");
                decideCallbackWhenSameChoice.Call();
                return;
            }

            // 変更の確認ダイアログ
            {
                // Otherwise a second dialog shows both chosen display names through the
                // System_0041 format string, with the text name as argument 0 and the voice name
                // as argument 1.
                DialogBase dialogConfirm = UIManager.GetInstance().CreateDialogClose(false);
                dialogConfirm.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
                dialogConfirm.SetTitleLabel(systemText.Get("System_0040"));
                string selectTextView = GetTextLanguageViewText(_selectTextLanguage);
                string selectVoiceView = GetVoiceLanguageViewText(_selectTextLanguage, _selectVoiceLanguage);
                dialogConfirm.SetText(string.Format(systemText.Get("System_0041"), selectTextView, selectVoiceView));

                dialogConfirm.SetButtonText(systemText.Get("Common_0004"));

                dialogConfirm.SetButtonDelegate(() =>
                {
                    SavedataManager.SetString("LANG_SETTING", _selectTextLanguage);
                    string fontName = Global.font_language_list[_selectTextLanguage];
                    SavedataManager.SetString("LANG_FONT", fontName);
                    // The language is read back from save data after being written, so
                    // CustomPreference receives the stored value; the voice setting is handled the
                    // same way below.
                    CustomPreference.SetLanguage(SavedataManager.GetString("LANG_SETTING", Global.LANG_TYPE.Jpn.ToString()));

                    SavedataManager.SetString("LANG_SOUND_SETTING", _selectVoiceLanguage);
                    CustomPreference.SetSoundLanguage(SavedataManager.GetString("LANG_SOUND_SETTING", Global.LANG_TYPE.Jpn.ToString()));

                    SavedataManager.SetString("LANG_FIRST_SET", "1");   // 言語が変更されたという情報をセーブデータに記録する
                    // Re-initialisation runs after every key is saved, so settings, resource paths
                    // and text tables are rebuilt for the new language before decideCallback runs.
                    ToolboxGame.SetUp.InitFrameWorkSettings();
                    CustomPreference.createResourcePath();
                    Data.Initialize();
                    Data.SystemText.Initialize();

                    decideCallback.Call();
                });
            }
        });
    }

    public void CreateSwitchTextLanguageDialog()
    {
        _switchLanguageDialog.SetDisp(false);

        // FindIndex returns -1 for a key not in the list, and that case resets the roll to the
        // first entry.
        _currentTextIndex = _languageKeyList.FindIndex(k => k == _selectTextLanguage);
        if (_currentTextIndex == -1)
        {
            _currentTextIndex = DEFAULT_INDEX;
        }

        DialogBase dialogNext = UIManager.GetInstance().CreateDrumrollDialogClose(_languageTextList, _currentTextIndex, onSelectTextLanguage);
        SystemText systemText = Data.SystemText;
        dialogNext.SetTitleLabel(systemText.Get("Dia_Language_001_Text_Title"));
        dialogNext.SetButtonText(systemText.Get("Common_0004"));
        dialogNext.ResetBackViewAlpha();

        // Confirming a text language resets the voice choice to that language's default, because
        // each text language offers different voice options.
        dialogNext.onPushButton1 = () =>
        {
            _selectTextLanguage = _languageKeyList[_currentTextIndex];
            //音声言語を自動設定
            _selectVoiceLanguage = GetDefaultVoiceLanguage(_selectTextLanguage);
            UpdateSelectLanguageLabel();
            _switchLanguageDialog.ReOpen();
            dialogNext.InactiveBackView();
        };
        // Closing without a choice leaves both selections unchanged and just reopens the parent.
        dialogNext.onCloseWithoutSelect = () =>
        {
            _switchLanguageDialog.ReOpen();
            dialogNext.InactiveBackView();
        };
    }

    private void onSelectTextLanguage(int index)
    {
        _currentTextIndex = index;
    }

    public void CreateSwitchVoiceLanguageDialog()
    {
        _switchLanguageDialog.SetDisp(false);

        // Requires _selectTextLanguage to be a key of _dictTableVoiceLanguage; the Dictionary
        // indexer throws KeyNotFoundException otherwise.
        var voiceKeyTable = _dictTableVoiceLanguage[_selectTextLanguage];

        // Starts at the row's default, and the loop moves it to the entry matching the current
        // voice choice. For example, text "Kor" with voice "Jpn" gives a list of {Kor name, Jpn
        // name} and index 1.
        _currentVoiceIndex = DEFAULT_INDEX;
        _languageTextListVoice.Clear();
        for (int i = 0; i < voiceKeyTable.Length; i++)
        {
            string key = voiceKeyTable[i];
            _languageTextListVoice.Add(GetVoiceLanguageViewText(_selectTextLanguage, key));

            if (_selectVoiceLanguage == key)
            {
                _currentVoiceIndex = i;
            }
        }

        DialogBase dialogNext = UIManager.GetInstance().CreateDrumrollDialogClose(_languageTextListVoice, _currentVoiceIndex, onSelectVoiceLanguage);
        SystemText systemText = Data.SystemText;
        dialogNext.SetTitleLabel(systemText.Get("Dia_Language_002_Voice_Title"));
        dialogNext.SetButtonText(systemText.Get("Common_0004"));
        dialogNext.ResetBackViewAlpha();

        dialogNext.onPushButton1 = () =>
        {
            // Maps the roll index back to a key through the same table row used to build the list,
            // so the indexes line up.
            _selectVoiceLanguage = _dictTableVoiceLanguage[_selectTextLanguage][_currentVoiceIndex];
            UpdateSelectLanguageLabel();
            _switchLanguageDialog.ReOpen();
            dialogNext.InactiveBackView();
        };
        dialogNext.onCloseWithoutSelect = () =>
        {
            _switchLanguageDialog.ReOpen();
            dialogNext.InactiveBackView();
        };
    }

    private void onSelectVoiceLanguage(int index)
    {
        _currentVoiceIndex = index;
    }

    private void UpdateSelectLanguageLabel()
    {
        _labelSelectTextLanguage.text = GetTextLanguageViewText(_selectTextLanguage);
        _labelSelectVoiceLanguage.text = GetVoiceLanguageViewText(_selectTextLanguage, _selectVoiceLanguage);
    }

    /// <summary>
    /// Returns an empty string for keys not in Global.LanguageList.
    /// </summary>
    private string GetTextLanguageViewText(string key)
    {
        string result = string.Empty;

        if (Global.LanguageList.ContainsKey(key))
        {
            result = Global.LanguageList[key];
        }

        return result;
    }

    /// <summary>
    /// Both lookups must succeed, or the result is empty. For example, text "Cht" with voice "Eng"
    /// returns empty, because Cht lists only Jpn.
    /// </summary>
    private string GetVoiceLanguageViewText(string textKey, string voiceKey)
    {
        string result = string.Empty;

        if (_dictTableVoiceLanguageViewText.ContainsKey(textKey) && _dictTableVoiceLanguageViewText[textKey].ContainsKey(voiceKey))
        {
            result = Data.SystemText.Get(_dictTableVoiceLanguageViewText[textKey][voiceKey]);
        }

        return result;
    }

    /// <summary>
    /// Here both saved values default to Jpn when nothing is stored.
    /// </summary>
    private bool IsSameCurrentLanguage()
    {
        string currentTextLanguage = SavedataManager.GetString("LANG_SETTING", Global.LANG_TYPE.Jpn.ToString());
        string currentVoiceLanguage = SavedataManager.GetString("LANG_SOUND_SETTING", Global.LANG_TYPE.Jpn.ToString());

        if (_selectTextLanguage == currentTextLanguage
         && _selectVoiceLanguage == currentVoiceLanguage)
        {
            return true;
        }
        return false;
    }
}
