/*
 * Plays, loops and stops sound effects through Toolbox.AudioManager and keeps the SE category's
 * volume and mute state. The constructor creates two CriAtomSource components on the shared game
 * object and applies the saved volume and mute settings. Callers register a cue name for each TYPE
 * with Load before using Play, Stop or SetAisac(TYPE). Playback picks a cue sheet from where the
 * TYPE falls among the MIN/MAX markers in the enum, so the order of the enum entries decides which
 * sheet is used.
 */
#region Header
using UnityEngine;
using System.Collections.Generic;
using Wizard;
using Cute;
#endregion

/// <summary>
/// Each instance adds two new CriAtomSource components to the game object, so every construction
/// leaves two more sources attached.
/// </summary>
public class Se
{
    /// <summary>
    /// The category name passed to CriAtomExCategory, so volume and mute apply to every cue in the
    /// SE category at once.
    /// </summary>
    private const string CATEGORY_NAME = "SE";	//!< カテゴリ名.

    public const string CUESHEETNAME_LOGINBONUS = "se_login"; //!<ログインボーナスCUESHEETの名称

    //! SE一覧.
    public enum TYPE
    {
        /// <summary>
        /// Entries take implicit sequential values, so inserting or moving an entry shifts every
        /// later value and can move it into a different cue-sheet range in AddSeCueSheetPlay.
        /// </summary>
        NONE = 0,

        MAX,

        // ここから敵の専用SE
        BREAKCARD,
        // ここまで

        // ここからシステムSE
        SYS_CARD_SCROLL,
        SYS_COMMON_BUTTON,
        SYS_COMMON_CANCEL,
        SYS_COMMON_DECIDE,

        SYS_TITLE_START,
        SYS_BTN_DECIDE,
        SYS_BTN_DECIDE_TRANS,
        SYS_BTN_CANCEL,
        SYS_BTN_CANCEL_TRANS,
        SYS_SWITCH_MENU,
        SYS_MENU_CARD,
        SYS_SWITCH_MENU_CARD,
        SYS_TOGGLE_ON,
        SYS_TOGGLE_OFF,
        SYS_SLIDE_BTN,
        SYS_CARD_INFO,
        SYS_MYPAGE_EVOLVE,
        SYS_DRAG_CARD,
        SYS_DECK_CARD_MOVE_IN,
        SYS_DECK_CARD_MOVE_OUT,
        SYS_USE_RED_ETHER,
        SYS_GET_RED_ETHER,
        SYS_CARDLIST_REVERSE,
        SYS_DECK_IN,
        SYS_DECK_OUT,
        SYS_GIFT_ALL,
        SYS_DIALOG_OPEN,
        SYS_DL_CARD_APPEAR,
        SYS_CARD_INFO_SMALL,
        SYS_CARD_INFO_CANCEL,
        SYS_FEED_TEXT,
        SYS_SCROLL,
        SYS_BAR_SLIDE,
        SYS_CARD_TOUCH,
        SYS_CARD_MOVE_SINGLE_1,
        SYS_CARD_MOVE_SINGLE_2,
        SYS_CARD_MOVE_SINGLE_3,
        SYS_2PICK_SELECT,
        SYS_2PICK_BOX_OPEN,
        SYS_WINDOW_MOVE,
        SYS_ROOM_IN,
        SYS_ROOM_OUT,
        SYS_POPUP_MENU_OPEN,
        SYS_POPUP_MENU_CLOSE,
        SYS_TAB,
        SYS_TAB_RETURN,
        SYS_FAVORITE_ON,
        SYS_FAVORITE_OFF,
        SE_0015_CHECK_ON_DECISION,
        SE_0016_CHECK_OFF_CANCEL,

        // ここから戦闘で使うSE

        SE_BATTLE_MIN,
        BATTLE_START_VS,
        DRAW,
        DRAW_CARD_OPEN_LG,
        DRAW_CARD_OPEN,
        MULLIGAN_SELECT_REPLACE_CARD,
        MULLIGAN_CANCEL_REPLACE_CARD,
        MULLIGAN_DECIDE,
        MULLIGAN_CARD_RETURN,
        SET_CARD_TO_HAND,
        SYS_BREAK_CHARACTER,
        SYS_TURN_END,
        SYS_TURN_END_CONFIRM,
        SYS_BATTLE_EVOLVE,
        SYS_BATTLE_EVOLVE_DRAG,
        SYS_BATTLE_EVOLVE_CUTIN,
        SYS_BATTLE_EVOLVE_SKILL,
        SYS_SPELL_CAST,
        SYS_SUMMON_FALL,
        SYS_SUMMON_CARD_DROP,
        SYS_CAMERA_ZOOM_OUT,
        SYS_ACTUVATE_TURNEND_BUTTON,
        SYS_YOURTURN,
        SYS_SUMMON_LANDING,
        SYS_ENEMY_CARD_OPEN,
        SYS_ENEMY_SET_CARD_TO_HAND,
        SYS_ARROW_DRAG,
        SYS_ARROW_SELECT,
        SYS_DRAG_SLIDE,
        SYS_RESULT_GAUGEUP,
        SYS_RESULT_LEVELUP,
        SYS_RESULT_RANKUP,
        SYS_RESULT_WINDOW_APPER,
        SYS_RESULT_YOUWIN,
        SYS_RESULT_YOULOSE,
        SYS_RANK_UP_MACH_BEGIN,
        SYS_RANK_UP_MACH_WINDOW_MOVE,
        SYS_RANK_UP_MACH_WIN,
        SYS_RANK_UP_MACH_SUCCESS,
        SYS_RANK_UP_MACH_LOSE,
        SYS_RANK_UP_MACH_FAILED,
        SYS_RANK_UP_MACH_RANK_DOWN,
        SYS_RANK_UP_MACH_SUCCES_2,
        SYS_OPEN_SEQUENCE_CARD,
        SYS_CMN_CARD_DRAW_4,
        SYS_CMN_CARD_SELECT_3,
        SYS_CMN_CARD_RETURN_1,
        SYS_ATTACK_ICON_1,
        SYS_ATTACK_ICON_2,
        SYS_ATTACK_ICON_3,
        SYS_HAND_MOVE_CENTER,
        SYS_HAND_MOVE_RIGHT,
        SYS_BREAK_LEADER,
        SYS_APPEAR_MANA,
        SYS_APPEAR_LEADER,
        SYS_CMN_CLASS_DECKOUT_1,
        SE_SYS_WIN_REWARD_BOX_SMALL,
        SE_SYS_WIN_REWARD_BOX_BIG,
        SE_BATTLE_OPEN_LOG,
        SE_BATTLE_CLOSE_LOG,

        // ここから戦闘ジングル
        SE_BATTLE_MAX,	//!< 戦闘で使うＳＥの最大数.

        SE_BATTLE_JINGLE_MIN,
        SYS_JINGLE_WIN,
        SYS_JINGLE_LOSE,
        SE_BATTLE_JINGLE_MAX,

        // ここからガチャＳＥ
        SE_GACHA_MIN,

        SYS_GACHA_LEGEND,
        SYS_GACHA_EPIC,
        SYS_GACHA_RARE,
        SYS_GACHA_COMMON,
        SYS_GACHA_OPEN,
        SYS_GACHA_APPEAR,
        SYS_GACHA_MOVE,
        SYS_GACHA_CHOICE,
        SYS_GACHA_BACK,

        SYS_GACHA_RARE_LOOP,
        SYS_GACHA_EPIC_LOOP,
        SYS_GACHA_LEGEND_LOOP,

        SYS_GACHA_CARD_OUT,
        SYS_GACHA_CARD_IN,

        SE_GACHA_MAX,

        // ここからストーリー
        SE_PROLOGUE_MIN,

        SYS_PROLOGUE_CHAR_APPEAR,
        SYS_PROLOGUE_CHAR_APPEAR_EFFECT,
        SYS_PROLOGUE_CHAR_LEAVE,

        SE_PROLOGUE_MAX,

        // マップ
        SE_MAP_MIN,

        SYS_MAP_CLEAR,
        SYS_MAP_CAMERA_MOVE,
        SYS_MAP_NEW_AREA_RELEASE,
        SYS_MAP_CUTIN_TEXT,

        SE_MAP_MAX,

        // ログインボーナス
        SE_LOGIN_BONUS_MIN,
        LOGIN_BONUS_STAMP_1,
        LOGIN_BONUS_STAMP_2,
        LOGIN_BONUS_STAMP_NEXT,
        SE_LOGIN_BONUS_MAX,
    }

    /// <summary>
    /// Maps each registered TYPE to its cue name. TYPEs that were never loaded are absent, so any
    /// direct indexing of them throws KeyNotFoundException.
    /// </summary>
    Dictionary<TYPE, string> m_AudioData;

    CriAtomSource m_SeAudioSource = null;
    /// <summary>
    /// The looping source, the only one AisacChange touches.
    /// </summary>
    CriAtomSource m_SeAudioSourcLoop = null;

    float m_volume = 0;					//!< 音量.
    bool m_isMuted = false;				//!< 無音にするフラグ.

    //! コンストラクタ.
    public Se()
    {
        // Attaches the DSP bus setting before any source is created.
        CriAtom.AttachDspBusSetting("DspBusSetting_0");
        m_SeAudioSource = GameMgr.GameObjMgrIns().GetGameObj().AddComponent<CriAtomSource>();
        m_SeAudioSource.loop = false;
        m_SeAudioSource.playOnStart = false;
        m_SeAudioSource.use3dPositioning = false;

        m_SeAudioSourcLoop = GameMgr.GameObjMgrIns().GetGameObj().AddComponent<CriAtomSource>();
        m_SeAudioSourcLoop.loop = true;
        m_SeAudioSourcLoop.playOnStart = false;
        m_SeAudioSourcLoop.use3dPositioning = false;

        // The looping source gets a fader with a fade-out time of 150, so stopping it ramps down
        // instead of cutting.
        m_SeAudioSourcLoop.player.AttachFader();
        m_SeAudioSourcLoop.player.SetFadeOutTime(150);

        m_AudioData = new Dictionary<TYPE, string>();

        // Goes through SetVolume and Mute rather than setting the fields, so the category state
        // and the cached values start out matching the saved preferences.
        SetVolume(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.SE_VOLUME));
        Mute(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SOUND_MUTE));

    }

    /// <summary>
    /// The first path registered for a TYPE wins. A later Load with a different path is ignored
    /// until UnLoad removes the entry.
    /// </summary>
    public void Load(TYPE SeType, string Path)
    {
        if (!m_AudioData.ContainsKey(SeType))
        {
            m_AudioData.Add(SeType, Path);
        }
    }

    /// <summary>
    /// Does nothing if the TYPE was never loaded.
    /// </summary>
    public void UnLoad(TYPE SeType)
    {
        if (m_AudioData.ContainsKey(SeType))
        {
            m_AudioData.Remove(SeType);
        }
    }

    //! 音量設定 ※0.0f～1.0f.
    public void SetVolume(float Prm)
    {
        // Sets the volume on the whole category, then caches the value only so that GetVolume can
        // return it.
        CriAtomExCategory.SetVolume(CATEGORY_NAME, Prm);

        m_volume = Prm;
    }
    //! 音量取得 ※0.0f～1.0f.
    public float GetVolume()
    {
        return m_volume;
    }
    //! ミュート設定　true:ミュート. false:ミュート解除.
    public void Mute(bool isMute)
    {
        CriAtomExCategory.Mute(CATEGORY_NAME, isMute);

        m_isMuted = isMute;
    }
    //! ミュート取得 true:ミュート. false:ミュート解除.
    public bool IsMuted()
    {
        return m_isMuted;
    }

    //指定したSEのブロックにAISACを設定する
    public void SetAisac(string cuename, string param, float num)
    {
        Toolbox.AudioManager.SetAisac(cuename, param, num);
    }
    public void SetAisac(TYPE SeType, string param, float num)
    {
        // Indexes the map directly, so an unloaded TYPE throws KeyNotFoundException. Nothing here
        // catches it.
        Toolbox.AudioManager.SetAisac(m_AudioData[SeType], param, num);
    }

    /// <summary>
    /// Resolves the TYPE's cue sheet from inclusive enum ranges, checked in order. For example,
    /// SYS_JINGLE_WIN lies between SE_BATTLE_JINGLE_MIN and SE_BATTLE_JINGLE_MAX, so it plays from
    /// "bgm_btl_jingle". Entries outside every range, such as the SYS_ system entries and
    /// BREAKCARD, fall back to "preinstall".
    /// </summary>
    private void AddSeCueSheetPlay(TYPE SeType)
    {
        int sheetIndex = (int)SeType;
        string cueSheetName = "preinstall";
        if (sheetIndex >= (int)TYPE.SE_BATTLE_MIN
            && sheetIndex <= (int)TYPE.SE_BATTLE_MAX)
        {
            cueSheetName = "se_battle";
        }
        else if (sheetIndex >= (int)TYPE.SE_BATTLE_JINGLE_MIN
            && sheetIndex <= (int)TYPE.SE_BATTLE_JINGLE_MAX)
        {
            cueSheetName = "bgm_btl_jingle";
        }
        else if (sheetIndex >= (int)TYPE.SE_GACHA_MIN
            && sheetIndex <= (int)TYPE.SE_GACHA_MAX)
        {
            cueSheetName = "se_gacha";
        }
        else if (sheetIndex >= (int)TYPE.SE_PROLOGUE_MIN
            && sheetIndex <= (int)TYPE.SE_PROLOGUE_MAX)
        {
            cueSheetName = "se_st_prologue";
        }
        else if (sheetIndex >= (int)TYPE.SE_MAP_MIN
            && sheetIndex <= (int)TYPE.SE_MAP_MAX)
        {
            cueSheetName = "se_st_map";
        }
        else if (sheetIndex >= (int)TYPE.SE_LOGIN_BONUS_MIN
            && sheetIndex <= (int)TYPE.SE_LOGIN_BONUS_MAX)
        {
            cueSheetName = CUESHEETNAME_LOGINBONUS;
        }
        // Plays without looping, with zero fade-in and zero start time. An unloaded TYPE throws
        // here, and the caller catches it.
        Toolbox.AudioManager.PlaySeFromName(cueSheetName, m_AudioData[SeType], false, 0f, 0L);
    }

    //!  ＳＥ再生.
    public void Play(TYPE SeType)
    {
        // NONE is filtered out so it never reaches the lookup or gets logged as an error.
        if (SeType == TYPE.NONE)
            return;
        try
        {
            AddSeCueSheetPlay(SeType);
        }
        catch
        {
            // Any failure, including a TYPE that was never loaded, is only logged. The caller gets
            // no exception.
            Debug.LogError("SE ERR " + SeType.ToString());
        }
    }

    /// <summary>
    /// Bypasses the TYPE map: the caller supplies both the cue name and the ACB sheet name.
    /// </summary>
    public void PlayByStr(string SeStr, string AcbName, float fadeInTime, long startTime)
    {
        try
        {
            Toolbox.AudioManager.PlaySeFromName(AcbName, SeStr, false, fadeInTime, startTime);
        }
        catch
        {
            Debug.LogError("SE ERR " + SeStr);
        }
    }

    /// <summary>
    /// Uses the same path as Play, with the non-looping flag that AddSeCueSheetPlay passes. It does
    /// not filter NONE, so NONE reaches the lookup and is logged as an error unless it was loaded.
    /// </summary>
    public void PlayLoop(TYPE SeType)
    {
        try
        {
            AddSeCueSheetPlay(SeType);
        }
        catch
        {
            Debug.LogError("SE ERR " + SeType.ToString());
        }

    }

    public void PlayLoopByStr(string SeStr, float fadeInTime, long startTime)
    {
        try
        {
            // Passes the same string as both the cue sheet and the cue name, with looping on.
            Toolbox.AudioManager.PlaySeFromName(SeStr, SeStr, true, fadeInTime, startTime);
        }
        catch
        {
            Debug.LogError("SE ERR " + SeStr);
        }
    }

    /**
    * @brief AISAC操作追加
    * @param aisacnum AISACTrackNameに対するAISACの制御値 0～1
    */
    public void AisacChange(float aisacnum)
    {
        // Only applies while the looping source is playing. Otherwise the call does nothing.
        if (m_SeAudioSourcLoop.status == CriAtomSource.Status.Playing)
        {
            m_SeAudioSourcLoop.SetAisac("Speed", aisacnum);
        }
    }

    //! ＳＥ停止.
    public void Stop(string cuename, float fadeOutTime)
    {
        Toolbox.AudioManager.StopSe(cuename, fadeOutTime);
    }

    /// <summary>
    /// Indexes the map directly without a try block, so stopping an unloaded TYPE throws to the
    /// caller.
    /// </summary>
    public void Stop(TYPE setype, float fadetime = 0f)
    {
        Toolbox.AudioManager.StopSe(m_AudioData[setype], fadetime);
    }

    //! ＳＥ全停止.
    public void StopAll(float fadeOutTime)
    {
        Toolbox.AudioManager.StopSeAll(fadeOutTime);
    }
}
