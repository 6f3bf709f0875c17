using UnityEngine;
using System.Collections;
using Cute;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using LitJson;
using System.Text;
using System;
using Wizard.ErrorDialog;
using Wizard;


namespace Wizard
{
	public class SetUp : MonoBehaviour
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		[DllImport( "CyCrypt" )]
		public static extern string EncodePost( string input, string opt );
		[DllImport( "CyCrypt" )]
		public static extern string DecodePost( string input, string opt );
		[DllImport( "CyCrypt" )]
		public static extern void DestoryEncodeText();
		[DllImport( "CyCrypt" )]
		public static extern void DestoryDecodeText();
#endif
		private IDictionary<int, int> m_UserOwnCardDataList = new Dictionary<int, int>();
		private IDictionary<int, IList<int>> m_DefaultChachedDeckList;
		private IList<int> m_DefaultDeckList;
		private IList<int> m_DefaultClassList;
		private IList<int> m_OwnCardList;
		LitJson.JsonReader defaultReader;
		private NetworkManager networkManager;

		void Awake()
		{
		}

		IEnumerator Start()
		{
			DontDestroyOnLoad(this);
			ToolboxGame.SetUp = this;

			while (Cute.BootNetwork.IsDoneLanguageSetting == false)
			{
				yield return null;
			}

			InitFrameWorkSettings();
			Data.Initialize();
			Data.SystemText.Initialize();
			ErrorDialog.Dialog.Initialize();

			while (ToolboxGame.UIManager == null)
			{
				yield return 0;
			}

			InitGameManger();

			yield return StartCoroutine( FontChanger.FontTryChangePersistant(null) );
		
			Toolbox.SceneManager.SceneChangeParameter.KeepAssets = true;
		}

		public void InitFrameWorkSettings()
		{
			// Preferenceは一番最初に設定して下さい
			CustomPreference.SetScemeMode(SystemDefine._scheme);
			CustomPreference.SetScemeModeCDN(SystemDefine._schemeCDN);
			CustomPreference.SetOptionalNodeSceme();
			CustomPreference.SetSignature("Shadowverse");
			CustomPreference.SetVersionFolderName(SystemDefine._defaultResourceVersionName);
			CustomPreference.SetApplicationServerURL(SystemDefine._applicationServerUrl);
			CustomPreference.SetResourceServerURL(SystemDefine._resourceServerUrl);
			CustomPreference.SetNodeServerURL(string.Empty);
			CustomPreference.SetDeckBuilderServerURL(SystemDefine._deckBuilderUrl);
			CustomPreference.SetAssetBundleFolderName(SystemDefine._assetBundleFolder);
			CustomPreference.SetSoundFolderName(SystemDefine._soundFolder);
			CustomPreference.SetMovieFolderName(SystemDefine._movieFolder);

			// Init
			CustomPreference.SetLocale(SystemDefine._localePref);

			int fps = (PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.FRAMERATE) == 0 )? SystemDefine._defaultFrameRate : SystemDefine._maxFrameRate;
			QualityManager.SetFrameRate(fps);

			DeviceManager.SetVersionName();
			AssetManager.AddUnloadAssetGroupName("card_shader_common");
			AssetManager.AddUnloadAssetGroupName("card_foil");
			AssetManager.AddUnloadAssetGroupName("effect_md_eff");

			// 言語設定系;
			string currentLanguage = Cute.Toolbox.SavedataManager.GetString( "LANG_SETTING", SystemDefine._languagePref );
			string currentLanguageVoice = Cute.Toolbox.SavedataManager.GetString( "LANG_SOUND_SETTING", SwitchLanguage.GetDefaultVoiceLanguage( currentLanguage ) );
			// カテゴリ設定
			string strAssetBundleFolders = string.Empty;
			for (int i = 0; i < AssetBundleEditorTag.categoryNameList.Length; ++i)
			{
				if (strAssetBundleFolders != string.Empty)
				{
					strAssetBundleFolders += ',';
				}
				strAssetBundleFolders += AssetBundleEditorTag.categoryNameList[i].name;
			}
			string[] assetBundleFolders = strAssetBundleFolders.Split(',');
			AssetManager.SetCategoryList(assetBundleFolders);

			// ファイル配置場所チェックs
			AssetManager.createSavePath();
			AssetManager.createPackagePath();

			// NetworkUIの取得
			NetworkManager.NetworkUI = NetworkUI.GetInstance();

			// SoftwareReset の初期化
			SoftwareReset.setAction();

			CustomPreference.isPreferenceComplete = true;
			CustomPreference.SetLanguage( currentLanguage );
			CustomPreference.SetSoundLanguage( currentLanguageVoice );
			NetworkManager.Certification();
		}

		public void InitGameSetting()
		{
			SetNetworkManager();
			WaitSetUp();
		}

		void InitGameManger()
		{
			GameMgr.CreateIns();
			GameMgr.GetIns().CreateMgrIns( gameObject );
			GameMgr.GetIns().GetSoundMgrIns().SetCueInfo();
			GameMgr.GetIns().GetSoundMgrIns().AssignSe();
			GameMgr.GetIns().GetSoundMgrIns().CreateBGMList();
		}

		void WaitSetUp()
		{
			StartDownLoad();
		}

		void StartDownLoad()
		{
			GameMgr.GetIns().GetSoundMgrIns().LoadBGM( Bgm.BGM_TYPE.HOME, () =>
				{
					StartCoroutine( LoadAssetBundles() );
				}
			);
		}

		void errorCallBack()
		{
			UIManager.GetInstance().isErrorProc = false;

			string title = Data.SystemText.Get("System_0020");

			if( UIManager.GetInstance().NowOpenDialog != null )
			{
				UIManager.GetInstance().NowOpenDialog.CloseWithoutSelect();
			}

			DialogBase dialog = UIManager.GetInstance().CreateDialogClose( true );
			dialog.SetFadeButtonEnabled( false );

			dialog.SetTitleLabel(title);			// タイトル
			dialog.SetText(Data.SystemText.Get("System_0021"), false);	// テキスト
			dialog.SetReturnMsg( UIManager.GetInstance().gameObject, "CommonResetGame", string.Empty, string.Empty, string.Empty );
			dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn );
			dialog.SetButtonText(Data.SystemText.Get("System_0006"), null, null); // retry

			UIManager.GetInstance().isRetryProc = false;
			while( UIManager.GetInstance().isErrorProc == false ) return;

			if( UIManager.GetInstance().isRetryProc == false )
			{
				SoftwareReset.exec( null );
			}
		}

		void SetNetworkManager()
		{
			if( networkManager == null )
				networkManager = ToolboxGame.NetworkManager;
		}

		// アセットバンドル群の取得
		IEnumerator LoadAssetBundles()
		{
			GameMgr.GetIns().Init();

			//========================================
			// カードリソースの常駐
			//========================================
			yield return StartCoroutine( UIManager.GetInstance().CardLoadResident() );

			BuildFirstScene();
		}
		public void BuildFirstScene()
		{
			m_DefaultChachedDeckList = new Dictionary<int, IList<int>>();
			m_DefaultClassList = new List<int>();
			m_OwnCardList = new List<int>();
			m_UserOwnCardDataList = new Dictionary<int, int>();
			PlayerStaticData.LoadUserEmblemTexture();
			PlayerStaticData.LoadUserDegreeTexture();
			//========================================
			// 国旗のリソースを読み込み初回に国旗を表示できるように設定
			//========================================
			PlayerStaticData.LoadUserCountryTexture();

			// Get User Deck and class population;
			foreach(UserCard userCardData in Data.Load.data.user_card_list)
			{
				if(!m_UserOwnCardDataList.ContainsKey(userCardData.card_id))
				{
					m_OwnCardList.Add(userCardData.card_id);
					m_UserOwnCardDataList.Add(userCardData.card_id, userCardData.number);
				}
			}
			GameMgr.GetIns().GetDataMgrIns().SetUserOwnCardData(m_UserOwnCardDataList);
			GameMgr.GetIns().GetDataMgrIns().SetUserOwnCardIdList( m_OwnCardList );

			// デフォルトのデッキデータをセットしておく
			GameMgr.GetIns().GetDataMgrIns().m_DefaultDeckDataDict = new Dictionary<int, DeckData>();
			foreach (DefaultDeck defaultDeckData in Data.Load.data.default_deck_list)
			{
				int classID = defaultDeckData.class_chara_id;
				m_DefaultClassList.Add(classID);
				// デフォルトデッキデータ作成
				DeckData defaultDeck = new DeckData();
				defaultDeck.SetDeckID(defaultDeckData.class_chara_id);
				defaultDeck.SetDeckSleeveID(DeckData.DEFAULT_SLEEVE_ID);
				defaultDeck.SetDeckName(Data.SystemText.Get("Card_0002"));
				defaultDeck.SetDeckIsComplete(true);
				defaultDeck.SetDeckIsAvailable(defaultDeckData.is_available_deck == 0 ? false : true );
				defaultDeck.SetDeckClassID(defaultDeckData.class_chara_id);
				defaultDeck.SetDeckIsDefaultDeck(true);
				GameMgr.GetIns().GetDataMgrIns().m_DefaultDeckDataDict.Add(defaultDeckData.class_chara_id, defaultDeck);

				m_DefaultDeckList = new List<int>();
				if (defaultDeckData.card_id_array.Length <= 0)
				{
					m_DefaultDeckList = null;
				}
				else
				{
					for (int i = 0; i < defaultDeckData.card_id_array.Length; ++i)
					{
						m_DefaultDeckList.Add(defaultDeckData.card_id_array[i]);
					}
				}

				if (!m_DefaultChachedDeckList.ContainsKey(classID))
				{
					m_DefaultChachedDeckList.Add(classID, m_DefaultDeckList);
				}

				defaultDeck.SetCardIdList(defaultDeckData.card_id_array.ToList());
			}

			// カスタムデッキデータをセットしておく
			// 全デッキデータ登録;
			GameMgr.GetIns().GetDataMgrIns().SetCustomDeck(Data.Load.data.user_deck_list, true, false);

			LoadComplete();
		}

		private void LoadComplete()
		{
			GameMgr.GetIns().GetDataMgrIns().SetDefaultCachedDeckList( m_DefaultChachedDeckList );
			GameMgr.GetIns().GetDataMgrIns().m_DefaultDeckIdList = m_DefaultClassList;
			DataMgr dataMgr = GameMgr.GetIns().GetDataMgrIns();

			bool success = false;
			for( int i = 0; i < dataMgr.GetCustomDeckNum(false); ++i )
			{
				DeckData deckData = dataMgr.GetCustomDeck_UsingOffset( i, false );
				if( deckData.IsNoCard() == true )
				{
					continue;
				}
				dataMgr.SetPlayerCharaIdBySkinId( deckData.GetSkinId(false) );
				dataMgr.SetCurrentDeckData(deckData.GetCardIdList());
				success = true;
				break;
			}

			// カスタムデッキが一つもなかった場合
			if(!success)
			{
				dataMgr.SetPlayerCharaId( dataMgr.m_DefaultDeckDataDict[1].GetDeckClassID() );
				dataMgr.SetCurrentDeckData( m_DefaultChachedDeckList[1] );
			}

			// Initialize UserCards Data based on User and Deck Information based.
			dataMgr.InitAllCard();

			// Initialize UserSleeve
			dataMgr.InitAllSleeves();

			dataMgr.SetUserClanCardDict(m_OwnCardList);

			// Build All Decks
			GameMgr.GetIns().BuildDeckData();

			// ロード終了処理
			Global.IS_LOAD_ALLDONE = true;
		}


		private void OnUpdateDeckRequestFinished(NetworkTask.ResultCode error)
		{
			LoadComplete();
		}

		void Update()
		{
			if (GameMgr.GetIns() == null)
				return;
			GameMgr.GetIns().Update();
		}
	}
}
