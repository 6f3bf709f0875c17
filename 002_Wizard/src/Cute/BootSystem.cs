using UnityEngine;

namespace Cute
{
	/// <summary>
	/// Starts the framework: the object it sits on (in the game's first scene) gets every manager
	/// component, each of which registers itself in Toolbox when it starts, and survives scene
	/// changes.
	/// </summary>
	public class BootSystem : MonoBehaviour, IManager
	{
		private void Awake()
		{
			SoftwareResetBase.FirstSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
			DontDestroyOnLoad(gameObject);
			AddManager<SavedataManager>();
			AddManager<DeviceManager>();
			AddManager<QualityManager>();
			AddManager<SceneManager>();
			AddManager<NetworkManager>();
			AddManager<AssetManager>();
			AddManager<ResourcesManager>();
			AddManager<AudioManager>();
			AddManager<MovieManager>();
			AddManager<MovieTextureManager>();
			AddManager<DebugManager>();
			AddManager<BootNetwork>();
		}

		private void Start()
		{
			Toolbox.BootSystem = this;
		}

		private void AddManager<T>() where T : Component
		{
			if (gameObject.GetComponent<T>() == null)
			{
				gameObject.AddComponent<T>();
			}
		}
	}
}
