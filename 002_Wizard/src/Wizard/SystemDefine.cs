/*
 * Compile-time constants for the client's startup configuration: server hosts and schemes, the
 * default resource version name, locale and language codes, frame rates, and resource folder
 * names. Because they are const, their values are copied into the code that uses them at compile
 * time, so a change needs that code to be recompiled.
 */
namespace Wizard
{
	public class SystemDefine
	{
		// サーバアドレス(アプリケーション)
		public const string _applicationServerUrl = "app.game.example/shadowverse/";
		// サーバアドレス(アセット)
		public const string _resourceServerUrl    = "assets.game.example/";
		// サーバアドレス(Node)
		public const string _nodeServerUrl = "node.game.example:13560/socket.io/";
		// サーバアドレス(Deck Builder)
		public const string _deckBuilderUrl = "portal.game.example/api/v1/game_api/";

		// サーバー通信scheme
		public const Cute.CustomPreference.eSchemeType _scheme    = Cute.CustomPreference.eSchemeType.Https;
		/// <summary>
		/// Scheme prefixes for the Node socket address, whose host constant above carries no
		/// scheme.
		/// </summary>
		public const string _nodeServerScheme = "ws://";
		public const string _nodeWssServerScheme = "wss://";
		// アセットバンドルのscheme
		public const Cute.CustomPreference.eSchemeType _schemeCDN = Cute.CustomPreference.eSchemeType.Http;

		// アプリケーションバージョン
		public const string _currentAppliversion = "1.0.0";

		// リソースバージョン仮
		public const string _defaultResourceVersionName = "10000200";

		// ロケール
		public const string _localePref = "Jpn";

		// 言語設定
		public const string _languagePref = "Jpn";

		// FrameRate
		public const int _defaultFrameRate = 30;
		/// <summary>
		/// At startup, the default rate is used when the saved frame-rate preference is 0; any
		/// other saved value selects this maximum.
		/// </summary>
		public const int _maxFrameRate     = 60;
		public const int _minFrameRate     = 30;

//========================================
// フォルダ名
//========================================
		/// <summary>リソースフォルダのパス</summary>
		public const string _resourceFolderRoot = "/_WizardResources/Resources/";
		/// <summary>アセットバンドル格納フォルダ名</summary>
		public const string _assetBundleFolder    = "AssetBundles/";
		/// <summary>音声(SE・BGM・Voice)のフォルダ名</summary>
		public const string _soundFolder          = "Sound/";
		/// <summary>ムービーのフォルダ名</summary>
		public const string _movieFolder          = "Movie/";
	}
}
