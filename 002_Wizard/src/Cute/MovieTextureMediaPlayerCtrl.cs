/*
 * Shows a Unity MovieTexture on this object's MeshRenderer material and tracks its state in
 * _state. Load runs a coroutine that opens the file with WWW, waits until the texture is ready,
 * sets it as the main texture and calls OnReady. Play, Stop and Pause set the matching state. Each
 * frame Update reports the end of playback and, in full screen, scales the quad to fill the
 * orthographic camera. Seeking and volume do nothing here, and the seek queries return 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Cute {
[RequireComponent(typeof(MeshRenderer))]
public class MovieTextureMediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE : int
	{
		NOT_READY = 0,
		READY,
		END,
		PLAYING,
		PAUSED,
		STOPPED,
		ERROR
	}

	private MovieTexture _movieTexture = null;
	private Camera _camera = null;

	private MEDIAPLAYER_STATE _state = MEDIAPLAYER_STATE.NOT_READY;

	public bool isFullScreen
	{
		get;
		set;
	}

	public bool isLoop
	{
		get;
		set;
	}

	private bool _isResize = false;

	#region Protocol


	public delegate void MovieEnd();
	public delegate void MovieReady();

	public MovieReady CallbackReady = null;
	public MovieEnd CallbackEnd = null;

	#endregion Protocol

	#region MonoFuncs
	void Update()
	{
		if (this.IsEnd())
		{
			OnEnd();
		}

		if (this.IsResize())
		{
			this.Resize();
		}
	}
	#endregion

	#region Camera
	public void SetMainCamera(Camera camera)
	{
		_camera = camera;
	}
	#endregion Camera

	#region PrivateFuncs
	void _SetMainTexture(Texture texture)
	{
		MeshRenderer renderer = this.GetComponent<MeshRenderer>();
		// The texture is assigned only when it differs, so the renderer's material is not written
		// again with the same value.
		if (renderer.material.mainTexture != texture)
		{
			renderer.material.mainTexture = texture;
		}
	}

	IEnumerator _Load(string fileName)
	{
		using (var loader = new WWW(fileName))
		{
			// The movie is taken from the loader at once, and readiness is polled every frame
			// after that.
			_movieTexture = loader.movie;
			while (!_movieTexture.isReadyToPlay)
			{
				yield return null;
			}

			_SetMainTexture(_movieTexture);
			OnReady();
			loader.Dispose();
		}
	}

	public void Load(string fileName)
	{
		StartCoroutine(_Load(fileName));
	}

	public void Unload()
	{
		if (_movieTexture)
			GameObject.Destroy(_movieTexture);

		// Unload leaves _state unchanged, but IsEnd and IsReady return false while there is no
		// texture.
		_movieTexture = null;
	}

	public void Play()
	{
		_movieTexture.Play();
		_state = MEDIAPLAYER_STATE.PLAYING;
	}

	public void Stop()
	{
		_movieTexture.Stop();
		_state = MEDIAPLAYER_STATE.STOPPED;
	}

	public void Pause()
	{
		_movieTexture.Pause();
		_state = MEDIAPLAYER_STATE.PAUSED;
	}

	public void SetVolume(float volume)
	{
		//スマフォはSEしかない為、何もしない
		//ここでオーディオにつなげて、音を鳴らすようにしてしまいたいが
		//なぜか...AudioSourceがむちゃくちゃ重いです...負荷かかりまくり
	}

	public int GetSeekPosition()
	{
		return 0;
	}

	public int GetDuration()
	{
		// Seconds to milliseconds, e.g. 12.5 s gives 12500; needs a loaded texture.
		return (int)(_movieTexture.duration * 1000f);
	}

	public int GetCurrentSeekPercent()
	{
		return 0;
	}

	public void SeekTo(int seek)
	{

	}

	private bool IsEnd()
	{
		if (!_movieTexture)
			return false;

		// The state still says PLAYING while the texture has stopped; OnEnd then sets END, so the
		// end event fires once per Play.
		return (_state == MEDIAPLAYER_STATE.PLAYING && !_movieTexture.isPlaying);

	}


	public bool IsReady()
	{
		if (!_movieTexture)
			return false;
		if (!_movieTexture.isReadyToPlay)
			return false;

		// Only true in the READY state, so it turns false after Play even though the texture is
		// still ready.
		return _state == MEDIAPLAYER_STATE.READY;
	}

	public bool IsPlaying()
	{
		if (!_movieTexture)
			return false;
		if (!_movieTexture.isPlaying)
			return false;

		return _state == MEDIAPLAYER_STATE.PLAYING;
	}

	public bool IsPaused()
	{
		return (_state == MEDIAPLAYER_STATE.PAUSED);
	}

	public bool IsStopped()
	{
		return (_state == MEDIAPLAYER_STATE.STOPPED);
	}

	public bool IsLoop()
	{
		return _movieTexture.loop;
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
		_state = MEDIAPLAYER_STATE.READY;
		// Turns on resizing; nothing in this class turns it off again, so Resize runs every frame
		// while playing or paused.
		_isResize = true;

		if (CallbackReady != null)
			CallbackReady();
	}

	private void OnEnd()
	{
		_state = MEDIAPLAYER_STATE.END;

		if (CallbackEnd != null)
			CallbackEnd();
	}
	#endregion CallbackFuncs

	#region Resize
	private bool IsResize()
	{
		return ((this._state == MEDIAPLAYER_STATE.PLAYING || this._state == MEDIAPLAYER_STATE.PAUSED) && _isResize);
	}
	/// <summary>
	/// In full screen a camera must have been given through SetMainCamera first.
	/// </summary>
	public void Resize()
	{
		if (isFullScreen)
		{
			float aspect = (float)Screen.width / (float)Screen.height;
			float size = _camera.orthographicSize * 2.0f;
			// Example: a 1920x1080 screen with orthographicSize 5 gives size 10 and aspect 1.78,
			// so the scale is (17.8, 10, 1), filling the camera's view.
			transform.localScale = new Vector3(size * aspect, size, 1f);
		}
	}
	#endregion Resize
}
}
