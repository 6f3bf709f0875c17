/*
 * Runs a shop page where the player buys card sleeves, grouped by series and chosen with a
 * drumroll scroller. On open, the page refreshes the sleeve and emblem data and then fetches
 * purchase info. It loads one logo per series, builds the drumroll, and selects either the
 * last-bought series or index 0. Selecting a series loads the reward images for all of its
 * products and keeps up to four series cached, evicting the one selected least often. A buy goes
 * through a means dialog, a cost check and a confirmation, then a guarded request; the purchase
 * info is then refetched and the view is patched or rebuilt.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using Wizard;
using Wizard.Scripts.Network.Data.TaskData.SleevePurchase;
using UnityEngine;

public class CardSleevePurchasePage : UIBase
{
    /// <summary>
    /// Caps how many series keep their reward images loaded, and is also the number of plate
    /// instances the wrap content recycles.
    /// </summary>
    private const int MAX_SERIES_CACHE_NUM = 4;
    private const int PRODUCT_PLATE_NUM = 4;
    private readonly int DEFAULT_INDEX = 0;

    [SerializeField] private UITexture BGTexture;

    [SerializeField] private UITexture           TitleLogoTexture;
    [SerializeField] private UILabel _labelIntroduction;

    [SerializeField] private UIScrollView     SleeveScrollView;
    [SerializeField] private UIWrapContent    _wrapContent;
    [SerializeField] private GameObject       SleevePlateTemplate;
    [SerializeField] private GameObject       SleevePurchaseDialog;

    [SerializeField] private Wizard.PurchaseConfirm _PrefabDialogPurchaseConfirm = null;
    [SerializeField] private Wizard.CardSleeveDetailWindow _PrefabDialogSleeveDetail = null;

    [SerializeField] private DrumrollScrollManager m_drumrollManager;
    private SleeveSeriesPurchaseInfo _selectSeriesInfo = null;
    /// <summary>
    /// Parallel to _cacheRefCountList: index i of both lists describes the same cached series. The
    /// count goes up on each reselection and never goes down, so eviction drops the least-selected
    /// series.
    /// </summary>
    private List<int>                 _cacheSeriesIdList = null;
    private List<int>                 _cacheRefCountList = null;
    private List<Texture>             _seriesImageList   = new List<Texture>();
    /// <summary>
    /// Holds the reward image paths loaded for cached series. A path shared by two series appears
    /// once per series.
    /// </summary>
    private List<string>              _cacheResourceList = null;
    private CardSleevePlate _selectPlate               = null;
    private SleeveProductInfo _purchaseProductInfo     = null;
    /// <summary>
    /// Logo asset paths. It is created in onOpen and must exist before loadSeriesImages appends to
    /// it; onClose releases it.
    /// </summary>
    private List<string>      _loadedResourceList      = null;

    /// <summary>
    /// A non-null dialog field means that dialog is treated as open, and each create method returns
    /// early instead of opening a second one.
    /// </summary>
    private DialogBase _dialogPurchaseConfirm = null;
    private DialogBase _dialogSelectBuyMeans  = null;
    private DialogBase _dialogProductDetail   = null;
    private DialogBase _dialogCrystalShortage = null;

    /// <summary>
    /// True while a buy request is in flight. The success, failure and result-error callbacks each
    /// clear it.
    /// </summary>
    private bool _isBuyConnect = false;

    public override void onFirstStart()
    {
        if (_cacheSeriesIdList == null)
        {
            _cacheSeriesIdList = new List<int>(MAX_SERIES_CACHE_NUM);
        }

        if (_cacheRefCountList == null)
        {
            _cacheRefCountList = new List<int>(MAX_SERIES_CACHE_NUM);
        }

        if (_cacheResourceList == null)
        {
            _cacheResourceList = new List<string>();
        }

        // Four plates are enough because the wrap content rebinds them to real indices as the list
        // scrolls, whatever the product count.
        for (var i = 0; i < MAX_SERIES_CACHE_NUM; ++i)
        {
            NGUITools.AddChild(_wrapContent.gameObject, SleevePlateTemplate);
        }

        // minIndex 0, with maxIndex set per series in ResetSleeveScroll, bounds the real indices
        // passed to _OnInitializeItem.
        _wrapContent.onInitializeItem = _OnInitializeItem;
        _wrapContent.minIndex = 0;

        IsShowFooterMenu = true;

        BGTexture.gameObject.layer = LayerMask.NameToLayer("FrontUI");

        base.onFirstStart();

        //topbar戻るボタンをショップに飛ばす
        var text = Data.SystemText;
        UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
        param.MyPageMenuIndex = (int) MyPageUINew.ButtonAction.ACTION_SHOP;
        param.IsCutCardMotion = true;
        param.OnFinishChangeView = () =>
        {
            MyPageUINew myPageUINew = MyPageUINew.GetInstance();
            myPageUINew.GoToShopSupply();
            return;
        };
        var top = UIManager.GetInstance().CreateTopBar(this.gameObject, text.Get("Shop_0002"), UIManager.ViewScene.MyPage, true, param);
        top.layer = LayerMask.NameToLayer("MyPage");

        // The template is hidden only after its clones are made, so the clones start active and
        // only they show.
        SleevePlateTemplate.SetActive(false);
    }

    /// <summary>
    /// The callback receives only a result code; the fetched data is read afterwards from
    /// Data.SleevePurchaseInfo.
    /// </summary>
    private void StartGetSleeveInfo(System.Action<NetworkTask.ResultCode> callbackOnSuccess)
    {
        SleevePurchaseInfoTask nc = new SleevePurchaseInfoTask();
        nc.SetParameter();
        StartCoroutine(
            NetworkManager.Connect(nc, callbackOnSuccess));
    }

    /// <summary>
    /// The result code is ignored, so logos are loaded from whatever Data.SleevePurchaseInfo now
    /// holds.
    /// </summary>
    private void OnSleeveInfoRequestFinished(NetworkTask.ResultCode error)
    {
        StartCoroutine(loadSeriesImages(() =>
        {
            // With no series, no series is ever selected, so _selectSeriesInfo stays null and
            // _OnInitializeItem leaves the plates untouched.
            if (_seriesImageList.Count <= 0)
            {
                UIManager.GetInstance().OnReadyViewScene();
                return;
            }
            // Example: if the saved id matches seriesList[2], the drumroll opens at index 2. An id
            // that is no longer listed gives -1, which falls back to 0.
            int lastSeriesId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_PURCHASE_SLEEVE_SERIES_ID);
            int seriesIndex = Data.SleevePurchaseInfo.seriesList.FindIndex(
                data =>
                {
                    return data.series_id == lastSeriesId;
                });
            if (seriesIndex < 0)
            {
                seriesIndex = DEFAULT_INDEX;
            }
            // Scrolling calls the one-argument onSelectSeries. The completion callback selects the
            // start series and marks the scene ready only after its reward images have loaded.
            StartCoroutine(m_drumrollManager.CreateDrumrollScroll_Coroutine(_seriesImageList, seriesIndex, onSelectSeries,
                () =>
                {
                    onSelectSeries(seriesIndex, () =>
                        {
                            UIManager.GetInstance().OnReadyViewScene();
                        }
                    );
                }));
        }));
    }
    /// <summary>
    /// Builds one logo path per series in list order and loads them as a group. It records the
    /// paths for release, then resolves the textures in the same order, so _seriesImageList[i]
    /// always belongs to seriesList[i].
    /// </summary>
    private IEnumerator loadSeriesImages(System.Action callBack = null)
    {
        List<string> assetList = new List<string>();
        var seriesList = Data.SleevePurchaseInfo.seriesList;
        var seriesMasterDic = Data.Master.SleeveSeriesIdDic;
        for (var i = 0; i < seriesList.Count; ++i)
        {
            assetList.Add(ResourcesManager.GetAssetTypePath(seriesMasterDic[seriesList[i].series_id].logoImageName, ResourcesManager.AssetLoadPathType.ShopSleeve, false));
        }

        yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(assetList));
        _loadedResourceList.AddRange(assetList);

        // Cleared so that a rerun after a purchase replaces the logos rather than appending to
        // them.
        _seriesImageList.Clear();
        for (var i = 0; i < seriesList.Count; ++i)
        {
            Texture itemImage = ResourcesManager.LoadObject(
                ResourcesManager.GetAssetTypePath(seriesMasterDic[seriesList[i].series_id].logoImageName,
                                                  ResourcesManager.AssetLoadPathType.ShopSleeve, true),
                isCache: true) as Texture;
            _seriesImageList.Add(itemImage);
        }

        callBack.Call();
    }

    private void BackToMyPage()
    {
        UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
        param.NotWait();
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
    }

    protected override void onOpen()
    {
        base.onOpen();
        _loadedResourceList = new List<string>();
        StartCoroutine(ReloadSleeveAndEmblem());
    }

    /// <summary>
    /// The three requests run strictly in sequence, each waiting for the previous one, and the
    /// purchase info comes last.
    /// </summary>
    private IEnumerator ReloadSleeveAndEmblem()
    {
        SleeveListTask sleeveTask = new SleeveListTask();
        yield return StartCoroutine(NetworkManager.Connect(sleeveTask));

        EmblemInfoTask emblemTask = new EmblemInfoTask();
        yield return StartCoroutine(NetworkManager.Connect(emblemTask));

        StartGetSleeveInfo(OnSleeveInfoRequestFinished);
    }

    protected override void onClose()
    {
        // The reward cache is released first, then the logos. Setting the list to null stops a
        // second close from releasing the logos twice.
        AllDeleteCacheSeries();
        if (_loadedResourceList != null)
        {
            ResourcesManager.RemoveAssetGroup(_loadedResourceList);
            _loadedResourceList = null;
        }
        base.onClose();
    }

    public override void assetBundleEnd()
    {
        StartCoroutine(WaitForSetup());
        base.assetBundleEnd();
    }

    /// <summary>
    /// Only waits until the global load flag is set; nothing runs after the loop.
    /// </summary>
    private IEnumerator WaitForSetup()
    {
        while (!Global.IS_LOAD_ALLDONE)
        {
            yield return null;
        }
    }

    //スクロール時の仕様
    #region //プロダクトデータ更新&キャッシュ
    //seriesIndexッは、seriesリストのIndexを指定する
    private void onSelectSeries(int seriesIndex)
    {
        onSelectSeries(seriesIndex, null);
    }
    /// <summary>
    /// The logo and introduction change at once. On a cache hit the scroll resets synchronously. On
    /// a miss, the reward images of every product are loaded first, and only then does the scroll
    /// reset and the series enter the cache.
    /// </summary>
    private void onSelectSeries(int seriesIndex, System.Action onFinish)
    {
        _selectSeriesInfo = Data.SleevePurchaseInfo.seriesList[seriesIndex];
        TitleLogoTexture.mainTexture = _seriesImageList[seriesIndex];

        _labelIntroduction.text = Data.Master.SleeveSeriesIdDic[_selectSeriesInfo.series_id].introduction;

        int index = _cacheSeriesIdList.IndexOf(_selectSeriesInfo.series_id);
        if (index != -1)
        {
            _cacheRefCountList[index]++;
            ResetSleeveScroll(_selectSeriesInfo.productList.Count);
            onFinish.Call();
            return;
        }

        //新しく作る
        if (_cacheSeriesIdList.Count >= MAX_SERIES_CACHE_NUM)
        {
            // Finds the lowest count; the strict comparison keeps the earliest index on ties.
            // Example: counts [3,1,1,5] evict index 1.
            int minValue = _cacheRefCountList[0];
            int deleteCacheIndex = 0;
            for (var i = 1; i < _cacheRefCountList.Count; ++i)
            {
                if (minValue > _cacheRefCountList[i])
                {
                    minValue = _cacheRefCountList[i];
                    deleteCacheIndex = i;
                }
            }
            DeleteCacheSeriesByCashIndex(deleteCacheIndex);
        }
        List<ShopCommonRewardInfo> listRewardInfo = new List<ShopCommonRewardInfo>();
        _selectSeriesInfo.productList.ForEach(s =>
            {
                listRewardInfo.AddRange(s.rewardInfoList);
            });
        StartCoroutine(loadRewards(listRewardInfo, () =>
        {
            ResetSleeveScroll(_selectSeriesInfo.productList.Count);
            // The series is recorded only when loading ends, so it counts as uncached while its
            // images are still loading.
            _cacheSeriesIdList.Add(_selectSeriesInfo.series_id);
            _cacheRefCountList.Add(1);
            onFinish.Call();
        }));
    }
    /// <summary>
    /// Rebuilds the series' reward paths from the current purchase info. If the series is no longer
    /// listed, nothing is released, but its cache entries are still dropped.
    /// </summary>
    private void DeleteCacheSeriesByCashIndex(int cacheIndex)
    {
        List<string> listResource = new List<string>();
        SleeveSeriesPurchaseInfo info = Data.SleevePurchaseInfo.seriesList.Find(m => { return m.series_id == _cacheSeriesIdList[cacheIndex]; });
        if (info != null)
        {
            info.productList.ForEach(product =>
                {
                    for (var i = 0; i < product.rewardInfoList.Count; ++i)
                    {
                        listResource.Add(ShopCommonUtility.GetRewardImagePath(product.rewardInfoList[i]));
                    }
                });
        }
        ResourcesManager.RemoveAssetGroup(listResource);
        _cacheSeriesIdList.RemoveAt(cacheIndex);
        _cacheRefCountList.RemoveAt(cacheIndex);
        for (var i = 0; i < listResource.Count; ++i)
        {
            // List.Remove drops only the first match, so a path still counted for another cached
            // series stays in the list.
            _cacheResourceList.Remove(listResource[i]);
        }
    }

    private void AllDeleteCacheSeries()
    {
        ResourcesManager.RemoveAssetGroup(_cacheResourceList);
        _cacheSeriesIdList.Clear();
        _cacheRefCountList.Clear();
        _cacheResourceList.Clear();
    }

    /// <summary>
    /// A blocking loading indicator covers the group load, and the paths are recorded only after
    /// the load finishes.
    /// </summary>
    private IEnumerator loadRewards(List<ShopCommonRewardInfo> listRewardInfo, System.Action callBack = null)
    {
        UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
        List<string> listResource = new List<string>();
        for (var i = 0; i < listRewardInfo.Count; ++i)
        {
            listResource.Add(ShopCommonUtility.GetRewardImagePath(listRewardInfo[i]));
        }

        yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(listResource));
        UIManager.GetInstance().closeInSceneCenterLoading(true);

        for (var i = 0; i < listResource.Count; ++i)
        {
            _cacheResourceList.Add(listResource[i]);
        }
        callBack.Call();
    }


    #endregion

    //表示データ設定
    #region
    private void ResetSleeveScroll(int productCount)
    {
        // Example: 6 products give real indices 0 to 5; 0 products give maxIndex -1.
        _wrapContent.maxIndex = productCount - 1;
        // Re-sorting, resetting the scroll position and wrapping make every plate rebind to the
        // new series from the start.
        _wrapContent.SortBasedOnScrollMovement();
        SleeveScrollView.ResetPosition();
        _wrapContent.WrapContent();
    }

    /// <summary>
    /// Called by the wrap content and directly by _ReloadSleeveInfo. An index outside the product
    /// list hides the plate. wrapIndex is not read.
    /// </summary>
    private void _OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (_selectSeriesInfo == null)
        {
            return;
        }
        if (realIndex >= _selectSeriesInfo.productList.Count || realIndex < 0)
        {
            go.SetActive(false);
            return;
        }
        go.SetActive(true);
        CardSleevePlate plate = go.GetComponent<CardSleevePlate>();
        // The EventDelegate finds onPushBuyButton by its name, so renaming that method breaks the
        // buy button.
        var eventPushBuy = new EventDelegate(this, "onPushBuyButton");
        eventPushBuy.parameters[0].value = plate;
        plate.SetData(_selectSeriesInfo.productList[realIndex], eventPushBuy, () =>
        {
            _onTapSleeveImage(plate);
        });
    }

    private void _onTapSleeveImage(CardSleevePlate sleevePlate)
    {
        if (_dialogProductDetail != null)
        {
            return;
        }
        _dialogProductDetail = UIManager.GetInstance().CreateDialogClose(false);
        _dialogProductDetail.SetSize(DialogBase.Size.M);
        _dialogProductDetail.SetTitleLabel(Data.SystemText.Get("Dia_BuySleeve_003_Title"));
        _dialogProductDetail.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
        // The detail window is made from the prefab and handed to the dialog as its content.
        CardSleeveDetailWindow window = GameObject.Instantiate<CardSleeveDetailWindow>(_PrefabDialogSleeveDetail).GetComponent<CardSleeveDetailWindow>();
        _dialogProductDetail.SetObj(window.gameObject);
        window.SetData(sleevePlate.ProductInfo);
    }
    #endregion

    //シースプラットでの購入ボタン--->購入選択画面へ
    private void onPushBuyButton(CardSleevePlate sleevePlate)
    {
        _selectPlate = sleevePlate;
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        createSleeveSelectBuyMeansDialog(sleevePlate.ProductInfo);
    }

    #region

    /// <summary>
    /// A free product gets an OK button that buys at once with the free sales type. Otherwise the
    /// dialog has no buttons, and the embedded content calls createPurchaseConfirmDialog with the
    /// chosen cost type.
    /// </summary>
    private void createSleeveSelectBuyMeansDialog(SleeveProductInfo productInfo)
    {
        if (_dialogSelectBuyMeans != null)
        {
            return;
        }

        _dialogSelectBuyMeans = UIManager.GetInstance().CreateDialogClose(false);
        _dialogSelectBuyMeans.SetSize(DialogBase.Size.M);
        _dialogSelectBuyMeans.SetTitleLabel(Data.SystemText.Get("Dia_BuySleeve_001_Title"));
        _dialogSelectBuyMeans.SetReturnMsg();
        if (productInfo.saleInfo.isFree)
        {
            _dialogSelectBuyMeans.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            _dialogSelectBuyMeans.SetButtonText(Data.SystemText.Get("Shop_0082"));
            _dialogSelectBuyMeans.onPushButton1 = () =>
            {
                StartBuySleeve(ShopCommonUtility.SalesType.free, productInfo);
            };
        }
        else
        {
            _dialogSelectBuyMeans.SetButtonLayout(DialogBase.ButtonLayout.NONE);
        }
        CardSleeveSelectBuyMeansDialog dialog = ((GameObject)GameObject.Instantiate(SleevePurchaseDialog)).GetComponent<CardSleeveSelectBuyMeansDialog>();
        _dialogSelectBuyMeans.SetObj(dialog.gameObject);
        dialog.Init(productInfo, _dialogSelectBuyMeans, createPurchaseConfirmDialog);
    }

    /// <summary>
    /// IsHaveEnoughCost calls the callback on a shortage, which opens at most one shortage popup.
    /// The confirmation opens only when the cost is covered.
    /// </summary>
    private void createPurchaseConfirmDialog(SleeveProductInfo productInfo, ShopCommonUtility.SalesType costType)
    {
        if (_dialogPurchaseConfirm != null)
        {
            return;
        }
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        bool haveEnough = ShopCommonUtility.IsHaveEnoughCost(productInfo.saleInfo, costType, () =>
        {
            if (_dialogCrystalShortage == null)
            {
                _dialogCrystalShortage = ShopCommonUtility.CreateCrystalShortagePopup();
            }
        });

        if (haveEnough)
        {
            _dialogPurchaseConfirm = ShopCommonUtility.CreatePurchaseConfirmPopup(productInfo.saleInfo, costType, _PrefabDialogPurchaseConfirm, () =>
            {
                StartBuySleeve(costType, productInfo);
            });
            _dialogPurchaseConfirm.SetTitleLabel(Data.SystemText.Get("Dia_BuySleeve_001_Title"));
        }
    }
    #endregion


    /// <summary>
    /// Saves the product for onSuccessPurchase and sends the selected series id. The loading
    /// indicator opened here is closed by the failure or result-error callback, or at the end of
    /// _ReloadSleeveInfo.
    /// </summary>
    private void StartBuySleeve(ShopCommonUtility.SalesType costType, SleeveProductInfo productInfo)
    {
        if (_isBuyConnect)
        {
            return;
        }
        _isBuyConnect = true;
        _purchaseProductInfo = productInfo;
        UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
        SleeveBuyTask task = new SleeveBuyTask();
        task.SetParameter(_selectSeriesInfo.series_id, productInfo.product_id, costType);
        StartCoroutine(NetworkManager.Connect(task, onSuccessPurchase, _OnFailurePurchase, _OnResultCodeError));
    }

    private void _OnFailurePurchase(NetworkTask.ResultCode code)
    {
        _isBuyConnect = false;
        UIManager.GetInstance().closeInSceneCenterLoading(true);
    }

    /// <summary>
    /// A result error also refetches the purchase info, so the page reflects the server's current
    /// state.
    /// </summary>
    private void _OnResultCodeError(int code)
    {
        _isBuyConnect = false;
        UIManager.GetInstance().closeInSceneCenterLoading(true);
        _ReloadSleeveInfo();
    }

    /// <summary>
    /// The loading indicator stays up here; _ReloadSleeveInfo's callback closes it. The saved
    /// series id decides where the drumroll starts on the next open.
    /// </summary>
    private void onSuccessPurchase(NetworkTask.ResultCode code)
    {
        _isBuyConnect = false;
        MyPageUINew.GetInstance().UpdateCrystalCount();
        MyPageUINew.GetInstance().UpdateRupyCount();
        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_SLEEVE_SERIES_ID, _selectSeriesInfo.series_id);
        if (_purchaseProductInfo.saleInfo.name != null)
        {
            ShopCommonUtility.CreatePurchaseSuccess(_purchaseProductInfo.saleInfo.name.Replace("\n", string.Empty));
        }

        _ReloadSleeveInfo();
    }

    /// <summary>
    /// Snapshots the old series list so it can be compared with the refetched one. The copy still
    /// holds if the same list object is updated in place.
    /// </summary>
    private void _ReloadSleeveInfo()
    {
        List<SleeveSeriesPurchaseInfo> oldSeriesList =
            new List<SleeveSeriesPurchaseInfo>(Data.SleevePurchaseInfo.seriesList);
        StartGetSleeveInfo(error =>
        {
            bool isAddImage = false;
            var newSeriesList = Data.SleevePurchaseInfo.seriesList;
            for (int i = 0; i < newSeriesList.Count; i++)
            {
                // Example: old ids [1,2,3] and new ids [1,4,3] differ at index 1, so the drumroll
                // is rebuilt.
                if (i >= oldSeriesList.Count || oldSeriesList[i].series_id != newSeriesList[i].series_id)
                {
                    isAddImage = true;
                }
                if (newSeriesList[i].series_id == _selectSeriesInfo.series_id)
                {
                    // If the tapped plate still shows the bought product, only that plate is
                    // redrawn with fresh data. Otherwise, unless the list is rebuilt below, the
                    // series is reselected, which is a cache hit. A product that has gone gives
                    // pickIndex -1, and the plate is hidden.
                    if (_selectPlate.ProductInfo.product_id == _purchaseProductInfo.product_id)
                    {
                        _selectSeriesInfo = newSeriesList[i];
                        int pickIndex = _selectSeriesInfo.productList.FindIndex(p =>
                            {
                                return p.product_id == _selectPlate.ProductInfo.product_id;
                            });
                        _OnInitializeItem(_selectPlate.gameObject, 0, pickIndex);
                    }
                    else if (!isAddImage)
                    {
                        onSelectSeries(i);
                    }
                }
            }
            // Also catches series dropped from the end: old ids [1,2,3] and new ids [1,2] match by
            // index, but the count differs.
            if (oldSeriesList.Count != newSeriesList.Count)
            {
                isAddImage = true;
            }
            // Both are cleared only after the comparison above, which reads them.
            _purchaseProductInfo = null;
            _selectPlate = null;
            if (isAddImage)
            {
                StartCoroutine(loadSeriesImages(() =>
                {
                    // A rebuild starts at DEFAULT_INDEX, not at the series just bought.
                    StartCoroutine(m_drumrollManager.CreateDrumrollScroll_Coroutine(_seriesImageList, DEFAULT_INDEX, onSelectSeries,
                    () =>
                    {
                        onSelectSeries(DEFAULT_INDEX);
                        UIManager.GetInstance().closeInSceneCenterLoading(true);
                    }));
                }));
            }
            else
            {
                UIManager.GetInstance().closeInSceneCenterLoading(true);
            }
        });
    }
}
