/*
 * Adapts MediaPlayerCtrl to the same Load, Play, query and callback surface as the standard
 * full-screen player. Awake hooks the control's ready and end events, so scrMedia must be assigned
 * before Awake runs. Finishing is tracked locally: the end event sets _isFinish, and Load or Play
 * resets it. Unlike the full-screen wrapper, callbacks here stay assigned after they fire.
 */
using UnityEngine;

namespace Cute
{
	public class MovieTexturePlayerFullScreenMobile : MonoBehaviour
{
	public delegate void MovieReady();

	public delegate void MovieEnd();
	
	public MediaPlayerCtrl scrMedia;
	bool _isFinish;
	
	public MovieReady CallbackReady;
	public MovieEnd CallbackEnd;
	
	// Use this for initialization
	void Awake ()
	{
		scrMedia.OnReady += OnReady;
		scrMedia.OnEnd += OnEnd;
	}
	
	void OnDestroy()
	{
		scrMedia.UnLoad();
	}
	
	public void Load(string fileName)
	{
		_isFinish = false;
		
		scrMedia.Load(fileName);
	}
	
	public void Unload()
	{
		scrMedia.UnLoad();
	}
	
	public void Play()
	{
		_isFinish = false;
		
		scrMedia.Play();
	}
	
	public void Stop()
	{
		scrMedia.Stop();
	}
	
	public void Pause()
	{
		scrMedia.Pause();
	}
	
	public void SetVolume(float volume)
	{
		scrMedia.SetVolume(volume);
	}
	
	public int GetSeekPosition()
	{
		return scrMedia.GetSeekPosition();
	}
	
	public int GetDuration()
	{
		return scrMedia.GetDuration();
	}
	
	public int GetCurrentSeekPercent()
	{
		return scrMedia.GetCurrentSeekPercent();
	}
	
	public void SeekTo(int seek)
	{
		scrMedia.SeekTo(seek);
	}
	
	public bool IsReady()
	{
		return scrMedia.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY;
	}
	
	public bool IsPlaying()
	{
		return scrMedia.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING;
	}
	
	public bool IsPaused()
	{
		// A PAUSED state is reported as paused only while m_bStop is false, so a stopped player
		// answers IsStopped rather than IsPaused.
		return scrMedia.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED && !scrMedia.m_bStop;
	}
	
	public bool IsStopped()
	{
		return scrMedia.m_bStop;
	}
	
	public bool IsFinished()
	{
		return _isFinish;
	}
	
	public bool IsLoop()
	{
		return scrMedia.m_bLoop;
	}
	
	void OnReady()
	{
		if (CallbackReady != null)
		{
			CallbackReady();
		}
	}
	
	void OnEnd()
	{
		// The flag is set before the callback, so code in the callback already sees IsFinished as
		// true.
		_isFinish = true;
		
		if (CallbackEnd != null)
		{
			CallbackEnd();
		}
	}
}
}
