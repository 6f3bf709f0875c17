/*
 * Runs the card pack shop screen. Opening it requests pack info from the server, loads every
 * pack's poster, logo and icon textures into one asset group, shows any pending result and bonus
 * dialogs, then builds a scroll of pack logos. Choosing a pack in that scroll calls ChangePackTop,
 * which rebinds the purchase buttons. A purchase goes from a button handler, through the buy-count
 * popup or the daily shortcut, to PurchaseCardPack, then PurchaseConfirm and the pack-open
 * request, and ends in GachaSuccess handing control to the card pack manager. m_CurrentPackConfig,
 * m_currentIndex, m_loadList, _packOpenData and _isPackOpen carry state between these steps, and
 * closing the screen releases everything that was loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Wizard;
/*
 * ガチャ画面
 */
public class GachaUI : UIBase
{
	/// <summary>
	/// Values are compared against the type_detail of each child gacha entry. Single and multi
	/// variants of a currency follow the same cost rules in GetAblePackNumByGachaInfo and
	/// PurchaseCardPack, but ChangePackTop binds buttons only for the DAILY and *_MULTI entries.
	/// </summary>
	public enum CardPackType
	{
		NONE		= 0,	// 無限
		CRYSTAL		= 1,	// クリスタル+シングル
		CRYSTAL_MULTI	= 2,	// クリスタル+マルチ
		DAILY		= 3,	// デイリー
		TICKET		= 4,	// チケット+シングル
		TICKET_MULTI	= 5,	// チケット+マルチ
		RUPY		= 6,	// ルピー+シングル
		RUPY_MULTI	= 7,	// RUPY+マルチ
	}
	// ポスターテクスチャ
	public const string TEXTURE_NAME_PRE_PACK_POSTER = "card_pack_{0}_poster";
	// ロゴテクスチャ
	public const string TEXTURE_NAME_PRE_PACK_LOGO = "card_pack_{0}_logo_01";
	// ロゴ2テクスチャ
	public const string TEXTURE_NAME_PRE_PACK_LOGO2 = "card_pack_{0}_logo_02";
	// アイコンテクスチャ
	public const string TEXTURE_NAME_PRE_PACK_ICON = "card_pack_{0}_icon";

	/// <summary>
	/// These depths place the reward dialog panel (600) and its inner panel (610) above the result
	/// dialog (500), so the bonus appears on top when both are open. The buy-count popup reuses
	/// 610.
	/// </summary>
	private const int DEPTH_RESULT_DIALOG = 500;
	private const int DEPTH_REWARD_DIALOG_PANEL = 600;
	private const int DEPTH_REWARD_DIALOG_INNER = 610;
	private const int DEPTH_SELECT_BUY_NUM_DIALOG = 610;
	private const int ORDER_RESULT_DIALOG = 2;
	private const int ORDER_REWARD_DIALOG = 2;


	/// <summary>
	/// CreateCardPackTop marks the newest basic pack with a star, choosing from ids above START and
	/// up to END. DEFAULT_PACK_ID serves as the starting value for that search and as the fallback
	/// selection. DEFAULT_INDEX is used when the default pack is also absent.
	/// </summary>
	private const int BASIC_PACK_ID_START = 10000;
	private const int BASIC_PACK_ID_END = 19999;
	private const int  DEFAULT_PACK_ID = 10001;
	private const int DEFAULT_INDEX = 0;

	/// <summary>
	/// MaxCardPackNum caps the count returned by GetAblePackNumByGachaInfo. DailyBuyPackNum is the
	/// fixed count the daily button passes to PurchaseCardPack.
	/// </summary>
	public const int MaxCardPackNum = 10;	// 購入最大枚数
	private const int DailyBuyPackNum = 1;	// 金策パック購入最大枚数

	//--------------------------------------------↓ UnityMapper ここから ↓--------------------------------------------
	[SerializeField] UIToggle SkipToggleBtn = null;  // スキップボタン

	// 購入ボタンgroup
	[SerializeField] UIButton m_ButtonPurchaseDaily = null;  // 金策
	[SerializeField] UIButton m_ButtonPurchaseTicket = null;  // チケット
	[SerializeField] UIButton m_ButtonPurchaseRupy = null;  // ルピー
	[SerializeField] UIButton m_ButtonPurchaseCrystal = null;  // クリスタル
	//----------------------------------------------------
	[SerializeField] UITexture m_PackPosterTexture = null;  // パックポスターテクスチャ
	[SerializeField] UITexture m_PackTitleTexture = null;  // パックタイトルテクスチャ
	[SerializeField] UITexture m_HeadLineTicketTexture = null;  // 冒頭チケットテクスチャ
	[SerializeField] CardPackManager m_CardPackMgr = null;  // カードパックマネージャー
	[SerializeField] GameObject CardPackTopPanel = null;  // カードパックトップ
	[SerializeField] GameObject m_BackGroundObj = null;  // 背景オブジェクト


	[SerializeField] UILabel m_LabelPackDescription = null;  // パック説明
	[SerializeField] UILabel m_LabelHeadPerPackTicket = null;  // 冒頭1枚チケット数
	[SerializeField] UILabel m_LabelHeadPerPackCoin = null;  // 冒頭1枚コイン数
	[SerializeField] UILabel m_LabelHeadPerPackCrystal = null;  // 冒頭1枚クリスタル数
	[SerializeField] UILabel m_LabelHaveTicket = null;  // 所持チケット数
	[SerializeField] UILabel m_LabelHaveRupy = null;  // 所持ルピー数
	[SerializeField] UILabel m_LabelHaveCrystal = null;  // 所持クリスタル数
	[SerializeField] UILabel m_LabelDailyCost = null;  // 金策必要クリスタル数
	[SerializeField] UILabel m_LabelTicketBtn = null;  // チケットボタン内文字
	[SerializeField] UILabel m_LabelRupyBtn = null;  // ルピーボタン内文字
	[SerializeField] UIAnchor m_Particle = null;
	[SerializeField] CardDetailUI CardDetailPrefab = null;
	[SerializeField] GameObject DetailPanel = null;

	// Dialog
	[SerializeField] PurchaseConfirm m_PrefabDialogPurchaseConfirm = null;  // 購入確認
	[SerializeField] GachaSelectBuyNumPopup m_PrefabDialogSelectBuyNumber = null;  // カードパック購入枚数選択ダイアログ
	[SerializeField] GachaResultBuyCardPack m_PrefabDialogResult = null;  // カードパック結果
	[SerializeField] GameObject _prefabRewardDialog = null;  // 特典ダイアログ
	//--------------------------------------------↑ UnityMapper ここまで ↑--------------------------------------------
	/// <summary>
	/// プロパティ
	/// </summary>
	private static GachaUI main = null;  // instance
	public CardDetailUI CardDetail { get; private set; }
	/// <summary>
	/// Read from PlayerPrefs "SKIPCARDPACK" in onFirstStart and written back as 1 or 0 in onClose.
	/// GachaSuccess passes it to the card pack manager.
	/// </summary>
	public bool isSkipOpen { get; set; }  // スキップボタン判定
	/// <summary>
	/// The result dialog is shown only while this is true and _packOpenData is set.
	/// LoadCardPack_Coroutine resets it to false after showing the dialog.
	/// </summary>
	public bool m_IsResult { get; set; }  // 結果画面アセットアンロード指定

	/// <summary>
	/// Asset paths taken from the result dialog when it starts closing. _RemoveResultCard releases
	/// them.
	/// </summary>
	private List<string> _LoadedAssetPathList_resultWindow;
	/// <summary>
	/// Collects every asset path loaded for this screen: the pack textures and effect icon from
	/// LoadCardPack_Coroutine, plus the card assets moved in by onClose. UnloadAssets releases the
	/// whole list and empties it.
	/// </summary>
	private List<string> m_loadList = new List<string>();
	private GameObject CardPackTopBar = null;  // カードパックトップバーオブジェクト

	private PackChildGachaInfo m_PurchaseGachaInfo = null;  // カード購入用gacha情報
	private PackConfig m_CurrentPackConfig = null;  // 現在提供中のパック
	/// <summary>
	/// Holds the pack-open response from OnPackOpenRequestFinished until the next
	/// LoadCardPack_Coroutine, which shows its results and rewards and then sets it to null so they
	/// are not shown twice.
	/// </summary>
	private PackOpenDetail _packOpenData = null;  // 開封データ
	private GachaResultBuyCardPack resultInnerDialog = null;  // CardPackOpen結果画面ダイアログ

	[SerializeField] private DrumrollScrollManager m_drumrollManager = null;  // 提供パック切り替わりオブジェクト
	/// <summary>
	/// Index into Data.PackInfo.dataList of the pack currently selected in the scroll.
	/// </summary>
	private int m_currentIndex = 0;

	/// <summary>
	/// While a reference is non-null, the matching handler returns early, so a second confirm,
	/// buy-count or shortage dialog is not opened on top of the first.
	/// </summary>
	private DialogBase _dialogPurchaseConfirm = null;
	private DialogBase _dialogSelectBuyMeans = null;
	private DialogBase _dialogCrystalShorTage = null;
	/// <summary>
	/// Becomes true in GachaSuccess. After that, onClose also destroys the opened card objects and
	/// releases their assets, and LoadCardPack_Coroutine keeps the current selection instead of
	/// reselecting the last purchased pack.
	/// </summary>
	private bool _isPackOpen = false;
	/// <summary>
	/// True from PurchaseConfirm until the success or failure callback runs, which blocks a second
	/// pack-open request.
	/// </summary>
	private bool _isBuyConnect = false;  // カード購入通信中判定

	/// <summary>
	/// システム系
	/// </summary>
	public static GachaUI GetInstance()
	{
		return main;
	}

	/// <summary>
	/// 初回アクティブ時に呼ばれるメソッド
	/// </summary>
	public override void onFirstStart()
	{
		// Registering the singleton first lets GetInstance work for anything created later in this
		// method.
		main = this;
		IsShowFooterMenu = true;
		m_IsResult = false;
		m_BackGroundObj.layer = LayerMask.NameToLayer("FrontUI");
		var wd = Data.SystemText;
		var changeParam = new UIManager.ChangeViewSceneParam();
		// The top bar's back action returns to MyPage menu index 5 and, once the change finishes,
		// calls GoToShopCard.
		changeParam.MyPageMenuIndex = 5;
		changeParam.IsCutCardMotion = true;

		changeParam.OnFinishChangeView = () => {
			var instance = MyPageUINew.GetInstance();
			instance.GoToShopCard();
		};
		CardPackTopBar = UIManager.GetInstance().CreateTopBar( gameObject, wd.Get("Shop_0001"), UIManager.ViewScene.MyPage, true, changeParam);  // マイページ指定
		CardPackTopBar.SetActive(true);
		// The detail view is built only once. DetailPanel's subtree and the new instance are both
		// put on the "Detail" layer, and the view stays inactive until used. The result and reward
		// dialogs receive it.
		if(CardDetail == null)
		{
			int DetailLayer = LayerMask.NameToLayer( "Detail" );
			UIManager.GetInstance().SetLayerRecursive( DetailPanel.transform, DetailLayer );
			CardDetail = Instantiate( CardDetailPrefab ) as CardDetailUI;
			CardDetail.transform.parent = transform;
			CardDetail.transform.localPosition = Vector3.zero;
			CardDetail.transform.localScale = Vector3.one;
			CardDetail.gameObject.SetActive( false );
			CardDetail.Initialize( DetailLayer );
			CardDetail.IsShowFlavorTextButton = true;
			CardDetail.IsShowVoiceButton = true;
			CardDetail.IsShowEvolutionButton = true;
		}

		//スキップ可否
		if(PlayerPrefs.GetInt( "SKIPCARDPACK", 0 ) == 0)
		{
			isSkipOpen = false;
			SkipToggleBtn.value = false;
		}
		else
		{
			isSkipOpen = true;
			SkipToggleBtn.value = true;
		}
		EventDelegate.Add( SkipToggleBtn.onChange, OnChangeSkipBtn );

		m_Particle.uiCamera = UIManager.GetInstance().getCamera();
		m_Particle.enabled = true;
		base.onFirstStart();
	}

	protected override void onOpen()
	{
		// Refreshes the currency counts and starts the chain pack info request, then
		// OnRequestSuccessPackInfo, then LoadCardPack_Coroutine, then CreateCardPackTop.
		base.onOpen();
		UIManager.GetInstance().UpDateRupyNum();
		UIManager.GetInstance().UpDateCrystalNum();
		if(CardPackTopBar != null)
		{
			CardPackTopBar.SetActive(true);
		}

		// 通信
		GetPackInfoTask();
	}

	protected override void onClose()
	{
		base.onClose();

		// スキップフラグ保存
		if(isSkipOpen)
		{
			PlayerPrefs.SetInt( "SKIPCARDPACK", 1 );
		}
		else
		{
			PlayerPrefs.SetInt( "SKIPCARDPACK", 0 );
		}

		// カードパックを開けていたら、カードアセットをアンロードする
		if(_isPackOpen)
		{
			var cardList = UIManager.GetInstance().getCardList2DObjs();
			if (cardList.Count > 0) {
				cardList.ForEach((g) => {Destroy(g.CardObj);});
			}
			if(Cute.Toolbox.ResourcesManager.CardListAssetPathList.Count > 0)
			{
				m_loadList.AddRange(Cute.Toolbox.ResourcesManager.CardListAssetPathList);
				Cute.Toolbox.ResourcesManager.CardListAssetPathList.Clear();
			}
			
			MyPageUINew.SetEnableReloadCard();
		}

		// The assets are released before the view is destroyed, so nothing loaded for this screen
		// stays in the group.
		UnloadAssets();

		UIManager.GetInstance().DestroyView( UIManager.ViewScene.Gacha );
	}

	void UnloadAssets()
	{
		Cute.Toolbox.ResourcesManager.RemoveAssetGroup( m_loadList );
		m_loadList.Clear();	
	}

	/******************************************************************************************************/
	/***************************** // 通信 ここから ****************************************************************/
	/******************************************************************************************************/
	// カードパック情報取得開始
	void GetPackInfoTask()
	{
		// Only a success callback is given; both the error and failure handlers are null here.
		PackInfoTask task = GameMgr.GetIns().GetPackInfoTask();
		task.SetParameter();
		StartCoroutine(
			Cute.Toolbox.NetworkManager.Connect(task, OnRequestSuccessPackInfo, null, null)
			);
	}

	// マイページへ戻る
	void BackToMyPage()
	{
		// マイページヘ戻る
		UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
		param.NotWait();
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
	}

	// カードパック情報取得
	void OnRequestSuccessPackInfo( Cute.NetworkTask.ResultCode error )
	{
		// The result code is not examined; loading starts directly.
		StartLoadCardPack();
	}

	/******************************************************************************************************/
	/***************************** // 準備系 ここから ****************************************************************/
	/******************************************************************************************************/
	void StartLoadCardPack()
	{
		// IEnumerator型の引数を受け取るメソッドに投げる
		StartCoroutine( LoadCardPack_Coroutine( () => {
			CreateCardPackTop();
		} ) );
	}

	/// <summary>
	/// 結果・特典ダイアログを表示し、パック画像を読み込んでからcallbackを呼ぶ
	/// </summary>
	private IEnumerator LoadCardPack_Coroutine( System.Action callback )
	{
		// リソース
		var resMgr = Cute.Toolbox.ResourcesManager;

		// 結果画面表示
		if(m_IsResult && _packOpenData != null) {
			var dia = UIManager.GetInstance().CreateDialogClose(false);
			dia.gameObject.layer = LayerMask.NameToLayer( "MyPage" );
			dia.SetBackViewLayer( LayerMask.NameToLayer( "MyPage" ) );
			dia.SetPanelSortingOrder( ORDER_RESULT_DIALOG );
			dia.SetSize( DialogBase.Size.XL );
			dia.SetTitleLabel( Data.SystemText.Get( "Shop_0010" ) );
			dia.SetButtonLayout( DialogBase.ButtonLayout.OkBtn );
			dia.OnCloseStart = CloseResultWindowStart;
			dia.OnClose = CloseResultWindowEnd;
			dia.SetPanelDepth( DEPTH_RESULT_DIALOG );
			dia.OpenSe = Se.TYPE.NONE;  // 開く音なし

			resultInnerDialog = Instantiate(m_PrefabDialogResult) as GachaResultBuyCardPack;
			dia.SetObj( resultInnerDialog.gameObject );
			resultInnerDialog.Init(_packOpenData.pack_list, CardDetail);
			resultInnerDialog.GetComponent<UIPanel>().sortingOrder = ORDER_RESULT_DIALOG;

			StartCoroutine(resultInnerDialog.ViewCardList(1));
			while(resultInnerDialog.IsLoading)
			{
				yield return null;
			}
			UIManager.GetInstance().closeInSceneCenterLoading(true);  // ローディング消す
			m_IsResult = false;
		}

		// This must run before _packOpenData is cleared, because CreateRewardDialog reads
		// reward_list. Flicking in the result dialog stays off until the reward dialog's OnClose
		// turns it back on.
		if( _packOpenData != null && _packOpenData.reward_list.Count > 0 )  // リワードを表示するか
		{
			// 特典表示中は結果画面のフリックを無効にする
			if(resultInnerDialog != null)
			{
				resultInnerDialog.IsFlickEnable = false;
			}
			CreateRewardDialog();
		}
		_packOpenData = null;

		// パック未開封なら、前回購入したパックを選択する
		if(!_isPackOpen)
		{
			// 前回購入のパック情報取得
			var lastPackId = PlayerPrefsWrapper.GetValue( PlayerPrefsWrapper.LAST_PURCHASE_PACK_ID );
			m_currentIndex = Data.PackInfo.dataList.FindIndex(data => data.parent_gacha_id == lastPackId );  // データ検索
			if(m_currentIndex < 0)
			{
				m_currentIndex = Data.PackInfo.dataList.FindIndex(data => data.parent_gacha_id == DEFAULT_PACK_ID );
				if(m_currentIndex < 0)
				{
					m_currentIndex = DEFAULT_INDEX;
				}
			}
		}

		// 画像をリソースから取得
		for( var i = 0; i < Data.PackInfo.dataList.Count; i++ )
		{
			var id = Data.PackInfo.dataList[i].parent_gacha_id;
			m_loadList.Add( resMgr.GetAssetTypePath( string.Format( TEXTURE_NAME_PRE_PACK_POSTER, id ), Cute.ResourcesManager.AssetLoadPathType.ShopCardPack, false ) );
			m_loadList.Add( resMgr.GetAssetTypePath( string.Format( TEXTURE_NAME_PRE_PACK_ICON, id ), Cute.ResourcesManager.AssetLoadPathType.ShopCardPack, false ) );
			m_loadList.Add( resMgr.GetAssetTypePath( string.Format( TEXTURE_NAME_PRE_PACK_LOGO2, id ), Cute.ResourcesManager.AssetLoadPathType.ShopCardPack, false ) );
			m_loadList.Add( resMgr.GetAssetTypePath( string.Format( TEXTURE_NAME_PRE_PACK_LOGO, id ), Cute.ResourcesManager.AssetLoadPathType.ShopCardPack, false ) );
		}

		// エフェクトの画像も一緒に取得
		m_loadList.Add( resMgr.GetAssetTypePath( "cmn_shop_icon_1", Cute.ResourcesManager.AssetLoadPathType.Effect2D, false ) );

		resMgr.StartCoroutine_LoadAssetGroupAsync( m_loadList, () => {
			Cute.EventExtension.Call( callback );
		}, true);
	}

	/// <summary>
	/// Builds the bonus dialog from _packOpenData.reward_list, so it needs non-null data.
	/// Vector3.back moves the dialog and its back view to z = -1, and together with the 600/610
	/// depths this puts it in front of the result dialog.
	/// </summary>
	private void CreateRewardDialog()
	{
		var dia = UIManager.GetInstance().CreateDialogClose(false);
		dia.SetSize( DialogBase.Size.M );
		dia.SetTitleLabel( Data.SystemText.Get( "Dia_BuyCard_004_Title" ) );  // ボーナスがあります
		dia.SetButtonLayout( DialogBase.ButtonLayout.OkBtn );
		dia.gameObject.layer = LayerMask.NameToLayer( "MyPage" );
		dia.SetBackViewLayer( LayerMask.NameToLayer( "MyPage" ) );
		dia.SetPanelSortingOrder( ORDER_REWARD_DIALOG );
		dia.gameObject.transform.localPosition = Vector3.back;
		dia.SetBackViewPosition(Vector3.back);
		dia.SetPanelDepth(DEPTH_REWARD_DIALOG_PANEL);
		dia.OnClose = () => {
			if(resultInnerDialog != null)
			{
				resultInnerDialog.IsFlickEnable = true;
			}
		};

		var panel = NGUITools.AddChild(dia.gameObject, _prefabRewardDialog.gameObject).GetComponent<RewardBase>();
		panel.GetComponent<UIPanel>().depth = DEPTH_REWARD_DIALOG_INNER;
		panel.GetComponent<UIPanel>().sortingOrder = ORDER_REWARD_DIALOG;
		panel.SetCardDetailUI( CardDetail );
		for( var i = 0; i < _packOpenData.reward_list.Count; i++ )
		{
			panel.AddReward( _packOpenData.reward_list[i] );
		}
		panel.EndCreate();
	}

	void CloseResultWindowStart()
	{
		// The list is taken when closing starts, so _RemoveResultCard, started when closing ends,
		// still has it.
		_LoadedAssetPathList_resultWindow = resultInnerDialog._loadedAssetPathList;
	}

	void CloseResultWindowEnd()
	{
		StartCoroutine("_RemoveResultCard");
	}

	/// <summary>
	/// Waits until the card manager has finished creating cards and has all assets ready, so
	/// destruction does not run while creation is still in progress. It then destroys the cards,
	/// adds the shared card asset paths to the result list, and releases everything.
	/// </summary>
	IEnumerator _RemoveResultCard()
	{
		// カード生成とアセット準備の完了を待ってから破棄する
		while(
			!UIManager.GetInstance().getUIBase_CardManager().getCreateEndFlag() ||
			!UIManager.GetInstance().getUIBase_CardManager().isAssetAllReady
			)
		{
			yield return null;
		}

		var cardList = UIManager.GetInstance().getCardList2DObjs();
		if(cardList.Count > 0)
		{
			cardList.ForEach( ( g ) => {
				Destroy( g.CardObj );
			} );
		}

		if(Cute.Toolbox.ResourcesManager.CardListAssetPathList.Count > 0)
		{
			_LoadedAssetPathList_resultWindow.AddRange(Cute.Toolbox.ResourcesManager.CardListAssetPathList);
			Cute.Toolbox.ResourcesManager.CardListAssetPathList.Clear();
		}

		Cute.Toolbox.ResourcesManager.RemoveAssetGroup( _LoadedAssetPathList_resultWindow );
	}

	/// <summary>
	/// ガチャトップ作成
	/// </summary>
	void CreateCardPackTop()
	{
		// When returning from pack opening, the panel is inactive because GachaSuccess hid it, so
		// it is shown again here.
		if(!CardPackTopPanel.activeSelf)
		{
			CardPackTopPanel.SetActive( true );
		}

		// 初回チュートリアル
		UIManager.GetInstance().CheckFirstTips( FirstTips.TipsType.ShopCardPack );

		UpdateUserItemCount();  // ルピー所持数、クリスタル所持数

		// 最新パック取得
		var latestPackId = DEFAULT_PACK_ID;
		List<Texture> textures = new List<Texture>();
		for(var i = 0; i < Data.PackInfo.dataList.Count; i++)
		{
			var packId = Data.PackInfo.dataList[i].parent_gacha_id;
			// These logo2 textures were loaded in the group by LoadCardPack_Coroutine; here they
			// are only fetched. The textures list and isNewFlags line up with dataList index by
			// index.
			textures.Add(Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath( string.Format( TEXTURE_NAME_PRE_PACK_LOGO2, packId ), Cute.ResourcesManager.AssetLoadPathType.ShopCardPack, true ), true, false) as Texture);  // ロゴ
			// 基本パックのみ
			// ロゴに★マークを出す用
			if(packId > BASIC_PACK_ID_START && packId <= BASIC_PACK_ID_END && packId > latestPackId)
			{
				latestPackId = packId;
			}
		}
		List<bool> isNewFlags = new List<bool>();
		for(var i = 0; i < Data.PackInfo.dataList.Count; i++)
		{
			isNewFlags.Add(false);
		}
		if(latestPackId > DEFAULT_PACK_ID)
		{
			var index = Data.PackInfo.dataList.FindIndex( data => data.parent_gacha_id == latestPackId );
			isNewFlags[index] = true;
		}

		// カードパック切り替わりシーン生成
		StartCoroutine(m_drumrollManager.CreateDrumrollScroll_Coroutine(textures, m_currentIndex, ChangePackTop, () => {
			ChangePackTop(m_currentIndex);
			GameMgr.GetIns().GetInputMgrIns().isBackKeyEnable = true;
			UIManager.GetInstance().OnReadyViewScene();  // UIBaseを使わないのでこれどっかで呼んであげなきゃいけない
		}, isNewFlags ));
	}

	public void UpdateUserItemCount()
	{
		// Updates only rupy and crystals; ChangePackTop sets the ticket count for each pack.
		m_LabelHaveRupy.text = PlayerStaticData.UserRupyCount.ToString();
		m_LabelHaveCrystal.text = PlayerStaticData.UserCrystalCount.ToString();
	}

	void OnChangeSkipBtn()
	{
		// The early return skips the sound when the toggle already matches the stored flag.
		if( SkipToggleBtn.value == isSkipOpen )
		{
			return;
		}
		if( SkipToggleBtn.value )
		{
			isSkipOpen = true;
			GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_TOGGLE_ON );
		}
		else
		{
			isSkipOpen = false;
			GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_TOGGLE_OFF );
		}
	}

	/// <summary>
	/// カードパック購入関係
	/// </summary>
	public void PurchaseCardPack( PackChildGachaInfo gachaInfo, int buyPackNum )
	{
		// m_PurchaseGachaInfo is stored before the affordability check, and PurchaseConfirm later
		// reads it. For example, with cost 100 and 350 crystals the purchasable count is 3: a
		// request for 5 opens the shortage popup, while a request for 3 goes on to the confirm
		// dialog.
		if( gachaInfo == null )
		{
			return;
		}

		// 購入パック情報保存
		m_PurchaseGachaInfo = gachaInfo;

		var wd = Data.SystemText;

		var AblePackNum = GetAblePackNumByGachaInfo( gachaInfo );

		if(buyPackNum > AblePackNum ||  AblePackNum <= 0)
		{
			if(_dialogCrystalShorTage == null)
			{
				_dialogCrystalShorTage = ShopCommonUtility.CreateCrystalShortagePopup();
			}
			return;
		}

		// Only one confirm dialog can be open at a time; later calls return until the reference is
		// cleared.
		if(_dialogPurchaseConfirm != null)
		{
			return;
		}

		// OKなら購入開始
		_dialogPurchaseConfirm = ShopCommonUtility.CreateBasePopupPurchaseConfirm(
			new EventDelegate( () => {
				PurchaseConfirm( buyPackNum );
				}));
		_dialogPurchaseConfirm.SetTitleLabel(Data.SystemText.Get("Dia_BuyCard_001_Title"));
		_dialogPurchaseConfirm.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;
		var dialogPurchaseConfirm = Instantiate( m_PrefabDialogPurchaseConfirm ) as PurchaseConfirm;
		_dialogPurchaseConfirm.SetObj( dialogPurchaseConfirm.gameObject );
		// The description uses m_CurrentPackConfig, so gachaInfo is expected to belong to the
		// selected pack. The total cost is cost times count, e.g. 100 × 3 = 300, and it is shown
		// beside the balance of the matching currency. For tickets, item_number is used as the
		// balance.
		var description = wd.Get( "Shop_0043", m_CurrentPackConfig.gacha_title, buyPackNum.ToString()  );
		var costInt = gachaInfo.cost * buyPackNum;
		switch(gachaInfo.type_detail)
		{
		case (int)CardPackType.CRYSTAL:
		case (int)CardPackType.CRYSTAL_MULTI:
			dialogPurchaseConfirm.SetClystalConfirmDialog( costInt, description, PlayerStaticData.UserCrystalCount );
			break;
		case (int)CardPackType.DAILY:
			dialogPurchaseConfirm.SetClystalConfirmDialog( costInt, description, PlayerStaticData.UserCrystalCount );
			_dialogPurchaseConfirm.SetTitleLabel( Data.SystemText.Get( "Dia_BuyCard_003_Title" ) );
			break;
		case (int)CardPackType.TICKET:
		case (int)CardPackType.TICKET_MULTI:
			var rm = Cute.Toolbox.ResourcesManager;
			Texture ticketiconTexture = rm.LoadObject(rm.GetAssetTypePath(string.Format(TEXTURE_NAME_PRE_PACK_ICON, m_CurrentPackConfig.parent_gacha_id), Cute.ResourcesManager.AssetLoadPathType.ShopCardPack, true), true, false) as Texture;
			dialogPurchaseConfirm.SetTicketConfirmDialog( costInt, description, gachaInfo.item_number, ticketiconTexture );
			break;
		case (int)CardPackType.RUPY :
		case (int)CardPackType.RUPY_MULTI:
			dialogPurchaseConfirm.SetRupyConfirmDialog( costInt, description, PlayerStaticData.UserRupyCount );
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 購入可能数を取得
	/// </summary>
	public static int GetAblePackNumByGachaInfo(PackChildGachaInfo gachaInfo)
	{
		int ablePackNum = 0;

		switch( gachaInfo.type_detail )
		{
		case (int)CardPackType.RUPY:
		case (int)CardPackType.RUPY_MULTI:
			// Integer division rounds down, and the result is capped at 10. For example, 2500
			// rupies at cost 100 gives 25, which becomes 10. An unlisted type_detail returns 0,
			// which PurchaseCardPack treats as unaffordable.
			ablePackNum = Mathf.Min(PlayerStaticData.UserRupyCount / gachaInfo.cost, MaxCardPackNum);
			break;
		case (int)CardPackType.CRYSTAL:
		case (int)CardPackType.CRYSTAL_MULTI:
		case (int)CardPackType.DAILY:
			ablePackNum = Mathf.Min(PlayerStaticData.UserCrystalCount / gachaInfo.cost, MaxCardPackNum);
			break;
		case (int)CardPackType.TICKET:
		case (int)CardPackType.TICKET_MULTI:
			ablePackNum = Mathf.Min(gachaInfo.item_number / gachaInfo.cost, MaxCardPackNum);
			break;
		}

		return ablePackNum;
	}

	/// <summary>
	/// カード購入確認
	/// </summary>
	void PurchaseConfirm(int packNum)
	{
		// 通信中
		if(_isBuyConnect)
		{
			return;
		}
		// The back key is turned off for the rest of the purchase; the finish callback in
		// CreateCardPackTop turns it back on. The request is sent only after the fade-out
		// completes. It carries the parent pack id, the child gacha id, the gacha type and the
		// count.
		_isBuyConnect = true;

		//キーを戻す許可しない
		GameMgr.GetIns().GetInputMgrIns().isBackKeyEnable = false;

		UIManager.GetInstance().CreatFadeClose(() => {
			UIManager.GetInstance().createInSceneLoading( false, false, true );  // ローディング表示
			PackOpenTask task = GameMgr.GetIns().GetPackOpenTask();
			task.SetParameter(
				m_CurrentPackConfig.parent_gacha_id,
				m_PurchaseGachaInfo.gacha_id,
				m_CurrentPackConfig.gacha_type,
				packNum);
				StartCoroutine(
					Cute.Toolbox.NetworkManager.Connect(task, OnPackOpenRequestFinished, null, OnFailedErrorCodePackOpen)
				);
		});
	}

	/// <summary>
	/// OnFailedErrorCode
	/// </summary>
	void OnFailedErrorCodePackOpen(int errorCode)
	{
		// Clears the connecting flag so the player can try again, removes the loading overlay and
		// fades back in.
		_isBuyConnect = false;
		Wizard.ToolboxGame.UIManager.closeInSceneLoading( true );  // ローディング消去
		UIManager.GetInstance().CreatFadeOpen( null );
	}

	/// <summary>
	/// Request結果
	/// </summary>
	void OnPackOpenRequestFinished( Cute.NetworkTask.ResultCode error )
	{
		// 通信終了
		_isBuyConnect = false;

		// The response is kept in _packOpenData and shown in the next LoadCardPack_Coroutine.
		_packOpenData = Data.PackOpen.data;  // 保持しておいて必要時に使用する
		GachaSuccess();
	}

	/// <summary>
	/// ガチャ引き演出開始
	/// </summary>
	void GachaSuccess()
	{
		// 前回開封したカードを破棄する
		var cardList = UIManager.GetInstance().getCardList2DObjs();
		// Card objects from an earlier opening are destroyed only if a pack was already opened
		// during this visit.
		if (cardList.Count > 0 && _isPackOpen) {
			cardList.ForEach((g) => {Destroy(g.CardObj);});
		}

		// Recording the id makes the next load preselect this pack. The manager's ready callback
		// releases the top screen's assets and hides the top bar and panel before the pack
		// instantiation starts.
		PlayerPrefsWrapper.SetValue( PlayerPrefsWrapper.LAST_PURCHASE_PACK_ID, m_CurrentPackConfig.parent_gacha_id );
		_isPackOpen = true;
		m_CardPackMgr.Init( isSkipOpen, this, () => {
			UnloadAssets();
			CardPackTopBar.SetActive(false);
			CardPackTopPanel.SetActive(false);
			m_CardPackMgr.StartInstantiateCardPack( m_CurrentPackConfig );
		} );
	}

	// ガチャレート表示
	public void OnBtnShowGachaRate(GameObject g)
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_COMMON_BUTTON );
		// Uses the index, so the rate page matches the pack selected in the scroll.
		UIManager.GetInstance().OpenGachaRateWebView(Data.PackInfo.dataList[ m_currentIndex ].parent_gacha_id);
	}

	#region UI呼び出し系
	// 切り替わりシーンからくるコールバック
	void ChangePackTop( int index)
	{
		// Called by the scroll for each selection. Textures are fetched from the already loaded
		// group. Each button's onClick list is cleared before a handler is added, so repeated
		// selections do not stack handlers. gadhaInfo is declared inside the loop, so each closure
		// gets its own entry.
		m_currentIndex = index;
		var rm = Cute.Toolbox.ResourcesManager;  //rmで参照する

		m_CurrentPackConfig = Data.PackInfo.dataList[index];

		var packId = m_CurrentPackConfig.parent_gacha_id;
		m_PackPosterTexture.mainTexture = rm.LoadObject(rm.GetAssetTypePath(string.Format(TEXTURE_NAME_PRE_PACK_POSTER, packId), Cute.ResourcesManager.AssetLoadPathType.ShopCardPack, true), true, false) as Texture;
		m_PackTitleTexture.mainTexture = rm.LoadObject(rm.GetAssetTypePath(string.Format(TEXTURE_NAME_PRE_PACK_LOGO, packId), Cute.ResourcesManager.AssetLoadPathType.ShopCardPack, true), true, false) as Texture;
		m_HeadLineTicketTexture.mainTexture = rm.LoadObject(rm.GetAssetTypePath(string.Format(TEXTURE_NAME_PRE_PACK_ICON, packId), Cute.ResourcesManager.AssetLoadPathType.ShopCardPack, true), true, false) as Texture;

		m_LabelPackDescription.text = m_CurrentPackConfig.gacha_detail;

		// 購入ボタン設定
		for(var i = 0; i < m_CurrentPackConfig.child_gacha_info.Count; i++)
		{
			var gadhaInfo = m_CurrentPackConfig.child_gacha_info[i];
			switch ( gadhaInfo.type_detail )
			{
			case (int)CardPackType.DAILY:
				// When is_daily_single is false, the daily button is hidden and the crystal button
				// is shown instead. Otherwise the daily button shows its cost and the crystal
				// button is hidden, so exactly one of them is visible.
				if(!gadhaInfo.is_daily_single)  // 上限に達すると非表示のため
				{
					m_ButtonPurchaseDaily.gameObject.SetActive( false );
					m_ButtonPurchaseCrystal.gameObject.SetActive( true );
					m_ButtonPurchaseCrystal.isEnabled = true;
				}
				else
				{
					m_LabelDailyCost.text = gadhaInfo.cost.ToString();
					m_ButtonPurchaseDaily.gameObject.SetActive( true );
					m_ButtonPurchaseDaily.isEnabled = true;
					m_ButtonPurchaseDaily.onClick.Clear();
					m_ButtonPurchaseDaily.onClick.Add( new EventDelegate( () => OnBtnPurchaseDaily( gadhaInfo ) ) );
					m_ButtonPurchaseCrystal.gameObject.SetActive( false );
				}
				break;
			case (int)CardPackType.CRYSTAL_MULTI:
				m_LabelHeadPerPackCrystal.text = Data.SystemText.Get( "Shop_0058", gadhaInfo.cost.ToString() );
				m_ButtonPurchaseCrystal.onClick.Clear();
				m_ButtonPurchaseCrystal.onClick.Add( new EventDelegate( () => OnBtnCrystal( gadhaInfo ) ) );
				break;
			case (int)CardPackType.TICKET_MULTI:
				m_LabelHaveTicket.text = gadhaInfo.item_number.ToString();
				m_LabelHeadPerPackTicket.text = Data.SystemText.Get( "Shop_0057", gadhaInfo.cost.ToString() );
				// The ticket button is enabled only when the owned count covers one pack; for
				// example, 1 ticket at cost 1 enables it.
				if(gadhaInfo.item_number >= gadhaInfo.cost)
				{
					m_ButtonPurchaseTicket.isEnabled = true;
					m_ButtonPurchaseTicket.onClick.Clear();
					m_ButtonPurchaseTicket.onClick.Add( new EventDelegate( () => OnBtnTicket( gadhaInfo ) ) );
				}
				else
				{
					m_ButtonPurchaseTicket.isEnabled = false;
					
				}
				ShopCommonUtility.SetButtonLabelStyle( m_ButtonPurchaseTicket, m_LabelTicketBtn );
				break;
			case (int)CardPackType.RUPY_MULTI:
				m_LabelHeadPerPackCoin.text = Data.SystemText.Get( "Shop_0059", gadhaInfo.cost.ToString() );
				// Same rule as tickets, compared against the current rupy balance.
				if(PlayerStaticData.UserRupyCount >= gadhaInfo.cost)
				{
					m_ButtonPurchaseRupy.isEnabled = true;
					m_ButtonPurchaseRupy.onClick.Clear();
					m_ButtonPurchaseRupy.onClick.Add( new EventDelegate( () => OnBtnRupy( gadhaInfo ) ) );
				}
				else
				{
					m_ButtonPurchaseRupy.isEnabled = false;
				}
				ShopCommonUtility.SetButtonLabelStyle( m_ButtonPurchaseRupy, m_LabelRupyBtn );
				break;
			default:
				break;
			}
		}
	}


	/// <summary>
	/// ガチャ購入ボタン押下時処理
	/// </summary>
	void OnBtnPurchaseDaily( PackChildGachaInfo info )
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_COMMON_BUTTON );
		// Checks crystals for a single pack, then calls PurchaseCardPack with a count of 1,
		// skipping the buy-count popup.
		if( PlayerStaticData.UserCrystalCount < info.cost )
		{
			if(_dialogCrystalShorTage == null)
			{
				_dialogCrystalShorTage = ShopCommonUtility.CreateCrystalShortagePopup();
			}
			return;
		}
		else
		{
			PurchaseCardPack( info, DailyBuyPackNum );
		}
	}

	void OnBtnCrystal( PackChildGachaInfo info )
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_COMMON_BUTTON );
		// Crystal purchases are checked for one affordable pack here. The rupy and ticket handlers
		// do not check, because ChangePackTop disables those buttons when they cannot afford one
		// pack.
		if( PlayerStaticData.UserCrystalCount < info.cost )
		{
			if(_dialogCrystalShorTage == null)
			{
				_dialogCrystalShorTage = ShopCommonUtility.CreateCrystalShortagePopup();
			}
			return;
		}
		else
		{
			OnBtnPurchaseCardPack( info );
		}
	}

	void OnBtnRupy( PackChildGachaInfo info )
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_COMMON_BUTTON );
		OnBtnPurchaseCardPack( info );
	}

	void OnBtnTicket( PackChildGachaInfo info )
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_COMMON_BUTTON );
		OnBtnPurchaseCardPack( info );
	}

	/// <summary>
	/// カードパック購入押下時処理
	/// </summary>
	void OnBtnPurchaseCardPack( PackChildGachaInfo info )
	{
		// Only one buy-count popup can be open at a time. It is created without buttons at depth
		// 610 and is given its dialog, this screen, the current pack and the chosen child entry.
		if( _dialogSelectBuyMeans != null )
		{
			return;
		}
		_dialogSelectBuyMeans = UIManager.GetInstance().CreateDialogClose( false );

		_dialogSelectBuyMeans.SetSize( DialogBase.Size.M );
		_dialogSelectBuyMeans.SetTitleLabel( Data.SystemText.Get( "Dia_BuyCard_002_Title" ) );
		_dialogSelectBuyMeans.SetButtonLayout( DialogBase.ButtonLayout.NONE );
		_dialogSelectBuyMeans.SetReturnMsg( null, string.Empty, string.Empty, string.Empty, string.Empty );
		_dialogSelectBuyMeans.SetPanelDepth( DEPTH_SELECT_BUY_NUM_DIALOG );
		GachaSelectBuyNumPopup newDialog = Instantiate( m_PrefabDialogSelectBuyNumber ) as GachaSelectBuyNumPopup;
		_dialogSelectBuyMeans.SetObj( newDialog.gameObject );
		newDialog.Init( _dialogSelectBuyMeans, this, m_CurrentPackConfig, info);
	}
	#endregion

}
