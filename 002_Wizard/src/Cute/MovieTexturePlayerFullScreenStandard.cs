/*
 * Adapts MovieTextureMediaPlayerCtrl to the Load, Play, query and callback surface used by
 * MovieTexturePlayerFullScreen. In Awake it hooks the control's ready and end events, switches the
 * control to full screen and hands it this object's Camera. mediaPlayerCtrl must therefore be
 * assigned before Awake. Finishing is tracked locally: the end event sets _isFinish, and Load or
 * Play resets it. Destroying the component unloads the media.
 */
using UnityEngine;

namespace Cute
{
	public class MovieTexturePlayerFullScreenStandard : MonoBehaviour
{
	public delegate void MovieReady();

	public delegate void MovieEnd();
	
	public MovieTextureMediaPlayerCtrl mediaPlayerCtrl;
	bool _isFinish;
	
	public MovieReady CallbackReady;
	public MovieEnd CallbackEnd;
	
	// Use this for initialization
	void Awake ()
	{
		mediaPlayerCtrl.CallbackReady += OnReady;
		mediaPlayerCtrl.CallbackEnd += OnEnd;
		
		mediaPlayerCtrl.isFullScreen = true;
		// The control renders through the camera on this same object, which
		// MovieTexturePlayerFullScreen turns on and off.
		mediaPlayerCtrl.SetMainCamera(GetComponent<Camera>());
	}

	public void OnDestroy()
	{
		Unload();
	}
	
	
	public void Load(string fileName)
	{
		_isFinish = false;
		
		mediaPlayerCtrl.Load(fileName);
	}
	
	public void Unload()
	{
		mediaPlayerCtrl.Unload();
	}
	
	public void Play()
	{
		// Clearing the flag on Play lets a finished movie be replayed without reporting finished
		// at once.
		_isFinish = false;
		
		mediaPlayerCtrl.Play();
	}
	
	public void Stop()
	{
		mediaPlayerCtrl.Stop();
	}
	
	public void Pause()
	{
		mediaPlayerCtrl.Pause();
	}
	
	public void SetVolume(float volume)
	{
		mediaPlayerCtrl.SetVolume(volume);
	}
	
	public int GetSeekPosition()
	{
		return mediaPlayerCtrl.GetSeekPosition();
	}
	
	public int GetDuration()
	{
		return mediaPlayerCtrl.GetDuration();
	}
	
	public int GetCurrentSeekPercent()
	{
		return mediaPlayerCtrl.GetCurrentSeekPercent();
	}
	
	public void SeekTo(int seek)
	{
		mediaPlayerCtrl.SeekTo(seek);
	}
	
	public bool IsReady()
	{
		return mediaPlayerCtrl.IsReady();
	}
	
	public bool IsPlaying()
	{
		return mediaPlayerCtrl.IsPlaying();
	}
	
	public bool IsPaused()
	{
		return mediaPlayerCtrl.IsPaused();
	}
	
	public bool IsStopped()
	{
		return mediaPlayerCtrl.IsStopped();
	}
	
	public bool IsFinished()
	{
		return _isFinish;
	}
	
	public bool IsLoop()
	{
		return mediaPlayerCtrl.IsLoop();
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
		// The flag is set before the callback, so a handler that checks IsFinished sees true.
		_isFinish = true;
		
		if (CallbackEnd != null)
		{
			CallbackEnd();
		}
	}
}
}
