/*
 * Shows the player's card collection in a Unity NGUI screen as pages of 16 cards, with a list tab
 * for owned cards and a craft tab that also shows unowned craftable cards grayed out. Opening
 * builds the card detail view and starts WaitForSetup, which loads the default sleeve texture,
 * prefetches ids into a CachingCardBundle and loads page 0. Every later reload goes through
 * LoadCards, which slices the filtered id list from GetFilteringIDList and finishes in
 * OnCreateSleeve and then OnCreateCard. Paging slides the grid out, changes PageIndex, reloads and
 * slides the grid back in, and it repeats while a page button stays held. The IsLoading flag gates
 * paging, tab switches and back navigation. A sell-all flow collects each card's copies above
 * three into DestructDict and per-rarity totals, then hands them to a CardMake component.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using Wizard;
using Wizard.DeckCardEdit;

/// <summary>
/// 所有持ち物表示UI
/// </summary>
public class CardAllListUI : UIBase
{
    /// <summary>
    /// Page size for every slice of the filtered id list; LoadCards, FindCurrentPage and the
    /// MaxPageIndex formula all depend on it.
    /// </summary>
    private const int CardNumPerPage = 16;
    private const float CARD_SCALE_FACTOR = 0.6f;
    /// <summary>
    /// Minimum horizontal drag distance, in NGUI drag units, before a drag on a card or the
    /// background turns a page or steps the detail view.
    /// </summary>
    private const float FLICK_MARGIN = 70.0f;
    private const float PAGE_MOVE_TIME = 0.5f;
    private const int RARITY_COUNT = 4;
    private const int SELL_ALL_CARD_LIMIT = 3;

    /// <summary>
    /// Grid offsets used by the slide animations: GridPosOn is the resting spot, and the other two
    /// place the grid 1350 units off to either side.
    /// </summary>
    private static readonly Vector3 GridPosOn = new Vector3(0.0f, 0.0f, 0.0f);
    private static readonly Vector3 GridPosOffRight = new Vector3(1350.0f, 0.0f, 0.0f);
    private static readonly Vector3 GridPosOffLeft = new Vector3(-1350.0f, 0.0f, 0.0f);

    [SerializeField]
    private CardSelectListUI_Positioning AllCardGrid = null;    //一斉にタップさせるため

    [SerializeField]
    private UIButton BtnNextPage = null;

    [SerializeField]
    private UIButton BtnPrevPage = null;

    [SerializeField]
    private GameObject BtnNextPageGrayout = null;

    [SerializeField]
    private GameObject BtnPrevPageGrayout = null;

    [SerializeField]
    private UILabel PageLabel = null;

    [SerializeField]
    private UILabel CardCountLabel = null;

    [SerializeField]
    private UILabel RedEtherLabel = null;

    [SerializeField]
    private UILabel NoCardLabel = null;

	/// <summary>
	/// isFirstLoad makes WaitForSetup configure CardDetail only once per instance; isSetup is true
	/// from onOpen until WaitForSetup finishes and keeps the loading overlay from appearing during
	/// setup.
	/// </summary>
	private bool isFirstLoad = true;
	private bool isSetup = true;

	/// <summary>
	/// Pool of card objects for the current page, created in WaitForSetup and destroyed and nulled
	/// in onClose, so callers between those points must expect null.
	/// </summary>
	CachingCardBundle Cards;

	[SerializeField]
	private SelectDestructModeView _prefabSelectDestructDialog;

	/// <summary>
	/// Highest zero-based page index for the current filter, recomputed by LoadCards and
	/// FindCurrentPage.
	/// </summary>
	int MaxPageIndex = 1;

	//The list of cards which have been lodded to scene
	List<GameObject> AllCardObjList;
   	IDictionary<int, NguiObjs> AllCardObjDict;


	// Detail
	[SerializeField]
	private CardDetailUI CardDetailPrefab;
	private CardDetailUI CardDetail;
	private int CardDetailLayer;

	[SerializeField]
	GameObject CardSortingButton;

	[SerializeField] GameObject _hideFilter = null;
	[SerializeField] private FilterController _prefabFilter = null;
	private FilterController _filter = null;
	/// <summary>
	/// Together with _lastFilterParam, these cache the last search word and the last id list, so
	/// GetFilteringIDList can skip a new query when nothing changed.
	/// </summary>
	private string _lastFilterWord = string.Empty;
	private List<int> _filteringIdList = null;
	private UIBase_CardManager.FilterParameter _lastFilterParam = null;

    int PageIndex = 0;

	[SerializeField]
	private UILabel[] LabelsSell;

	[SerializeField]
	private UILabel[] LabelsValueSell;

	[SerializeField]
	private UIButton BtnCardList;

	[SerializeField]
	private UIButton BtnCardCraft;

	[SerializeField]
	private GameObject BtnSellAll;

	[SerializeField]
	private GameObject SellAll;

	[SerializeField]
	private GameObject _sellSurplusCardResultDialog;

	[SerializeField]
	private UILabel _sellSurplusDialogLabel;

	[SerializeField]
	private UILabel _sellSurpluseItemName;

	[SerializeField]
	private NguiObjs[] _sellSurpluseClassLabel;

	[SerializeField]
	private UILabel _sellSurpluseBeforeCount;

	[SerializeField]
	private UILabel _sellSurpluseAfterCount;

	[SerializeField] private UIInput _searchInput = null;
	[SerializeField] private UIButton _searchCancelButton = null;

	/// <summary>
	/// Maps card id text to "surplus,owned"; for example, five owned copies give "2,5". Rebuilt by
	/// updateDestructDict and passed to CardMake.StartDestructAll.
	/// </summary>
	IDictionary<string, string> DestructDict = null;

	[SerializeField]
	private NguiObjs[] SellAllDialogObjs;
	private SurplusList surplusList = new SurplusList();
	/// <summary>
	/// Snapshot of surplusList taken when the sell-all dialog opens, because updateDestructDict
	/// clears surplusList again after the sale and the result dialog still needs the pre-sale
	/// figures.
	/// </summary>
	private SurplusList surplusListSave = new SurplusList();
	private int _redCountBeforeSurplusSell = 0; // 剰余分カード売却演出時のレッドエーテル枚数

	[SerializeField]
	private GameObject CardBg = null;
	[SerializeField]
	private UITexture SleeveOriginal = null;

	private int characterIconLoad = 0;
	private bool buildDone = false;
	private bool isLoading = false;
    private bool IsLoading
    {
        get { return isLoading; }
        set
        {
            // Assigns value && !isSetup to the field before testing it, so while isSetup is true
            // the stored flag stays false and the centre overlay is closed instead of shown.
            if (isLoading = value && !isSetup)
            {
                // isAbleTapWhenLoading is passed to the overlay; paging code sets it to false when
                // a held-button sequence stops, so that overlay behaves differently from one shown
                // for a plain page turn.
                UIManager.GetInstance().createInSceneCenterLoading(true, isAbleTapWhenLoading);
            }
            else
            {
                UIManager.GetInstance().closeInSceneCenterLoading();
            }
        }
    }
	private bool _isSlideEnd = false;
	private List<string> resourcePathList = null;
	private bool IsCraft = false; //Trueだと、クラフトタブ。
	/// <summary>
	/// Index, within Cards, of the card shown in the detail view; set on card tap and moved by
	/// detail drags and premium conversion.
	/// </summary>
	int _detailCardIndex = 0;

    //ドラッグ中にスライドしてきたとき用無効化フラグ
    bool isAbleTapWhenLoading = true;
	bool _isReloadCards = false;

    //ページめくり方向
    private SlideType m_SlideType = SlideType.RIGHT;

    // Delegate the default start tab to craft if this is true
    [NonSerialized]
    public bool StartWithCraftTab = false;

    /// <summary>
    /// スライドタイプ
    /// </summary>
    private enum SlideType
    {
        NONE, //なし
        LEFT, //左スライド
        RIGHT, //右スライド
    };

	/*
	 * UICoreから呼ばれる
	 */
	public override void onFirstStart ()
	{
		// The footer menu is hidden for this whole screen; MyPage index 4 and IsCutCardMotion are
		// passed to the top bar.
		IsShowFooterMenu = false;
		UIManager.GetInstance().ShowFooterMenu(false);
		base.onFirstStart ();

		SystemText systemText = Data.SystemText;
		
		// TOPバーの設定
		UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
		// マイページのメインメニュー設定
		param.MyPageMenuIndex = 4;
		// カードリストを表示した時、カードシーンから開かれた場合は、カードのアニメーションをカットする
		// 一覧は戻るでカードは戻ってくるので保持する
		param.IsCutCardMotion = true;

		// TOPバーを生成
		UIManager.GetInstance().CreateTopBar(
			this.gameObject,			// 親オブジェクト
			systemText.Get("Card_0074"),// システムテキスト：カードリスト
			UIManager.ViewScene.MyPage, // MyPage使用箇所　戻る先シーン
			false, // サブシーンではないので、Hide
			param);

		// Initialize text
		string[] jp_words = { "Card_0093", "Card_0096", "Card_0097" };
		// Bounded by both lengths, so a shorter LabelsSell array in the scene leaves the extra
		// keys unused instead of indexing past the array.
		for(int i=0; i<Mathf.Min(LabelsSell.Length, jp_words.Length); i++)
        {
			LabelsSell[i].text = systemText.Get(jp_words[i]);
		}
		
		_sellSurpluseItemName.text = systemText.Get("Card_0097");

		// Setup filter dialog
		_filter = GameObject.Instantiate(_prefabFilter);
		_filter.Hide();
		// Ready for sorting button
		UIEventListener.Get(CardSortingButton).onClick += delegate(GameObject g) {
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetSize(DialogBase.Size.XL);
			dialog.SetTitleLabel(Data.SystemText.Get("Card_0021"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialog.SetObj(_filter.gameObject);
			_filter.Show();
			dialog.OnClose = delegate() {
				_filter.Hide();
				_filter.transform.parent = _hideFilter.transform;
			};
		};

		// Ready for paging
		UIEventListener.Get(BtnNextPage.gameObject).onPress += delegate(GameObject g, bool b) {
			// Paging reacts to the press-down edge only; the release event passes false and is
			// ignored.
			if(b)OnNextPage(g);
		};
		UIEventListener.Get(BtnPrevPage.gameObject).onPress += delegate(GameObject g, bool b) {
			if(b)OnPreviousPage(g);
		};

		UIEventListener.Get(BtnNextPage.gameObject).onDrag += delegate(GameObject g, Vector2 v) {
			// After a held sequence has ended, a drag off the button would leave it drawn pressed,
			// so its state is forced back to Normal.
			if(_isSlideEnd)BtnNextPage.state = UIButtonColor.State.Normal;
		};
		UIEventListener.Get(BtnPrevPage.gameObject).onDrag += delegate(GameObject g, Vector2 v) {
			if(_isSlideEnd)BtnPrevPage.state = UIButtonColor.State.Normal;
		};
		GameMgr.GetIns().GetGameObjMgrIns().GetUIContainer().SetActive(false);

		// 「クラフト」タブに切り替え.
		UIEventListener.Get(BtnCardCraft.gameObject).onPress += delegate(GameObject g, bool b) {
			// onPress fires on both press and release, but GotoCardCraft and GotoCardList return
			// early when their tab is already active, so the second call does nothing.
			GotoCardCraft();
		};

		// 「カードリスト」タブに切り替え.
		UIEventListener.Get(BtnCardList.gameObject).onPress += delegate(GameObject g, bool b) {
			GotoCardList();
		};

		// On sell all cards
		UIEventListener.Get(BtnSellAll).onClick += delegate(GameObject gameObj) {
			OpenSelectDestructMode();
		};

		UIEventListener.Get(SellAll).onClick += delegate(GameObject gameObj) {
			CloseSellAllDialog();
		};

		// Submitting the input applies the typed word; the cancel button clears it. Both paths go
		// through SearchApply and so reload the page containing the current cards.
		_searchInput.onSubmit.Add(new EventDelegate(delegate() {
			SearchApply(_searchInput.value);
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
		}));
		UIEventListener.Get(_searchCancelButton.gameObject).onClick = delegate(GameObject obj) {
			SearchApply(string.Empty);
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_CANCEL);
		};

		// Not visible
		SetObjectAsFlicker(CardBg);
	}
	
	protected override void onOpen()
    {
		// Set before anything else so that IsLoading assignments made while the screen rebuilds
		// never open the loading overlay.
		isSetup = true;

		// The filter is destroyed on close, so it is created again when reopened.
		if (_filter == null)
		{
			_filter = GameObject.Instantiate(_prefabFilter);
			_filter.Hide();
		}

		// Initialize the CardDetail
		if(CardDetail == null)
		{
			CardDetail = GameObject.Instantiate<CardDetailUI>(CardDetailPrefab);
			CardDetail.transform.parent = this.transform;

			// Get initial layout
			CardDetail.transform.localPosition = Vector3.zero;
			CardDetail.transform.localScale = Vector3.one;

			// Hide
			CardDetail.gameObject.SetActive(false);
			// Callback
			CardDetail.OnClose = delegate() {
				// When the detail view closes, counts and ether are refreshed in place; a full
				// reload that ignores the filter cache runs only if a detail action set
				// _isReloadCards.
				updateDestructDict();
				UpdateRedEther();
				UpdateCardNum();
				if (_isReloadCards) {
					_isReloadCards = false;
					LoadCards(PageIndex, null, true);
				}
			};
			CardDetail.OnDragCard = OnDragDetailCard;
			// プレミアムカードに変換した場合の処理を追加
			CardDetail.OnConvertedPremiumCard = OnConvertedPremiumCard;
			// カード全所有分錬成に対応
			CardDetail.OnLiquefyAllCard = delegate(CardMaster.CardParameter cardParameter) {
				// リロードフラグがリロード状態でないかつ
				if (_isReloadCards == false) {
					// 通常カード錬成時はエフェクト有りのカード全体リロードをせずに枚数変更に対応させる
					if (IsCraft == false || cardParameter.IsFoil) {
						// Liquefying every copy outside the craft tab, or any foil card, can
						// change which cards pass the filter, so a full reload is queued; non-foil
						// craft-tab cards only need their counts updated.
						_isReloadCards = true; // 通常カード錬成以外はエフェクト有りのカード全体リロード
					}
				}
			};
			CardDetail.OnChangeCardFavoriteState += delegate() {
				if (_isReloadCards == false) {
					UIBase_CardManager.FilterParameter filter = new UIBase_CardManager.FilterParameter();
					filter = _filter.GetFilterParameter(filter);
                    // A favourite change can only alter filter membership when the filter does not
                    // accept every favourite state, so only then is a reload queued.
                    if (filter.IsFavoriteState(UIBase_CardManager.FilterParameter.FavoriteBit.ALL) == false) {
						_isReloadCards = true;
					}
				}
			};
		}

		_searchInput.value = string.Empty;
		_searchCancelButton.gameObject.SetActive(false);

		// Set first tab as destructまたはクラフトタブ
		if (StartWithCraftTab)
        {
			// The active tab is shown by swapping normal sprites: the chosen tab uses its pressed
			// sprite and the other uses its disabled sprite.
			BtnCardCraft.normalSprite = BtnCardCraft.pressedSprite;
			BtnCardList.normalSprite = BtnCardList.disabledSprite;
		}
		else
        {
			BtnCardList.normalSprite = BtnCardList.pressedSprite;
			BtnCardCraft.normalSprite = BtnCardCraft.disabledSprite;
		}
		
		// Set Default
		CardDetailLayer = CardDetail.gameObject.layer;
    	m_SlideType = SlideType.NONE;

        // ベースクラスの処理を読み込み
        base.onOpen();

        PageIndex = 0;
		
        //表示前の後始末
        if (AllCardObjList == null)
        {
        	AllCardObjList = new List<GameObject>();
        	AllCardObjDict = new Dictionary<int, NguiObjs>();
        }
		
		updateDestructDict();

		// Initialize Category Start with destruct or craft
		IsCraft = StartWithCraftTab;
		// Consumed here so that the next open starts on the list tab unless StartWithCraft is
		// called again.
		StartWithCraftTab = false;

		// Setup runs as a coroutine; isSetup stays true until it ends, so the loading overlay
		// stays suppressed while it runs.
		StartCoroutine(WaitForSetup());

		UpdateRedEther();

		// 最初のダイアログを表示
		UIManager.GetInstance ().CheckFirstTips (FirstTips.TipsType.CardCreate);
	}

	public override void assetBundleEnd ()
	{
		base.assetBundleEnd ();

		StartCoroutine (assetSetting ());
	}

	#region UIRoot Scale issue
	public override void onMove()
 	{
		if( transform.localScale.x != 1 )
		{
			transform.localScale = new Vector3( 1f, 1f, 1f );
		}

		// Cards is null before WaitForSetup creates it and after onClose, hence the check.
		if (Cards != null) Cards.UpdateCardCreator();
		
		base.onMove();
	}
	#endregion

	#region Closing dialog
	protected override void onClose()
	{
		// Reset filter data
		_filter.OnValidate -= SwitchFilter;
		_filter.Reset();
		Destroy(_filter.gameObject);

		// Destroy all cards
		Cards.DestroyAll();
		Cards = null;

		// Unload resources
		Cute.Toolbox.ResourcesManager.RemoveAssetGroup(resourcePathList);

		MyPageUINew.SetEnableReloadCard();

		base.onClose();
	}

	/// <summary>
	/// 他のUIに写る場合の「戻る」
	/// </summary>
	/// <returns>他のUIに移るか</returns>
	public override bool IsGetOutOfScene(System.Action backupExec)
	{
		// Close current card detail
		if (CardDetail.isActiveAndEnabled)
		{
			// Back closes an open detail view first and stays on this screen; while loading, back
			// is refused as well.
			CardDetail.CloseDefault();
			return false; // 戻る先はない
		}
		else if (IsLoading)
		{
			return false;
		}

		return true;
	}
	#endregion

	#region Asset setting
	IEnumerator WaitForSetup ()
	{
		// Waiting untill all sleeve textures are ready
		while (!Global.IS_LOAD_ALLDONE && characterIconLoad > 0) yield return null;

		// Load textures in Asset
		resourcePathList = new List<string>();
		resourcePathList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(DeckData.DEFAULT_SLEEVE_ID.ToString(), ResourcesManager.AssetLoadPathType.SleeveTexture, false));
		
		yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(resourcePathList));
		// The group is loaded with one path form, and the texture is fetched with the same id
		// using the other flag value of GetAssetTypePath.
		SleeveOriginal.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(DeckData.DEFAULT_SLEEVE_ID.ToString(), ResourcesManager.AssetLoadPathType.SleeveTexture, true));

		// Cards
		Cards = new CachingCardBundle(new CardCreator(), AllCardGrid.transform, SleeveOriginal, 0.65f);
		Cards.OnCreateCard += OnCreateEachCard;

		// Load all card ids
		bool isLoading = true;
		// Prefetches up to two pages of ids (32) and hides the created objects, so only LoadCards
		// decides what becomes visible.
		var cacheList = GetFilteringIDList().Take(CardNumPerPage * 2).ToList();	// 前後だけ若干余裕を見る
		Cards.Load(cacheList, false, createdList => {
			createdList.ForEach(each => { each.CardObj.SetActive(false); });
			isLoading = false;
		});
		while (isLoading) yield return null;

		// Load cards of a current page
		isLoading = true;
		// Page 0 is then loaded through the normal path, which also updates labels, buttons and
		// counts.
		LoadCards(0, () => { isLoading = false; });
		while(isLoading) yield return null;

		// And place all cards
		RepositionAllList (true);

		// Ready for tap card
		if (isFirstLoad)
		{
			isFirstLoad = false;

			CardDetail.Initialize(CardDetailLayer);
			CardDetail.IsShowFlavorTextButton = true;
			CardDetail.IsShowFavoriteButton   = true;
			CardDetail.IsShowVoiceButton      = true;
			CardDetail.IsShowEvolutionButton  = true;
			CardDetail.IsShowCraftButtons     = true;
			CardDetail.IsShowPremiumCardConversionButton = true;
    	}

		// 所持枚数表示
		UpdateCardNum();

		// Call super method as InSceneTransition
		UIManager.GetInstance().OnReadyViewScene(true);
		// Reset runs before SwitchFilter is subscribed, so the reset cannot trigger a reload;
		// isSetup is cleared last, so the overlay only shows for loads after setup.
		_filter.Reset();
		_filter.OnValidate += SwitchFilter;

		isSetup = false;
	}
	#endregion

	#region Tools for paging
	/// <summary> 
	/// AllCardGridに、ロード済みのカードを一斉にタップさせる.
	/// </summary>
	private void RepositionAllList (bool isImmediate = false)
    {
		// Hands the current card objects to the positioning grid; isImmediate places them without
		// the eased motion.
		AllCardGrid.Change(Cards.ObjectList.ToArray());
		if (isImmediate) AllCardGrid.Immediate ();
	}

	/// <summary> カード一覧を入場させる </summary>
	IEnumerator CardAreaMoveIn (System.Action onFinished)
	{
		float ps = AllCardGrid.Speed;
		// Speed is raised to 1.0 for one frame so the grid jumps to the off-screen side before the
		// saved speed is restored and it eases back to GridPosOn.
		AllCardGrid.Speed = 1.0f;

        switch (m_SlideType)
        {
            // RIGHT (previous page) enters from the left and LEFT (next page) enters from the
            // right; NONE keeps the current offset.
            case SlideType.RIGHT:
                AllCardGrid.Offset = GridPosOffLeft;
                break;
            case SlideType.LEFT:
                AllCardGrid.Offset = GridPosOffRight;
                break;
        }

        yield return null;

		AllCardGrid.Speed = ps;
		AllCardGrid.Offset = GridPosOn;

		float prog = 0f;
		// Waits frame by frame while simulated progress prog += (1 - prog) * Speed stays below
		// 0.9. With Speed 0.5, prog goes 0.5, 0.75, 0.875, 0.9375, so three frames are waited.
		while (0.9f > (prog += (1.0f - prog) * AllCardGrid.Speed))
		{
			yield return null;
        }

        // onFinished.Call is used even though SlideIn is started with null.
        onFinished.Call();
	}

	/// <summary> カード一覧を退場させる </summary>
	IEnumerator CardAreaMoveOut (System.Action onFinished)
	{
        // Exit direction mirrors entry: a next-page turn (LEFT) sends the grid left, and a
        // previous-page turn sends it right.
        switch (m_SlideType)
        {
            case SlideType.RIGHT:
                AllCardGrid.Offset = GridPosOffRight;
                break;
            case SlideType.LEFT:
                AllCardGrid.Offset = GridPosOffLeft;
                break;
        }

		float prog = 0f;
		while (0.9f > (prog += (1.0f - prog) * AllCardGrid.Speed))
		{
			yield return null;
        }

        onFinished.Call();
	}

	private void ClearPreviousPageCardObj()
	{
		// Clear eldered cache
		if (AllCardObjList != null) AllCardObjList.Clear();
		// Destroys every child under the grid, whatever created it, and clears both lookup
		// collections.
		for (int i = 0, iRange = AllCardGrid.transform.childCount; i < iRange; i++)
		{
			GameObject obj = AllCardGrid.transform.GetChild(i).gameObject;
			GameObject.Destroy(obj);
		}
		if (AllCardObjDict != null) AllCardObjDict.Clear();
	}
    #endregion
    
    #region Responce of Paging
	/// <summary> 次ページボタンを押した時の挙動 </summary>
    void OnNextPage(GameObject g)
	{
		// A typed but unsubmitted word is applied before turning, so paging always runs on the
		// filter the input shows.
		if (_searchInput.value != _lastFilterWord)
		{
			SearchApply(_searchInput.value);
		}

		// Paging
    	_isSlideEnd = false;
		// A turn that starts also starts PagingContinuity, which calls this method again once
		// loading ends if the button is still held.
		if (NextPage(null))
		{
        	StartCoroutine(PagingContinuity(OnNextPage));
		}
	}

	/// <summary> 前ページボタンを押した時の挙動 </summary>
	void OnPreviousPage(GameObject g)
	{
		if (_searchInput.value != _lastFilterWord)
		{
			SearchApply(_searchInput.value);
		}

		// Paging
    	_isSlideEnd = false;
		if (PreviousPage(null))
		{
        	StartCoroutine(PagingContinuity(OnPreviousPage));
		}
	}

	/// <summary> 次ページめくる </summary>
	bool NextPage (System.Action onFinish = null)
	{
		// No more pages
		if (PageIndex >= MaxPageIndex) return false;

		if (IsLoading)
		{
			if (m_SlideType == SlideType.RIGHT) // 右スライド中に左スライドを発生させない
			{
				_isSlideEnd = true;
				BtnNextPage.state = UIButtonColor.State.Normal;
			}
			return false;
		}

		// Go next page
		isAbleTapWhenLoading = true;
		IsLoading = true;
    	// LEFT marks a next-page turn; CardAreaMoveOut reads it, and PageIndex changes only after
    	// the exit animation ends.
    	m_SlideType = SlideType.LEFT;

        StartCoroutine(
            CardAreaMoveOut(() =>
            {
                ++PageIndex;
                StartPageLoading(onFinish);
            }));

        return true;
	}

	/// <summary> 前ページめくる </summary>
	bool PreviousPage (System.Action onFinish = null)
	{
		// No more pages
		if (PageIndex <= 0) return false;

		if (IsLoading)
		{
			if (m_SlideType == SlideType.LEFT) // 左スライド中に右スライドを発生させない
			{
	        	_isSlideEnd = true;
	        	BtnPrevPage.GetComponent<UIButton>().state = UIButtonColor.State.Normal;
			}
			return false;
		}

		// Go previous page
		isAbleTapWhenLoading = true;
		IsLoading = true;
        m_SlideType = SlideType.RIGHT;

        StartCoroutine(
            CardAreaMoveOut(() =>
            {
                --PageIndex;
                StartPageLoading(onFinish);
            }));

		return true;
	}

    /// <summary> ページ送りのコルーチン </summary>
	/// <param name="func">次の処理動作</param>
    IEnumerator PagingContinuity (System.Action<GameObject> func)
	{
		// On Each page
		while (IsLoading)
		{
			// Break if button had release
			if (!Input.GetMouseButton(0)
				|| _isSlideEnd
				|| (BtnNextPage.state != UIButtonColor.State.Pressed
				&& BtnPrevPage.state != UIButtonColor.State.Pressed))
			{
				_isSlideEnd = true;
				isAbleTapWhenLoading = false;
				yield break;
			}

			yield return null;
		}
		
		// コールバック.
		func.Call(null);
	}
	#endregion

	#region Responce of dargging card detail
	/// <summary>
	/// Invoked from Detail Card
	/// </summary>
	void OnDragDetailCard (Vector2 dir)
	{
		if (IsLoading) return;

		// These defaults describe a rightward flick to the previous card: at index 0 the previous
		// page loads and the detail jumps to its last card. A leftward flick replaces them below
		// with next-page versions.
		Func<int, bool> condition = idx => idx <= 0;
		Func<System.Action, bool> load = PreviousPage;
		Func<int> nextIdxAfterLoad = () => Cards.CountKind - 1;
		Func<int, int> nextIdxWithoutLoad = idx => idx - 1;
		Func<int, int> modifyCardIdxFunc = idx => idx;

		System.Action<bool> move = isPrevCard =>{
			// reload must be done before detail card object is replaced
			bool cancelMove = _isReloadCards;
			if (_isReloadCards)
			{
				_isReloadCards = false;
				if (_detailCardIndex == 0 && isPrevCard && PageIndex > 0) {
					cancelMove = false;
				} else {
					LoadCards(PageIndex, null, true);
				}
				// Forward flicks shift the index back by one here and forward by one below, so
				// after a reload they stay on the same slot index of the reloaded page. Backward
				// flicks step back by one.
				_detailCardIndex = modifyCardIdxFunc(_detailCardIndex);

			}
			// A reload (cancelMove true) skips the page-change branch, so the step stays within
			// the reloaded page.
			if (cancelMove == false && condition(_detailCardIndex))
			{
				if (load(new System.Action(()=>{
					_detailCardIndex = nextIdxAfterLoad();
					CardObject still = Cards.FindWithIndex(_detailCardIndex);
					if (CardDetail.isActiveAndEnabled)
					{
						CardDetail.CloseDefault();
						CardDetail.OnPushCardDetailOn(still.CardObj);
					}
					CardDetail.ViewModeEnabled = true;
					isAbleTapWhenLoading = true;
				})))
				{
					// While the page turn runs, taps under the overlay and detail view mode are
					// disabled; the load callback turns them back on after showing the new page's
					// first or last card.
					isAbleTapWhenLoading = false;
					CardDetail.ViewModeEnabled = false;
				}
			}

			else
			{
				_detailCardIndex = nextIdxWithoutLoad(_detailCardIndex);
				CardObject obj = Cards.FindWithIndex(_detailCardIndex);
				// An index outside the loaded cards finds nothing, so the detail view stays as it
				// is.
				if(obj != null)
				{
					CardDetail.CloseDefault();
					CardDetail.OnPushCardDetailOn(obj.CardObj);
				}
			}
		};

		if (dir.x >= FLICK_MARGIN)
		{
			move(true);
		}
		else if (dir.x <= -FLICK_MARGIN)
		{
			condition = idx => idx >= Cards.CountKind - 1;
			load = NextPage;
			nextIdxAfterLoad = () => 0;
			nextIdxWithoutLoad = idx => idx + 1;
			modifyCardIdxFunc = idx => idx - 1;
			move(false);
		}
	}
	#endregion

	#region Filter and tabs
	/// <summary>
	/// Invoked from sorting dialog
	/// </summary>
	public void SwitchFilter ()
	{
		// NONE skips the slide-in, so a filter change redraws in place; FetchCards keeps the page
		// that holds the cards now shown.
		m_SlideType = SlideType.NONE;
		isAbleTapWhenLoading = false;
		updateDestructDict();
		FetchCards(null);
	}
	/// <summary>
	/// 「クラフトへ」ボタンをタップした時の挙動
	/// </summary>
	private void GotoCardCraft()
	{
		// Ignored while already on the tab or while a load runs, so a tab switch never overlaps a
		// page load.
		if (IsCraft == true) return;
		if (IsLoading == true) return;

		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
		BtnCardList.normalSprite = BtnCardList.disabledSprite;
		BtnCardCraft.normalSprite = BtnCardCraft.pressedSprite;
		IsCraft = true;
		SwitchFilter();
	}

	/// <summary>
	/// 「カードリストへ」ボタンをタップした時の挙動
	/// </summary>
	private void GotoCardList()
	{
		if (IsCraft == false) return;
		if (IsLoading == true) return;

		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
		BtnCardCraft.normalSprite = BtnCardCraft.disabledSprite;
		BtnCardList.normalSprite = BtnCardList.pressedSprite;
		IsCraft = false;
		SwitchFilter();
	}

	void CloseSellAllDialog()
	{
		SellAll.SetActive(false);
	}
	#endregion

	#region Destruct Cards

	private void OpenSelectDestructMode()
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
		updateDestructDict();

		// The destruct-mode view gets whether any surplus exists; its first callback goes to the
		// CardDestruct scene, and its second opens the sell-all dialog here.
		bool isActive = DestructDict.Count > 0;

		DialogBase dia = UIManager.GetInstance().CreateDialogClose();
		dia.SetSize(DialogBase.Size.S);
		dia.SetTitleLabel(Data.SystemText.Get("Dia_CardList_004_Title"));
		dia.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);

		GameObject obj = GameObject.Instantiate(_prefabSelectDestructDialog.gameObject);
		dia.SetObj(obj);

		// 初期化
		obj.GetComponent<SelectDestructModeView>().Init(
			isActive,
			// 切り替える時
			delegate() {
				// クラフト
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.CardDestruct, null);
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
				dia.Close();
			},
			// ダイアログで処理を行う
			delegate() {
				// ダイアログで処理を行う
				OpenSellAllDialog();
				dia.Close();
			}
		);
	}

	void OpenSellAllDialog()
	{
		SystemText systemText = Data.SystemText;

		DialogBase dia = UIManager.GetInstance().CreateDialogClose();
		dia.SetSize(DialogBase.Size.M);
		dia.SetTitleLabel(systemText.Get("Card_0065"));
		dia.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
		dia.SetButtonText(systemText.Get("Dia_CardList_001_Button"));


		// The counts are computed before the SellAll template is copied, so the copy carries the
		// filled-in labels.
		UpdateSellAllDialog();

		GameObject obj = GameObject.Instantiate(SellAll) as GameObject;
		obj.SetActive(true);
		dia.SetObj(obj);

		// The red button starts the sale; cancel and close both hide the template object again.
		dia.onPushButton1 = delegate()
        {
			StartDestructAll();
		};

		dia.onPushButton2 = delegate()
        {
			SellAll.SetActive(false);
			dia.CloseWithoutSelect();
		};

		dia.OnClose = delegate()
		{
			SellAll.SetActive(false);
		};
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
	}
	#endregion

	#region UI update
	void updateDestructDict()
	{
		if (DestructDict == null)
		{
			DestructDict = new Dictionary<string, string>();
		}
		else
		{
			DestructDict.Clear();
		}

		// 余剰分カード数チェック用データをクリア
		surplusList.Clear();

		// Ids of all user owned cards
		IList<int> allOwnedCardId = GameMgr.GetIns().GetDataMgrIns().GetUserOwnCardData().Keys.ToList();
		CardMaster obj = CardMaster.GetInstance();
		var favoriteList = GameMgr.GetIns().GetDataMgrIns().FavoriteCardList;

		for (int i=0, iRange=allOwnedCardId.Count; i<iRange; i++) {

			int cardId = allOwnedCardId[i];
			int orignNum = GameMgr.GetIns().GetDataMgrIns().GetUserOwnCardData()[cardId];
			CardMaster.CardParameter data = obj.GetCardParameterFromId(cardId);
			// パラメータは同じかどうか
			bool paramSame = ((data.UseRedEther == 0) && (data.GetRedEther == 0));
			// レアリティ
			int rarity = data.Rarity;

			// 3枚を潰す
			if (3 < orignNum && data.IsFoil == false && paramSame == false && favoriteList.Contains(cardId) == false) {
				int destructNum = orignNum - 3;
				string s = destructNum + ",";
				s += orignNum;
				DestructDict.Add(cardId + "", s);

				// 余剰分カード数チェック用データを設定
				surplusList._cardCount[rarity -1]    += destructNum;
				surplusList._redEtherCount[rarity-1] += destructNum * data.GetRedEther;
			}
		}
		allOwnedCardId = null;
	}

	void UpdateSellAllDialog()
	{
		StartCoroutine(assetSetting());

		updateDestructDict();
		// The snapshot and pre-sale ether are what OnDestuctAllFinish shows after the sale.
		surplusListSave.CopyFrom(surplusList);
		_redCountBeforeSurplusSell = PlayerStaticData.UserRedEtherCount;

		SystemText systemText = Data.SystemText;

		/* レッドエーテル枚数 */
		int surplusRedEtherCount = SurplusCardSellDialogReallityLabelSet(SellAllDialogObjs, surplusList);
		// Label 0 shows the ether gained, label 1 the current amount, and label 2 their sum; for
		// example, 1000 owned plus 250 from surplus shows 1250.
		LabelsValueSell[0].text = systemText.Get("Card_0079", surplusRedEtherCount.ToString());
		LabelsValueSell[1].text = PlayerStaticData.UserRedEtherCount.ToString();
		LabelsValueSell[2].text = systemText.Get("Card_0094", (PlayerStaticData.UserRedEtherCount + surplusRedEtherCount).ToString());
	}

	int SurplusCardSellDialogReallityLabelSet(NguiObjs[] objs, SurplusList surpluseList)
	{
		var systemText = Data.SystemText;

		// 表示するデータを設定
		var total = 0;
		for (int i=0, iRange=RARITY_COUNT; i<iRange; ++i) {
			// Rows are filled from the highest rarity down: row 0 shows rarity 4 from array index
			// 3. The returned total is the sum over all four rarities.
			objs[i].labels[0].text = systemText.Get("Card_Rarity_000" + (RARITY_COUNT-i));
			objs[i].labels[1].text = systemText.Get("Card_0047", surpluseList._cardCount[RARITY_COUNT-1-i].ToString());
			objs[i].labels[2].text = systemText.Get("Card_0095", surpluseList._redEtherCount[RARITY_COUNT-1-i].ToString());
			total += surpluseList._redEtherCount[i];
		}
		return total;
	}

	void StartDestructAll()
	{
		// 錬成する
		CardMake obj = this.gameObject.GetComponent<CardMake>();
		obj.OnCardSellId = delegate(int cardId) {
			if (AllCardObjDict.ContainsKey(cardId))
			{
				AllCardObjDict[cardId].labels[5].text = GameMgr.GetIns().GetDataMgrIns().GetUserOwnCardData()[cardId].ToString();
			}
		};

		// コールバック
		obj.OnClose = delegate() {
			UpdateRedEther();
			updateDestructDict();
			UpdateCardNum();
		};

		// 実行
		obj.StartDestructAll(DestructDict, OnDestuctAllFinish);

		SellAll.SetActive(false);
	}

	void OnDestuctAllFinish()
	{
		SystemText systemText = Data.SystemText;

		DialogBase dia = UIManager.GetInstance().CreateDialogClose();
		dia.SetSize(DialogBase.Size.M);
		dia.SetTitleLabel(systemText.Get("Card_0152"));
		dia.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

		// 余剰分売却演出表示設定
		_sellSurplusDialogLabel.text = systemText.Get("Card_0153");
		// Uses surplusListSave and _redCountBeforeSurplusSell, both taken before the sale, for the
		// before figures; the after figure is read now.
		SurplusCardSellDialogReallityLabelSet(_sellSurpluseClassLabel,surplusListSave);
		_sellSurpluseBeforeCount.text = _redCountBeforeSurplusSell.ToString();
		_sellSurpluseAfterCount.text =  systemText.Get("Card_0094", PlayerStaticData.UserRedEtherCount.ToString());

		GameObject obj = GameObject.Instantiate(_sellSurplusCardResultDialog) as GameObject;
		obj.SetActive(true);
		dia.SetObj(obj);
	}

	/// <summary> Returns true if count of any card has changed. </summary>
	bool UpdateCardNum ()
	{
		bool changed = false;
		// Every card is updated; the loop does not stop at the first change. The return value only
		// says whether any count differed.
		for (int i=0, iRange=Cards.CountKind; i<iRange; i++)
		{
			CardObject card = Cards.FindWithIndex(i);
			bool isNumChanged = UpdateCardNum(card);
			if (!changed && isNumChanged) changed = true;
		}
		return changed;
	}

	bool UpdateCardNum(CardObject card)
	{
		int dataStoredNum = 0;
		// TryGetValue leaves 0 for cards the user does not own, so craft-tab entries for unowned
		// cards get a count of zero.
		GameMgr.GetIns().GetDataMgrIns().GetUserOwnCardData().TryGetValue(card.ids, out dataStoredNum);
		bool changed = card.cardNum != dataStoredNum;
		card.cardNum = dataStoredNum;

		SetCardNum(card.CardObj, dataStoredNum);

		return changed;
	}

	void SetCardNum (GameObject card, int num)
	{
		var handler = card.GetComponent<CardListTemplate>();
		if (handler == null) return;

		handler.SetNum (num);
		// In the craft tab, unowned cards are grayed out and their count is hidden; in the list
		// tab, cards always use normal shaders.
		if (IsCraft)
		{
			if (num > 0)
		 	{
				handler.AttachShaders();
				handler.ShowNum();
			}
			else
			{
				handler.AttachGrayShader();
				handler.HideNum();
			}
		}
		else
		{
			handler.AttachShaders();
		}
	}
	#endregion

	#region Utility Callbacks
	/// <summary>
	/// フリックとスクロールでページ送りできるようにする
	/// </summary>
	void SetObjectAsFlicker (GameObject o)
	{
		// A drag to the right of at least 70 turns back a page and a drag to the left turns
		// forward; a positive scroll turns back and any other value, zero included, turns forward.
		UIEventListener.Get(o).onDrag = delegate(GameObject g, Vector2 d) {
			if (d.x >= FLICK_MARGIN)
			{
				OnPreviousPage(o);
			}
			else if (d.x <= -FLICK_MARGIN)
			{
				OnNextPage(o);
			}
		};

		UIEventListener.Get(o).onScroll = delegate(GameObject g, float f) {
			if (f > 0)
			{
				OnPreviousPage(o);
			}
			else
			{
				OnNextPage(o);
			}
		};
	}
	#endregion
	
	#region Load Cards
	public static void StartWithCraft(GameObject o)
	{
		CardAllListUI ui = o.GetComponent<CardAllListUI>();
		// Must run before the screen opens, since onOpen reads StartWithCraftTab and then resets
		// it.
		ui.StartWithCraftTab = true;
	}

    void StartPageLoading(System.Action onFinish=null)
	{
		// ロード中フラグを設定
		IsLoading = true;
    	GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_DECK_CARD_MOVE_OUT);
    	GameMgr.GetIns().GetSoundMgrIns().StopSe(Se.TYPE.SYS_CARDLIST_REVERSE, 0.0f);

		LoadCards (PageIndex, onFinish);
	}

	/// <summary> 所持 エーテルの表示更新（ページ初期化時に実行） </summary>
	void UpdateRedEther ()
	{
		RedEtherLabel.text = PlayerStaticData.UserRedEtherCount.ToString();
	}

	/// <summary>
	/// 指定したページのカードをロードする。
	/// </summary>
	/// <param name="page">ページ番号 0,1,2 ...</param>
	void LoadCards (int page, System.Action onFinish=null, bool ignoreFilterCache = false)
    {
		var filtered = GetFilteringIDList(ignoreFilterCache);
		// Integer division gives the last zero-based page: 33 ids give (33 - 1) / 16 = 2, so pages
		// 0 to 2. Zero ids give -1 / 16 = 0, since C# truncates toward zero.
		MaxPageIndex = (filtered.Count - 1) / CardNumPerPage;
		IsLoading = true;
		PageIndex = page;

		var current = filtered
			.Skip(page * CardNumPerPage)
			.Take(CardNumPerPage).ToList();

		// OnCreateSleeve is passed to CreateCards as a callback, and on completion OnCreateCard
		// clears IsLoading before the caller's onFinish runs.
		Cards.CreateCards(current, true, true, OnCreateSleeve, () => {
				OnCreateCard();	//これでfalseになる
				onFinish.Call();
			}
		);
	}

	void FetchCards(System.Action onFinish=null)
	{
		LoadCards(FindCurrentPage(), onFinish);
	}

	/// <summary>
	/// 現在表示中のカードを含むページを探す。
	/// </summary>
	private int FindCurrentPage()
	{
		// Scans pages from 0 and returns the first page holding any id currently loaded in Cards.
		// If none is found, or nothing is loaded, it returns page 0.
		if (Cards == null || Cards.CountKind == 0)
			return 0;
		
		var filtered = GetFilteringIDList();
		int max = filtered.Count;
		MaxPageIndex = (filtered.Count - 1) / CardNumPerPage;
		int page = 0;
		bool found = false;
		bool end = false;
		var tmp = new List<int>();
		for(page = 0; ; page++) {
			tmp.Clear();
			for (int i=0; i < CardNumPerPage; i++) {
				int idx = page * CardNumPerPage + i;
				if(max <= idx) {
					end = true;
					break;
				}
				
				tmp.Add(filtered[idx]);
				for (int n2=0; n2 < Cards.CountKind; n2++) {
					found = found || Cards.FindWithIndex(n2).ids == filtered[idx];
				}
			}
			if (found) break;
			if (end) break;
		}
		
		if (found)
		{
			return page;
		}
		else
		{
			return 0;
		}
	}
	
	List<int> GetFilteringIDList(bool ignoreCache = false)
	{
		var filter = new UIBase_CardManager.FilterParameter();
		filter.Craftable = 1;
		filter.Own = IsCraft ? 0 : 1;
		// Craftable is always 1; the craft tab drops the owned-only condition by setting Own to 0.
		// The search word comes from the input, and SetSearchKeyword keeps the cancel button and
		// cache word in step.
		filter.Word = _searchInput.value;

		SetSearchKeyword(filter.Word);
		filter = _filter.GetFilterParameter(filter);

		// The cached list is reused only when one exists, the caller did not ask to bypass it, and
		// the new parameters compare equal to the last ones under FilterParameter's != operator.
		if (_filteringIdList != null && (ignoreCache || filter != _lastFilterParam) == false)
		{
			return _filteringIdList;
		}
		else
		{
			_lastFilterParam = filter;
			_filteringIdList = UIManager.GetInstance().getUIBase_CardManager().SelectAllCardIDInConditionMask(filter).ToList();
			return _filteringIdList;
		}
	}
	#endregion

	#region Callbacks for asset setting
	/// <summary>
	/// カードパラメータから、シート生成（カードロード完了したとき実行される）.
	/// </summary>
	void OnCreateSleeve ()
    {
		// Page text is one-based: PageIndex 0 with MaxPageIndex 2 shows 1 and 3; that case enables
		// only the next button and shows the previous button's grayed-out copy.
		PageLabel.text = Data.SystemText.Get("Card_0053", (PageIndex + 1).ToString(), (MaxPageIndex + 1).ToString());

		bool hasNext = (PageIndex + 1 <= MaxPageIndex);
		bool hasPrev = (PageIndex - 1 >= 0);
		BtnNextPage.gameObject.SetActive(hasNext);
		BtnPrevPage.gameObject.SetActive(hasPrev);
		BtnNextPageGrayout.gameObject.SetActive(!hasNext);
		BtnPrevPageGrayout.gameObject.SetActive(!hasPrev);
		NoCardLabel.gameObject.SetActive(Cards.CountKind <= 0);

		//コマ数が減ることがあるため、（GONE状態のコマが残ることを防ぐため）常に再配置。
		RepositionAllList ();
		// Slide-in runs only for page turns; filter switches and setup set NONE and redraw in
		// place.
		if (m_SlideType != SlideType.NONE)
		{
			StartCoroutine(CardAreaMoveIn(null));
		}
	}

	/// <summary>
	/// カードウィジェット生成.
	/// </summary>
	void OnCreateCard()
	{
		UpdateCardNum ();
		RepositionAllList(true);

		//ロード終了フラグ
		IsLoading = false;
		//ボタン押下フラグ
		if (_isSlideEnd) m_SlideType = SlideType.NONE;
	}

	/// <summary>
	/// カード一枚毎の生成処理
	/// </summary>
	void OnCreateEachCard(CardObject card)
	{
		BoxCollider collider = card.CardObj.AddComponent<BoxCollider>();
		UITexture texture = card.CardObj.GetComponent<UITexture>();
		// The collider matches the card texture's size with depth 1, so NGUI can deliver clicks
		// and drags to the card itself.
		Vector3 size = (Vector3)texture.localSize;
		size.z = 1f;
		collider.size = size;
		SetObjectAsFlicker(card.CardObj);

		// Callback for card detail
		UIEventListener.Get(card.CardObj).onClick = delegate(GameObject g) {
			CardDetail.OnPushCardDetailOn(g);
			// The index is read at tap time from the pool, so it matches the card's current
			// position in Cards.
			_detailCardIndex = Cards.IndexOf(card);
		};

		card.ResetMaterial();
		UpdateCardNum(card);
	}
	#endregion

	/// <summary>
	/// 検索ワードを適用する
	/// </summary>
	void SearchApply (string word)
	{
		SetSearchKeyword(word);
		SwitchFilter();
	}

	void SetSearchKeyword (string word)
	{
		// No-op for an unchanged word, so the repeated calls from GetFilteringIDList do not steal
		// focus from the input.
		if (word == _lastFilterWord) return;

		_searchInput.RemoveFocus();
		_searchCancelButton.gameObject.SetActive(word.Length > 0);
		_searchInput.value = word;
		_lastFilterWord = word;
	}

	private void OnConvertedPremiumCard(Wizard.CardMaster.CardParameter cardData)
	{
		// すべて、カード一覧ロード要求（メリットに数えづらいが、変換直後に前後のカード詳細へ移動できる）
		LoadCards(PageIndex, null, true);

		// 基本、次のカード詳細に移動する Index加算
		var orgContains = _filteringIdList.Contains(cardData.CardId);
		var foilContains = _filteringIdList.Contains(cardData.FoilCardId);
		if (orgContains && foilContains)
		{
			// { 通常カード > プレカー } 次へ移動
			++_detailCardIndex;
		}
		else if (orgContains)
		{
			// { 通常カード存在、 プレカー不在 } 次へ移動
			++_detailCardIndex;
			// ただしプレカーをリロードしておく （ドラッグで戻った時にプレカーが表示されるように）
			_isReloadCards = true;
		}
		else
		{
			//（ありえない操作） { 通常カード不在、プレカー存在 } その場に残る
			if (foilContains == false)
			{
				//（ありえない操作） { 通常カード不在、プレカー不在 } 逆に移動
				_isReloadCards = true;
			}
		}

		// Index調整
		if (_detailCardIndex >= Cards.CountKind)
		{
			// 次ページへ　この場合リロードを行う
			_detailCardIndex = 0;
			LoadCards(++PageIndex);
		}
	}

    /// <summary>
    /// レアリティ別剰余分カード数、剰余分レッドエーテル数を格納する為の定義
    /// </summary>
    private class SurplusList
    {
        /// <summary>
        /// Index is rarity minus one; Clear zeroes both arrays, and CopyFrom copies values element
        /// by element so the snapshot does not share arrays with the source.
        /// </summary>
        public int[] _cardCount    = new int[RARITY_COUNT]; // 剰余分カード数格納用 レアリティ1=>0　2=>1　3=>2 4=>3
        public int[] _redEtherCount = new int[RARITY_COUNT]; // 剰余分レッドエーテル数格納用 レアリティ1=>0　2=>1　3=>2 4=>3

        /// <summary>
        /// 剰余分カード数、剰余分レッドエーテル数をリセットする処
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < RARITY_COUNT; i++)
            {
                _cardCount[i]    = 0;
                _redEtherCount[i] = 0;
            }
        }

        /// <summary>
        /// src の剰余分カード数、剰余分レッドエーテル数を元シットにコピーする
        /// </summary>
        public void CopyFrom(SurplusList src)
        {
            for (int i = 0; i < RARITY_COUNT; i++)
            {
                _cardCount[i]    = src._cardCount[i];
                _redEtherCount[i] = src._redEtherCount[i];
            }
        }
    }
}
