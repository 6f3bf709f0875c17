/*
 * Adds static members to the manager types with C# extension blocks. Each member forwards its call
 * to the instance registered in Toolbox, so the type form and the Toolbox form reach the same
 * object, and Toolbox must hold that manager before any call. NetworkUI and
 * BattleListAssetPathList instead read static fields of the managers. ManagerInstanceCalls exposes
 * the same two on instances, so every form shares one value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;

/// <summary>
/// The code calls the framework's managers both through Toolbox (Toolbox.NetworkManager.Connect)
/// and on their types (NetworkManager.Connect). Called on the type, these act on the manager
/// registered in Toolbox. In the global namespace, so every file sees them.
/// </summary>
public static class ManagerTypeCalls
{
	extension(NetworkManager)
	{
		public static IEnumerator Connect(NetworkTask task, Action<NetworkTask.ResultCode> onSuccessCallback = null, Action<NetworkTask.ResultCode> onFailedCallback = null, Action<int> onErrorCallback = null, bool isShowLoading = true, bool isBackground = false, bool isRetry = true)
		{
			// Every argument is passed on explicitly, so for calls on the type the defaults
			// declared here apply rather than those of the instance method. Callers hand the
			// returned enumerator to StartCoroutine, as FriendBase and Mission do with the Toolbox
			// form.
			return Toolbox.NetworkManager.Connect(task, onSuccessCallback, onFailedCallback, onErrorCallback, isShowLoading, isBackground, isRetry);
		}

		/// <summary>The game's dialogs and loading screen for requests.</summary>
		public static INetworkUI NetworkUI
		{
			// Reads and writes the one static field, so a value set here is the one the
			// instance-side property sees too.
			get { return NetworkManager.s_networkUI; }
			set { NetworkManager.s_networkUI = value; }
		}
	}

	extension(ResourcesManager)
	{
		public static string GetAssetTypePath(string name, ResourcesManager.AssetLoadPathType type, bool isLoadPath = false)
		{
			return Toolbox.ResourcesManager.GetAssetTypePath(name, type, isLoadPath);
		}

		public static UnityEngine.Object LoadObject(string path, bool isCache = true, bool isForceReload = false)
		{
			return Toolbox.ResourcesManager.LoadObject(path, isCache, isForceReload);
		}

		public static T LoadObject<T>(string path, bool isCache = true, bool isForceReload = false) where T : UnityEngine.Object
		{
			// The wrapper repeats the defaults isCache true and isForceReload false, and these are
			// what reach the instance method on a type call.
			return Toolbox.ResourcesManager.LoadObject<T>(path, isCache, isForceReload);
		}

		public static Material FindCardMaterial(int cardId, ResourcesManager.AssetLoadPathType type, bool isEvolved = false)
		{
			return Toolbox.ResourcesManager.FindCardMaterial(cardId, type, isEvolved);
		}

		public static IEnumerator LoadAssetGroupAsync(List<string> paths, Action onFinish = null, bool isMultiAtlas = false)
		{
			return Toolbox.ResourcesManager.LoadAssetGroupAsync(paths, onFinish, isMultiAtlas);
		}

		public static IEnumerator LoadAssetAsync(string path, Action onFinish)
		{
			return Toolbox.ResourcesManager.LoadAssetAsync(path, onFinish);
		}

		public static bool IsLoadedAssetBundle(string path)
		{
			return Toolbox.ResourcesManager.IsLoadedAssetBundle(path);
		}

		public static void RemoveAsset(string path)
		{
			Toolbox.ResourcesManager.RemoveAsset(path);
		}

		public static void RemoveAssetGroup(List<string> paths)
		{
			Toolbox.ResourcesManager.RemoveAssetGroup(paths);
		}

		/// <summary>Bundles of the battle in progress, released when it ends.</summary>
		public static List<string> BattleListAssetPathList
		{
			// Returns the shared list itself, not a copy, so whatever callers add to or remove
			// from it changes the list for everyone.
			get { return ResourcesManager.s_battleListAssetPathList; }
		}
	}

	extension(AssetManager)
	{
		public static void AddUnloadAssetGroupName(string groupName)
		{
			Toolbox.AssetManager.AddUnloadAssetGroupName(groupName);
		}

		public static void ClearAssetCacheAssetBundle()
		{
			Toolbox.AssetManager.ClearAssetCacheAssetBundle();
		}
	}

	extension(DeviceManager)
	{
		public static string GetAppVersionName()
		{
			return Toolbox.DeviceManager.GetAppVersionName();
		}
	}

	extension(SavedataManager)
	{
		public static string GetString(string key, string defaultValue = "")
		{
			return Toolbox.SavedataManager.GetString(key, defaultValue);
		}

		public static void SetString(string key, string value)
		{
			Toolbox.SavedataManager.SetString(key, value);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Toolbox.SavedataManager.GetInt(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			Toolbox.SavedataManager.SetInt(key, value);
		}
	}

	extension(QualityManager)
	{
		public static void SetFrameRate(int frameRate)
		{
			Toolbox.QualityManager.SetFrameRate(frameRate);
		}

		public static void ChangeResolution(float width, float height, bool fullscreen)
		{
			Toolbox.QualityManager.ChangeResolution(width, height, fullscreen);
		}
	}
}

/// <summary>
/// The instance side of the manager members the code reads both through Toolbox and on the type.
/// </summary>
public static class ManagerInstanceCalls
{
	extension(NetworkManager manager)
	{
		public INetworkUI NetworkUI
		{
			// The manager instance is never consulted; this reaches the same static field as
			// NetworkManager.NetworkUI.
			get { return NetworkManager.s_networkUI; }
			set { NetworkManager.s_networkUI = value; }
		}
	}

	extension(ResourcesManager manager)
	{
		public List<string> BattleListAssetPathList
		{
			// Like the type-side property, this hands out the shared static list itself.
			get { return ResourcesManager.s_battleListAssetPathList; }
		}
	}
}
