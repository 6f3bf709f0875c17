/*
 * Plays and stops character voices on numbered voice channels in Toolbox.AudioManager and keeps
 * the VO category's volume and mute state. The constructor creates two CriAtomSource components
 * and reads the number of voice channels from AudioManager. Emotion voices and keyed voices use
 * fixed channels A (0) and B (1). Scenario voices rotate through all the channels.
 */
#region Header
using UnityEngine;
using System.Collections.Generic;
using Wizard;
using Cute;
#endregion

public class Voice
{
    private const string CATEGORY_NAME = "VO";		//!< カテゴリ名.

    private CriAtomSource m_VoiceAudioSourceA = null;
    private CriAtomSource m_VoiceAudioSourceB = null;

    private float m_volume = 0;							//!< 音量.
    private bool m_isMuted = false;					//!< 無音にするフラグ.

    /// <summary>
    /// Channel indices passed to AudioManager.
    /// </summary>
    private const int VoiceA = 0;
    private const int VoiceB = 1;

    /// <summary>
    /// The scenario channel last used by PlayScenario. It starts at 0, so the first scenario line
    /// plays on channel 1.
    /// </summary>
    private int _currentVoiceSourceIndex = 0;
    private int _voiceSourceCount = 0;

    //! コンストラクタ.
    public Voice()
    {

        m_VoiceAudioSourceA = GameMgr.GameObjMgrIns().GetGameObj().AddComponent<CriAtomSource>();
        m_VoiceAudioSourceA.loop = false;
        m_VoiceAudioSourceA.playOnStart = false;
        m_VoiceAudioSourceA.use3dPositioning = false;
        m_VoiceAudioSourceA.player.AttachFader();
        m_VoiceAudioSourceA.player.SetFadeOutTime(50);

        m_VoiceAudioSourceB = GameMgr.GameObjMgrIns().GetGameObj().AddComponent<CriAtomSource>();
        m_VoiceAudioSourceB.loop = false;
        m_VoiceAudioSourceB.playOnStart = false;
        m_VoiceAudioSourceB.use3dPositioning = false;
        m_VoiceAudioSourceB.player.AttachFader();
        m_VoiceAudioSourceB.player.SetFadeOutTime(50);

        SetVolume(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.VOICE_VOLUME));
        Mute(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SOUND_MUTE));

        // Read last. PlayScenario, StopAll and IsPlaying all depend on this count, and
        // PlayScenario's modulo needs it to be positive.
        _voiceSourceCount = Cute.Toolbox.AudioManager.GetVoiceSourceCount();
    }

    //! 音量設定 ※0.0f～1.0f.
    public void SetVolume(float Prm)
    {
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

    //! 音声再生.
    public void Play(ClassCharaPrm.EmotionType emotiontype, int classid, List<string> pathList)
    {

        string CueName = string.Empty;
        string CueSheet = string.Empty;

        CueName = GetEmotionCueName(emotiontype, classid);
        CueSheet = GetEmotionCueSheet(emotiontype, classid);

        // Plays nothing when the cue name is null or empty.
        if (!string.IsNullOrEmpty(CueName))
        {
            // If the sheet is not yet available, it is loaded asynchronously on a UIManager
            // coroutine, recorded in pathList, and the voice plays once loading finishes. If
            // pathList is null, the voice plays at once even when the sheet is not available.
            if (!Toolbox.AudioManager.IsAvailableCueSheet(CueSheet) && pathList != null)
            {
                UIManager.GetInstance().StartCoroutine(
                    Toolbox.ResourcesManager.LoadAssetAsync(CueSheet, () =>
                {
                    pathList.Add(CueSheet);
                    Toolbox.AudioManager.PlayVoice(VoiceA, CueName, CueSheet, CueName);
                }));
            }
            else
            {
                Toolbox.AudioManager.PlayVoice(VoiceA, CueName, CueSheet, CueName);
            }
        }
    }

    /// <summary>
    /// Builds the cue name from the voice_id of the emotion entry for the skin. A missing emotion
    /// entry throws from the dictionary indexer.
    /// </summary>
    public static string GetEmotionCueName(ClassCharaPrm.EmotionType emotiontype, int skinId)
    {
        return "vo_" + GameMgr.GetIns().GetDataMgrIns().GetEmotionDataBySkinId(skinId.ToString())[emotiontype].voice_id;
    }

    public static string GetEmotionCueSheet(ClassCharaPrm.EmotionType emotiontype, int skinId)
    {
        // Example: voice_id "x" gives cue "vo_x" and sheet "v/vo_x.acb".
        return "v/" + GetEmotionCueName(emotiontype, skinId) + ".acb";
    }

    public void PlayScenario(string cuename, float fadeout)
    {
        Toolbox.AudioManager.StopVoice(_currentVoiceSourceIndex, fadeout);
        // Fades out the current channel, then advances the index modulo the count. With 3 channels
        // and index 2, channel 2 stops and the line plays on channel 0.
        _currentVoiceSourceIndex = (_currentVoiceSourceIndex + 1) % _voiceSourceCount;
        Toolbox.AudioManager.PlayVoice(_currentVoiceSourceIndex, cuename);
    }

    public void StopScenario(float fadeout)
    {
        Toolbox.AudioManager.StopVoice(_currentVoiceSourceIndex, fadeout);
    }


    public void PlayByKey(string quenameid, bool forcePlay = false)
    {
        if (!forcePlay)
        {
            // Without forcePlay, a new line goes to whichever of A or B is free. Outside the
            // Battle scene the other channel is faded out over 500, while in battle both lines can
            // overlap.
            if (Toolbox.AudioManager.IsPlayVoice(0))
            {
                string completeId = "vo_" + quenameid;
                if (UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.Battle) Toolbox.AudioManager.StopVoice(VoiceA, 500f);
                // The cue sheet comes from the matching source component's cueSheet property.
                Toolbox.AudioManager.PlayVoice(VoiceB, completeId, m_VoiceAudioSourceB.cueSheet, completeId);
            }
            else
            {
                string completeId = "vo_" + quenameid;
                if (UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.Battle) Toolbox.AudioManager.StopVoice(VoiceB, 500f);
                Toolbox.AudioManager.PlayVoice(VoiceA, completeId, m_VoiceAudioSourceA.cueSheet, completeId);
            }
        }
        else
        {
            // With forcePlay, both channels are faded out and the line always goes to A.
            Toolbox.AudioManager.StopVoice(VoiceA, 500f);
            Toolbox.AudioManager.StopVoice(VoiceB, 500f);

            string completeId = "vo_" + quenameid;
            Toolbox.AudioManager.PlayVoice(VoiceA, completeId, m_VoiceAudioSourceA.cueSheet, completeId);
        }
    }

    public void StopVoice(float fadeout)
    {
        // Stops only one channel: A if AudioManager reports it playing, otherwise B.
        if (Toolbox.AudioManager.IsPlayVoice(VoiceA))
        {
            Toolbox.AudioManager.StopVoice(VoiceA, fadeout);
        }
        else
        {
            Toolbox.AudioManager.StopVoice(VoiceB, fadeout);
        }
    }

    public void StopAll(float fadeout)
    {
        // Covers every channel AudioManager reported, not just A and B.
        for (int index = 0; index < _voiceSourceCount; index++)
        {
            Toolbox.AudioManager.StopVoice(index, fadeout);
        }
    }

    /// <summary>
    /// Returns true as soon as any channel reports playing, and false when the count is zero.
    /// </summary>
    public bool IsPlaying()
    {
        for (int index = 0; index < _voiceSourceCount; index++)
        {
            if (Toolbox.AudioManager.IsPlayVoice(index))
            {
                return true;
            }
        }

        return false;
    }
}
