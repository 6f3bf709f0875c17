/*
 * Runs Steam purchases for the PC build as one persistent MonoBehaviour. initialize clears every
 * event and product table and requests the item list from the game server. purchaceStart asks the
 * server to open an order and then to start a Steam micro-transaction. Steam's authorization reply
 * arrives through a callback registered in Awake and pumped by Update. An approved reply is
 * confirmed with the server, after which the purchase popup and ConsumePurchaseSucceeded run.
 * purchaceFinish sends the same confirmation directly, and a frame timer shows a timeout dialog
 * while counting.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Wizard;
using Cute;

/// <summary>
/// Make purchase.
/// </summary>
public class PaymentPC : MonoBehaviour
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

    /// <summary>購入実行時に選んだプロダクトのID。</summary>
    public String selectedStoreProductId;

    /// <summary>インスタンス。</summary>
    private static PaymentPC instance;

    #region Time count.
    /// <summary>
    /// Set by StartTimeCount and cleared by StopTimeCount; Update advances the timer only while
    /// this is true.
    /// </summary>
    private bool isCountTime = false;
    /// <summary>
    /// Seconds accumulated toward the 30-second timeout; reset only when the timeout fires.
    /// </summary>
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
        // Registers the Steam micro-transaction handler for this component; it only fires when
        // Update calls SteamAPI.RunCallbacks.
        m_MicroTxnAuthorizationResponse = Steamworks.Callback<Steamworks.MicroTxnAuthorizationResponse_t>.Create(OnMicroTxnAuthorizationResponse);
    }
    /// <summary>
    /// Holds the registration so it stays referenced for as long as this component lives.
    /// </summary>
    protected Steamworks.Callback<Steamworks.MicroTxnAuthorizationResponse_t> m_MicroTxnAuthorizationResponse;
    private void OnMicroTxnAuthorizationResponse(Steamworks.MicroTxnAuthorizationResponse_t pCallback)
    {
        // m_bAuthorized is a numeric flag, so Convert.ToBoolean treats any nonzero value as
        // approval; a reply with the flag at zero leads to no server call here.
        if (Convert.ToBoolean(pCallback.m_bAuthorized))
        {
            // 成功
            //　トランザクション確定
            PaymentPCFinishTask task = new PaymentPCFinishTask();
            // Steam's app and order ids are sent as decimal strings, while the product id comes
            // from the last purchaceStart, not from the reply.
            task.SetParameter(this.selectedStoreProductId, "" + pCallback.m_unAppID, "" + pCallback.m_ulOrderID);
            // The success lambda shows the finish popup with zero amounts and then notifies
            // subscribers; PaymentUI.PurchaseFailedPC is handed to Connect as the next callback.
            StartCoroutine(NetworkManager.Connect(task,
                (resultCode) =>
                {
                    string productName = string.Empty;
                    // TryGetValue sets productName to null when the id is missing, so the popup
                    // then receives null as its name.
                    ProductNameList.TryGetValue(this.selectedStoreProductId, out productName);

                    paymentUI.PurchaseFinished(productName, 0, 0);

                    if (this.ConsumePurchaseSucceeded != null)
                    {
                        this.ConsumePurchaseSucceeded();
                    }
                }, paymentUI.PurchaseFailedPC));
        }
    }

    /// <summary>毎フレーム処理。</summary>
    private void Update()
    {
        if (isCountTime)
        {
            checkTimeOut();
        }

        // Dispatches pending Steam callbacks once per frame, including the micro-transaction reply
        // handled above; the timeout check runs before it.
        Steamworks.SteamAPI.RunCallbacks();
    }

    #endregion

    #region Create instance.
    public static PaymentPC GetInstance()
    {
        if (instance == null)
        {
            // Created on first use and kept across scene loads, so later calls return the same
            // component.
            GameObject prefab = new GameObject("PaymentPC");
            Component.DontDestroyOnLoad(prefab);
            instance = prefab.AddComponent<PaymentPC>();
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
            // Only a server result-code error notifies ProductListFailed; a transport failure in
            // OnItemListFailure only logs.
            this.ProductListFailed();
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

    #region OutSideAPI
    #region NetworkingAccess
    /// <summary>購入開始。</summary>
    public void purchaceStart(string ProductId)
    {
        PaymentPCStartTask task = new PaymentPCStartTask();
        // The server order request runs first, and the Steam micro-transaction init task is
        // started only from its success callback.
        task.SetParameter(ProductId);
        StartCoroutine(NetworkManager.Connect(task, (code) =>
        {
            SteamMicroTxnInitTask steamMicroTxnInitTask = new SteamMicroTxnInitTask();
            steamMicroTxnInitTask.SetParameter(ProductId);
            StartCoroutine(NetworkManager.Connect(steamMicroTxnInitTask,null, null, null));
        }, null, null));

        // Assigned as soon as the coroutine is started, before either request finishes; the Steam
        // authorization handler reads it later.
        this.selectedStoreProductId = ProductId;
    }

    /// <summary>購入最終処理</summary>
    public void purchaceFinish(string ProductId)
    {
        PaymentPCFinishTask task = new PaymentPCFinishTask();
        // App and order ids are left empty here, unlike the Steam reply path, which fills both.
        task.SetParameter(ProductId, "", "");

        task.SkipCuteTimeOutPopup();

        StartCoroutine(NetworkManager.Connect(task,
            (resultCode) =>
            {
                string productName = string.Empty;
                // Looks the name up by the argument, not by selectedStoreProductId.
                ProductNameList.TryGetValue(ProductId, out productName);

                paymentUI.PurchaseFinished(productName, 0, 0);

                if (this.ConsumePurchaseSucceeded != null)
                {
                    this.ConsumePurchaseSucceeded();
                }
            }, paymentUI.PurchaseFailedPC));
    }
    #endregion

    #region Native API
    /// <summary>初期化。</summary>
    public void initialize()
    {
        // Every event is cleared first, so handlers must be added after initialize returns or
        // ProductListSucceeded will not reach them.
        this.ProductListSucceeded = null;
        this.ProductListFailed = null;
        this.FinishFailureEvent = null;
        this.purchaseFinishSuccessEvent = null;
        this.purchaseFinishHttpErrorEvent = null;
        this.purchaseFinishResultCodeErrorEvent = null;
        this.purchaseRetryResultEvent = null;
        this.ConsumePurchaseSucceeded = null;

        // Fresh, empty tables replace any earlier ones; nothing in this class fills them.
        this.ProductIdList = new List<string>();
        this.ProductNameList = new Dictionary<string, string>();
        this.ProductPriceList = new Dictionary<string, string>();
        this.FormatProductPriceList = new Dictionary<string, string>();
        this.ProductTextList = new Dictionary<string, string>();
        this.ProductPurchaseLimitList = new Dictionary<string, string>();
        this.ProductPurchaseNumberList = new Dictionary<string, string>();
        this.ProductCsvIdList = new Dictionary<string, string>();

        PaymentPCItemListTask task = new PaymentPCItemListTask();
        // On success only ProductListSucceeded fires; unlike PaymentImpl, no store SDK is
        // initialized here.
        StartCoroutine(NetworkManager.Connect(task, (resultCode) =>
        {
            if (this.ProductListSucceeded != null)
            {
                this.ProductListSucceeded();
            }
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
        // Tears down the shared Payment layer after this component's events are cleared.
        Payment.finalize();
    }
    #endregion
    #endregion

    #region Time count.
    public void StartTimeCount()
    {
        this.isCountTime = true;
    }
    /// <summary>
    /// Leaves timer untouched, so a later StartTimeCount resumes from the time already counted.
    /// </summary>
    public void StopTimeCount()
    {
        this.isCountTime = false;
    }
    private void checkTimeOut()
    {
        this.timer += Time.deltaTime;

        // At 60 frames per second deltaTime is about 0.0167, so this trips after roughly 1800
        // frames. isCountTime stays true, so the dialog repeats every 30 seconds until
        // StopTimeCount is called.
        if (this.timer >= 30.0f)
        {
            this.timer = 0.0f;

            paymentUI.StopLoading();

            paymentUI.PurchaseTimeOut("", "", DialogBase.Size.M);
        }
    }
    #endregion
}
