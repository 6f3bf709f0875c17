// Stands in for the CRI ADX2 audio middleware's sound source component. Nothing is heard; it plays
// its cue through its CriAtomExPlayer, so status follows that player's clock.
using System.Collections.Generic;
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
	public enum Status
	{
		Stop,
		Prep,
		Playing,
		PlayEnd,
		Error
	}

	private CriAtomExPlayer _player;
	private readonly Dictionary<string, float> _aisac = new Dictionary<string, float>();

	public string cueName = string.Empty;
	public string cueSheet = string.Empty;
	public bool playOnStart;
	public bool loop;
	public bool use3dPositioning = true;

	public CriAtomExPlayer player
	{
		get
		{
			if (_player == null)
			{
				_player = new CriAtomExPlayer();
			}
			return _player;
		}
	}

	public Status status
	{
		get
		{
			return _player == null ? Status.Stop : (Status)(int)_player.GetStatus();
		}
	}

	private void Start()
	{
		if (playOnStart)
		{
			Play();
		}
	}

	/// <summary>Plays the source's cue.</summary>
	public void Play()
	{
		player.Loop = loop;
		player.CueSheet = cueSheet;
		player.CueName = cueName;
		player.Start();
	}

	/// <summary>Plays the named cue of the source's cue sheet.</summary>
	public void Play(string cueName)
	{
		player.Loop = loop;
		player.CueSheet = cueSheet;
		player.CueName = cueName;
		player.Start();
	}

	public void Stop()
	{
		if (_player != null)
		{
			_player.Stop();
		}
	}

	/// <summary>Sets an AISAC control value (kept as state).</summary>
	public void SetAisac(string controlName, float value)
	{
		_aisac[controlName] = value;
	}
}
