/*
 * Wraps a full-screen movie player prefab that is loaded from Resources when first needed. Calls
 * are forwarded to its MovieTexturePlayerFullScreenStandard component, and each guards against the
 * player not existing yet. The prefab's own Camera is on only between Play and Stop. Volume is
 * remembered and applied again once the player reports ready. The ready and end callbacks fire
 * once and are then cleared, so they must be set again before each load.
 */
using System;
using UnityEngine;

namespace Cute
{
	public class MovieTexturePlayerFullScreen
	{
		Transform			_parent;
		GameObject			_object;
		MovieTexturePlayerFullScreenStandard _player;
		Camera				_camera;
		
		public Action		CallbackReady;
		public Action		CallbackEnd;

		private float _volume = 1.0f;
		
		void OnDestroy()
		{
			Terminate();
		}
		public void Initialize()
		{
			// Repeated calls reuse the existing instance; Unity's bool conversion treats a
			// destroyed object as missing.
			if (_object)
			{
				return;
			}
			
			_object = UnityEngine.Object.Instantiate(Resources.Load("Prefab/MovieTexture/MovieTexturePlayerFullScreenStandard")) as GameObject;
			_player = _object.GetComponent<MovieTexturePlayerFullScreenStandard>();
			// The parent must be set through SetParent before this runs, because it is applied
			// only when the instance is created.
			_object.transform.parent = _parent;
			_camera = _object.GetComponent<Camera>();
			
			_player.CallbackReady += OnReady;
			_player.CallbackEnd += OnEnd;
		}

		public void SetUp()
		{
			if (!_player)
			{
				return;
			}

			// A volume set before the player existed is applied here.
			_player.SetVolume(_volume);
		}
		
		public void Terminate()
		{
			if (_object)
			{
				UnityEngine.Object.Destroy(_object);
				
				// The parent is forgotten too, so SetParent must be called again before the next
				// Load.
				_parent   = null;
				_object   = null;
				_player   = null;
				_camera		= null;
			}
		}
		
		public void SetParent(Transform parent)
		{
			_parent = parent;
		}
		
		public void Load(string fileName)
		{
			Initialize();
			
			_player.Load(fileName);
			
			// The camera stays off while the movie loads and is switched on only by Play.
			_camera.enabled = false;
		}

		public void Unload()
		{
			if (!_player)
			{
				return;
			}

			_player.Unload();

			// Unloading destroys the whole prefab; the next Load creates a new one.
			Terminate();
		}

		public void Play()
		{
			// Only starts from ready, paused, stopped or finished; calls while already playing or
			// still loading do nothing.
			if (IsReady()
				|| IsPaused()
				|| IsStopped()
				|| IsFinished())
			{
				_camera.enabled = true;

				_player.Play();
			}
		}
		
		public void Stop()
		{
			// The stop is forwarded only when something is playing, paused or finished. The camera
			// is turned off in every case where it exists.
			if (IsPlaying() || IsPaused() || IsFinished())
			{
				_player.Stop();
			}
			
			if (_camera)
			{
				_camera.enabled = false;
			}
		}
		
		public void Pause()
		{
			if (IsPlaying())
			{
				_player.Pause();
			}
		}
		
		public void SetVolume(float volume)
		{
			_volume = volume;

			if (!_player)
			{
				return;
			}
			_player.SetVolume(_volume);
		}
		
		public int GetSeekPosition()
		{
			if (!_player)
			{
				return 0;
			}
			return _player.GetSeekPosition();
		}
		
		public int GetDuration()
		{
			if (!_player)
			{
				return 0;
			}
			return _player.GetDuration();
		}
		
		public int GetCurrentSeekPercent()
		{
			if (!_player)
			{
				return 0;
			}
			return _player.GetCurrentSeekPercent();
		}
		
		public void SeekTo(int seek)
		{
			if (!_player)
			{
				return;
			}
			_player.SeekTo(seek);
		}
		
		public bool IsReady()
		{
			if (!_player)
			{
				return false;
			}
			return _player.IsReady();
		}
		
		public bool IsPlaying()
		{
			if (!_player)
			{
				return false;
			}
			return _player.IsPlaying();
		}
		
		public bool IsPaused()
		{
			if (!_player)
			{
				return false;
			}
			return _player.IsPaused();
		}
		
		public bool IsStopped()
		{
			if (!_player)
			{
				return false;
			}
			return _player.IsStopped();
		}
		
		public bool IsFinished()
		{
			if (!_player)
			{
				return false;
			}
			return _player.IsFinished();
		}

		void OnReady()
		{
			SetUp();
			
			if (CallbackReady != null)
			{
				CallbackReady();
				// Clearing the callback after the call makes it one-shot per assignment.
				CallbackReady = null;
			}
		}
		
		void OnEnd()
		{
			if (CallbackEnd != null)
			{
				CallbackEnd();
				CallbackEnd = null;
			}
		}
	}
}
