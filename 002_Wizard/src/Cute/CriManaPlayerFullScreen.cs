using UnityEngine;
using System;

namespace Cute {
public class CriManaPlayerFullScreen
{
	private Transform _parent = null;
	private GameObject _object = null;
	private CriManaPlayerFullScreenStandard _player = null;
	private Camera _camera = null;
	private float _volume = 1;
	
	public Action CallbackReady = null;
	public Action CallbackEnd = null;

	#region MonoFuncs

	void OnDestroy()
	{
		Terminate();
	}
	#endregion
	
	#region PrivateFuncs
	public void Initialize()
	{
		// Guards against a second prefab, so calling Load twice reuses the same object, camera and
		// event subscriptions.
		if (_object) 
			return;

		_object = GameObject.Instantiate(Resources.Load("Prefab/MovieTexture/CriManaPlayerFullScreenStandard")) as GameObject;
		_player = _object.GetComponent<CriManaPlayerFullScreenStandard>();
		// SetParent must be called before the first Load to take effect, because the parent is
		// only read here.
		_object.transform.parent = _parent;
		
		_camera = _object.GetComponent<Camera>();
		
		_player.CallbackReady += OnReady;
		_player.CallbackEnd += OnEnd;
	}
	
	public void SetUp()
	{
		if (!_player)
			return;
		
		_player.SetVolume(this._volume);

	}

	public void Terminate()
	{
		if (_object)
		{
			GameObject.Destroy(_object);
			// The parent is cleared too, so after Terminate or Unload SetParent must be called
			// again before the next Load.
			_parent = null;
			_object = null;
			_player = null;
			_camera = null;
		}
	}

	public void SetParent(Transform parent)
	{
		this._parent = parent;
	}
	
	public void Load(string fileName)
	{
		this.Initialize();
		fileName = fileName.Replace("file:///", string.Empty);
		_player.Load(fileName);
		_camera.enabled = false;
	}
	
	public void Unload()
	{
		if (!_player)
			return;
		
		_player.Unload();
		this.Terminate();
	}
	
	public void Play()
	{
		// Play works only from the ready, paused or stopped state, so calling it while already
		// playing does nothing.
		if (this.IsReady() || this.IsPaused() || this.IsStopped())
		{
			_camera.enabled = true;
			_player.Play();
		}
	}
	
	public void Stop()
	{
		if (!_camera)
			return;
		
		if (this.IsPlaying() || this.IsPaused())
		{
			_player.Stop();
		}
		
		_camera.enabled = false;
	}
	
	public void Pause()
	{
		if (this.IsPlaying())
		{
			_player.Pause();
		}
	}
	
	public void SetVolume(float volume)
	{
		// The value is kept even with no player, and SetUp applies it again on the next ready
		// event.
		this._volume = volume;
		
		if (!_player)
			return;
		
		_player.SetVolume(_volume);
	}
	
	public int GetSeekPosition()
	{
		if (!_player)
			return 0;
		
		return _player.GetSeekPosition();
	}
	
	public int GetDuration()
	{
		if (!_player)
			return 0;
		
		return _player.GetDuration();
	}
	
	public int GetCurrentSeekPercent()
	{
		if (!_player)
			return 0;
		
		return _player.GetCurrentSeekPercent();
	}
	
	public void SeekTo(int seek)
	{
		if (!_player)
			return;
		
		_player.SeekTo(seek);
	}
	
	public bool IsReady()
	{
		if (!_player)
			return false;
		
		return _player.IsReady();
	}
	
	public bool IsPlaying()
	{
		if (!_player)
			return false;
		
		return _player.IsPlaying();
	}
	
	public bool IsPaused()
	{
		if (!_player)
			return false;
		
		return _player.IsPaused();
	}
	
	public bool IsStopped()
	{
		if (!_player)
			return false;
		
		return _player.IsStopped();
	}
	
	public bool IsFinished()
	{
		if (!_player)
			return false;
		
		return _player.IsFinished();
	}

	#endregion PrivateFuncs
	
	#region CallbackFuncs
	private void OnReady()
	{
		this.SetUp();
		
		if (CallbackReady != null)
		{
			CallbackReady();
			// The callback is dropped after one call, so the caller must assign it again for every
			// load.
			CallbackReady = null;
		}
	}
	
	private void OnEnd()
	{
		if (CallbackEnd != null)
		{
			CallbackEnd();
			CallbackEnd = null;
		}
	}
	#endregion CallbackFuncs
}
}
