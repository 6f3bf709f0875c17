/*
 * A static registry where each manager puts a reference to itself, as SceneManager and
 * SavedataManager do in Start. Clear sets ten of these references to null, and isFrameWorkLoaded
 * reports true only when those same ten are all set. MovieManager, MovieTextureManager,
 * DebugManager, the mutex and the two load flags are not touched by either method, so they keep
 * their values across Clear.
 */
using UnityEngine;
using UnityEngine.UI;
using Tellalin.Extensions;
using System.Threading;


namespace Cute {
	/// <summary>
	/// Toolbox.
	/// 各シーンがそれぞれ自分でインスタンスを保持していると、静的クラスからアクセスできないので苦肉の策ですが
	/// Actor[void main(){}]用に、静的クラスのToolboxに自分自身の参照を持つようにしておきます。(ここ、AppMainを使わずに直で)
	/// </summary>
	public class Toolbox {

		//システム用の初期化状態
		private enum SYSTEM_INIT{
			SYSTEM_NOT_READY = 0,
			SYSTEM_READY,
		}

		public static bool isLoadLocalSound;				// sound Local Use Flag

		/// <summary>
		/// The default is false, so data is loaded from AssetBundles unless this is set.
		/// </summary>
		public static bool isLoadFromLocal 	= false;			// データロード方式からAssetBundle禁止

		public static BootSystem BootSystem;
		public static BootNetwork BootNetwork;
		public static SceneManager SceneManager;
		public static NetworkManager NetworkManager;
		public static AssetManager AssetManager;
		public static SavedataManager SavedataManager;
		public static DeviceManager DeviceManager;
		public static QualityManager QualityManager;
		public static ResourcesManager ResourcesManager;
		public static AudioManager AudioManager;
		public static MovieManager MovieManager;
		public static MovieTextureManager MovieTextureManager;
		public static DebugManager DebugManager;
		public static Mutex mute;
		/// <summary>
		/// Clear this instance.
		/// シーン遷移のたびに呼ばれる
		/// </summary>
		public static void Clear(){
			// The movie and debug managers and the mutex are kept; only these ten are reset.
			BootSystem			= null;
			BootNetwork			= null;
			SceneManager		= null;
			NetworkManager		= null;
			AssetManager		= null;
			SavedataManager		= null;
			DeviceManager		= null;
			QualityManager		= null;
			ResourcesManager	= null;
			AudioManager		= null;
		}

		/// <summary>
		/// Determines whether this FrameWork is loaded.
		/// </summary>
		/// <returns><c>true</c> if this instance is loaded; otherwise, <c>false</c>.</returns>
		public static bool isFrameWorkLoaded(){
			// The checks run in order and stop at the first missing manager, so one null is enough
			// for false.
			if(BootSystem == null)		return false;
			if(BootNetwork == null)		return false;
			if(SceneManager == null)	return false;
			if(NetworkManager == null)	return false;
			if(AssetManager == null)	return false;
			if(SavedataManager == null)	return false;
			if(DeviceManager == null)	return false;
			if(QualityManager == null)	return false;
			if(ResourcesManager == null)return false;
			if(AudioManager == null)	return false;
			return true;
		}
	}
}
