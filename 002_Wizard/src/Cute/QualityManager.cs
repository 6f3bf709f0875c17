/*
 * Picks and holds the game's quality levels and manages the screen resolution. Once
 * Toolbox.SavedataManager exists, Initialize fills in GPU, memory, asset, sound and movie levels,
 * then derives the overall game level and the outline setting from them. Only the sound level is
 * kept in save data, under the "SOUNDQUALIY" key. The static getters read from the instance
 * registered in Toolbox and return Level_1 when none is registered. The resolution methods scale
 * the stored device size and apply it through Screen.SetResolution, and OnDestroy puts the device
 * size back.
 */
using UnityEngine;
using System.Collections;
namespace Cute
{

	public class QualityManager : MonoBehaviour,IManager
	{
		public enum AssetQualityLevel
		{
			None,
			Level_1,
			Level_2,
			Max,
		}
		public enum GPUQualityLevel
		{
			Level_1,
			Level_2,
			Level_3,
			Level_4,
		}
		public enum GameQualityLevel
		{
			Level_1,
			Level_2,
			Level_3,
			Level_4,
		}
		public enum MemoryQualityLevel
		{
			Level_1,
			Level_2,
		}
		public enum MovieQualityLevel
		{
			None,
			Level_1,
			Level_2,
			Max,
		}
		
		public enum OutLineLevel
		{
			OutLine_On,
			OutLine_Off,
		}
		
		public enum SoundQualityLevel
		{
			None,
			Level_1,
			Level_2,
			Max,
		}
		
		private GPUQualityLevel _gpuQualityLevel;
		private AssetQualityLevel _assetQualityLevel;
		private SoundQualityLevel _soundQualityLevel;
		private MovieQualityLevel _movieQualityLevel;
		private MemoryQualityLevel _memoryQualityLevel;
		private bool _isDeviceResolutionSetting = false;
		public bool isFullScreen;
		private Vector2 _deviceResolution = Vector2.zero;
		public Vector2 deviceResolution
		{
			get
			{
				return _deviceResolution;
			}
		}
		private Vector2 _gameResolution = Vector2.zero;
		public Vector2 gameResolution
		{
			get
			{
				return _gameResolution;
			}
		}
		private GameQualityLevel _gameQualityLevel;
		private OutLineLevel _outlineLevel;
		
		private int _defaultFrameRate = 60;
		
		private void Awake()
		{
			isFullScreen = Screen.fullScreen;
			_deviceResolution = new Vector2(Screen.width,Screen.height);
		}
		
		/// <summary>
		/// Toolbox.QualityManager is assigned only after Initialize, so until this coroutine ends
		/// the static getters return their Level_1 fallbacks.
		/// </summary>
		private IEnumerator Start()
		{
			while(Toolbox.SavedataManager == null)
			{
				yield return 0;
			}
			
			Initialize();
			Toolbox.QualityManager = this;
		}
		
		/// <summary>
		/// Restores the stored device size, which ChangeResolution(width, height, fullscreen) may
		/// have replaced.
		/// </summary>
		private void OnDestroy()
		{
			Screen.SetResolution((int)_deviceResolution.x, (int)_deviceResolution.y, isFullScreen);
		}
		
		/// <summary>
		/// Order matters: the asset, sound and movie checks read the memory level, and
		/// InitializeGameQuality reads both the GPU and memory levels.
		/// </summary>
		public void Initialize()
		{
			CheckGPUQuality();
			CheckMemoryQuality();
			CheckAssetQuality();
			CheckSoundQuality();
			CheckMovieQuality();
			InitializeGameQuality();
		}
		
		private void CheckGPUQuality()
		{
			_gpuQualityLevel = GPUQualityLevel.Level_4;
		}
		
		private void CheckMemoryQuality()
		{
			_memoryQualityLevel = MemoryQualityLevel.Level_2;
		}
		
		private void CheckAssetQuality()
		{
			_assetQualityLevel = (_memoryQualityLevel == MemoryQualityLevel.Level_1) ? AssetQualityLevel.Level_1 : AssetQualityLevel.Level_2;
			SetAssetQualityLevel(_assetQualityLevel);
		}
		
		/// <summary>
		/// A saved 0 means nothing has been stored yet, so the level comes from memory; any other
		/// value is cast to the enum directly, so a saved 2 gives Level_2.
		/// </summary>
		private void CheckSoundQuality()
		{
			int soundQuality = Toolbox.SavedataManager.GetInt("SOUNDQUALIY",0);
			if(soundQuality != 0)
			{
				_soundQualityLevel = (SoundQualityLevel)soundQuality;
			}
			else
			{
				_soundQualityLevel = (_memoryQualityLevel == MemoryQualityLevel.Level_1) ? SoundQualityLevel.Level_1 : SoundQualityLevel.Level_2;
			}
			SetSoundQualityLevel(_soundQualityLevel);
		}
		
		private void CheckMovieQuality()
		{
			_movieQualityLevel = (_memoryQualityLevel == MemoryQualityLevel.Level_1) ? MovieQualityLevel.Level_1 : MovieQualityLevel.Level_2;
		}
		
		/// <summary>
		/// When no manager is registered, each static getter in this class falls back to Level_1.
		/// </summary>
		public static GPUQualityLevel GetGPUQualityLevel()
		{
			if(Toolbox.QualityManager == null)
			{
				return GPUQualityLevel.Level_1;
			}
			return Toolbox.QualityManager._gpuQualityLevel;
		}
		
		public static MemoryQualityLevel GetMemoryQualityLevel()
		{
			if(Toolbox.QualityManager == null)
			{
				return MemoryQualityLevel.Level_1;
			}
			return Toolbox.QualityManager._memoryQualityLevel;
		}
		
		public static void SetAssetQualityLevel(AssetQualityLevel _AssetQualityLevel)
		{
			if(Toolbox.QualityManager != null)
			{
				Toolbox.QualityManager._assetQualityLevel = _AssetQualityLevel;
			}
		}
		
		public static AssetQualityLevel GetAssetQualityLevel()
		{
			if(Toolbox.QualityManager == null)
			{
				return AssetQualityLevel.Level_1;
			}
			return Toolbox.QualityManager._assetQualityLevel;
		}

		/// <summary>
		/// Writes the level to save data as well, but only when a manager is registered; with none
		/// registered the call does nothing.
		/// </summary>
		public static void SetSoundQualityLevel(SoundQualityLevel _SoundQualityLevel)
		{
			if(Toolbox.QualityManager != null)
			{
				Toolbox.QualityManager._soundQualityLevel = _SoundQualityLevel;
				Toolbox.SavedataManager.SetInt("SOUNDQUALIY",(int)Toolbox.QualityManager._soundQualityLevel);
			}
		}
		
		public static SoundQualityLevel GetSoundQualityLevel()
		{
			if(Toolbox.QualityManager == null)
			{
				return SoundQualityLevel.Level_1;
			}
			return Toolbox.QualityManager._soundQualityLevel;
		}
		
		public static void SetMovieQualityLevel(MovieQualityLevel _MovieQualityLevel)
		{
			if(Toolbox.QualityManager != null)
			{
				Toolbox.QualityManager._movieQualityLevel = _MovieQualityLevel;
			}
		}
		
		public static MovieQualityLevel GetMovieQualityLevel()
		{
			if(Toolbox.QualityManager == null)
			{
				return MovieQualityLevel.Level_1;
			}
			return Toolbox.QualityManager._movieQualityLevel;
		}
		
		/// <summary>
		/// Scales the longer side down to 1280 and keeps the aspect ratio. For example, 2560x1440
		/// gives sizeParam 0.5 and a game resolution of 1280x720. Sizes of 1280 or less on both
		/// sides are left as they are, and no SetResolution call is made.
		/// </summary>
		public void LimitResolution()
		{
			_gameResolution = _deviceResolution;
			if(_deviceResolution.x > 1280 || _deviceResolution.y > 1280)
			{
				float sizeParam = 1280/Mathf.Max(_deviceResolution.x,_deviceResolution.y);
				_gameResolution = new Vector2(_deviceResolution.x * sizeParam,_deviceResolution.y * sizeParam);
				Screen.SetResolution((int)_gameResolution.x, (int)_gameResolution.y, isFullScreen);
			}
		}
		/// <summary>
		/// After LimitResolution, sizeParam works out to rate, so both sides are multiplied by
		/// rate; for example, 1280x720 at 0.75 becomes 960x540.
		/// </summary>
		public void ChangeResolution(float rate,bool saveratio = true)
		{
			LimitResolution();
			
			float sizeParam = (_gameResolution.x * rate)/(_gameResolution.x);
			_gameResolution = new Vector2(_gameResolution.x * sizeParam,_gameResolution.y * sizeParam);
			Screen.SetResolution((int)_gameResolution.x, (int)_gameResolution.y, isFullScreen);
		}
		
		public void ChangeResolutionToDeviceSetting()
		{
			_gameResolution = _deviceResolution;
			Screen.SetResolution((int)_gameResolution.x, (int)_gameResolution.y, isFullScreen);
		}
		
		/// <summary>
		/// A zero width or height is replaced by the current screen size. The result also becomes
		/// the new device resolution, which later scaling and OnDestroy start from.
		/// </summary>
		public void ChangeResolution(float width,float height,bool fullscreen)
		{
			if(width == 0 || height == 0)
			{
				width = Screen.width;
				height = Screen.height;
			}
			isFullScreen = fullscreen;
			_deviceResolution = new Vector2(width,height);
			Screen.SetResolution((int)width, (int)height, fullscreen);
		}
		
		/// <summary>
		/// The game level follows the GPU level one to one, and memory Level_1 then overrides it
		/// down to Level_1.
		/// </summary>
		private void InitializeGameQuality()
		{
			// GPUによって設定する値を直す
			if(_gpuQualityLevel == GPUQualityLevel.Level_4)
			{
				_gameQualityLevel = GameQualityLevel.Level_4;
			}
			else if(_gpuQualityLevel == GPUQualityLevel.Level_3)
			{
				_gameQualityLevel = GameQualityLevel.Level_3;
			}
			else if(_gpuQualityLevel == GPUQualityLevel.Level_2)
			{
				_gameQualityLevel = GameQualityLevel.Level_2;
			}
			else
			{
				_gameQualityLevel = GameQualityLevel.Level_1;
			}
			
			// メモリによって設定する値を直す
			if(_memoryQualityLevel == MemoryQualityLevel.Level_1)
			{
				_gameQualityLevel = GameQualityLevel.Level_1;
			}
			
			// デバイスの解像度も見る
			if(_isDeviceResolutionSetting == false)
			{
				_deviceResolution = new Vector2(Screen.width,Screen.height);
				_isDeviceResolutionSetting = true;
			}
			
			// ローエンドの場合は音の設定をデフォルトにする
			if((int)_gpuQualityLevel <= (int)GPUQualityLevel.Level_2)
			{
				// A low-end GPU sets sound to Level_1 only when no sound level has been saved, so
				// a choice the user already saved is kept.
				if(Toolbox.SavedataManager.GetInt("SOUNDQUALIY",0) == 0)
				{
					SetSoundQualityLevel(SoundQualityLevel.Level_1);
				}
			}
			
			// デバイス別の設定で上書きする
			DecideDeviceSetting();
		}
		
		/// <summary>
		/// When the device name does not match, _outlineLevel keeps its default of OutLine_On.
		/// </summary>
		private void DecideDeviceSetting()
		{
			// DeviceName取得
			string graphicsDeviceName = SystemInfo.graphicsDeviceName;
			
			if(graphicsDeviceName.Contains("PowerVR") && graphicsDeviceName.Contains("SGX 540"))
			{
				// PowerVR SGX 540 -> 縁取りなし
				_outlineLevel = OutLineLevel.OutLine_Off;
			}
		}
		
		/// <summary>
		/// Changes only the GPU level; the game level is derived again only when Initialize runs.
		/// </summary>
		public void SetGameQualityLevel(GPUQualityLevel level)
		{
			_gpuQualityLevel = level;
		}
		
		public GameQualityLevel GetGameQualityLevel()
		{
			return _gameQualityLevel;
		}
		
		public void SetFrameRate(int frameRate)
		{
			_defaultFrameRate = frameRate;
		}
		
		public int GetFrameRate()
		{
			return _defaultFrameRate;
		}
		
		public void ChangeResolutionFixedHalf()
		{
		}
		
		public void ChangeResolutionFixedBack()
		{
		}
		
		public OutLineLevel GetOutLineLevel()
		{
			return _outlineLevel;
		}
	}
	
}
