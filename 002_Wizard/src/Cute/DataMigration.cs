/*
 * Tracks a data combine or migration that finishes in an external page and returns to the app
 * through a URL scheme. CombineStart or MigrationStart opens the page and raises inProgress.
 * URLScheme then parses the returning URL into process, result and a code, and ProcessSetting
 * sends the outcome to DataMigration. A combine or migration success stores COMBINED = 1 through
 * SavedataManager, which isCombineSucceed reads back. URLScheme keeps its parse results in static
 * fields until Clear, which ProgressOver calls as it ends the flow.
 */
using System;
using UnityEngine;

namespace Cute
{
	public class DataMigration
	{
		public enum status
		{
			NONE,			// ロード後未選択
			OVER,			// ロード後終了（データ移行コードも取得済）
			FAIL,			// 失敗
		}
		
		static bool		inProgress = false;

		/// <summary>
		/// Combining requires a nonzero Certification.ViewerId.
		/// </summary>
		public static bool canCombine()
		{
			if(Certification.ViewerId == 0)	return false;
			return true;
		}
		
		// 外部ページでの認証に伴った開始処理
		public static void CombineStart(string url)
		{
			Application.OpenURL(url);
			// The flag is set after the page is opened and stays set until ProgressOver, so
			// callers can poll isProgressing when the app regains focus.
			inProgress = true;
		}
		
		public static bool isCombineSucceed()
		{
			// Any stored value other than 1, including the default 0 for a missing key, counts as
			// not combined.
			int r = SavedataManager.GetInt("COMBINED", 0);
			return (r == 1) ? true : false;
		}
		
		public static bool isProgressing()
		{
			return inProgress;
		}
		
		public static void ProgressOver()
		{
			inProgress = false;
			// The parse state is cleared here as well, so a later check cannot act on an old URL
			// result. Campaign data is kept.
			URLScheme.Clear();
		}
		
		public static void CombineSucceed()
		{
			SavedataManager.SetInt("COMBINED", 1);
		}
		
		public static void CombineFailed()
		{
		}

		// 外部ページでの認証に伴った開始処理
		public static void MigrationStart(string url)
		{
			Application.OpenURL(url);
			inProgress = true;
		}
		
		public static void MigrationSucceed()
		{
			// Migration success records the same COMBINED flag as a combine success.
			CombineSucceed();
		}
		
		public static void MigrationFailed()
		{
		}
	}
	
	
	
	/// <summary>
	/// Parses the return URL and keeps the outcome in static fields, which the Is* checks and
	/// ProcessSetting read.
	/// </summary>
	public class URLScheme{
		
		// 定数
		private const string COMBINE	= "combine";	// プロセス定数
		private const string MIGRATION	= "migration";	// プロセス定数
		private const string OK			= "ok";			// プロセス結果定数
		private const string NG			= "ng";			// プロセス結果定数
		private const string IORI		= "cg";			// 他アプリ定数
		private const string ALIVE		= "pc";			// 他アプリ定数

		// エラーコード定数
		public const string EC_MIGRATION_CANCEL 		= "3070";
		public const string EC_COMBINE_CANCEL			= "3060";
		public const string EC_MIGRATION_ALREADY_RECORDED = "3061";
		public const string EC_COMBINE_NO_URL 			= "3054";
		public const string EC_MIGRATION_NO_URL 		= "3063";
		public const string EC_COMBINE_EXEC_HAVE_RECORD = "3057";

		/// <summary>
		/// These values are what AppType reports; 0 means no campaign host was parsed.
		/// </summary>
		enum  CPTYPE{
			IORI	= 1,
			ALIVE	= 2,
		}
		
		// プロセス追跡
		static string process = string.Empty;
		static string result = string.Empty;
		static string scheme = string.Empty;
		static string udid = string.Empty;
		static string error_code = string.Empty;
		/// <summary>
		/// Holds the numeric code from a "combine.ok.&lt;n&gt;" host; IsCombineOK compares it with
		/// Certification.ShortUdid.
		/// </summary>
		private static int short_udid = 0;
		private static string campaign_data = string.Empty;
		private static int app_type = 0;
		public static string CampaignData {
			get {
				return campaign_data;
			}
		}
		public static int AppType {
			get {
				return app_type;
			}
		}

		// android用開始処理
		public static void URLSchemeStartAndroid()
		{
			GetURLSchemeParamsAndroid();	// URLスキーム実行時に付属したパラメータを取得
			ProcessSetting();
		}

		// ios用開始処理
		public static void URLSchemeStartiOS(string message)
		{
			// 付属するパラメータが無い場合はPlayerPrefsに保存されたiOSUrlSchemeを使う
			GetURLSchemeParamsiOS(message);
			ProcessSetting();
		}
		
		public static bool IsCombineOK()
		{
			// An "ok" result counts only if the returned id matches this device. For example,
			// "combine.ok.42" passes only when Certification.ShortUdid is 42.
			return (process == COMBINE && result == OK) && short_udid == Certification.ShortUdid;
		}
		
		public static bool IsCombineNG()
		{
			// An "ng" result without a third segment leaves error_code empty, so it is neither OK
			// nor NG.
			return (process == COMBINE && result == NG) && error_code != string.Empty;
		}

		public static bool IsMigrationOK()
		{
			return (process == MIGRATION && result == OK) && udid == Certification.Udid;
		}
		
		public static bool IsMigrationNG()
		{
			return (process == MIGRATION && result == NG) && error_code != string.Empty;
		}
		
		public static bool IsMigrationFinished()
		{
			return (process == MIGRATION && result == NG) && error_code == EC_MIGRATION_ALREADY_RECORDED;
		}



		public static void Clear()
		{
			scheme = string.Empty;
			process = string.Empty;
			result = string.Empty;
			short_udid = 0;
			udid = string.Empty;
			error_code = string.Empty;
		}
		/// <summary>
		/// Campaign data is reset only here, not by Clear, so it survives the handling of each
		/// scheme.
		/// </summary>
		public static void ClearCampaignData()
		{
			campaign_data = string.Empty;
			app_type = 0;
		}


		private static void GetURLSchemeParamsAndroid()
		{
			Clear();
		}

		private static void GetURLSchemeParamsiOS(string url)
		{
			Clear();
			
			// The stored key is deleted as soon as it is read, so a saved scheme is used only
			// once.
			if (url == string.Empty)
			{
				url = PlayerPrefs.GetString("iOSUrlScheme", string.Empty);
				PlayerPrefs.DeleteKey("iOSUrlScheme");
			}

			int child_cnt = url.IndexOf("://");
			// Without "://" the scheme stays empty, so ProcessSetting returns without acting.
			if (child_cnt < 0) return;
			
			scheme = url.Substring(0, child_cnt);
			AnalysisResult(url.Substring(child_cnt + 3));
		}

		static void ProcessSetting()
		{
			// The checks run in order and only the first match is dispatched.
			if(scheme == string.Empty)	return;
			
			if(IsCombineOK())
			{
				DataMigration.CombineSucceed();
			}else
			if(IsCombineNG())
			{
				DataMigration.CombineFailed();
			}else
			if(IsMigrationOK())
			{
				DataMigration.MigrationSucceed();
			}else
			if(IsMigrationNG())
			{
				DataMigration.MigrationFailed();
			}
		}
		
		
		
		// URLスキームのホストを分析（分割）し、リザルトをセットする
		private static void AnalysisResult(string host)
		{
			// A host such as "migration.ng.3063" splits into process "migration", result "ng" and
			// code "3063". Segments past the third are ignored.
			string[] a = host.Split('.');
			
			int cnt = a.Length;
			// A two-part host with the IORI or ALIVE prefix, e.g. "cg.abc", sets app_type 1 and
			// campaign data "abc". process and result stay empty, so no combine or migration
			// handler fires.
			if(cnt > 1 && a[0] == IORI){
				app_type = (int)CPTYPE.IORI;
				campaign_data = a[1];
			}else
			if(cnt > 1 && a[0] == ALIVE){
				app_type = (int)CPTYPE.ALIVE;
				campaign_data = a[1];
			}else{
				string resultCode = string.Empty;
				for(int i=0; i < cnt; i++)
				{
					if(i == 0)	process = a[0];
					if(i == 1)	result = a[1];
					if(i == 2)	resultCode = a[2];
				}
				
				if(!string.IsNullOrEmpty (resultCode)){
					if(result == OK){
						if(process == COMBINE){
							// Convert.ToInt32 throws for a code that is not a valid integer.
							short_udid = Convert.ToInt32(resultCode);
						} else if(process == MIGRATION){
							udid = resultCode;
						}
					} else if(result == NG){
						error_code = resultCode;
					}
				}
			}
		}
	}
}
