using System.Collections.Generic;
using UnityEngine;
using Wizard;

/// <summary>
/// The background music channel: one looping CRI sound source whose volume and mute follow the
/// "BGM" category and the player's settings. Each piece has its own cue sheet.
/// </summary>
public class Bgm
{
	public enum BGM_TYPE
	{
		NONE,
		TITLE,
		HOME,
		BATTLE,
		BATTLE_STANDBY,
		SYS_WIN_LOOP,
		SYS_LOSE_LOOP,
	}

	private const string CATEGORY_NAME = "BGM";
	private const string CUESHEET_FOLDER = "b/";

	private readonly Dictionary<BGM_TYPE, string> m_cueNames = new Dictionary<BGM_TYPE, string>();
	private readonly CriAtomSource m_source;
	private float m_volume;
	private bool m_isMuted;

	public Bgm()
	{
		m_source = GameMgr.GameObjMgrIns().GetGameObj().AddComponent<CriAtomSource>();
		m_source.loop = true;
		m_source.playOnStart = false;
		m_source.use3dPositioning = false;
		m_source.player.AttachFader();

		SetVolume(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.BGM_VOLUME));
		Mute(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SOUND_MUTE));
	}

	/// <summary>Names the cue of every piece ("bgm_home" for HOME).</summary>
	public void CreateList()
	{
		m_cueNames.Clear();
		foreach (BGM_TYPE type in System.Enum.GetValues(typeof(BGM_TYPE)))
		{
			if (type != BGM_TYPE.NONE)
			{
				m_cueNames.Add(type, "bgm_" + type.ToString().ToLowerInvariant());
			}
		}
	}

	public string GetCueName(BGM_TYPE type)
	{
		string cueName;
		return m_cueNames.TryGetValue(type, out cueName) ? cueName : null;
	}

	/// <summary>The bundle of a piece's cue sheet.</summary>
	public static string GetCueSheetPath(string cueName)
	{
		return CUESHEET_FOLDER + cueName + ".acb";
	}

	public void Play(string cueName, float fadeInTime, long startTime)
	{
		m_source.cueSheet = cueName;
		m_source.cueName = cueName;
		m_source.Play();
	}

	public void Stop(float fadeOutTime)
	{
		m_source.player.SetFadeOutTime((int)(fadeOutTime * 1000f));
		m_source.Stop();
	}

	//! 音量設定 ※0.0f～1.0f.
	public void SetVolume(float volume)
	{
		CriAtomExCategory.SetVolume(CATEGORY_NAME, volume);
		m_volume = volume;
	}

	public float GetVolume()
	{
		return m_volume;
	}

	public void Mute(bool isMute)
	{
		CriAtomExCategory.Mute(CATEGORY_NAME, isMute);
		m_isMuted = isMute;
	}
}
