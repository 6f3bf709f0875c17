/*
 * Runs the shop screen for buying prebuilt decks. On open it requests the series and product data
 * from the server, loads each series' drumroll and title images, and builds a drumroll selector;
 * picking a series fills a recycled product scroll. Product thumbnails are cached for up to four
 * series, evicting the least-selected one, and everything loaded is released on close. A buy tap
 * goes through a payment-means dialog and, for paid items, a cost check and a confirmation before
 * one guarded buy request. A successful purchase reloads the server data and can chain into
 * requests that open the deck editor with the bought card list.
 */
namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Cute;
    using UnityEngine;
    using static Wizard.Data;

    public class BuildDeckPurchasePage : UIBase
    {
        /// <summary>
        /// Number of plate instances cloned into the wrap content. Any product count is shown by
        /// recycling these few plates as the list scrolls.
        /// </summary>
        private const int PRODUCT_SCROLL_OBJECT_NUM = 4;
        /// <summary>
        /// Upper bound on how many series keep their product thumbnails loaded at once. Selecting a
        /// fifth series evicts one entry first.
        /// </summary>
        private const int MAX_SERIES_CACHE_NUM = 4;
        private const int DEFAULT_INDEX = 0;
        /// <summary>
        /// Series selected on open when the last-purchased series id from player prefs is not in
        /// the current list.
        /// </summary>
        private const int DEFAULT_SERIES_ID = 101;

        /// <summary>
        /// Layer name shared by the top bar and the product detail dialog, so both render on the
        /// same layer.
        /// </summary>
        private const string LAYER_DIALOG_PRODUCT_DETAIL = "MyPage";
        private const int SORTODER_DIALOG_PRODUCT_DETAIL = 2;
        private const int DEPTH_DIALOG_PRODUCT_DETAIL = 140;

        [SerializeField] private UITexture _bgTexture;
        [SerializeField] private UITexture _titleLogoTexture;
        [SerializeField] private UILabel _labelSeriesDescription;
        [SerializeField] private UIScrollView _scrollView;
        [SerializeField] private UIWrapContent _wrapContent;
        [SerializeField] private UnityEngine.GameObject _productPlateOriginal;
        ///--- Dialog Prefabs
        [SerializeField] private UnityEngine.GameObject _prefabDialogSelectBuyMeans;
        [SerializeField] private PurchaseConfirm _prefabDialogPurchaseConfirm;
        [SerializeField] private BuildDeckDetailWindow _prefabDialogBuildDeckDetail;

        [SerializeField] private CardDetailUI _cardDetailPrefab;
        private CardDetailUI _cardDetail;

        // カード一覧PrefabのUI
        [SerializeField] private UICardList _cardListPrefab;

        // カードリストクラス
        private UICardList _uiCardListClass;

        [SerializeField] private DrumrollScrollManager _drumrollManager;
        /// <summary>
        /// Drumroll images, index-aligned with the shared series list and refilled on every call to
        /// loadSeriesImages.
        /// </summary>
        private List<Texture> _drumrollSeriesImageList = new List<Texture>();

        /// <summary>
        /// Series currently shown in the product scroll. It stays null until the first selection,
        /// and _OnInitializeItem does nothing while it is null.
        /// </summary>
        private BuildDeckSeriesPurchaseInfo _selectSeriesInfo;

        /// <summary>
        /// Title logos, index-aligned with the series list, so onSelectSeries can index them with
        /// the drumroll index.
        /// </summary>
        private List<Texture> _seriesTitleImageList = new List<Texture>();
        /// <summary>
        /// Ids of the series whose thumbnails are loaded. This list is parallel to
        /// _cacheRefCountList: the same index refers to the same series in both.
        /// </summary>
        private List<int> _cacheSeriesIdList;
        private List<int> _cacheRefCountList;
        /// <summary>
        /// Every thumbnail asset path loaded by loadBuildDecks. Eviction removes a series' paths
        /// from here, and onClose releases whatever remains.
        /// </summary>
        private List<string> _cacheResourceList;

        /// <summary>
        /// Product being bought. It is set only just before a buy request, and onSuccessPurchase
        /// shows the completion dialog only when it is non-null.
        /// </summary>
        private BuildDeckProductInfo _purchaseProductInfo;
        /// <summary>
        /// Plate whose buy button was pressed, kept so the reload after a purchase can refresh just
        /// that plate.
        /// </summary>
        private BuildDeckPlate _selectPlate;
        /// <summary>
        /// Paths of the series images and the shop icon loaded while the page is open. It is
        /// created in onOpen and released and nulled in onClose.
        /// </summary>
        private List<string> _loadedResourceList = null;

        private DialogBase _dialogPurchaseConfirm;
        private DialogBase _dialogSelectBuyMeans;
        private DialogBase _dialogProductDetail;
        private DialogBase _dialogCrystalShortage;

        /// <summary>
        /// Set while a buy request is in flight. Each of the three purchase callbacks clears it
        /// again.
        /// </summary>
        private bool _isBuyConnect;
        /// <summary>
        /// Code and name are copied out of the product info because _ReloadBuildDeckInfo nulls
        /// _purchaseProductInfo before the user can press the completion dialog's button.
        /// </summary>
        private string _purchaseDeckCode = string.Empty;
        private string _purchaseDeckName = string.Empty;

        /// <summary>
        /// One-time setup: clones the product plates, hooks up the wrap content, and builds the top
        /// bar, card detail and card list that the detail dialog reuses. The base call runs last,
        /// after all of this exists.
        /// </summary>
        public override void onFirstStart()
        {
            _cacheSeriesIdList = new List<int>(MAX_SERIES_CACHE_NUM);
            _cacheRefCountList = new List<int>(MAX_SERIES_CACHE_NUM);
            _cacheResourceList = new List<string>();

            // Clones the template plate under the wrap content; the template itself is then hidden
            // so that only the clones are recycled.
            for (int i = 0; i < PRODUCT_SCROLL_OBJECT_NUM; ++i)
            {
                NGUITools.AddChild(_wrapContent.gameObject, _productPlateOriginal);
            }

            _productPlateOriginal.gameObject.SetActive(false);

            // Wrap content calls _OnInitializeItem whenever a plate scrolls into a new product
            // index. maxIndex is set later, per series, by ResetBuildDeckScroll.
            _wrapContent.onInitializeItem = _OnInitializeItem;
            _wrapContent.minIndex = DEFAULT_INDEX;

            // フッターメニューを表示
            IsShowFooterMenu = true;

            _bgTexture.gameObject.layer = LayerMask.NameToLayer("FrontUI");

            // TOPバー作成
            UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
            param.MyPageMenuIndex = 5;
            param.IsCutCardMotion = true;
            // Runs once the top bar has changed the view to the My Page scene.
            param.OnFinishChangeView = () =>
            {
                MyPageUINew myPage = MyPageUINew.GetInstance();
                myPage.GoToShopCard();
            };

            var topBar = UIManager.GetInstance().CreateTopBar(this.gameObject, SystemText.Get("Shop_0116"), UIManager.ViewScene.MyPage, true, param);
            topBar.layer = LayerMask.NameToLayer(LAYER_DIALOG_PRODUCT_DETAIL);

            // One hidden card detail panel on the "Detail" layer, created once here and passed to
            // the card list so every product detail dialog shares it.
            _cardDetail = Instantiate(_cardDetailPrefab);
            _cardDetail.transform.parent = this.transform;
            _cardDetail.transform.localPosition = Vector3.zero;
            _cardDetail.transform.localScale = Vector3.one;
            _cardDetail.Initialize(LayerMask.NameToLayer("Detail"));
            _cardDetail.gameObject.SetActive(false);

            // カードリストPrefab作成
            _uiCardListClass = Instantiate(_cardListPrefab).GetComponent<UICardList>();
            _uiCardListClass.SetActive(false);
            _uiCardListClass.Init(
                this.gameObject,
                _cardDetail,
                null,
                null,
                "Detail",
                true);

            base.onFirstStart();
        }

        /// <summary>
        /// Each opening starts with an empty loaded-asset list, which loadSeriesImages appends to,
        /// and then a fresh info request.
        /// </summary>
        protected override void onOpen()
        {
            base.onOpen();
            _loadedResourceList = new List<string>();
            this.StartGetBuildDeckInfo(OnBuildDeckInfoRequestFinished);
        }

        protected override void onClose()
        {
            // Releases cached thumbnails first, then the series images, mirroring the two load
            // paths.
            AllDeleteCacheSeries();

            if (_loadedResourceList != null)
            {
                Toolbox.ResourcesManager.RemoveAssetGroup(_loadedResourceList);
                _loadedResourceList = null;
            }

            base.onClose();
        }

        /// <summary>
        /// Sends the build deck info request. The given callback runs after the response has
        /// updated the shared series data read throughout this page.
        /// </summary>
        private void StartGetBuildDeckInfo(System.Action<NetworkTask.ResultCode> callbackOnSuccess)
        {
            var task = new BuildDeckPurchaseInfoTask();
            task.SetParameter();
            StartCoroutine(Toolbox.NetworkManager.Connect(task, callbackOnSuccess));
        }

        private void StartBuyBuildDeck(ShopCommonUtility.SalesType costType, int id)
        {
            // Ignores repeated taps while a buy request is still running, so one purchase never
            // sends two requests.
            if (_isBuyConnect)
            {
                return;
            }

            _isBuyConnect = true;
            UIManager.GetInstance().createInSceneCenterLoading();

            var buyTask = new BuildDeckBuyTask();
            buyTask.SetParameter(id, costType);
            // Success shows the completion flow and reloads. A plain failure only restores input.
            // A result-code error also reloads, so counts and plates match the server.
            StartCoroutine(Toolbox.NetworkManager.Connect(buyTask, onSuccessPurchase,
                _OnFailurePurchase, _OnResultCodeError));
        }

        // ビルドデッキ情報のリクエストが終わったら呼ばれる
        private void OnBuildDeckInfoRequestFinished(NetworkTask.ResultCode error)
        {
            StartCoroutine(this.loadSeriesImages(() =>
            {
                if (_drumrollSeriesImageList.Count <= 0)
                {
                    UIManager.GetInstance().OnReadyViewScene(true);
                    return;
                }

                // Starting series order: the last purchased series, then DEFAULT_SERIES_ID, then
                // index 0. For example, with ids [101,102] and a stored 102 the scroll opens at
                // index 1.
                var lastSeriesId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_PURCHASE_DECK_SERIES_ID);
                var seriesIndex = Wizard.Data.BuildDeckPurchaseInfo.seriesList.FindIndex(data => data._seriesId == lastSeriesId);
                if (seriesIndex < 0)
                {
                    seriesIndex = Wizard.Data.BuildDeckPurchaseInfo.seriesList.FindIndex(data => data._seriesId == DEFAULT_SERIES_ID);
                    if (seriesIndex < 0)
                    {
                        seriesIndex = 0;
                    }
                }

                // Per-series "new" flags, in the same order as the drumroll images.
                var dispNew = new List<bool>(Wizard.Data.BuildDeckPurchaseInfo.seriesList.Count);
                
                for (int i = 0; i < Wizard.Data.BuildDeckPurchaseInfo.seriesList.Count; i++)
                {
                    dispNew.Add(Wizard.Data.BuildDeckPurchaseInfo.seriesList[i]._isNew);
                }

                StartCoroutine(_drumrollManager.CreateDrumrollScroll_Coroutine(
                    _drumrollSeriesImageList,
                    seriesIndex,
                    onSelectSeries,
                    () =>
                    {
                        // Drumroll finish callback: selects the initial series itself, because the
                        // drumroll's selection callback covers later changes.
                        onSelectSeries(seriesIndex, () =>
                        {
                            // view 切り替え
                            UIManager.GetInstance().OnReadyViewScene(true);
                        });
                    },
                    dispNew
                ));
            }));
        }

        /// <summary>
        /// Loads two textures per series (drumroll and title) plus the shop icon as one asset
        /// group; three series give seven paths. The textures are then fetched into lists that
        /// follow the series list's order.
        /// </summary>
        private IEnumerator loadSeriesImages(System.Action callBack = null)
        {
            // リソースロード
            var assetList = new List<string>();
            var seriesList = Wizard.Data.BuildDeckPurchaseInfo.seriesList;
            for (int i = 0; i < seriesList.Count; ++i)
            {
                assetList.Add(Toolbox.ResourcesManager.GetAssetTypePath(
                    seriesList[i]._drumrollPath, ResourcesManager.AssetLoadPathType.ShopBuildDeck));

                assetList.Add(Toolbox.ResourcesManager.GetAssetTypePath(
                    seriesList[i]._titlePath, ResourcesManager.AssetLoadPathType.ShopBuildDeck));
            }

            assetList.Add(Toolbox.ResourcesManager.GetAssetTypePath(
                "cmn_shop_icon_1", ResourcesManager.AssetLoadPathType.Effect2D));

            yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(assetList));
            // Recorded for release in onClose. Each reload after a purchase appends the group
            // again.
            _loadedResourceList.AddRange(assetList);

            _drumrollSeriesImageList.Clear();
            _seriesTitleImageList.Clear();

            for (var i = 0; i < seriesList.Count; ++i)
            {
                Texture itemImage = Toolbox.ResourcesManager.LoadObject(
                    Toolbox.ResourcesManager.GetAssetTypePath(seriesList[i]._drumrollPath, ResourcesManager.AssetLoadPathType.ShopBuildDeck, true), true, false) as Texture;
                Texture logoImage = Toolbox.ResourcesManager.LoadObject(
                    Toolbox.ResourcesManager.GetAssetTypePath(seriesList[i]._titlePath, ResourcesManager.AssetLoadPathType.ShopBuildDeck, true), true, false) as Texture;

                _drumrollSeriesImageList.Add(itemImage);
                _seriesTitleImageList.Add(logoImage);
            }

            callBack.Call();
        }

        /// <summary>
        /// Overload matching the drumroll's single-argument selection callback.
        /// </summary>
        private void onSelectSeries(int seriesIndex)
        {
            this.onSelectSeries(seriesIndex, null);
        }

        /// <summary>
        /// Shows the series' logo and text and fills the product scroll. A cached series resets the
        /// scroll and calls onFinish synchronously; an uncached one may evict a cache entry first,
        /// then loads thumbnails and calls onFinish when loading ends.
        /// </summary>
        private void onSelectSeries(int seriesIndex, System.Action onFinish)
        {
            _selectSeriesInfo = Wizard.Data.BuildDeckPurchaseInfo.seriesList[seriesIndex];
            _titleLogoTexture.mainTexture = _seriesTitleImageList[seriesIndex];
            _labelSeriesDescription.text = _selectSeriesInfo._introduction;

            int selectSeriesId = _selectSeriesInfo._seriesId;
            int cacheIndex = _cacheSeriesIdList.IndexOf(selectSeriesId);
            if (cacheIndex != -1)
            {
                // Each reselection raises the series' count, making it less likely to be evicted.
                _cacheRefCountList[cacheIndex]++;
                this.ResetBuildDeckScroll(_selectSeriesInfo.productList.Count);

                onFinish.Call();
                return;
            }

            // Evicts the entry with the smallest count. Because the comparison is strict, ties go
            // to the earliest entry: counts [3,1,2,1] evict index 1.
            if (_cacheSeriesIdList.Count >= MAX_SERIES_CACHE_NUM)
            {
                // 参照カウントの値が最小のシリーズを探して削除する
                int refCountMin = _cacheRefCountList[0];
                int minSeriesIndex = 0;
                for (var i = 1; i < _cacheRefCountList.Count; ++i)
                {
                    if (refCountMin > _cacheRefCountList[i])
                    {
                        refCountMin = _cacheRefCountList[i];
                        minSeriesIndex = i;
                    }
                }

                this.DeleteCacheSeriesByCashIndex(minSeriesIndex);
            }

            /// ビルドデッキをロードしてスクロールをリセットする
            StartCoroutine(loadBuildDecks(() =>
            {
                this.ResetBuildDeckScroll(_selectSeriesInfo.productList.Count);

                // The series is registered only after its load finishes, starting with a count of
                // 1.
                _cacheSeriesIdList.Add(selectSeriesId);
                _cacheRefCountList.Add(1);
                onFinish.Call();
            }));
        }

        /// <summary>
        /// Releases one cached series' thumbnails and drops its entries from both parallel lists.
        /// Paths are rebuilt from the current series list, so a series no longer in that list
        /// releases nothing, but its cache entries are still removed.
        /// </summary>
        private void DeleteCacheSeriesByCashIndex(int cacheIndex)
        {
            var deleteAssetPathList = new List<string>();
            var seriesInfo = Wizard.Data.BuildDeckPurchaseInfo.seriesList.Find(m => m._seriesId == _cacheSeriesIdList[cacheIndex]);
            if (seriesInfo != null)
            {
                for (int i = 0; i < seriesInfo.productList.Count; ++i)
                {
                    deleteAssetPathList.Add(Toolbox.ResourcesManager.GetAssetTypePath(
                        seriesInfo.productList[i].saleInfo.path, ResourcesManager.AssetLoadPathType.ShopBuildDeckThumbnail));
                }
            }

            Toolbox.ResourcesManager.RemoveAssetGroup(deleteAssetPathList);
            _cacheSeriesIdList.RemoveAt(cacheIndex);
            _cacheRefCountList.RemoveAt(cacheIndex);

            for (int i = 0; i < deleteAssetPathList.Count; i++)
            {
                // List.Remove drops only the first matching path, one for each released asset.
                _cacheResourceList.Remove(deleteAssetPathList[i]);
            }
        }

        private void AllDeleteCacheSeries()
        {
            Toolbox.ResourcesManager.RemoveAssetGroup(_cacheResourceList);

            _cacheSeriesIdList.Clear();
            _cacheRefCountList.Clear();
            _cacheResourceList.Clear();
        }

        /// <summary>
        /// Loads the selected series' product thumbnails, showing the loading indicator until the
        /// group is ready, and records the paths for later release.
        /// </summary>
        private IEnumerator loadBuildDecks(System.Action callBack = null)
        {
            UIManager.GetInstance().createInSceneCenterLoading();

            var listResource = new List<string>();
            var productList = _selectSeriesInfo.productList;
            // リソースロード
            for (int i = 0; i < productList.Count; ++i)
            {
                listResource.Add(Toolbox.ResourcesManager.GetAssetTypePath(
                    productList[i].saleInfo.path, ResourcesManager.AssetLoadPathType.ShopBuildDeckThumbnail));
            }

            yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(listResource));
            UIManager.GetInstance().closeInSceneCenterLoading();

            for (int i = 0; i < listResource.Count; ++i)
            {
                _cacheResourceList.Add(listResource[i]);
            }

            callBack.Call();
        }

        /// <summary>
        /// maxIndex is productCount - 1, so three products allow indexes 0 to 2. Zero products give
        /// -1, which hides every plate through the range check in _OnInitializeItem.
        /// </summary>
        private void ResetBuildDeckScroll(int productCount)
        {
            // ビルドデッキスクロールの値をリセットする
            _wrapContent.maxIndex = productCount - 1;
            _wrapContent.SortBasedOnScrollMovement();
            _scrollView.ResetPosition();
            _wrapContent.WrapContent();
        }

        // ワープコンテント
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

            var plate = go.GetComponent<BuildDeckPlate>();
            // The delegate binds onPushBuyButton by its name, so renaming that method breaks the
            // buy button. The plate is passed as its first argument.
            var buyButton = new EventDelegate(this, "onPushBuyButton");
            buyButton.parameters[0].value = plate;
            plate.SetData(
                _selectSeriesInfo.productList[realIndex],
                buyButton, () => { this._onTapBuildDeckImage(plate); });
        }

        /// <summary>
        /// Opens a close-only detail dialog listing the plate's cards, on the detail layer and
        /// depth constants. While _dialogProductDetail holds a dialog, further taps are ignored.
        /// </summary>
        private void _onTapBuildDeckImage(BuildDeckPlate plate)
        {
            if (_dialogProductDetail != null)
            {
                return;
            }

            /// ダイアログを選択して表示する
            _dialogProductDetail = UIManager.GetInstance().CreateDialogClose();
            _dialogProductDetail.SetSize(DialogBase.Size.M);
            _dialogProductDetail.SetTitleLabel(SystemText.Get("Dia_BuyBuildDeck_003_Title"));
            _dialogProductDetail.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);

            _dialogProductDetail.gameObject.layer = LayerMask.NameToLayer(LAYER_DIALOG_PRODUCT_DETAIL);
            _dialogProductDetail.SetBackViewLayer(LayerMask.NameToLayer(LAYER_DIALOG_PRODUCT_DETAIL));
            _dialogProductDetail.SetDepthAndSortingOrder(DEPTH_DIALOG_PRODUCT_DETAIL, SORTODER_DIALOG_PRODUCT_DETAIL);

            var detailObj = Instantiate(_prefabDialogBuildDeckDetail).GetComponent<BuildDeckDetailWindow>();
            _dialogProductDetail.SetObj(detailObj.gameObject);

            // カード一覧PrefabのUI作成
            detailObj.SetSingleData(_uiCardListClass, plate.ProductInfo);

            // Closing the dialog hands control to the detail window's own close handler.
            _dialogProductDetail.OnClose = detailObj.OnCloseWindow;
        }

        // ボタン押し時の処理
        private void onPushBuyButton(BuildDeckPlate plate)
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            _selectPlate = plate;

            createBuildDeckSelectBuyMeansDialog(plate.ProductInfo);
        }

        /// <summary>
        /// ビルドデッキ買い切りの支払い方法を選択するダイアログを作成する
        /// </summary>
        private void createBuildDeckSelectBuyMeansDialog(BuildDeckProductInfo pInfo)
        {
            // Only one payment dialog at a time; taps are ignored while it exists.
            if (_dialogSelectBuyMeans != null)
            {
                return;
            }

            _dialogSelectBuyMeans = this._createBaseDialogForSelectBuyMeans(pInfo.saleInfo);

            var detailObj = UnityEngine.Object.Instantiate(_prefabDialogSelectBuyMeans).GetComponent<BuildDeckSelectBuyMeansDialog>();
            _dialogSelectBuyMeans.SetObj(detailObj.gameObject);

            System.Action priceVariable1 = null;
            System.Action priceVariable2 = null;

            // Free products skip the price options: the OK button buys directly with the free
            // sales type.
            if (pInfo.saleInfo.isFree)
            {
                _dialogSelectBuyMeans.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                _dialogSelectBuyMeans.SetButtonText(SystemText.Get("Shop_0082"));
                _dialogSelectBuyMeans.onPushButton1 = () =>
                {
                    _purchaseProductInfo = pInfo;
                    UIManager.GetInstance().createInSceneCenterLoading();
                    this.StartBuyBuildDeck(ShopCommonUtility.SalesType.free, pInfo.product_id);
                };
            }
            else
            {
                _dialogSelectBuyMeans.SetButtonLayout(DialogBase.ButtonLayout.NONE);

                // Crystal and rupy options each open a cost check and confirmation. The product is
                // stored and bought only when that confirmation is accepted.
                priceVariable1 = () =>
                {
                    this._createPurchaseConfirmDialog(
                        pInfo.saleInfo,
                        ShopCommonUtility.SalesType.crystal,
                        () =>
                        {
                            _purchaseProductInfo = pInfo;
                            this.StartBuyBuildDeck(ShopCommonUtility.SalesType.crystal, pInfo.product_id);
                        });
                };

                priceVariable2 = () =>
                {
                    this._createPurchaseConfirmDialog(
                        pInfo.saleInfo,
                        ShopCommonUtility.SalesType.rupy,
                        () =>
                        {
                            _purchaseProductInfo = pInfo;
                            this.StartBuyBuildDeck(ShopCommonUtility.SalesType.rupy, pInfo.product_id);
                        });
                };
            }

            detailObj.Init(pInfo.saleInfo, _dialogSelectBuyMeans, priceVariable1, priceVariable2);
        }

        /// <summary>
        /// Builds the plain medium close dialog that the payment-means content is placed into.
        /// </summary>
        private DialogBase _createBaseDialogForSelectBuyMeans(ShopCommonSaleInfo info)
        {
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(SystemText.Get("Dia_BuyBuildDeck_001_Title"));
            dialog.SetReturnMsg(null, string.Empty, string.Empty, string.Empty, string.Empty);

            return dialog;
        }

        /// <summary>
        /// Buys through a confirmation popup only when the player can pay. Otherwise the cost
        /// check's shortage callback opens a single crystal shortage popup, reusing the existing
        /// one while the field is set.
        /// </summary>
        private void _createPurchaseConfirmDialog(ShopCommonSaleInfo info, ShopCommonUtility.SalesType costType, System.Action buyApiFunc)
        {
            if (_dialogPurchaseConfirm != null)
            {
                return;
            }

            var ret = ShopCommonUtility.IsHaveEnoughCost(info, costType,
                () =>
                {
                    // 足りない時はクリスタルポップアップを表示
                    if (_dialogCrystalShortage == null)
                    {
                        _dialogCrystalShortage = ShopCommonUtility.CreateCrystalShortagePopup();
                    }
                });

            if (ret)
            {
                _dialogPurchaseConfirm = ShopCommonUtility.CreatePurchaseConfirmPopup(info, costType, _prefabDialogPurchaseConfirm, buyApiFunc);
                _dialogPurchaseConfirm.SetTitleLabel(SystemText.Get("Dia_BuyBuildDeck_002_Title"));
            }
        }

        private void _OnFailurePurchase(NetworkTask.ResultCode code)
        {
            _isBuyConnect = false;
            UIManager.GetInstance().closeInSceneCenterLoading();
        }

        /// <summary>
        /// Result-code errors also refresh the data, unlike plain failures.
        /// </summary>
        private void _OnResultCodeError(int code)
        {
            _isBuyConnect = false;
            UIManager.GetInstance().closeInSceneCenterLoading();
            _ReloadBuildDeckInfo();
        }

        // 購入成功したら呼ばれる
        private void onSuccessPurchase(NetworkTask.ResultCode error)
        {
            _isBuyConnect = false;

            // 購入成功処理
            if (_purchaseProductInfo != null)
            {
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_DECK_SERIES_ID, this._selectSeriesInfo._seriesId);

                // ダイアログを表示して{拡張パック名}の購入が完了しました
                var dialog = UIManager.GetInstance().CreateDialogClose();
                // Line breaks are stripped from the product name so it fits on one line of the
                // message.
                var bodyText = SystemText.Get("Shop_0124", new[] { _purchaseProductInfo.saleInfo.name.Replace("\n", string.Empty) });
                dialog.SetText(bodyText, false);
                dialog.SetTitleLabel(SystemText.Get("Dia_BuyBuildDeck_004_Title"));
                dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
                dialog.SetButtonText(SystemText.Get("Dia_BuyBuildDeck_001_Button"));

                _purchaseDeckCode = _purchaseProductInfo.deck_code;
                _purchaseDeckName = _purchaseProductInfo.saleInfo.name;

                // Checks for a free deck slot before fetching the deck code's contents.
                dialog.onPushButton1 = () =>
                {
                    var task = new EmptyDeckInfoTask();
                    task.SetParameter();

                    StartCoroutine(Toolbox.NetworkManager.Connect(task, OnSuccessDeckListCheck));
                };
            }

            this._ReloadBuildDeckInfo();
        }

        /// <summary>
        /// With a free slot, fetches the deck behind the purchased code, skipping the default error
        /// popups in favour of the shop's handler. Without one, it explains this and offers a move
        /// to the deck list.
        /// </summary>
        private void OnSuccessDeckListCheck(NetworkTask.ResultCode errorcode)
        {
            if (EmptyDeckInfo.CanDeckCreate)
            {
                // デッキ作成画面に遷移
                var scheme = new GetDeckDataFromCodeTask();
                scheme.SetParameter(this._purchaseDeckCode);
                scheme.SkipAllCuteResultCodeCheckErrorPopup();
                StartCoroutine(Toolbox.NetworkManager.Connect(scheme, OnSuccessDeckCodeInfo, null, ShopCommonUtility.OnResultCodeErrorDeckCodeInfo, false));
            }
            else
            {
                var dialog = UIManager.GetInstance().CreateDialogClose();
                dialog.SetText(SystemText.Get("Dia_BuyBuildDeck_005_Body"), false);
                dialog.SetTitleLabel(SystemText.Get("Dia_BuyBuildDeck_005_Title"));
                dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                dialog.SetButtonText(SystemText.Get("Dia_BuyBuildDeck_005_Button"));
                dialog.onPushButton1 = () =>
                {
                    var changeParam = new UIManager.ChangeViewSceneParam();
                    changeParam.IsUpdateFooterMenuTexture = true;
                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckList, changeParam);
                };
            }
        }

        /// <summary>
        /// Builds deck data from the fetched deck-code result and hands it to the deck editor
        /// through its static fields. These are all assigned before the scene change, and the deck
        /// goes into the empty slot found earlier.
        /// </summary>
        private void OnSuccessDeckCodeInfo(NetworkTask.ResultCode errorcode)
        {
            var createParameter = new DeckData();
            createParameter.SetDeckClassID(DeckDataFromDeckCode.clan_id);
            createParameter.SetDeckSleeveID(3000011);   // 3000011の裏面スリーブはビルドデッキ専用のため固定値で指定する
            createParameter.SetDeckIsComplete(true);
            createParameter.SetDeckIsAvailable(true);
            createParameter.SetCardIdList(DeckDataFromDeckCode.card_ids.ToList());

            DeckCardEdit.DeckCardEditUI.CurrentDeckName = this._purchaseDeckName;
            DeckCardEdit.DeckCardEditUI.CurrentDeckId = EmptyDeckInfo.EmptyDeckID;
            DeckCardEdit.DeckCardEditUI.CurrentClassType = (CardBasePrm.ClanType)createParameter.GetDeckClassID();
            DeckCardEdit.DeckCardEditUI.CopySrcDeckData = createParameter;
            DeckCardEdit.DeckCardEditUI.IsCopySkinAndSleeve = false;
            DeckCardEdit.DeckCardEditUI.IsCreatedByBuilder = true;
            DeckCardEdit.DeckCardEditUI.IsCreateAuto = false;

            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckCardEdit);
        }

        /// <summary>
        /// Refreshes the currency counts and re-requests the series data, then compares the new
        /// data with a snapshot. It refreshes the bought plate or re-selects the current series,
        /// and rebuilds the drumroll when series were added, removed or reordered.
        /// </summary>
        private void _ReloadBuildDeckInfo()
        {
            var myPage = MyPageUINew.GetInstance();
            myPage.UpdateCrystalCount();
            myPage.UpdateRupyCount();

            // Copies the list so the snapshot keeps the old entries after the request updates the
            // shared data.
            var oldSeriesList = new List<BuildDeckSeriesPurchaseInfo>(Wizard.Data.BuildDeckPurchaseInfo.seriesList);

            this.StartGetBuildDeckInfo(e =>
            {
                var dispNew = false;
                var currentSeriesList = Wizard.Data.BuildDeckPurchaseInfo.seriesList;
                for (var i = 0; i < currentSeriesList.Count; i++)
                {
                    // Compares series ids position by position. For example, old [101,102] and new
                    // [101,103,102] differ at index 1, so the drumroll is rebuilt.
                    if (i >= oldSeriesList.Count || oldSeriesList[i]._seriesId != currentSeriesList[i]._seriesId)
                    {
                        dispNew = true;
                    }

                    if (currentSeriesList[i]._seriesId == _selectSeriesInfo._seriesId)
                    {
                        // When the pressed plate is the one bought, only that plate is rebound to
                        // the new product data, keeping the scroll position. Otherwise the series
                        // is re-selected, which rebuilds the scroll from the cache.
                        if (_selectPlate.ProductInfo.product_id == _purchaseProductInfo.product_id)
                        {
                            _selectSeriesInfo = currentSeriesList[i];
                            var plateIndex = _selectSeriesInfo.productList.FindIndex(p => p.product_id == _selectPlate.ProductInfo.product_id);
                            this._OnInitializeItem(_selectPlate.gameObject, 0, plateIndex);
                        }
                        else
                        {
                            onSelectSeries(i);
                        }
                    }
                }

                if (oldSeriesList.Count != currentSeriesList.Count)
                {
                    dispNew = true;
                }

                // Purchase state is cleared here, which is why the completion dialog uses its own
                // copies of the deck code and name.
                _purchaseProductInfo = null;
                _selectPlate = null;
                if (dispNew)
                {
                    // Reloads all series images and rebuilds the drumroll at index 0, then selects
                    // that series and hides the loading indicator.
                    StartCoroutine(this.loadSeriesImages(()=>
                    {
                        StartCoroutine(_drumrollManager.CreateDrumrollScroll_Coroutine(
                            _drumrollSeriesImageList,
                            0,
                            onSelectSeries,
                            () =>
                            {
                                this.onSelectSeries(0);
                                UIManager.GetInstance().closeInSceneCenterLoading();
                            }
                        ));
                    }));
                }
                else
                {
                    UIManager.GetInstance().closeInSceneCenterLoading();
                }
            });
        }
    }
}
