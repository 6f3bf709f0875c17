using Cute;
using System;
using System.Collections.Generic;
#if UNITY_ANDROID
using Soomla;
#endif
using UnityEngine;
using Wizard;

/// <summary>
/// Make purchase.
/// </summary>
public class PaymentImpl : MonoBehaviour, IPaymentCallback
{
    /// <summary>Information of the shopping chart an account holds.</summary>
    public List<String> ProductIdList;
    // 価格表示は文言と紐付けられているため、実際に表示しているUIパーツと同じ共通化処理をもつのが難しい。

    /// <summary>コスト課金のみ本文に含める仕様のため、Dictionary構造に入れていたプロダクト毎の課金額Int。</summary>
    public Dictionary<String, String> ProductPriceList;

    /// <summary>店舗データベースから受け取った、プロダクト毎の課金額。パースのために数えられる形式ではない。</summary>
    public Dictionary<String, String> FormatProductPriceList;

    /// <summary>店舗データベースから受け取った、プロダクト毎のプロダクトの名前。</summary>
    public Dictionary<String, String> ProductNameList;

    /// <summary>店舗データベースから受け取った、プロダクト毎のプロダクトの説明。「おまけで付いてくる○○」などの表記用。</summary>
    public Dictionary<String, String> ProductTextList;

    /// <summary>店舗データベースから受け取った、プロダクト毎の購入上限。</summary>
    public Dictionary<String, String> ProductPurchaseLimitList;

    /// <summary>店舗データベースから受け取った、プロダクト毎に付与される通貨の個数。</summary>
    public Dictionary<String, String> ProductPurchaseNumberList;

    /// <summary>店舗データベースから受け取った、プロダクト毎のCSVID。復元機能など一部の機能での使用を意図したもの。</summary>
    public Dictionary<String, String> ProductCsvIdList;

    /// <summary>購入開始画面</summary>
    public PaymentOriginalScreen PaymentFromScreen;

    /// <summary>ストアから取得したプロダクト情報のリスト。</summary>
    public List<PaymentSkuInfo> skuInfos;

    /// <summary>購入実行時に選んだプロダクトのID。</summary>
    public String selectedStoreProductId;

    /// <summary>最近の購入成功情報。</summary>
    public PaymentPurchase lastSucceededPurchase;

    /// <summary>
    /// 購入再開処理の残り件数。消費成功時に減算する。
    /// </summary>
    public int resumePurchaseTransactionCount = 0;

    /// <summary>購入再開処理実行中かどうか。</summary>
    public bool inProcessingResumePurchaseTransaction = false;

    /// <summary>インスタンス。</summary>
    private static PaymentImpl instance;
    #region Time count.
    private bool isCountTime = false;
    private float timer = 0.0f;
    #endregion

    #region EventProperty
    /// <summary>プロダクトリスト成功時に呼ばれるイベント</summary>
    public event System.Action ProductListSucceeded;

    /// <summary>プロダクトリスト失敗時に呼ばれるイベント</summary>
    public event System.Action ProductListFailed;

    /// <summary>購入失敗時に呼ばれるイベント</summary>
    public event System.Action<string> FinishFailureEvent;

    /// <summary>購入成功時に呼ばれるイベント</summary>
    public event System.Action<NetworkTask.ResultCode> purchaseFinishSuccessEvent;

    /// <summary>購入失敗_リクエスト失敗時に呼ばれるイベント</summary>
    public event System.Action<NetworkTask.ResultCode> purchaseFinishHttpErrorEvent;

    /// <summary>購入失敗_サーバーレスポンスエラー時に呼ばれるイベント</summary>
    public event System.Action<int> purchaseFinishResultCodeErrorEvent;

    /// <summary>再購入時に読まれるイベント</summary>
    public event System.Action purchaseRetryResultEvent;

    /// <summary>消費に成功した</summary>
    public event System.Action ConsumePurchaseSucceeded;
    #endregion

    #region OutSideAPI
    public string StoreProductCountryCode { get; private set; }
    public string StoreProductCurrencyCode { get; private set; }
    /// <summary>アイテム購入画面。</summary>
    public PaymentUI paymentUI { get; private set; }
    #endregion

    #region MonoBehaviour
    /// <summary>生成時の初期化処理。</summary>
    private void Awake()
    {
        if (paymentUI == null)
        {
            paymentUI = new PaymentUI();
        }
    }

    /// <summary>毎フレーム処理。</summary>
    private void Update()
    {
        if (isCountTime)
        {
            checkTimeOut();
        }
    }

    #endregion

    #region Create instance.
    public static PaymentImpl GetInstance()
    {
        if (instance == null)
        {
            GameObject prefab = new GameObject("PaymentImpl");
            Component.DontDestroyOnLoad(prefab);
            instance = prefab.AddComponent<PaymentImpl>();
        }

        return instance;
    }
    #endregion

    #region CallBack
    /// <summary>プロダクトID取得失敗。</summary>
    private void OnItemListFailure(NetworkTask.ResultCode code)
    {
        Debug.LogError("OnItemListFailure" + code.ToString());
        Debug.LogError("プロダクトIDリストリクエストが失敗しました。やり直してください。");
    }

    /// <summary>プロダクトID取得。</summary>
    private void OnItemListResultCodeError(int code)
    {
        Debug.LogError("OnItemListResultCodeError" + code.ToString());

        if (this.ProductListFailed != null)
        {
            this.ProductListFailed();
        }
    }

    /// <summary>購入確認成功。StartからFinishの遷移イベント。</summary>
    private void OnFinishSuccess(NetworkTask.ResultCode code)
    {
        Payment.consumePurchase(this.lastSucceededPurchase.getProductId(), this.lastSucceededPurchase.getOrderId());
    }

    /// <summary>購入確認失敗</summary>
    private void OnFinishFailure(NetworkTask.ResultCode code)
    {
        Debug.LogError("OnFinishFailure:" + code.ToString());

        if (this.purchaseFinishHttpErrorEvent != null)
        {
            this.purchaseFinishHttpErrorEvent.Invoke(code);
        }
    }

    /// <summary>購入確認不正</summary>
    private void OnFinishResultCodeError(int resultCode)
    {
        Debug.LogError("OnFinishResultCodeError" + resultCode.ToString());
        Debug.LogError("チェック不正です。");

        if (this.purchaseFinishResultCodeErrorEvent != null)
        {
            this.purchaseFinishResultCodeErrorEvent.Invoke(resultCode);
        }
    }
    #endregion

    #region Payment event.
    /// <summary>Android: Payment生成イベント。各庫別のプロセス生成直後に呼ばれる。</summary>
    public void evInitializeSucceeded()
    {
        this.paymentUI.StopLoading();
        Payment.getProductList(this.ProductIdList.ToArray());
    }

    /// <summary>Android: Payment生成イベント。各庫別のプロセス生成直後に呼ばれる。</summary>
    public void evInitializeFailed(string error)
    {
        this.paymentUI.StopLoading();

        // プロダクト情報の取得失敗はクライアント自体の不具合を引くなどにより回避不能としているため、ログをまず仕込む。
        // クライアントの想定動作と、署名のついた値とが一致しない場合にはこのエラーが生じる。
        PaymentSendLogTask sendLogTask = new PaymentSendLogTask();
        sendLogTask.SetParameter("evInitializeFailed", error);
        StartCoroutine(NetworkManager.Connect(sendLogTask, (code) =>
        {
            if (this.ProductListFailed != null)
            {
                this.ProductListFailed();
            }
        }, null, null));
    }

    /// <summary>Android: ライブラリ消費成功イベント。</summary>
    public void evPurchaseSucceeded(PaymentPurchase purchase)
    {
        this.paymentUI.StopLoading();

        // Android及びiOSでの処理に共通化する。
        this.lastSucceededPurchase = purchase;
        this.selectedStoreProductId = purchase.getProductId();
    }

    /// <summary>Android: ライブラリ購入失敗。</summary>
    public void evPurchaseFailed(string error)
    {
        this.paymentUI.StopLoading();

        string message = this.paymentUI.GetText("Shop_0072");

        PaymentCancelTask task = new PaymentCancelTask();
        task.SetParameter(getSkuInfo(GetInstance().selectedStoreProductId), error);
        StartCoroutine(NetworkManager.Connect(task, (code) =>
        {
            if (this.FinishFailureEvent != null)
            {
                this.FinishFailureEvent(message);
            }
            else
            {
                this.paymentUI.PurchaseFailed(string.Empty, 0, 0);
            }
        }, (code) => { }, (code) =>
        {
            Debug.LogError("OnPurchaseFailedCancelTaskResultCodeError" + code.ToString());
        }));
    }

    /// <summary>Android: ライブラリ購入キャンセル。</summary>
    public void evPurchaseCancelled(string error)
    {
        this.paymentUI.StopLoading();

        string message = this.paymentUI.GetText("Shop_0073");

        PaymentCancelTask task = new PaymentCancelTask();
        task.SetParameter(getSkuInfo(GetInstance().selectedStoreProductId), error);
        StartCoroutine(NetworkManager.Connect(task, (code) =>
        {
            if (this.FinishFailureEvent != null)
            {
                this.FinishFailureEvent(message);
            }
            else
            {
                this.paymentUI.PurchaseCancelled(string.Empty, 0, 0);
            }
        }, (code) => { }, (code) =>
        {
            Debug.LogError("OnCancelResultCodeError" + code.ToString());
        }));
    }

    /// <summary>Android: プロダクトIDリスト取得イベント。</summary>
    public void evGetProductListSucceeded(List<PaymentSkuInfo> infos)
    {
        this.paymentUI.StopLoading();

        // 領収書フォーマット作成のため、情報一時保管用オブジェクトを作成。
        this.skuInfos = infos;

        string output = "アイテムリストを取得しました" + Environment.NewLine;
        this.ProductPriceList.Clear();
        this.FormatProductPriceList.Clear();

        for (int i = 0, length = infos.Count; i < length; ++i)
        {
            // 領収書フォーマットのため、任意型の変数として保存して持ち回る。
            this.ProductPriceList.Add(infos[i].productId, infos[i].price);
            this.FormatProductPriceList.Add(infos[i].productId, infos[i].formattedPrice);

            this.StoreProductCountryCode = infos[i].currencyCode;
            this.StoreProductCurrencyCode = infos[i].currencyCode;

            if (!string.IsNullOrEmpty(this.StoreProductCountryCode))
            {
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.CURRENT_REGION_CODE, this.StoreProductCountryCode);
            }

            output += " " + infos[i].title + " : " + infos[i].formattedPrice + Environment.NewLine;
        }
    }

    /// <summary>Android: プロダクトIDリスト取得イベント。</summary>
    public void evGetProductListFailed(string error)
    {
        this.paymentUI.StopLoading();

        // プロダクト情報の取得失敗はクライアント自体の不具合を引くなどにより回避不能としているため、ログをまず仕込む。
        // クライアントの想定動作と、署名のついた値とが一致しない場合にはこのエラーが生じる。
        PaymentSendLogTask sendLogTask = new PaymentSendLogTask();
        sendLogTask.SetParameter("evGetProductListFailed", error);
        StartCoroutine(NetworkManager.Connect(sendLogTask, (code) =>
        {
            if (this.ProductListFailed != null)
            {
                this.ProductListFailed();
            }
        }, null, null));
    }

    /// <summary>Android: 消費成功イベント。</summary>
    public void evConsumePurchaseSucceeded(PaymentPurchase purchase)
    {
        this.paymentUI.StopLoading();

        if (this.resumePurchaseTransactionCount > 0)
        {
            --this.resumePurchaseTransactionCount;
        }

        // リトライロジックが組まれたため、常時呼出し。
        if (this.ConsumePurchaseSucceeded != null)
        {
            this.ConsumePurchaseSucceeded();
        }
    }

    /// <summary>Android: 消費失敗。</summary>
    public void evConsumePurchaseFailed(string error)
    {
        this.paymentUI.StopLoading();

        PaymentSendLogTask sendLogTask = new PaymentSendLogTask();
        sendLogTask.SetParameter("evConsumePurchaseFailed", error);
        StartCoroutine(NetworkManager.Connect(sendLogTask, null, null, null));
    }

    /// <summary>iOS: 消費成功イベント。</summary>
    public void ConsumePurchaseSucceedediOS()
    {
        this.paymentUI.StopLoading();

        if (this.resumePurchaseTransactionCount > 0)
        {
            --this.resumePurchaseTransactionCount;

            // 購入再開処理の情報を引き継いでしまわないためのリセット。
            this.lastSucceededPurchase = null;
            this.inProcessingResumePurchaseTransaction = false;
        }

        if (this.ConsumePurchaseSucceeded != null)
        {
            this.ConsumePurchaseSucceeded();
        }
    }
    #endregion

    #region OutSideAPI
    /// <summary>
    /// 購入後のポップアップ表示。
    /// 購入成功イベントが登録されていればそちらを呼び出す。
    /// </summary>
    public void TryToShowBuyResultPopUp(int amount, int sum)
    {
        if (this.purchaseFinishSuccessEvent != null)
        {
            this.purchaseFinishSuccessEvent(NetworkTask.ResultCode.Success);
        }
        else
        {
            string productName = string.Empty;
            ProductNameList.TryGetValue(this.selectedStoreProductId, out productName);
            this.paymentUI.PurchaseFinished(productName, amount, sum);
        }
    }

    /// <summary>購入後のポップアップ表示を行い、再購入時のイベントを呼び出す。</summary>
    public void TryToShowBuyResultPopUpSecond()
    {
        string productName = string.Empty;
        ProductNameList.TryGetValue(this.selectedStoreProductId, out productName);
        this.paymentUI.PurchaseFinished(productName, 0, 0);

        if (this.purchaseRetryResultEvent != null)
        {
            this.purchaseRetryResultEvent();
        }
    }

    /// <summary>店舗情報取得。</summary>
    /// <param name="purchase"></param>
    /// <returns></returns>
    public PaymentSkuInfo getSkuInfo(PaymentPurchase purchase)
    {
        return this.skuInfos.Find(x => x.productId == purchase.getProductId());
    }

    /// <summary>店舗情報取得。</summary>
    /// <param name="productId"></param>
    /// <returns></returns>
    public PaymentSkuInfo getSkuInfo(string productId)
    {
        return this.skuInfos.Find(x => x.productId == productId);
    }

    #region NetworkingAccess
    /// <summary>購入呼び出し。</summary>
    public void purchaceStart(string storeProductId)
    {
        PaymentStartTask task = new PaymentStartTask();
        task.SetParameter(getSkuInfo(storeProductId));
        StartCoroutine(NetworkManager.Connect(task, (code) =>
        {
            Payment.purchaseProduct(storeProductId);
        }, null, null));
        selectedStoreProductId = storeProductId;
    }
    #endregion

    #region Native API
    /// <summary>初期化。必ず使用する事。</summary>
    public void initialize()
    {
        this.ProductListSucceeded = null;
        this.ProductListFailed = null;
        this.FinishFailureEvent = null;
        this.purchaseFinishSuccessEvent = null;
        this.purchaseFinishHttpErrorEvent = null;
        this.purchaseFinishResultCodeErrorEvent = null;
        this.purchaseRetryResultEvent = null;
        this.ConsumePurchaseSucceeded = null;

        this.ProductIdList = new List<string>();
        this.ProductNameList = new Dictionary<string, string>();
        this.ProductPriceList = new Dictionary<string, string>();
        this.FormatProductPriceList = new Dictionary<string, string>();
        this.ProductTextList = new Dictionary<string, string>();
        this.ProductPurchaseLimitList = new Dictionary<string, string>();
        this.ProductPurchaseNumberList = new Dictionary<string, string>();
        this.ProductCsvIdList = new Dictionary<string, string>();

        PaymentItemListTask task = new PaymentItemListTask();
        StartCoroutine(NetworkManager.Connect(task, (resultCode) =>
        {
            Payment.initialize(GetInstance(), string.Empty);
        }, OnItemListFailure, OnItemListResultCodeError));
    }

    /// <summary>終了処理。必ず使用する事。</summary>
    public void finalize()
    {
        // イベント回りをクリア。
        this.ProductListSucceeded = null;
        this.ProductListFailed = null;
        this.FinishFailureEvent = null;
        this.purchaseFinishSuccessEvent = null;
        this.purchaseFinishHttpErrorEvent = null;
        this.purchaseFinishResultCodeErrorEvent = null;
        this.purchaseRetryResultEvent = null;
        this.ConsumePurchaseSucceeded = null;
        Payment.finalize();
    }
    #endregion
    #endregion

    #region Time count.
    public void StartTimeCount()
    {
        this.isCountTime = true;
    }
    public void StopTimeCount()
    {
        this.isCountTime = false;
    }
    private void checkTimeOut()
    {
        this.timer += Time.deltaTime;

        if (this.timer >= 30.0f)
        {
            this.timer = 0.0f;

            this.paymentUI.StopLoading();

            this.paymentUI.PurchaseTimeOut("", string.Empty, DialogBase.Size.M);
        }
    }
    #endregion

    #region Original definitions.
    /// <summary>購入開始画面の記録。</summary>
    public enum PaymentOriginalScreen
    {
        /// <summary>ショップ。</summary>
        SHOP_PLUS,

        /// <summary>マイページ。</summary>
        MYPAGE,

        /// <summary>無し。</summary>
        NONE,
    }
    #endregion
}
