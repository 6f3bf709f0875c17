// Stands in for the Easy Movie Texture plug-in's MediaPlayerCtrl, the mobile movie texture player.
// Nothing is decoded or shown: it keeps state and time. A loaded movie turns READY on the next frame
// (OnReady), plays for MovieLength seconds of unscaled engine time, then turns END (OnEnd) or
// starts over when m_bLoop is set. No movie file can be read, so every movie has that one length.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	/// <summary>How long every movie plays, in seconds.</summary>
	public const float MovieLength = 10f;

	public enum MEDIAPLAYER_STATE
	{
		NOT_READY,
		READY,
		END,
		PLAYING,
		PAUSED,
		STOPPED,
		ERROR
	}

	public delegate void VideoReady();

	public delegate void VideoEnd();

	public VideoReady OnReady;
	public VideoEnd OnEnd;

	public string m_strFileName;
	public bool m_bLoop;
	/// <summary>Set by Stop (the player then rests paused at the start), cleared by Play.</summary>
	public bool m_bStop;

	private MEDIAPLAYER_STATE _state = MEDIAPLAYER_STATE.NOT_READY;
	private bool _loading;
	private int _readyFrame;
	private bool _playWhenReady;
	private float _position;
	private float _volume = 1f;

	public void Load(string strFileName)
	{
		m_strFileName = strFileName;
		_state = MEDIAPLAYER_STATE.NOT_READY;
		_loading = !string.IsNullOrEmpty(strFileName);
		if (!_loading)
		{
			_state = MEDIAPLAYER_STATE.ERROR;
		}
		_readyFrame = Time.frameCount + 1;
		_playWhenReady = false;
		_position = 0f;
		m_bStop = false;
	}

	public void UnLoad()
	{
		_state = MEDIAPLAYER_STATE.NOT_READY;
		_loading = false;
		_playWhenReady = false;
		_position = 0f;
	}

	public void Play()
	{
		m_bStop = false;
		switch (_state)
		{
			case MEDIAPLAYER_STATE.NOT_READY:
				_playWhenReady = _loading;
				break;
			case MEDIAPLAYER_STATE.END:
				_position = 0f;
				_state = MEDIAPLAYER_STATE.PLAYING;
				break;
			case MEDIAPLAYER_STATE.READY:
			case MEDIAPLAYER_STATE.PAUSED:
			case MEDIAPLAYER_STATE.STOPPED:
				_state = MEDIAPLAYER_STATE.PLAYING;
				break;
		}
	}

	public void Pause()
	{
		if (_state == MEDIAPLAYER_STATE.PLAYING)
		{
			_state = MEDIAPLAYER_STATE.PAUSED;
		}
	}

	public void Stop()
	{
		if (_state == MEDIAPLAYER_STATE.PLAYING || _state == MEDIAPLAYER_STATE.PAUSED || _state == MEDIAPLAYER_STATE.END)
		{
			_state = MEDIAPLAYER_STATE.PAUSED;
		}
		_playWhenReady = false;
		_position = 0f;
		m_bStop = true;
	}

	public void SetVolume(float fVolume)
	{
		_volume = fVolume;
	}

	/// <summary>The playing position in milliseconds.</summary>
	public int GetSeekPosition()
	{
		return (int)(_position * 1000f);
	}

	/// <summary>The movie's length in milliseconds; 0 until it is loaded.</summary>
	public int GetDuration()
	{
		return _state == MEDIAPLAYER_STATE.NOT_READY || _state == MEDIAPLAYER_STATE.ERROR ? 0 : (int)(MovieLength * 1000f);
	}

	public int GetCurrentSeekPercent()
	{
		return (int)(_position / MovieLength * 100f);
	}

	/// <summary>Moves to a position in milliseconds.</summary>
	public void SeekTo(int iSeek)
	{
		_position = Mathf.Clamp(iSeek / 1000f, 0f, MovieLength);
	}

	public MEDIAPLAYER_STATE GetCurrentState()
	{
		return _state;
	}

	private void Update()
	{
		if (_state == MEDIAPLAYER_STATE.NOT_READY && _loading && Time.frameCount >= _readyFrame)
		{
			_loading = false;
			_state = MEDIAPLAYER_STATE.READY;
			if (OnReady != null)
			{
				OnReady();
			}
			if (_playWhenReady)
			{
				_playWhenReady = false;
				_state = MEDIAPLAYER_STATE.PLAYING;
			}
			return;
		}
		if (_state != MEDIAPLAYER_STATE.PLAYING)
		{
			return;
		}
		_position += Time.unscaledDeltaTime;
		if (_position < MovieLength)
		{
			return;
		}
		if (m_bLoop)
		{
			_position %= MovieLength;
			return;
		}
		_position = MovieLength;
		_state = MEDIAPLAYER_STATE.END;
		if (OnEnd != null)
		{
			OnEnd();
		}
	}
}
