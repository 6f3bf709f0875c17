using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// Loads the game's assets. An asset lives in an asset bundle of its kind: GetAssetTypePath
	/// gives the bundle's name ("effect2d_name.unity3d", what the group loads take) or the asset's
	/// load path ("Effect2D/name", what LoadObject takes). Bundles come from the asset server that
	/// local files play, so loading a bundle only records it; the assets themselves load through
	/// Resources: the data files shipped under 002_Wizard/Resources (masters as
	/// "Master/name.csv") and blank placeholders of the kind's type for art, sound and prefabs.
	/// </summary>
	public class ResourcesManager : MonoBehaviour, IManager
	{
		/// <summary>
		/// Kinds of assets. A kind's name is its folder in the load path.
		/// </summary>
		public enum AssetLoadPathType
		{
			Master,
			CharaMaster,
			StoryText,
			StoryParam,
			StoryParamDiff,
			FirstTips,
			UiDownLoad,
			UiDownloadAddition,
			UiOtherTexture,
			Background,
			StoryBackground,
			StoryCharacter,
			CardMenu,
			CardFrameMaterial,
			CardFrameMaterialPlus,
			CardFrameMesh,
			CardFrameTextureCommon,
			UnitCardMaterial,
			SpellCardMaterial,
			HandCard,
			SleeveTexture,
			SleeveSpecular,
			DeckListTexture,
			ClassCharaBase,
			ClassCharaBaseWin,
			ClassCharaBaseLose,
			ClassCharaEncampment,
			ClassCharaFrameTexture,
			ClassCharaHeader,
			ClassCharaIconLevel,
			ClassCharaMaterial,
			ClassCharaMesh,
			ClassCharaProfile,
			ClassCharaSkinThumbnail,
			ClassCharaSpine,
			ClassCharaStory,
			ClassCharaTexture,
			UnitHeader,
			OtherHeader,
			Country_M,
			Country_S,
			Degree_S,
			Emblem_M,
			Emblem_S,
			RankIcon_L,
			RankIcon_S,
			Item,
			ShopBuildDeck,
			ShopBuildDeckThumbnail,
			ShopCardPack,
			ShopClassSkin,
			ShopSleeve,
			Effect2D,
			Effect2DMaterials,
			Effect3D,
		}

		/// <summary>
		/// What an asset of a kind is when no data file stands for it: kinds not listed are
		/// prefabs (GameObject).
		/// </summary>
		private static readonly Dictionary<AssetLoadPathType, Type> AssetTypes = new Dictionary<AssetLoadPathType, Type>()
		{
			{ AssetLoadPathType.Master, typeof(TextAsset) },
			{ AssetLoadPathType.CharaMaster, typeof(TextAsset) },
			{ AssetLoadPathType.StoryText, typeof(TextAsset) },
			{ AssetLoadPathType.StoryParam, typeof(TextAsset) },
			{ AssetLoadPathType.StoryParamDiff, typeof(TextAsset) },
			{ AssetLoadPathType.FirstTips, typeof(TextAsset) },
			{ AssetLoadPathType.UiDownloadAddition, typeof(TextAsset) },
			{ AssetLoadPathType.UiDownLoad, typeof(Texture2D) },
			{ AssetLoadPathType.UiOtherTexture, typeof(Texture2D) },
			{ AssetLoadPathType.Background, typeof(Texture2D) },
			{ AssetLoadPathType.StoryBackground, typeof(Texture2D) },
			{ AssetLoadPathType.CardMenu, typeof(Texture2D) },
			{ AssetLoadPathType.CardFrameMaterial, typeof(Material) },
			{ AssetLoadPathType.CardFrameMaterialPlus, typeof(Material) },
			{ AssetLoadPathType.CardFrameMesh, typeof(Mesh) },
			{ AssetLoadPathType.CardFrameTextureCommon, typeof(Texture2D) },
			{ AssetLoadPathType.UnitCardMaterial, typeof(Material) },
			{ AssetLoadPathType.SpellCardMaterial, typeof(Material) },
			{ AssetLoadPathType.SleeveTexture, typeof(Texture2D) },
			{ AssetLoadPathType.SleeveSpecular, typeof(Material) },
			{ AssetLoadPathType.DeckListTexture, typeof(Texture2D) },
			{ AssetLoadPathType.ClassCharaBase, typeof(Texture2D) },
			{ AssetLoadPathType.ClassCharaBaseWin, typeof(Texture2D) },
			{ AssetLoadPathType.ClassCharaBaseLose, typeof(Texture2D) },
			{ AssetLoadPathType.ClassCharaEncampment, typeof(Texture2D) },
			{ AssetLoadPathType.ClassCharaFrameTexture, typeof(Texture2D) },
			{ AssetLoadPathType.ClassCharaHeader, typeof(Texture2D) },
			{ AssetLoadPathType.ClassCharaIconLevel, typeof(Texture2D) },
			{ AssetLoadPathType.ClassCharaMaterial, typeof(Material) },
			{ AssetLoadPathType.ClassCharaMesh, typeof(Mesh) },
			{ AssetLoadPathType.ClassCharaProfile, typeof(Texture2D) },
			{ AssetLoadPathType.ClassCharaSkinThumbnail, typeof(Texture2D) },
			{ AssetLoadPathType.ClassCharaStory, typeof(Texture2D) },
			{ AssetLoadPathType.ClassCharaTexture, typeof(Texture2D) },
			{ AssetLoadPathType.UnitHeader, typeof(Texture2D) },
			{ AssetLoadPathType.OtherHeader, typeof(Texture2D) },
			{ AssetLoadPathType.Country_M, typeof(Texture2D) },
			{ AssetLoadPathType.Country_S, typeof(Texture2D) },
			{ AssetLoadPathType.Degree_S, typeof(Texture2D) },
			{ AssetLoadPathType.Emblem_M, typeof(Texture2D) },
			{ AssetLoadPathType.Emblem_S, typeof(Texture2D) },
			{ AssetLoadPathType.RankIcon_L, typeof(Texture2D) },
			{ AssetLoadPathType.RankIcon_S, typeof(Texture2D) },
			{ AssetLoadPathType.Item, typeof(Texture2D) },
			{ AssetLoadPathType.ShopBuildDeck, typeof(Texture2D) },
			{ AssetLoadPathType.ShopBuildDeckThumbnail, typeof(Texture2D) },
			{ AssetLoadPathType.ShopCardPack, typeof(Texture2D) },
			{ AssetLoadPathType.ShopClassSkin, typeof(Texture2D) },
			{ AssetLoadPathType.ShopSleeve, typeof(Texture2D) },
			{ AssetLoadPathType.Effect2DMaterials, typeof(Material) },
		};

		private const string BUNDLE_EXTENSION = ".unity3d";
		private const string EVOLVED_CARD_SUFFIX = "_evo";

		/// <summary>Bundles of the battle in progress, released when it ends.</summary>
		internal static readonly List<string> s_battleListAssetPathList = new List<string>();

		/// <summary>Bundles of the card art the card screens loaded.</summary>
		public List<string> CardListAssetPathList = new List<string>();

		private readonly HashSet<string> _loadedBundles = new HashSet<string>();
		private readonly Dictionary<string, UnityEngine.Object> _cache = new Dictionary<string, UnityEngine.Object>();
		private int _loadingMax;
		private int _loadingCompleted;
		private int _downLoadMax;
		private int _downLoadCompleted;

		static ResourcesManager()
		{
			// Untyped loads of a kind's folder or bundle give that kind's placeholder.
			foreach (KeyValuePair<AssetLoadPathType, Type> pair in AssetTypes)
			{
				Resources.PlaceholderTypes[pair.Key.ToString() + "/"] = pair.Value;
				Resources.PlaceholderTypes[pair.Key.ToString().ToLowerInvariant() + "_"] = pair.Value;
			}
		}

		private void Start()
		{
			Toolbox.ResourcesManager = this;
		}

		/// <summary>
		/// The bundle name (isLoadPath false) or the load path (isLoadPath true) of an asset.
		/// </summary>
		public string GetAssetTypePath(string name, AssetLoadPathType type, bool isLoadPath = false)
		{
			if (isLoadPath)
			{
				return type.ToString() + "/" + name;
			}
			return (type.ToString() + "_" + name.Replace('/', '_')).ToLowerInvariant() + BUNDLE_EXTENSION;
		}

		/// <summary>
		/// Loads an asset by its load path; with isCache the loaded asset is kept for the next
		/// call, isForceReload drops a kept one first.
		/// </summary>
		public UnityEngine.Object LoadObject(string path, bool isCache = true, bool isForceReload = false)
		{
			return LoadObject(path, typeof(UnityEngine.Object), isCache, isForceReload);
		}

		public T LoadObject<T>(string path, bool isCache = true, bool isForceReload = false) where T : UnityEngine.Object
		{
			// A component type loads as its prefab, whose placeholder carries the component.
			if (typeof(Component).IsAssignableFrom(typeof(T)))
			{
				GameObject prefab = LoadObject(path, typeof(GameObject), isCache, isForceReload) as GameObject;
				return (prefab == null) ? null : prefab.GetComponent<T>();
			}
			return LoadObject(path, typeof(T), isCache, isForceReload) as T;
		}

		private UnityEngine.Object LoadObject(string path, Type type, bool isCache, bool isForceReload)
		{
			string key = type.FullName + ":" + path;
			UnityEngine.Object asset;
			if (isForceReload)
			{
				_cache.Remove(key);
			}
			else if (_cache.TryGetValue(key, out asset) && asset != null)
			{
				return asset;
			}
			asset = Resources.Load(path, type);
			if (isCache && asset != null)
			{
				_cache[key] = asset;
			}
			return asset;
		}

		/// <summary>
		/// The card's material of the given kind, the evolved card's with isEvolved.
		/// </summary>
		public Material FindCardMaterial(int cardId, AssetLoadPathType type, bool isEvolved = false)
		{
			string name = cardId.ToString() + (isEvolved ? EVOLVED_CARD_SUFFIX : string.Empty);
			return LoadObject<Material>(GetAssetTypePath(name, type, true), true, false);
		}

		/// <summary>
		/// Loads a group of bundles, then calls onFinish. isMultiAtlas marks UI atlas groups, which
		/// load like any other.
		/// </summary>
		public IEnumerator LoadAssetGroupAsync(List<string> paths, Action onFinish = null, bool isMultiAtlas = false)
		{
			if (paths != null)
			{
				_loadingMax += paths.Count;
				foreach (string path in paths)
				{
					_loadedBundles.Add(path);
					_loadingCompleted++;
				}
			}
			yield return null;
			if (onFinish != null)
			{
				onFinish();
			}
		}

		/// <summary>
		/// Loads a group of bundles one after another on this manager, then calls onFinish.
		/// isCountProgress adds them to the loading screen's progress.
		/// </summary>
		public Coroutine StartCoroutine_LoadAssetGroupSync(List<string> paths, Action onFinish, bool isCountProgress = true)
		{
			return StartCoroutine(LoadAssetGroup(paths, onFinish, isCountProgress));
		}

		/// <summary>
		/// Loads a group of bundles together on this manager, then calls onFinish.
		/// </summary>
		public Coroutine StartCoroutine_LoadAssetGroupAsync(List<string> paths, Action onFinish, bool isCountProgress = true)
		{
			return StartCoroutine(LoadAssetGroup(paths, onFinish, isCountProgress));
		}

		/// <summary>
		/// Loads one bundle on this manager, then calls onFinish.
		/// </summary>
		public Coroutine StartCoroutine_LoadAssetGroupAsync(string path, Action onFinish, bool isCountProgress = true)
		{
			return StartCoroutine(LoadAssetGroup(new List<string>() { path }, onFinish, isCountProgress));
		}

		private IEnumerator LoadAssetGroup(List<string> paths, Action onFinish, bool isCountProgress)
		{
			int count = (paths == null) ? 0 : paths.Count;
			if (isCountProgress)
			{
				_loadingMax += count;
			}
			for (int i = 0; i < count; i++)
			{
				_loadedBundles.Add(paths[i]);
				if (isCountProgress)
				{
					_loadingCompleted++;
				}
			}
			yield return null;
			if (onFinish != null)
			{
				onFinish();
			}
		}

		/// <summary>
		/// Loads one bundle, then calls onFinish.
		/// </summary>
		public IEnumerator LoadAssetAsync(string path, Action onFinish)
		{
			return LoadAssetGroupAsync(new List<string>() { path }, onFinish);
		}

		/// <summary>
		/// Fetches bundles from the asset server into the device's cache, then calls onFinish.
		/// isCountProgress adds them to the loading screen's progress.
		/// </summary>
		public IEnumerator DownloadAssetGroup(List<string> paths, Action onFinish, bool isCountProgress)
		{
			int count = (paths == null) ? 0 : paths.Count;
			if (isCountProgress)
			{
				_downLoadMax += count;
			}
			for (int i = 0; i < count; i++)
			{
				Toolbox.AssetManager.StoreDownloadedBundle(paths[i]);
				if (isCountProgress)
				{
					_downLoadCompleted++;
				}
				yield return null;
			}
			if (onFinish != null)
			{
				onFinish();
			}
		}

		public bool IsLoadedAssetBundle(string path)
		{
			return _loadedBundles.Contains(path);
		}

		/// <summary>
		/// Releases a loaded bundle.
		/// </summary>
		public void RemoveAsset(string path)
		{
			_loadedBundles.Remove(path);
		}

		public void RemoveAssetGroup(List<string> paths)
		{
			if (paths == null)
			{
				return;
			}
			foreach (string path in paths)
			{
				RemoveAsset(path);
			}
		}

		/// <summary>
		/// True when the tutorial's masters are on hand even after the tutorial.
		/// </summary>
		public bool IsLoadTutorialData()
		{
			return IsLoadedAssetBundle(GetAssetTypePath("tutorial_master", AssetLoadPathType.Master, false));
		}

		public void ClearLoadCount()
		{
			_loadingMax = 0;
			_loadingCompleted = 0;
			_downLoadMax = 0;
			_downLoadCompleted = 0;
		}

		public int GetLoadingMax()
		{
			return _loadingMax;
		}

		public int GetLoadingCompleted()
		{
			return _loadingCompleted;
		}

		public int GetDownLoadMax()
		{
			return _downLoadMax;
		}

		public int GetDownLoadCompleted()
		{
			return _downLoadCompleted;
		}
	}
}
