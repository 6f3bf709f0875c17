// Stands in for the CRI ADX2 audio middleware's sound player. Nothing is heard: a started cue
// counts as playing for CueLength seconds of the engine's unscaled time (looped cues until they
// are stopped), a stop with a fader attached takes the fade-out time, and then the status reads
// PlayEnd or Stop as a real player's would.
using UnityEngine;

public class CriAtomExPlayer
{
	/// <summary>How long a cue plays, in seconds; no cue data can be read, so one length stands for all.</summary>
	public const float CueLength = 2f;

	public enum Status
	{
		Stop,
		Prep,
		Playing,
		PlayEnd,
		Error
	}

	private bool _hasFader;
	private float _fadeOutSeconds;
	private float _startedAt = -1f;
	private float _stoppedAt = -1f;

	/// <summary>Whether the cue being played repeats until stopped.</summary>
	public bool Loop { get; set; }

	/// <summary>The cue last started, as cue sheet and cue name.</summary>
	public string CueSheet { get; internal set; }

	public string CueName { get; internal set; }

	public void AttachFader()
	{
		_hasFader = true;
	}

	/// <summary>Sets the fade-out time in milliseconds; it takes effect once a fader is attached.</summary>
	public void SetFadeOutTime(int ms)
	{
		_fadeOutSeconds = Mathf.Max(0, ms) / 1000f;
	}

	public void Start()
	{
		_startedAt = Time.unscaledTime;
		_stoppedAt = -1f;
	}

	public void Stop()
	{
		if (_stoppedAt < 0f && GetStatus() == Status.Playing)
		{
			_stoppedAt = Time.unscaledTime;
		}
	}

	public Status GetStatus()
	{
		if (_startedAt < 0f)
		{
			return Status.Stop;
		}
		float now = Time.unscaledTime;
		if (_stoppedAt >= 0f)
		{
			float fade = _hasFader ? _fadeOutSeconds : 0f;
			return now < _stoppedAt + fade ? Status.Playing : Status.Stop;
		}
		if (Loop || now < _startedAt + CueLength)
		{
			return Status.Playing;
		}
		return Status.PlayEnd;
	}
}
