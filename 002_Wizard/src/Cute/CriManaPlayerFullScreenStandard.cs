/*
 * Drives a CriManaPlayer that must be assigned in the inspector, and reports events through two
 * delegates. Load stops the player, sets the path, resets the end flag, calls Prepare and raises
 * CallbackReady at once. Update checks the player's status every frame and calls OnEnd while it is
 * PlayEnd. Durations and seek positions are converted between milliseconds and frames using
 * framerate_n / 1000 as frames per second.
 */
using UnityEngine;

namespace Cute {
public class CriManaPlayerFullScreenStandard : MonoBehaviour
{
	public CriManaPlayer _player = null;

	#region Protocol

	public delegate void MovieEnd();
	public delegate void MovieReady();
	
	public MovieReady CallbackReady = null;
	public MovieEnd CallbackEnd = null;
	private bool _endNotified = false;

	#endregion Protocol

	#region MonoFuncs
	
	void Update()
	{
		// Terminate nulls the player, which makes Update stop polling; the other methods still
		// expect a player.
		if (_player == null)
			return;

		switch (_player.status)
		{
		// CallbackEnd is invoked once per loaded movie, so later PlayEnd frames do not invoke it
		// again.
		case CriManaPlayer.Status.PlayEnd:	OnEnd();	break;
		}

	}
	
	public void Terminate()
	{
		_player = null;
	}
	#endregion
	
	#region PrivateFuncs
	public void Load(string filename)
	{
		_player.Stop();
		_player.moviePath = filename;
		_endNotified = false;
		_player.Prepare();
        // The ready event fires right after Prepare, without waiting for the status to reach
        // Ready.
        OnReady();
	}
	
	public void Unload()
	{
		_player.moviePath = null;
	}
	
	public void Play()
	{
		// If paused, Play resumes playback instead of starting it again.
		if (IsPaused())
		{
			_player.Pause(false);
		}
		else
		{
			_player.Play();
		}
	}
	
	public void Stop()
	{
		_player.Stop();
	}
	
	public void Pause()
	{
		// Pause toggles, so a second call resumes playback.
		_player.Pause(!_player.IsPaused());
	}
	
	public void SetVolume(float volume)
	{
		_player.volume = volume;
	}
	
	public int GetSeekPosition()
	{
		return (int)(_player.GetTime() / 1000L);
	}
	
	public int GetDuration()
	{
		int total_frames = (int)_player.movieInfo.total_frames;
		uint frame_rate = _player.movieInfo.framerate_n / 1000;
		int result = -1;
		if (0 < frame_rate)
		{
			// Example: 905 frames at framerate_n 30000 gives 30 fps, 905 / 30 = 30 whole seconds,
			// returned as 30000; a frame rate below 1000 gives -1.
			result = (total_frames / (int)frame_rate) * 1000;
		}
		return result;
	}
	
	public int GetCurrentSeekPercent()
	{
		int duration = GetDuration();
		if (duration == 0)
		{
			return 0;
		}
		return GetSeekPosition() * 100 / duration;
	}
	
	public void SeekTo(int seek)
	{
		int framesPerSecond = (int)(_player.movieInfo.framerate_n / 1000);
		
		// Converts milliseconds to a frame, e.g. seek 2000 at 30 fps gives frame 60.
		int currentPosition = (seek * framesPerSecond) / 1000;
		_player.Stop();//バグ対策（こうしないとステータスがおかしくなる）
		_player.SetSeekPosition(currentPosition);
		_player.Play();
	}
	
	public bool IsReady()
	{
		return _player.GetStatus() == CriManaPlayer.Status.Ready;
	}
	
	public bool IsPlaying()
	{
		// A paused player still has status Playing, so the pause check keeps it from counting as
		// playing.
		return _player.GetStatus() == CriManaPlayer.Status.Playing && !IsPaused();
	}
	
	public bool IsPaused()
	{
		return _player.IsPaused();
	}
	
	public bool IsStopped()
	{
		return _player.GetStatus() == CriManaPlayer.Status.Stop;
	}
	
	public bool IsFinished()
	{
		return _player.GetStatus() == CriManaPlayer.Status.PlayEnd;
	}

	#endregion PrivateFuncs
	
	#region CallbackFuncs
	public void SetCallbackReady(MovieReady callback)
	{
		CallbackReady += callback;
	}
	public void SetCallbackEnd(MovieEnd callback)
	{
		CallbackEnd += callback;
	}

	private void OnReady()
	{
		if (CallbackReady != null)
			CallbackReady();
	}

	private void OnEnd()
	{
		// Stop runs on every call, while the callback runs only the first time after each Load.
		this.Stop();

		if (CallbackEnd != null && !_endNotified)
		{
			_endNotified = true;
			CallbackEnd();
		}
	}
	#endregion CallbackFuncs
}
}
