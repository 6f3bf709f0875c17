using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;

/// <summary>
/// The game's sound: sound effects (Se), voices (Voice), background music (Bgm), the ambient
/// sounds of scenarios and the movie volume. Cue sheets that are not preinstalled are loaded as
/// bundles before they play; timed steps (fades, delays) run on the framework's AudioManager.
/// </summary>
public class SoundMgr
{
	private const string MOVIE_CATEGORY_NAME = "MOVIE";
	private const string SE_CUESHEET_FOLDER = "s/";
	private const string VOICE_CUESHEET_FOLDER = "v/";

	/// <summary>Cue sheets that ship with the application.</summary>
	private static readonly string[] PreinstalledCueSheets = { "preinstall", "se_battle", "bgm_btl_jingle", "se_gacha" };

	private readonly Se m_Se;
	private readonly Voice m_Voice;
	private readonly Bgm m_Bgm;

	public SoundMgr()
	{
		m_Se = new Se();
		m_Voice = new Voice();
		m_Bgm = new Bgm();
	}

	/// <summary>Registers the preinstalled cue sheets.</summary>
	public void SetCueInfo()
	{
		foreach (string cueSheet in PreinstalledCueSheets)
		{
			Toolbox.AudioManager.AddCueSheet(cueSheet, cueSheet + ".acb", SE_CUESHEET_FOLDER, cueSheet + ".awb");
		}
	}

	/// <summary>Names the cue of every sound effect (its type name in lower case).</summary>
	public void AssignSe()
	{
		foreach (Se.TYPE type in Enum.GetValues(typeof(Se.TYPE)))
		{
			string name = type.ToString();
			if (type == Se.TYPE.NONE || type == Se.TYPE.MAX || name.EndsWith("_MIN", StringComparison.Ordinal) || name.EndsWith("_MAX", StringComparison.Ordinal))
			{
				continue;
			}
			m_Se.Load(type, name.ToLowerInvariant());
		}
	}

	public void CreateBGMList()
	{
		m_Bgm.CreateList();
	}

	// ---- Sound effects ----

	public void PlaySe(Se.TYPE type)
	{
		m_Se.Play(type);
	}

	/// <summary>A cue of a cue sheet, by name.</summary>
	public void PlaySeByStr(string cueName, string cueSheet)
	{
		m_Se.PlayByStr(cueName, cueSheet, 0f, 0L);
	}

	/// <summary>A looping cue whose cue sheet has its name (scenario sounds).</summary>
	public void PlaySeByStr(string cueName, float fadeInTime, long startTime)
	{
		m_Se.PlayLoopByStr(cueName, fadeInTime, startTime);
	}

	public void PlayLoopSe(Se.TYPE type)
	{
		m_Se.PlayLoop(type);
	}

	/// <summary>The sound of a toggle switched on or off.</summary>
	public void PlayToggleSe(bool isOn)
	{
		m_Se.Play(isOn ? Se.TYPE.SYS_TOGGLE_ON : Se.TYPE.SYS_TOGGLE_OFF);
	}

	public void StopSe(Se.TYPE type, float fadeOutTime)
	{
		m_Se.Stop(type, fadeOutTime);
	}

	public void StopSe(string cueName, float fadeOutTime)
	{
		m_Se.Stop(cueName, fadeOutTime);
	}

	public void StopSeAll(float fadeoutTime)
	{
		m_Se.StopAll(fadeoutTime);
	}

	public void SetAisac(Se.TYPE type, string controlName, float value)
	{
		m_Se.SetAisac(type, controlName, value);
	}

	/// <summary>Loads a sound effect cue sheet, then calls onLoaded; returns its bundle.</summary>
	public string LoadSe(string cueSheet, Action onLoaded)
	{
		return LoadCueSheet(SE_CUESHEET_FOLDER + cueSheet + ".acb", cueSheet, onLoaded)[0];
	}

	public void UnloadSe(string cueSheet)
	{
		Toolbox.ResourcesManager.RemoveAsset(SE_CUESHEET_FOLDER + cueSheet + ".acb");
	}

	// ---- Ambient sounds of scenarios ----

	/// <summary>Loads an ambient sound's cue sheet, then calls onLoaded.</summary>
	public List<string> LoadEnvSound(string cueName, Action onLoaded)
	{
		return LoadCueSheet(SE_CUESHEET_FOLDER + cueName + ".acb", cueName, onLoaded);
	}

	/// <summary>Loops an ambient sound (its cue sheet has its name).</summary>
	public void PlayEnvSound(string cueName, float fadeInTime, long startTime)
	{
		m_Se.PlayLoopByStr(cueName, fadeInTime, startTime);
	}

	// ---- Voices ----

	public void PlayVoice(ClassCharaPrm.EmotionType emotionType, int skinId, List<string> pathList)
	{
		m_Voice.Play(emotionType, skinId, pathList);
	}

	public void PlayVoiceByKey(string voiceId, bool forcePlay = false)
	{
		m_Voice.PlayByKey(voiceId, forcePlay);
	}

	public void PlayVoiceScenario(string cueName, float fadeOutTime)
	{
		m_Voice.PlayScenario(cueName, fadeOutTime);
	}

	/// <summary>Fades every voice out; returns the fade time, after which the voices are silent.</summary>
	public float StopVoiceAll(float fadeoutTime)
	{
		m_Voice.StopAll(fadeoutTime);
		return fadeoutTime;
	}

	public bool IsVoicePlaying()
	{
		return m_Voice.IsPlaying();
	}

	/// <summary>Loads a voice cue sheet, then calls onLoaded; returns its bundle.</summary>
	public string LoadVoice(string cueSheet, Action onLoaded)
	{
		return LoadCueSheet(VOICE_CUESHEET_FOLDER + cueSheet + ".acb", cueSheet, onLoaded)[0];
	}

	public void UnloadVoice(string cueSheet)
	{
		Toolbox.ResourcesManager.RemoveAsset(VOICE_CUESHEET_FOLDER + cueSheet + ".acb");
	}

	// ---- Background music ----

	/// <summary>Loads a piece's cue sheet, then calls onLoaded.</summary>
	public List<string> LoadBGM(Bgm.BGM_TYPE type, Action onLoaded)
	{
		return LoadBGM(m_Bgm.GetCueName(type), onLoaded);
	}

	public List<string> LoadBGM(string cueName, Action onLoaded)
	{
		return LoadCueSheet(Bgm.GetCueSheetPath(cueName), cueName, onLoaded);
	}

	public void UnloadBGM(Bgm.BGM_TYPE type)
	{
		Toolbox.ResourcesManager.RemoveAsset(Bgm.GetCueSheetPath(m_Bgm.GetCueName(type)));
	}

	public void PlayBGM(Bgm.BGM_TYPE type, float fadeInTime = 0f)
	{
		if (type == Bgm.BGM_TYPE.NONE)
		{
			return;
		}
		m_Bgm.Play(m_Bgm.GetCueName(type), fadeInTime, 0L);
	}

	public void PlayBGM(string cueName, float fadeInTime, long startTime)
	{
		m_Bgm.Play(cueName, fadeInTime, startTime);
	}

	/// <summary>Fades the playing piece out while the next one fades in.</summary>
	public void PlayCrossFadeBGM(string cueName, float fadeOutTime, float fadeInTime, long startTime)
	{
		m_Bgm.Stop(fadeOutTime);
		m_Bgm.Play(cueName, fadeInTime, startTime);
	}

	/// <summary>Fades the music out, then calls finishedStepCallback.</summary>
	public void StopBGM(Action finishedStepCallback = null, float fadeoutTime = 0f)
	{
		m_Bgm.Stop(fadeoutTime);
		Toolbox.AudioManager.StartCoroutine(CallAfter(fadeoutTime, finishedStepCallback));
	}

	public void StopAllBGM(float fadeOutTime)
	{
		m_Bgm.Stop(fadeOutTime);
	}

	/// <summary>Stops the music and plays a piece once the delay has passed, then calls onPlay.</summary>
	public void Stop_Play_BGM(Bgm.BGM_TYPE type, Action onPlay, float delayTime)
	{
		m_Bgm.Stop(0f);
		Toolbox.AudioManager.StartCoroutine(CallAfter(delayTime, () =>
		{
			PlayBGM(type);
			onPlay.Call();
		}));
	}

	// ---- Volumes ----

	public float GetBgmVolume()
	{
		return m_Bgm.GetVolume();
	}

	public void SetBgmVolume(float volume)
	{
		m_Bgm.SetVolume(volume);
	}

	public float GetSeVolume()
	{
		return m_Se.GetVolume();
	}

	public void SetSeVolume(float volume)
	{
		m_Se.SetVolume(volume);
	}

	public float GetVoiceVolume()
	{
		return m_Voice.GetVolume();
	}

	public void SetVoiceVolume(float volume)
	{
		m_Voice.SetVolume(volume);
	}

	public bool IsVoiceMuted()
	{
		return m_Voice.IsMuted();
	}

	public void SetMovieVolume(float volume)
	{
		CriAtomExCategory.SetVolume(MOVIE_CATEGORY_NAME, volume);
	}

	/// <summary>Mutes or unmutes music, sound effects and voices.</summary>
	public void AllMute(bool isMute)
	{
		m_Bgm.Mute(isMute);
		m_Se.Mute(isMute);
		m_Voice.Mute(isMute);
	}

	/// <summary>
	/// Without focus the game is silent unless the player lets it play in the background; with
	/// focus the mute setting applies again.
	/// </summary>
	public void OnFocus(bool focus)
	{
		bool mute = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SOUND_MUTE);
		if (!focus && !PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.PLAY_SOUND_IN_BACKGROUND))
		{
			mute = true;
		}
		AllMute(mute);
	}

	private List<string> LoadCueSheet(string bundlePath, string cueSheet, Action onLoaded)
	{
		List<string> paths = new List<string>() { bundlePath };
		Toolbox.AudioManager.StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(paths, () =>
		{
			Toolbox.AudioManager.AddCueSheet(cueSheet, cueSheet + ".acb", string.Empty, cueSheet + ".awb");
			onLoaded.Call();
		}));
		return paths;
	}

	private static IEnumerator CallAfter(float seconds, Action action)
	{
		if (seconds > 0f)
		{
			yield return new WaitForSeconds(seconds);
		}
		action.Call();
	}
}
