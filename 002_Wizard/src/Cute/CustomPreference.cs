using Wizard;

namespace Cute
{
	/// <summary>
	/// The framework's settings: server addresses with their schemes, asset folders, locale and the
	/// text and voice languages. SetUp.InitFrameWorkSettings fills them from SystemDefine first
	/// thing at boot.
	/// </summary>
	public static class CustomPreference
	{
		public enum eSchemeType
		{
			Http,
			Https,
		}

		public static bool isPreferenceComplete;

		private static eSchemeType _scheme = eSchemeType.Https;
		private static eSchemeType _schemeCDN = eSchemeType.Http;
		private static string _nodeScheme = SystemDefine._nodeServerScheme;
		private static string _signature = string.Empty;
		private static string _versionFolderName = string.Empty;
		private static string _applicationServerUrl = string.Empty;
		private static string _resourceServerUrl = string.Empty;
		private static string _nodeServerUrl = string.Empty;
		private static string _deckBuilderServerUrl = string.Empty;
		private static string _assetBundleFolderName = string.Empty;
		private static string _soundFolderName = string.Empty;
		private static string _movieFolderName = string.Empty;
		private static string _locale = string.Empty;
		private static string _language = SystemDefine._languagePref;
		private static string _soundLanguage = SystemDefine._languagePref;
		private static string _resourcePath = string.Empty;

		public static void SetScemeMode(eSchemeType scheme)
		{
			_scheme = scheme;
		}

		public static void SetScemeModeCDN(eSchemeType scheme)
		{
			_schemeCDN = scheme;
		}

		/// <summary>
		/// Picks the realtime server's scheme from the player's setting: wss when IS_SELECT_WSS is
		/// on, ws otherwise.
		/// </summary>
		public static void SetOptionalNodeSceme()
		{
			_nodeScheme = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.IS_SELECT_WSS) ? SystemDefine._nodeWssServerScheme : SystemDefine._nodeServerScheme;
		}

		public static void SetSignature(string signature)
		{
			_signature = signature;
		}

		public static void SetVersionFolderName(string name)
		{
			_versionFolderName = name;
		}

		public static string GetVersionFolderName()
		{
			return _versionFolderName;
		}

		public static void SetApplicationServerURL(string url)
		{
			_applicationServerUrl = url;
		}

		/// <summary>
		/// The application server's base URL with its scheme, ending in a slash.
		/// </summary>
		public static string GetApplicationServerURL()
		{
			return SchemePrefix(_scheme) + _applicationServerUrl;
		}

		public static void SetResourceServerURL(string url)
		{
			_resourceServerUrl = url;
		}

		/// <summary>
		/// The asset server's base URL with the CDN scheme.
		/// </summary>
		public static string GetResourceServerURL()
		{
			return SchemePrefix(_schemeCDN) + _resourceServerUrl;
		}

		/// <summary>
		/// The matching replies hand over the realtime server's address; it is kept without scheme.
		/// </summary>
		public static void SetNodeServerURL(string url)
		{
			_nodeServerUrl = url ?? string.Empty;
		}

		public static string GetNodeServerURL()
		{
			return _nodeScheme + _nodeServerUrl;
		}

		public static void SetDeckBuilderServerURL(string url)
		{
			_deckBuilderServerUrl = url;
		}

		public static string GetDeckBuilderServerURL()
		{
			return SchemePrefix(_scheme) + _deckBuilderServerUrl;
		}

		public static void SetAssetBundleFolderName(string name)
		{
			_assetBundleFolderName = name;
		}

		public static string GetAssetBundleFolderName()
		{
			return _assetBundleFolderName;
		}

		public static void SetSoundFolderName(string name)
		{
			_soundFolderName = name;
		}

		public static void SetMovieFolderName(string name)
		{
			_movieFolderName = name;
		}

		public static void SetLocale(string locale)
		{
			_locale = locale;
		}

		/// <summary>
		/// Text language, as a Global.LANG_TYPE name ("Jpn", "Eng", ...).
		/// </summary>
		public static void SetLanguage(string language)
		{
			if (!string.IsNullOrEmpty(language))
			{
				_language = language;
			}
		}

		public static string GetLanguage()
		{
			return _language;
		}

		/// <summary>
		/// Voice language of sound and movies, as a Global.LANG_TYPE name.
		/// </summary>
		public static void SetSoundLanguage(string language)
		{
			if (!string.IsNullOrEmpty(language))
			{
				_soundLanguage = language;
			}
		}

		public static string GetSoundMovieLanguage()
		{
			return _soundLanguage;
		}

		/// <summary>
		/// Rebuilds the asset server path of the current resource version and language; asset
		/// requests are made under it.
		/// </summary>
		public static void createResourcePath()
		{
			_resourcePath = string.Format("{0}{1}/{2}{3}/", GetResourceServerURL(), _versionFolderName, _assetBundleFolderName, _language);
		}

		private static string SchemePrefix(eSchemeType scheme)
		{
			return (scheme == eSchemeType.Https) ? "https://" : "http://";
		}
	}
}
