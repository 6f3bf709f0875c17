using System.Collections.Generic;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// Plays the game's sound through the CRI sound sources on this object: one source per sound
	/// effect cue and a fixed set of voice channels. Cue sheets are available once registered or
	/// loaded as a bundle.
	/// </summary>
	public class AudioManager : MonoBehaviour, IManager
	{
		private const int VOICE_SOURCE_COUNT = 3;

		private readonly Dictionary<string, CriAtomSource> _seSources = new Dictionary<string, CriAtomSource>();
		private readonly HashSet<string> _cueSheets = new HashSet<string>();
		private CriAtomSource[] _voiceSources;

		private void Awake()
		{
			_voiceSources = new CriAtomSource[VOICE_SOURCE_COUNT];
			for (int i = 0; i < VOICE_SOURCE_COUNT; i++)
			{
				_voiceSources[i] = gameObject.AddComponent<CriAtomSource>();
				_voiceSources[i].playOnStart = false;
				_voiceSources[i].use3dPositioning = false;
			}
		}

		private void Start()
		{
			Toolbox.AudioManager = this;
		}

		/// <summary>Registers a cue sheet (its acb and awb files in a folder).</summary>
		public void AddCueSheet(string name, string acbFile, string folder, string awbFile)
		{
			_cueSheets.Add(name);
		}

		public bool IsAvailableCueSheet(string cueSheet)
		{
			return _cueSheets.Contains(cueSheet) || (Toolbox.ResourcesManager != null && Toolbox.ResourcesManager.IsLoadedAssetBundle(cueSheet));
		}

		/// <summary>Plays a sound effect cue; a cue already playing starts over.</summary>
		public void PlaySeFromName(string cueSheet, string cueName, bool loop, float fadeInTime, long startTime)
		{
			CriAtomSource source;
			if (!_seSources.TryGetValue(cueName, out source))
			{
				source = gameObject.AddComponent<CriAtomSource>();
				source.playOnStart = false;
				source.use3dPositioning = false;
				_seSources.Add(cueName, source);
			}
			source.cueSheet = cueSheet;
			source.cueName = cueName;
			source.loop = loop;
			source.Play();
		}

		public void StopSe(string cueName, float fadeOutTime)
		{
			CriAtomSource source;
			if (_seSources.TryGetValue(cueName, out source))
			{
				source.Stop();
			}
		}

		public void StopSeAll(float fadeOutTime)
		{
			foreach (CriAtomSource source in _seSources.Values)
			{
				source.Stop();
			}
		}

		/// <summary>Sets an AISAC control of a sound effect cue.</summary>
		public void SetAisac(string cueName, string controlName, float value)
		{
			CriAtomSource source;
			if (_seSources.TryGetValue(cueName, out source))
			{
				source.SetAisac(controlName, value);
			}
		}

		public int GetVoiceSourceCount()
		{
			return VOICE_SOURCE_COUNT;
		}

		/// <summary>Plays a voice cue on a channel, from the given cue sheet or the channel's last one.</summary>
		public void PlayVoice(int index, string cueName, string cueSheet = null, string label = null)
		{
			CriAtomSource source = _voiceSources[index];
			if (!string.IsNullOrEmpty(cueSheet))
			{
				source.cueSheet = cueSheet;
			}
			source.cueName = cueName;
			source.Play();
		}

		public void StopVoice(int index, float fadeOutTime)
		{
			_voiceSources[index].Stop();
		}

		public bool IsPlayVoice(int index)
		{
			return _voiceSources[index].status == CriAtomSource.Status.Playing;
		}
	}
}
