using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// The device's cache of asset bundles. The asset server is played by local files, so every
	/// bundle of the current resource version is on hand: the manifest holds no bundle to fetch,
	/// and a bundle counts as cached, with the version it was cached under, once it has been
	/// cached or downloaded. The whole-resource hash (the resource version) is saved after a
	/// completed check so the next start skips the download step.
	/// </summary>
	public class AssetManager : MonoBehaviour, IManager
	{
		/// <summary>
		/// A cached bundle. Bundles marked isMultipleHandleIgnorAsset stay in memory when others
		/// are unloaded.
		/// </summary>
		public class AssetHandle
		{
			public string name;
			public bool isMultipleHandleIgnorAsset;

			public AssetHandle(string name)
			{
				this.name = name;
			}
		}

		private const string CACHED_BUNDLES_KEY = "CUTE_CACHED_BUNDLES";

		private static string[] _categoryList = new string[0];
		private static readonly List<string> _unloadAssetGroupNames = new List<string>();
		private static string _savePath = string.Empty;
		private static string _packagePath = string.Empty;

		private readonly Dictionary<string, AssetHandle> _handles = new Dictionary<string, AssetHandle>();
		private List<string> _manifest = new List<string>();

		private void Start()
		{
			Toolbox.AssetManager = this;
		}

		/// <summary>The bundle categories (folders of the asset server).</summary>
		public static void SetCategoryList(string[] categories)
		{
			_categoryList = categories;
		}

		/// <summary>
		/// Bundle groups (name prefixes) that unloads leave in memory.
		/// </summary>
		public void AddUnloadAssetGroupName(string groupName)
		{
			if (!_unloadAssetGroupNames.Contains(groupName))
			{
				_unloadAssetGroupNames.Add(groupName);
			}
		}

		/// <summary>Makes the folder downloaded bundles are kept in.</summary>
		public static void createSavePath()
		{
			_savePath = Path.Combine(Application.persistentDataPath, CustomPreference.GetAssetBundleFolderName());
			Directory.CreateDirectory(_savePath);
		}

		/// <summary>Makes the folder of the bundles that ship with the application.</summary>
		public static void createPackagePath()
		{
			_packagePath = Path.Combine(Application.streamingAssetsPath, CustomPreference.GetAssetBundleFolderName());
		}

		/// <summary>
		/// Reads the asset server's manifest of the current resource version, then calls onFinish.
		/// </summary>
		public IEnumerator InitializeManifest(Action onFinish)
		{
			_manifest = new List<string>();
			yield return null;
			EventExtension.Call(onFinish);
		}

		private static string CurrentResourceHash
		{
			get { return CustomPreference.GetVersionFolderName(); }
		}

		/// <summary>True when the saved whole-resource hash is the current one.</summary>
		public bool CompareSavedWholeResourceHash()
		{
			return Toolbox.SavedataManager.GetString(SavedataManager.RESOURCE_HASH_KEY, string.Empty) == CurrentResourceHash;
		}

		public void SaveWholeResourceHash()
		{
			Toolbox.SavedataManager.SetString(SavedataManager.RESOURCE_HASH_KEY, CurrentResourceHash);
			Toolbox.SavedataManager.Save();
		}

		public void ClearWholeResourceHash()
		{
			Toolbox.SavedataManager.DeleteKey(SavedataManager.RESOURCE_HASH_KEY);
		}

		/// <summary>
		/// The manifest's bundles that are not cached under the current version yet.
		/// </summary>
		public List<string> GetPreDownloadList()
		{
			Dictionary<string, string> cached = ReadCachedBundles();
			List<string> list = new List<string>();
			foreach (string bundle in _manifest)
			{
				string version;
				if (!cached.TryGetValue(bundle, out version) || version != CurrentResourceHash)
				{
					list.Add(bundle);
				}
			}
			return list;
		}

		/// <summary>
		/// Fetches every bundle of the manifest that is not cached, then calls onFinish.
		/// </summary>
		public IEnumerator DownloadAssetBundleAll(Action onFinish)
		{
			yield return Toolbox.ResourcesManager.DownloadAssetGroup(GetPreDownloadList(), null, true);
			EventExtension.Call(onFinish);
		}

		/// <summary>
		/// True when each listed bundle that is cached was cached under the current version.
		/// </summary>
		public bool CheckSavedDataAccuracy(List<string> bundleNames)
		{
			Dictionary<string, string> cached = ReadCachedBundles();
			foreach (string bundle in bundleNames)
			{
				string version;
				if (cached.TryGetValue(bundle, out version) && version != CurrentResourceHash)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>Forgets the listed bundles, so they are fetched again.</summary>
		public void DeleteUnity3dAssetHash(List<string> bundleNames)
		{
			Dictionary<string, string> cached = ReadCachedBundles();
			foreach (string bundle in bundleNames)
			{
				cached.Remove(bundle);
			}
			WriteCachedBundles(cached);
		}

		/// <summary>Records a bundle fetched from the asset server.</summary>
		public void StoreDownloadedBundle(string bundleName)
		{
			Dictionary<string, string> cached = ReadCachedBundles();
			cached[bundleName] = CurrentResourceHash;
			WriteCachedBundles(cached);
		}

		/// <summary>Caches a bundle and keeps a handle to it, then calls onFinish.</summary>
		public void CacheAsset(string bundleName, Action onFinish)
		{
			StoreDownloadedBundle(bundleName);
			if (!_handles.ContainsKey(bundleName))
			{
				_handles.Add(bundleName, new AssetHandle(bundleName));
			}
			EventExtension.Call(onFinish);
		}

		/// <summary>
		/// Caches a bundle that must be usable before the manifest is read (the font).
		/// </summary>
		public void CachePersistantAssetBeforeManifestLoad(string bundleName, Action onFinish)
		{
			CacheAsset(bundleName, onFinish);
		}

		/// <summary>The handle of a cached bundle; with isCreate one is made if there is none.</summary>
		public AssetHandle GetAssetHandle(string bundleName, bool isCreate)
		{
			AssetHandle handle;
			if (!_handles.TryGetValue(bundleName, out handle) && isCreate)
			{
				handle = new AssetHandle(bundleName);
				_handles.Add(bundleName, handle);
			}
			return handle;
		}

		/// <summary>
		/// Drops a bundle's handle, unless it is kept in memory or belongs to a kept group.
		/// </summary>
		public void UnloadAsset(string bundleName)
		{
			AssetHandle handle;
			if (!_handles.TryGetValue(bundleName, out handle) || handle.isMultipleHandleIgnorAsset || IsKeptGroup(bundleName))
			{
				return;
			}
			_handles.Remove(bundleName);
		}

		/// <summary>Drops every handle except the kept ones.</summary>
		public void ClearAssetCacheAssetBundle()
		{
			List<string> names = new List<string>(_handles.Keys);
			foreach (string name in names)
			{
				UnloadAsset(name);
			}
		}

		/// <summary>Forgets every cached bundle and the saved whole-resource hash.</summary>
		public static void ClearAllAssetFile()
		{
			WriteCachedBundles(new Dictionary<string, string>());
			Toolbox.SavedataManager.DeleteKey(SavedataManager.RESOURCE_HASH_KEY);
			if (!string.IsNullOrEmpty(_savePath) && Directory.Exists(_savePath))
			{
				Directory.Delete(_savePath, true);
				Directory.CreateDirectory(_savePath);
			}
		}

		private static bool IsKeptGroup(string bundleName)
		{
			foreach (string group in _unloadAssetGroupNames)
			{
				if (bundleName.StartsWith(group, StringComparison.Ordinal))
				{
					return true;
				}
			}
			return false;
		}

		private static Dictionary<string, string> ReadCachedBundles()
		{
			Dictionary<string, string> cached = new Dictionary<string, string>();
			string text = PlayerPrefs.GetString(CACHED_BUNDLES_KEY, string.Empty);
			foreach (string line in text.Split('\n'))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0)
				{
					cached[line.Substring(0, tab)] = line.Substring(tab + 1);
				}
			}
			return cached;
		}

		private static void WriteCachedBundles(Dictionary<string, string> cached)
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in cached)
			{
				lines.Add(pair.Key + "\t" + pair.Value);
			}
			PlayerPrefs.SetString(CACHED_BUNDLES_KEY, string.Join("\n", lines));
			PlayerPrefs.Save();
		}
	}
}
