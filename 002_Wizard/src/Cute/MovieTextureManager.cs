/*
 * Sets up full-screen movie playback for the scene and records the two file URL roots that movie
 * paths are built from. Start registers the component in Toolbox, waits until preferences are
 * complete, then sets the static roots and hands this transform to the nested FullScreen wrapper.
 * FullScreen passes each call on to a CriManaPlayerFullScreen; Load puts the player under the
 * stored parent and prefixes fileRootPath to the file name.
 */
using UnityEngine;
using System.Collections;
namespace Cute

{
	public class MovieTextureManager : MonoBehaviour,IManager
	{
		private FullScreen _fullScreen = new FullScreen();
		/// <summary>
		/// Runs as a coroutine, checking the preference flag once per frame, so fileRootPath stays
		/// unset until preferences finish loading.
		/// </summary>
		private IEnumerator Start()
		{
			Toolbox.MovieTextureManager = this;
			while(CustomPreference.isPreferenceComplete == false)
			{
				yield return null;
			}
			// Both roots end in '/', so file names given to Load must be relative, with no leading
			// slash.
			SetFileRootPath("file:///"+Application.persistentDataPath+"/");
			SetStreamingAssetFileRootPath("file:///"+Application.streamingAssetsPath+"/");
			_fullScreen.Start(this.transform);
		}
		public void SetFileRootPath(string rootPath)
		{
			fileRootPath = rootPath;
		}
		public static string fileRootPath
		{
			get; set;
		}
		public void SetStreamingAssetFileRootPath(string rootPath)
		{
			StreamingAssetfileRootPath = rootPath;
		}
		public static string StreamingAssetfileRootPath
		{
			get; set;
		}
		public FullScreen fullScreen
		{
			get
			{
				return _fullScreen;
			}
		}
		public class FullScreen
		{
			private CriManaPlayerFullScreen _player = new CriManaPlayerFullScreen();
			private Transform _parent;
			public FullScreen()
			{
			}
			public void Start(Transform parent)
			{
				this._parent = parent;
			}

			/// <summary>
			/// Call only after Start has run; before that _parent and fileRootPath are still unset.
			/// </summary>
			public void Load(string filename)
			{
				this._player.SetParent(this._parent);
				this._player.Load(MovieTextureManager.fileRootPath + filename);
			}
			
			public void Unload()
			{
				this._player.Unload();
			}
			
			public void Play()
			{
				this._player.Play();
			}

			public void Stop()
			{
				this._player.Stop();
			}

			public void Pause()
			{
				this._player.Pause();
			}

			public void SetVolume(float volume)
			{
				this._player.SetVolume(volume);
			}
			
			public int GetSeekPosition()
			{
				return this._player.GetSeekPosition();
			}
			
			public int GetDuration()
			{
				return this._player.GetDuration();
			}
			
			public int GetCurrentSeekPercent()
			{
				return this._player.GetCurrentSeekPercent();
			}
			
			public void SeekTo(int seek)
			{
				this._player.SeekTo(seek);
			}

			public bool IsReady()
			{
				return this._player.IsReady();
			}

			public bool IsPlaying()
			{
				return this._player.IsPlaying();
			}
			
			public bool IsPaused()
			{
				return this._player.IsPaused();
			}
			
			public bool IsStopped()
			{
				return this._player.IsStopped();
			}
			
			public bool IsFinished()
			{
				return this._player.IsFinished();
			}
			
			/// <summary>
			/// Handlers are added with +=, so each call adds another one and earlier ones keep
			/// firing.
			/// </summary>
			public void SetCallbackReady(System.Action callback)
			{
				this._player.CallbackReady += callback;
			}
			
			public void SetCallbackEnd(System.Action callback)
			{
				this._player.CallbackEnd += callback;
			}
		}
	}
}
