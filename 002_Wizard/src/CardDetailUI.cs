/*
 * Shows an enlarged, interactive detail view of one card. Initialize builds three reusable 3D card
 * models (Unit, Spell, Field), adds their decoration labels and wires all input handlers. Each
 * open then starts in OnPushCardDetailOn and runs SetCardDetail, which fills CardData and calls
 * UpdateCardImage, UpdateCardNum, UpdateCardText, UpdateButtonState and UpdateRedEtherSystem in
 * that order. The button handlers change state and re-run parts of that chain. Two flags gate
 * input: IsAnimationPlaying covers the open and zoom tweens, and isAnimation covers the craft,
 * liquefy and premium conversion effect coroutines. Craft and liquefy go through a confirmation
 * dialog and a CardMake component on the same object, favorite and conversion go through network
 * tasks, and voice playback goes through the nested CardVoiceManager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Wizard;
using Cute;
using Wizard.Battle.View;

/// <summary>
/// カード詳細表示
/// </summary>
public class CardDetailUI : UIBase
{
	/// <summary>
	/// Duration in seconds shared by the owned-count pop-in, the open scale and move tweens, and
	/// the zoom-mode scale, rotate and return tweens.
	/// </summary>
	private const float CARD_ANIMATION_TIME = 0.3f;
	/// <summary>
	/// Target z angle for the rotate tween on the zoomed copy; that tween's completion calls
	/// OnAnimationOver.
	/// </summary>
	private const float CARD_ROTATION = 0.0f;
    /// <summary>
    /// Frame material keys are built as PREFIX plus a type letter plus a RARITY suffix; for
    /// example, a follower of rarity 3 gives CardFrame_F_Gold.
    /// </summary>
    private const string PREFIX = "CardFrame_";
    private const string UNIT = "F";
	private const string SPELL = "S";
	private const string FIELD = "SF";
	/// <summary>
	/// Asset name of the evolve effect, which is loaded the first time the evolution button is
	/// pressed and then reused.
	/// </summary>
	private const string EVO_EFFECT_PATH = "cmn_deckedit_evo_1";
    /// <summary>
    /// Uniform local scale given to the instantiated evolve effect under CardTexture.
    /// </summary>
    private const float EVO_EFFECT_SCALE = 600;
    /// <summary>
    /// Seconds the favorite button ignores clicks after an accepted press, before a delayed
    /// callback re-enables it.
    /// </summary>
    private const float FAVORITE_BUTTON_INVALID_TIME = 0.9f;
    /// <summary>
    /// Trail count passed to PlayCardCreateEffect for premium conversion; a count of 4 also selects
    /// CMN_CRAFT_SPLASH_4 in its switch.
    /// </summary>
    private const int PREMIUM_CARD_CONVERSION_PARTICLE_NUM = 4;

    /// <summary>クラス名文言キーの番号オフセット</summary>
    private const int THE_CLASS_WORDS_OFFSET = 4;
    /// <summary>クラス名文言キーの接頭辞</summary>
    private const string THE_CLASS_WORDS_KEY_FORMAT = "Common_01";
    /// <summary>クラス名文言キーの番号書式</summary>
    private const string THE_CLASS_WORDS_SURFIX_FORMAT = "00";

    #region インスペクタ設定項目

    /// <summary> ダークパネル </summary>
    [SerializeField]
    private GameObject DarkPanel;

    /// <summary> カードフレーム </summary>
    [SerializeField]
    private GameObject Frame;

    /// <summary> カード画像 </summary>
    [SerializeField]
    private GameObject CardTexture;

    /// <summary> カード枚数 </summary>
    [SerializeField]
    private GameObject CardNum;

    /// <summary> カードテキスト </summary>
    [SerializeField]
    private GameObject CardText;

    /// <summary> カード拡大表示部分の背景 </summary>
    [SerializeField]
    private GameObject CardViewBG;

    /// <summary> カード影 </summary>
    [SerializeField]
    private GameObject CardShadow;

    /// <summary> ユニットカードのステータスオブジェクト </summary>
    [SerializeField]
    private GameObject UnitCardStatusObj;

    /// <summary> ユニットカードの説明文オブジェクト </summary>
    [SerializeField]
    private GameObject UnitCardIntroductionObj;

    /// <summary> アミュレットカードのステータスオブジェクト </summary>
    [SerializeField]
    private GameObject SettingCardStatusObj;

    /// <summary> アミュレットカードの説明文オブジェクト </summary>
    [SerializeField]
    private GameObject SettingCardIntroductionObj;

    /// <summary> スペルカードのステータスオブジェクト </summary>
    [SerializeField]
    private GameObject SpellCardStatusObj;

    /// <summary> スペルカードの説明文オブジェクト </summary>
    [SerializeField]
    private GameObject SpellCardIntroductionObj;

    /// <summary> ユニットカードのスクロールビュー </summary>
    [SerializeField]
    private UIScrollView UnitCardTextScrollView;

    /// <summary> スペルカードのスクロールビュー </summary>
    [SerializeField]
    private UIScrollView SpellCardTextScrollView;

    /// <summary> アミュレットカードのスクロールビュー </summary>
    [SerializeField]
    private UIScrollView SettingCardTextScrollView;

    /// <summary> ユニットカードの能力テキスト </summary>
    [SerializeField]
    private UILabel UnitCardSkill;

    /// <summary> ユニットカードの進化後の能力テキスト </summary>
    [SerializeField]
    private UILabel UnitCardEvoSkill;

    /// <summary> ユニットカードの攻撃値テキスト </summary>
    [SerializeField]
    private UILabel UnitCardAtkRight;

    /// <summary> ユニットカードの体力値テキスト </summary>
    [SerializeField]
    private UILabel UnitCardLifeRight;

    /// <summary> ユニットカードの進化後の攻撃値テキスト </summary>
    [SerializeField]
    private UILabel UnitCardEvoAtkRight;

    /// <summary> ユニットカードの進化後の体力値テキスト </summary>
    [SerializeField]
    private UILabel UnitCardEvoLifeRight;

    /// <summary> ユニットカードのフレーバーテキスト </summary>
    [SerializeField]
    private UILabel UnitCardIntroduction;

    /// <summary> スペルカードの能力テキスト </summary>
    [SerializeField]
    private UILabel SpellCardSkill;

    /// <summary> スペルカードのフレーバーテキスト </summary>
    [SerializeField]
    private UILabel SpellCardIntroduction;

    /// <summary> アミュレットカードの能力テキスト </summary>
    [SerializeField]
    private UILabel SettingCardSkill;

    /// <summary> アミュレットカードのフレーバーテキスト </summary>
    [SerializeField]
    private UILabel SettingCardIntroduction;

    /// <summary> 戻るボタン </summary>
    [SerializeField]
    private GameObject ReturnButton;

    /// <summary> カード説明文の切り替えボタン </summary>
    [SerializeField]
    private GameObject CardIntroductionButton;

    /// <summary> お気に入りボタン </summary>
    [SerializeField]
    private UIButton _favoriteButton;

    /// <summary> ボイセリボタン </summary>
    [SerializeField]
    private UIButton _voiceButton;

    /// <summary> 再臨ボタン </summary>
    [SerializeField]
    private GameObject CardEvolButton;
    
    /// <summary> プレミアムカード変換ボタン </summary>
    [SerializeField]
    private UIButton _premiumCardConversionButton;

    /// <summary> 売却ボタン </summary>
    [SerializeField]
    private GameObject ButtonSell;

    /// <summary> 購入ボタン </summary>
    [SerializeField]
    private GameObject ButtonBuy;

    /// <summary> 売却表示オブジェクト </summary>
    [SerializeField]
    private GameObject SellPart;

    /// <summary> 購入表示オブジェクト </summary>
    [SerializeField]
    private GameObject BuyPart;

    /// <summary>
    /// Shows the count badge value; its world position is also an endpoint for the craft, liquefy
    /// and conversion particle trails.
    /// </summary>
    [SerializeField]
    private UILabel _cardNumLabel;

    /// <summary>
    /// Receives CardData.CardName in SetCardDetail.
    /// </summary>
    [SerializeField]
    private UILabel _nameValueLabel;

    /// <summary>
    /// Filled from a system text whose key is derived from the clan value in SetCardDetail.
    /// </summary>
    [SerializeField]
    private UILabel _classValueLabel;

    /// <summary>
    /// Shows the tribe name; the value ALL is replaced by a dash.
    /// </summary>
    [SerializeField]
    private UILabel _typeValueLabel;

    /// <summary>
    /// Shows the user's red ether. RunCardDestruct and RunCardCraft parse this text with int.Parse
    /// as the count-up start value, so it has to hold a plain integer.
    /// </summary>
    [SerializeField]
    private UILabel _redEtherHaveValueLabel;

    /// <summary>
    /// Red ether gained by liquefying one copy, from CardData.GetRedEther.
    /// </summary>
    [SerializeField]
    private UILabel _redEtherGetValueLabel;

    /// <summary>
    /// Red ether spent to craft one copy, from CardData.UseRedEther.
    /// </summary>
    [SerializeField]
    private UILabel _redEtherUseValueLabel;

    /// <summary>
    /// Caption of the evolution button, switched between two system text keys by _isEvolCard in
    /// UpdateEvolutionButton.
    /// </summary>
    [SerializeField]
    private UILabel _evolutionButtonLabel;

    /// <summary>
    /// Active only in flavor mode and only when CardData.CardVoice is not an empty string.
    /// </summary>
    [SerializeField]
    private GameObject _cardVoiceLabelRoot;

    /// <summary>
    /// Receives CardData.CardVoice in UpdateCardFlavorText.
    /// </summary>
    [SerializeField]
    private UILabel _cardVoiceValueLabel;

    /// <summary>
    /// Active whenever flavor text is shown.
    /// </summary>
    [SerializeField]
    private GameObject _cardSetLabelRoot;

    /// <summary>
    /// Receives the long name of the card's set, looked up by CardSetId.
    /// </summary>
    [SerializeField]
    private UILabel _cardSetValueLabel;

    /// <summary>
    /// Explanatory label shown for prize cards while craft buttons are allowed, in place of both
    /// craft and liquefy parts.
    /// </summary>
    [SerializeField]
    private UILabel _notCreateLiquefyPrizeLabel;
    
    /// <summary>
    /// Explanatory label shown for a favorited non-prize card, in place of the hidden liquefy part.
    /// </summary>
    [SerializeField]
    private UILabel _notLiquefyFavoriteLabel;

    /// <summary>
    /// Explanatory label shown for a premium non-prize card, in place of the hidden craft part.
    /// </summary>
    [SerializeField]
    private UILabel _notCreatePremiumLabel;

    /// <summary>
    /// Visible only while IsShowCraftButtons is true.
    /// </summary>
    [SerializeField]
    private GameObject RedEtherFrame;

	/// <summary>
	/// Its position is the end point of liquefy trails and the start point of craft trails.
	/// </summary>
	[SerializeField]
	private GameObject RedEtherIcon;

	/// <summary>
	/// Keyword help trigger; shown only in ability mode when the card has keywords, and drags on it
	/// are forwarded like drags on the card.
	/// </summary>
	[SerializeField]
	private GameObject QuestionMark;

    /// <summary> 購入確認ダイアログ(PURCHASE画面で使用しているもの) </summary>
    [SerializeField]
    private Wizard.PurchaseConfirm PurchaseConfirmPrefab;

    /// <summary>プレミアムカード変換確認ダイアログのパーツ</summary>
    [SerializeField]
    private Wizard.PremiumCardConversionDialogParts _premiumCardConversionDialogPrefab;

    #endregion

    #region フィールド

    /// <summary> カードオブジェクト( ユニット ) </summary>
    private GameObject UnitCardObject;

    /// <summary> カードオブジェクト ( スペル ) </summary>
    private GameObject SpellCardObject;

    /// <summary> カードオブジェクト ( 設置 ) </summary>
    private GameObject FieldCardObject;

    /// <summary> 拡大表示しているカードオブジェクト </summary>
    private GameObject ViewCardObject;

    /// <summary> カードオブジェクト ( ユニット ) コストラベル </summary>
    private UILabel UnitCost;

    /// <summary> カードオブジェクト ( ユニット ) アタックラベル </summary>
    private UILabel UnitAtk;

    /// <summary> カードオブジェクト ( ユニット ) ライフラベル </summary>
    private UILabel UnitLife;

    /// <summary> カードオブジェクト ( ユニット ) 名前ラベル </summary>
    private UILabel UnitName;

    /// <summary> カードオブジェクト ( スペル ) コストラベル </summary>
    private UILabel SpellCost;

    /// <summary> カードオブジェクト ( スペル ) 名前ラベル </summary>
    private UILabel SpellName;

    /// <summary> カードオブジェクト ( 設置 ) コストラベル </summary>
    private UILabel FieldCost;

    /// <summary> カードオブジェクト ( 設置 ) 名前ラベル </summary>
    private UILabel FieldName;

    /// <summary> カードコライダー ( ユニット ) </summary>
    private BoxCollider UnitCardCollider;

    /// <summary>カードコライダー（スペル）</summary>
    private BoxCollider SpellCardCollider;

    /// <summary>カードコライダー（フィールド）</summary>
    private BoxCollider FieldCardCollider;

    /// <summary> カードデータ </summary>
	public CardMaster.CardParameter CardData { get; private set; }

    /// <summary>お気に入りフラグ</summary>
    private bool _isFavorite;

    /// <summary>お気に入りボタンが押下可能かどうか</summary>
    private bool _isFavoriteButtonEnabled;

    /// <summary> 所持枚数増減表示 </summary>
    private bool _isOwnCardNum;

    /// <summary>進化カード装備フラグ</summary>
    private bool _isEvolCard;

    /// <summary>テキストのスクロールビュー位置をリセットするかどうか</summary> 
    private bool _shouldResetTextScrollView;

    /// <summary> カードを最大表示状態にしているか </summary>
    private bool isCardViewMode;

    /// <summary> アニメーション動作中かどうか </summary>
    private bool isAnimation;

    /// <summary> カード詳細表示状態 </summary>
    private bool isDetailOn;

    /// <summary>シーン内に既存の進化エフェクトがあればそれを、なければnullが入る</summary>
    private ParticleSystem _evolEffect;

    /// <summary> カード開閉アニメーション再生中かどうか </summary>
    private bool IsAnimationPlaying;

    /// <summary> カード製作時のメッセージダイアログ </summary>
    private DialogBase _craftDialog;

    /// <summary> キーワードタップ時に表示するダイアログ </summary>
    private DialogBase _keyWordDialog;

    /// <summary> カード詳細を閉じるダイアログ；OnDestroy()で破棄する </summary>
    private DialogBase _dialogForClose;

    /// <summary>カード表示用マテリアルのインスタンス；OnDestroy()で破棄する</summary>
    private Material _cardMaterial;

    /// <summary>カード表示時のスケール</summary>
    private static readonly float kCARD_SCALE = 90;
    /// <summary>カード表示時の位置Z</summary>
    private static readonly float kCARD_POS_Z = -4;

    /// <summary> カードの拡大表示サイズ </summary>
    private readonly Vector3 CardViewScale = new Vector3( 110.0f, 110.0f, 1.0f );

    /// <summary>カードの清算・生成・プレミアムカード変換のエフェクトに使用される色</summary>
    private static readonly Color CARD_LIQUEFY_PARTICLE_COLOR = new Color( 255 / 255.0f, 64 / 255.0f, 64 / 255.0f );
    /// <summary>
    /// Tint of the craft trails; it uses the same RGB values as the liquefy tint above.
    /// </summary>
    private static readonly Color CARD_CREATE_PARTICLE_COLOR = new Color( 255 / 255.0f, 64 / 255.0f, 64 / 255.0f );
    /// <summary>
    /// Tint of the premium conversion trails and their end effects.
    /// </summary>
    private static readonly Color PREMIUM_CARD_CONVERSION_PARTICLE_COLOR = new Color( 42 / 255.0f, 96 / 255.0f, 142 / 255.0f );

    /// <summary>カードの生成・破棄のエフェクトの表示位置の調整用</summary>
    private static readonly Vector3 CARD_DESTROY_PARTICLE_OFFSET = new Vector3( 0, 0, -1 );

    /// <summary>カード画像に適用するShaderの参照を保存しておく</summary>
    private static Shader _normalShader = null;
    /// <summary>
    /// Static like _normalShader, so the Shader.Find lookup runs only while the field is still null
    /// and the result is shared by every instance.
    /// </summary>
    private static Shader _premiumShader = null;

    /// <summary>
    /// カードフレーム用レアリティテーブル
    /// </summary>
    private static readonly string[] RARITY = new string[]
	{
		"_Bronze",
        "_Bronze",
		"_Silver",
		"_Gold",
		"_Legend"
	};

    /// <summary>カードが清算されたときに呼ばれる</summary>
    public Action<int> OnCardSellId;

    /// <summary>カードが製作されたときに呼ばれる</summary>
    public Action OnCardBuy;
    
    /// <summary>閉じるときに呼ばれる</summary>
    public Action OnClose;

    /// <summary> カードがドラッグされた時に呼ばれる </summary>
    public Action<Vector2> OnDragCard;

    /// <summary>全て清算されたときに呼ばれる</summary>
    public Action<CardMaster.CardParameter> OnLiquefyAllCard;

    /// <summary>お気に入りが切り替わったときに呼ばれる</summary>
    public Action OnChangeCardFavoriteState;

    /// <summary>プレミアムカードに変換されたときに呼ばれる</summary>
    public Action<CardMaster.CardParameter> OnConvertedPremiumCard;
    #endregion

    /// <summary>
    /// True shows ability text and stats, false shows flavor text; SetCardDetail resets it to true
    /// and the text toggle button flips it.
    /// </summary>
    private bool _isShowCardAblityText = true;

    /// <summary>カードのアセットパス</summary>
    private List<string> _assetPathList = new List<string>();

    /// <summary>ボイセリ管理クラス</summary>
    private CardVoiceManager _cardVoiceManager = new CardVoiceManager();

    /// <summary>
    /// IsOwnCardNum プロパティ
    /// </summary>
    public bool IsOwnCardNum
    {
        // When true, UpdateCardNum always shows the player's own count instead of the number
        // carried by the clicked list entry.
        get { return _isOwnCardNum; }
        set { _isOwnCardNum = value; }
    }

    #region 設定値変更

	/// <summary>デフォルトのレイヤー値</summary>
	private  int LayerDetail = 14;
    #endregion

    /// <summary>
    /// When false, clicks on the card model never open the zoomed view.
    /// </summary>
    [HideInInspector]
    public bool ViewModeEnabled = true;

    #region フラグ取得 / 判定

    /// ユーザーの赤エーテルと所持枚数により製作をできるか判定
    private bool IsAbleToCraft
    {
        get
        {
            // Crafting needs at least UseRedEther red ether, a non-premium card and fewer than 3
            // owned copies; with 1000 ether, cost 800 and 2 owned it is true, and a third owned
            // copy makes it false.
            return (PlayerStaticData.UserRedEtherCount >= CardData.UseRedEther) && (CardData.IsFoil == false) && (GetPossessionCardNum() < 3);       //プレミアムカード(IsFoil==true)の場合は購入不可
        }
    }

    /// カードを所有しているかの判定
    private bool IsAbleToDestruct
    {
        get
        {
            // True when at least one copy is owned; it greys the liquefy button and guards
            // StartCardDestruct.
            return (GetPossessionCardNum() > 0);
        }
    }

    /// <summary> ユニットのカード説明文の切り替えボタンを表示するか </summary>
    public bool IsShowFlavorTextButton { get; set; }

    /// <summary> お気に入りボタンを表示するか </summary>
    public bool IsShowFavoriteButton { get; set; }

    /// <summary> ボイセリボタンを表示するか </summary>
    public bool IsShowVoiceButton { get; set; }

    /// <summary> カード再誕ボタン(進化形態への変更ボタン)を表示するか </summary>
    public bool IsShowEvolutionButton { get; set; }
    
    /// <summary> カード製作（赤エーテルの取得・所持枚数報酬）に関するもの全体のボタン表示制御 </summary>
    public bool IsShowCraftButtons { get; set; }

	/// <summary> プレミアムカード変換ボタンを表示するか </summary>
	public bool IsShowPremiumCardConversionButton { get; set; }

    #endregion

    /// <summary>キー解説文言のダイアログレイヤ切り替え</summary>
	public bool IsCardTextDialogLayerSet { get; set; }

    /// <summary>
    /// When true, UpdateCreateLiquefyButton hides the liquefy part even if craft buttons are
    /// allowed.
    /// </summary>
    public bool IsShortageUI { get { return this._isShortageUI; } set { this._isShortageUI = value; } }
    private bool _isShortageUI = false;

    #region Unity関数

    private void Awake()
    {
        // Keyword dialogs are moved in front of this view by default; the property is public, so
        // it can be cleared after Awake.
        IsCardTextDialogLayerSet = true;
    }

	protected override void OnDestroy()
    {
        // Releases assets recorded in _assetPathList, such as the evolve effect, in case the
        // object is destroyed without going through CloseDefault.
        ResourcesManager.RemoveAssetGroup(_assetPathList);

        // Passing true also schedules the loaded voice data to be unloaded after the fade-out.
        _cardVoiceManager.Stop(true);

        if (_keyWordDialog != null)
        {
            _keyWordDialog.Close();
        }

        if (_cardMaterial != null)
        {
            // _cardMaterial is a copy made by Instantiate in UpdateCardImage, so this view owns it
            // and has to destroy it explicitly.
            Destroy(_cardMaterial);
        }
        DestroyDialogObject();

        base.OnDestroy();
    }

    #endregion

    #region カード詳細の初期化

    /// <summary>
    /// Called from both CloseDefault and OnDestroy; setting the field to null afterwards makes a
    /// second call do nothing.
    /// </summary>
    private void DestroyDialogObject()
    {
        if (_dialogForClose != null)
        {
            Destroy(_dialogForClose);
            _dialogForClose = null;
        }
    }

    /// <summary>
	/// 初期化
	/// </summary>
    /// <param name="DetailLayer">レイヤーの値</param>
    public void Initialize( int DetailLayer )
    {
        // The layer is stored before InitializeCard because InitializeCardObject applies it
        // recursively to the card models.
        LayerDetail = DetailLayer;
        gameObject.layer = LayerDetail;
        // Order matters: SetButtonEvent attaches handlers to the card objects that InitializeCard
        // creates.
        InitializeCard();
        SetButtonEvent();
    }

    /// <summary>
    /// カード関係の初期化
    /// </summary>
    private void InitializeCard()
    {
        // InitializeCardMesh and InitializeCardDecoration both work on the three instances that
        // InitializeCardObject creates, so it must run first.
        InitializeCardObject();
        InitializeCardMesh();
        InitializeCardDecoration();
    }

    /// <summary>
    /// カードオブジェクトの初期化
    /// </summary>
    private void InitializeCardObject()
    {
        // These references start as loaded prefabs; the AddChild calls below replace them with
        // instances parented under CardTexture.
        UnitCardObject = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath("Unit", ResourcesManager.AssetLoadPathType.HandCard)) as GameObject;
        SpellCardObject = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath("Spell", ResourcesManager.AssetLoadPathType.HandCard)) as GameObject;
        FieldCardObject = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath("Field", ResourcesManager.AssetLoadPathType.HandCard)) as GameObject;
        // カードテクスチャの下にオブジェクトを追加して、レイヤー設定
        UnitCardObject = NGUITools.AddChild( CardTexture, UnitCardObject );
        // All three start hidden; UpdateCardImage activates only the one that matches the card
        // type.
        UnitCardObject.SetActive(false);
        SpellCardObject = NGUITools.AddChild( CardTexture, SpellCardObject );
        SpellCardObject.SetActive(false);
        FieldCardObject = NGUITools.AddChild( CardTexture, FieldCardObject );
        FieldCardObject.SetActive(false);

        // 見えない様に、移動させとく
        Vector3 pos = new Vector3(0, 0, -500);
        // The spell and field instances are pushed back to z -500, while the unit instance stays
        // at the origin.
        SpellCardObject.transform.localPosition = pos;
        FieldCardObject.transform.localPosition = pos;

        // カードオブジェクトへ、レイヤーを付ける
        UIManager.GetInstance().SetLayerRecursive( UnitCardObject.transform, LayerDetail );
        UIManager.GetInstance().SetLayerRecursive( SpellCardObject.transform, LayerDetail );
        UIManager.GetInstance().SetLayerRecursive( FieldCardObject.transform, LayerDetail );

        // カードコライダーのセット
        UnitCardCollider = UnitCardObject.AddComponent<BoxCollider>();
        SpellCardCollider = SpellCardObject.AddComponent<BoxCollider>();
        FieldCardCollider = FieldCardObject.AddComponent<BoxCollider>();

        // 当たり判定のサイズを設定
        BoxCollider col = UnitCardCollider;
        // All three share a 3.6 by 5.5 hit box; OnAnimationOver assigns the same size again after
        // each tween.
        SpellCardCollider.size = col.size = FieldCardCollider.size = new Vector3(3.6f, 5.5f, 1.0f);

        // 先生。カードが重なってます。
        UIWidget wi = UnitCardObject.AddComponent<UIWidget>();
        UIWidget ws = SpellCardObject.AddComponent<UIWidget>();
        UIWidget wf = FieldCardObject.AddComponent<UIWidget>();

        // 一番先に来るカードを、手前に
        wi.depth = wf.depth = ws.depth = 1;
    }

    /// <summary>
    /// メッシュデータを変更する
    /// </summary>
    private void InitializeCardMesh()
    {
        // ユニットカードのメッシュ所得
       MeshFilter[] childComponents = UnitCardObject.GetComponentsInChildren<MeshFilter>();

       // The first two MeshFilters found under each model get the high and low detail meshes, in
       // that order.
       Mesh high = ResourcesManager.LoadObject<Mesh>(ResourcesManager.GetAssetTypePath("md_card_unit", ResourcesManager.AssetLoadPathType.CardFrameMesh));
       Mesh low = ResourcesManager.LoadObject<Mesh>(ResourcesManager.GetAssetTypePath("md_card_unit_low", ResourcesManager.AssetLoadPathType.CardFrameMesh));

   	    childComponents[0].sharedMesh = high;
   	    childComponents[1].sharedMesh = low;

	    // Both meshes get the same world rotation: x is r (0), y is the first child's rotation.y
	    // plus 180, and z is 0; from an identity rotation this gives a 180 degree turn around y.
	    float r = 0;
	    childComponents[0].transform.rotation =
		    childComponents[1].transform .rotation =
		    Quaternion.Euler( r, childComponents[0].transform.rotation.y + 180, 0 );

        // スペルカードのメッシュの変更
        childComponents = SpellCardObject.GetComponentsInChildren<MeshFilter>();
       // The same mesh swap and rotation for the spell model.
       high = ResourcesManager.LoadObject<Mesh>(ResourcesManager.GetAssetTypePath("md_card_spell", ResourcesManager.AssetLoadPathType.CardFrameMesh));
       low = ResourcesManager.LoadObject<Mesh>(ResourcesManager.GetAssetTypePath("md_card_spell_low", ResourcesManager.AssetLoadPathType.CardFrameMesh));

   	    childComponents[0].sharedMesh = high;
   	    childComponents[1].sharedMesh = low;

	    r = 0;
	    childComponents[0].transform.rotation =
		    childComponents[1].transform .rotation =
		    Quaternion.Euler( r, childComponents[0].transform.rotation.y + 180, 0 );

        // フィールドカードのメッシュの変更
        childComponents = FieldCardObject.GetComponentsInChildren<MeshFilter>();
        // The same mesh swap and rotation for the field model.
        high = ResourcesManager.LoadObject<Mesh>(ResourcesManager.GetAssetTypePath("md_card_field", ResourcesManager.AssetLoadPathType.CardFrameMesh));
        low = ResourcesManager.LoadObject<Mesh>(ResourcesManager.GetAssetTypePath("md_card_field_low", ResourcesManager.AssetLoadPathType.CardFrameMesh));

   	    childComponents[0].sharedMesh = high;
   	    childComponents[1].sharedMesh = low;

       r = 0;
       childComponents[0].transform.rotation =
		    childComponents[1].transform.rotation =
		    Quaternion.Euler(r, childComponents[0].transform.rotation.y + 180, 0);
    }

    /// <summary>
    /// カードに装飾を付けます。
    /// </summary>
	private void InitializeCardDecoration()
	{
        // Decoration prefabs are loaded with Resources.Load rather than ResourcesManager; each
        // AddChild below makes a separate instance.
        GameObject cost_obj = Resources.Load( "Prefab/CardDeco/Cost" ) as GameObject;
        GameObject atk_obj = Resources.Load( "Prefab/CardDeco/Atk" ) as GameObject;
        GameObject life_obj = Resources.Load( "Prefab/CardDeco/Life" ) as GameObject;
        GameObject name_obj = Resources.Load( "Prefab/CardDeco/Name" ) as GameObject;
        
        // COST_ATK_LIFE
        var cg1 = NGUITools.AddChild( UnitCardObject,  cost_obj);
        var ag1 = NGUITools.AddChild( UnitCardObject,  atk_obj);
        var lg1 = NGUITools.AddChild( UnitCardObject,  life_obj);

        var ng1 = NGUITools.AddChild( UnitCardObject,  name_obj);

        var cg2 = NGUITools.AddChild( SpellCardObject, cost_obj);
        var ng2 = NGUITools.AddChild( SpellCardObject,  name_obj);

        var cg3 = NGUITools.AddChild( FieldCardObject, cost_obj);
        var ng3 = NGUITools.AddChild( FieldCardObject,  name_obj);
        
        // 座標、サイズの変更
        cg3.transform.localPosition = cg2.transform.localPosition = cg1.transform.localPosition = Global.POSITION_COST_ICON;
        cg3.transform.localScale = cg2.transform.localScale = cg1.transform.localScale = Global.SCALE_CARD_ICON;

        ng3.transform.localPosition = ng2.transform.localPosition = ng1.transform.localPosition = Global.POSITION_NAME_TEXT;
        ng3.transform.localScale = ng2.transform.localScale = ng1.transform.localScale = Global.SCALE_NAME_TEXT;

        ag1.transform.localPosition = Global.POSITION_ATK_ICON;
        lg1.transform.localPosition = Global.POSITION_LIFE_ICON;
        ag1.transform.localScale = lg1.transform.localScale = Global.SCALE_CARD_ICON;

        // ラベルの取得
        UnitCost = cg1.transform.FindChild("CostLabel").GetComponent<UILabel>();
        UnitAtk =  ag1.transform.FindChild("AtkLabel").GetComponent<UILabel>();
        UnitLife = lg1.transform.FindChild("LifeLabel").GetComponent<UILabel>();
        UnitName = ng1.transform.FindChild("NameLabel").GetComponent<UILabel>();

        SpellCost = cg2.transform.FindChild("CostLabel").GetComponent<UILabel>();
        SpellName = ng2.transform.FindChild("NameLabel").GetComponent<UILabel>();

        FieldCost = cg3.transform.FindChild("CostLabel").GetComponent<UILabel>();
        FieldName = ng3.transform.FindChild("NameLabel").GetComponent<UILabel>();
    }

    /// <summary>
    /// ボタンのイベント設定
    /// </summary>
    private void SetButtonEvent()
    {
        // ReturnButton, the dark panel and the frame all call OnPushCardDetailOn, which closes the
        // view when it is already open.
        UIEventListener.Get(ReturnButton).onClick                               += OnPushCardDetailOn;
        UIEventListener.Get(DarkPanel.gameObject).onClick			            += OnPushCardDetailOn;
        UIEventListener.Get(Frame.gameObject).onClick						    += OnPushCardDetailOn;
        UIEventListener.Get(CardIntroductionButton).onClick                     += OnClickChangeCardTextTypeButton;
        // A click on the zoom background leaves the zoom view through the GameObject overload.
        UIEventListener.Get(CardViewBG).onClick                                 += OnCloseCardViewMode;
        // A click on any of the three models tries to open the zoom view.
        UIEventListener.Get(UnitCardObject).onClick                             += OnOpenCardViewMode;
        UIEventListener.Get(SpellCardObject).onClick                            += OnOpenCardViewMode;
        UIEventListener.Get(FieldCardObject).onClick                            += OnOpenCardViewMode;
        UIEventListener.Get(_favoriteButton.gameObject).onClick                 += OnClickFavoriteButton;
        UIEventListener.Get(_voiceButton.gameObject).onClick                    += OnClickVoiceButton;
        UIEventListener.Get( _premiumCardConversionButton.gameObject ).onClick  += OnClickPremiumCardConversionButton;
        UIEventListener.Get(CardEvolButton).onClick                             += OnClickEvolutionButton;
        // Drags on the models, the frame, the text area and the question mark all go to
        // OnSwipeCard, which forwards the delta to OnDragCard.
        UIEventListener.Get(UnitCardObject).onDrag                              += OnSwipeCard;
        UIEventListener.Get(SpellCardObject).onDrag                             += OnSwipeCard;
        UIEventListener.Get(FieldCardObject).onDrag                             += OnSwipeCard;
        UIEventListener.Get(Frame).onDrag                                       += OnSwipeCard;
        UIEventListener.Get(CardText).onDrag                                    += OnSwipeCard;
        UIEventListener.Get(QuestionMark).onDrag                                += OnSwipeCard;

        // Liquefy first opens a confirmation dialog whose OK button runs StartCardDestruct.
        UIEventListener.Get(ButtonSell).onClick += ( g ) =>
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            CreateDialog(StartCardDestruct, false);
        };

        // Craft first opens a confirmation dialog whose OK button runs StartCardCraft.
        UIEventListener.Get(ButtonBuy).onClick += ( g ) => 
		{ 
			GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			CreateDialog( StartCardCraft, true );
		};

        // Assigned with = rather than +=, so this replaces any click handler already on
        // QuestionMark.
        UIEventListener.Get( QuestionMark ).onClick = ( g ) =>
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_COMMON_BUTTON );
            // GetKeyWordLabel picks the ability label nearest to the tap, and the keyword panel is
            // built for that label.
            var ky = GetKeyWordLabel();
            _keyWordDialog = BattlePlayerView.CreateKeyPanel( CardData, ky );

            // バトルまたはログインボーナスでは、キーワードのダイアログをカード詳細の手前に表示
            if ( UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Battle ||
                 UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.LoginBonus )
            {
                // In battle and login bonus scenes the keyword panel is raised to depth 120, moved
                // to z -5 and y 0, and put on the detail layer together with its back view.
                if ( IsCardTextDialogLayerSet )
                {
                    int depth = 120;    //キーワード解説文のUIPanelのDepth
                    _keyWordDialog.SetPanelDepth( depth );
                    // 表示位置はカードテキストのダイアログ位置に下から被りたいので位置を調整
                    Vector3 pos = _keyWordDialog.gameObject.transform.localPosition;
                    pos.z = -5;
                    pos.y = 0;
                    _keyWordDialog.gameObject.transform.localPosition = pos;
                    ChangeLayer( _keyWordDialog.gameObject, LayerDetail );
                    _keyWordDialog.SetBackViewLayer( LayerDetail );
                    _keyWordDialog.SetBackViewPosition( new Vector3( 0f, 0f, -5f ) );
                    
                    // キーワードのダイアログをカードテキストのダイアログより手前に表示させるため
                    // カードテキストの中にあるキーワードのダイアログのDepthも深くしておく
                    foreach ( UIPanel panel in _keyWordDialog.InsideObject.GetComponentsInChildren<UIPanel>( ) )
                    {
                        // Adding the same offset to every inner panel keeps their order relative
                        // to each other while lifting all of them above the card text.
                        panel.depth += depth;
                    }
                }
            }
        };

        // Pressing and releasing toggle the keyword highlight on the label chosen by
        // GetKeyWordLabel.
        UIEventListener.Get( QuestionMark ).onPress += ( g, b ) =>
        {
            var key = GetKeyWordLabel();
            if ( key != null )
            {
                BattlePlayerView.PressKeyWordColorChange( key.gameObject, b );
            }
        };

        // Starting a drag resets highlight colors; for followers both skill labels are reset
        // because the press may have highlighted either one.
        UIEventListener.Get( QuestionMark ).onDragStart += ( g ) =>
        {
            if ( UnitCardTextScrollView.gameObject.activeInHierarchy == true )
            {
                BattlePlayerView.KeyWordColorSetDefault( UnitCardSkill.gameObject );
                BattlePlayerView.KeyWordColorSetDefault( UnitCardEvoSkill.gameObject );
            }
            else
            {
                var key = GetKeyWordLabel();
                if ( key != null )
                {
                    BattlePlayerView.KeyWordColorSetDefault( key.gameObject );
                }
            }
        };
    }

    #endregion

    /// <summary>
    /// Returns the ability label of the active text scroll view, or null when none is active. For
    /// followers it compares the last UI hit with the middle of each skill label, tries the nearer
    /// label first and falls back to the other, skipping labels that are empty or a single space.
    /// </summary>
    private UILabel GetKeyWordLabel()
    {
        // keywordがあるかどうか
        if ( UnitCardTextScrollView.gameObject.activeInHierarchy == true )
        {
            // Each label is briefly reparented to this transform so both positions are measured in
            // the same local space, then put back under its original parent.
            Transform parent1 = UnitCardSkill.transform.parent;
            Transform parent2 = UnitCardEvoSkill.transform.parent;
            UnitCardSkill.transform.SetParent( this.transform );
            UnitCardEvoSkill.transform.SetParent( this.transform );
            // Each reference point is the label position moved down by half of its printed height.
            Vector3 p1 = UnitCardSkill.transform.localPosition - new Vector3( 0, UnitCardSkill.printedSize.y / 2, 0 );
            Vector3 p2 = UnitCardEvoSkill.transform.localPosition - new Vector3( 0, UnitCardEvoSkill.printedSize.y / 2, 0 );
            UnitCardSkill.transform.SetParent( parent1 );
            UnitCardEvoSkill.transform.SetParent( parent2 );
            // The last hit point is converted into the same local space as p1 and p2.
            Vector3 hit = this.transform.InverseTransformPoint( UICamera.lastHit.point );
            // Squared distances avoid a square root; for example a hit at y -10 with p1 at y 0 and
            // p2 at y -40 gives 100 against 900, so UnitCardSkill is tried first.
            if ( ( hit - p1 ).sqrMagnitude < ( hit - p2 ).sqrMagnitude )
            {
                // A single space counts as empty here, just like null or an empty string.
                if ( string.IsNullOrEmpty( UnitCardSkill.text ) == false && UnitCardSkill.text != " " )
                {
                    return UnitCardSkill;
                }
                if ( string.IsNullOrEmpty( UnitCardEvoSkill.text ) == false && UnitCardEvoSkill.text != " " )
                {
                    return UnitCardEvoSkill;
                }
            }
            else
            {
                if ( string.IsNullOrEmpty( UnitCardEvoSkill.text ) == false && UnitCardEvoSkill.text != " " )
                {
                    return UnitCardEvoSkill;
                }
                if ( string.IsNullOrEmpty( UnitCardSkill.text ) == false && UnitCardSkill.text != " " )
                {
                    return UnitCardSkill;
                }
            }
        }
        else if ( SpellCardTextScrollView.gameObject.activeInHierarchy == true )
        {
            return SpellCardSkill;
        }
        else if ( SettingCardTextScrollView.gameObject.activeInHierarchy == true )
        {
            return SettingCardSkill;
        }

        // Null also results when both follower skill labels are empty.
        return null;
    }
 
    #region 詳細表示

    /// <summary>
    /// 開くボタンに反応する関数
    /// </summary>
    /// <param name="g">開くボタン</param>
    public void OnPushCardDetailOn( GameObject g )
    {
        // Acts as a toggle: when the detail is already open, the same click closes it.
        if ( isDetailOn )
        {
            // 詳細表示状態ならば、閉じる
            CloseDefault();
            return;
        }

        // カード開閉アニメーション再生中
        if ( IsAnimationPlaying == true )
        {
            return;
        }

        // The clicked object must carry a CharIdx with the card id; objects without one are
        // ignored.
        CharIdx CardId = g.GetComponent<CharIdx>();

        //  表示したいカードの情報がないならば、実行しない
        if ( !CardId )
        {
            return;
        }

        // Both flags are set before any work, so further clicks are refused until OnAnimationOver
        // clears IsAnimationPlaying.
        isDetailOn = true;
        IsAnimationPlaying = true;

        gameObject.SetActive( true );   // 描画有効
        DarkPanel.SetActive( true );    // 背景を暗くする(防衛策として描画アクティブのままだったので)

		//効果SE
		GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_CARD_INFO );

		// オブジェクト削除用のダイアログ作成
		_dialogForClose = UIManager.GetInstance().CreateDialogBaseOpenCardDetail( this );

        //  カードの情報を設定し、表示する
        SetCardDetail( CardId.GetCardId(), g );

        // アニメーション
        OpenCardAnimation();
    }

    /// <summary>
    /// カードが開くときのアニメーション
    /// </summary>
    private void OpenCardAnimation()
    {
        // 始まり
        // カード所持枚数
		CardNum.transform.localScale = new Vector3( 0.01f, 0.01f, 1.0f );

		// カード所持枚数
        iTween.Stop(CardNum.gameObject);
		// The count badge grows from 0.01 to full scale over CARD_ANIMATION_TIME; iTween.Stop
		// first cancels any earlier tween still running on it.
		iTween.ScaleTo( CardNum.gameObject, iTween.Hash(
			"scale", new Vector3( 1.0f, 1.0f, 1.0f ),
			"time", CARD_ANIMATION_TIME ) );

        // ユニットカードの場合
        GameObject obj = null;
        // Followers use the unit model, spells the spell model, and every other type falls through
        // to the field model.
        CardBasePrm.CharaType type = CardData.CharType; 
        if ( CardBasePrm.IsFollowerCard( type ) )
            obj = UnitCardObject;
        else if ( CardBasePrm.IsSpellCard( type ) )
            obj = SpellCardObject;
        else
            obj = FieldCardObject;
        
        //カード本体
        obj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
        // The model starts at scale 1 and tweens to kCARD_SCALE (90) in local space while moving
        // to x 0, y 0 and z kCARD_POS_Z (-4).
        iTween.Stop( obj );
        iTween.ScaleTo( obj, iTween.Hash(
			"islocal", true,
			"scale", new Vector3( kCARD_SCALE, kCARD_SCALE, 1.0f ),
			"time", CARD_ANIMATION_TIME, "easetype", iTween.EaseType.easeOutExpo ) );

        // Only this move tween reports completion, so OnAnimationOver runs once per open.
        iTween.MoveTo(obj, iTween.Hash(
            "islocal", true,
            "x", 0f, "y", 0f, "z", kCARD_POS_Z,
            "time", CARD_ANIMATION_TIME,
            "oncompletetarget", gameObject,
            "oncomplete", "OnAnimationOver",
            "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// アニメーション終了時
    /// </summary>
    private void OnAnimationOver()
    {
		// Shared completion callback of the open move tween, the zoom rotate tween and the zoom
		// return tween; clearing the flag re-enables clicks, drags and closing.
		IsAnimationPlaying = false;
        //当たり判定のサイズを設定
        BoxCollider col = UnitCardCollider;
        // Reassigns the same 3.6 by 5.5 hit box on all three models after each of those tweens.
        SpellCardCollider.size = col.size = FieldCardCollider.size = new Vector3(3.6f, 5.5f, 1.0f);
    }

    /// <summary>
    /// 閉じるボタンに反応する関数
    /// </summary>
    public void CloseDefault()
    {
		//	閉じている状態か、アニメーションしているならば、実行しない
        if ( (!isDetailOn) || (isAnimation) || ( IsAnimationPlaying ) )
        {
            return;
        }

        //	拡大表示しているならば、戻る
        if ( isCardViewMode )
        {
            // In zoom mode the first close only leaves the zoom view; a second close is needed to
            // close the detail itself.
            OnCloseCardViewMode();
            return;
        }

        // Cleared before deactivation, so GetIsDetailOn reports closed and the next
        // OnPushCardDetailOn opens again.
        isDetailOn = false;

		//消えます。
		DarkPanel.SetActive( false );

		//SEだお。
		if( gameObject.activeSelf == true )
		{
			// The cancel sound plays only while the object is still active.
			GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_BTN_CANCEL );
		}

        gameObject.SetActive( false );
        //進化エフェクトがアクティブならならそのオブジェクトを削除
        if (_evolEffect != null)
        {
            // The field keeps the destroyed reference, but Unity's overloaded null check then
            // reports it as null, so the next evolve press loads a fresh effect.
            Destroy(_evolEffect.gameObject);
        }
        
        //カードのアセットを開放
        ResourcesManager.RemoveAssetGroup(_assetPathList);

		// オブジェクト削除用のダイアログ削除
		DestroyDialogObject();

        // OnClose is raised last, after all cleanup has run.
        if (OnClose != null)
        {
            OnClose();
        }
    }

    #endregion

    #region カード詳細動作

    /// <summary>
    /// カードのパラメータを利用して、カードの名前や種類、
    /// テクスチャ等のカードの詳細を表示します。
    /// </summary>
    /// <param name="cardId">カードID</param>
    /// <param name="card2dObj">detailを表示するオブジェクト、N個数表示のために使う</param>
    private void SetCardDetail( int cardId, GameObject card2dObj = null )
    {
        // Every later update reads CardData, so it is fetched from CardMaster first.
        CardData = CardMaster.GetInstance().GetCardParameterFromId( cardId );

		// Stops tweens on this object, such as a red ether count-up still running from a previous
		// card.
		iTween.Stop( gameObject );

        //  初期化。
        _isEvolCard = false;
        // Together with _isEvolCard above, this resets every newly shown card to base form with
        // ability text.
        _isShowCardAblityText = true;

        //  新カード表示を解除する
        GameMgr.GetIns().GetDataMgrIns().GetAllPrm( cardId ).SetIsNew( false );

		UpdateCardImage();
		// card2dObj lets the count come from the clicked list entry; premium conversion calls
		// SetCardDetail without one, so the owned count is used.
		UpdateCardNum( card2dObj );
		
		SystemText SysText = Data.SystemText;
		_nameValueLabel.text = CardData.CardName;
        // The class key is THE_CLASS_WORDS_KEY_FORMAT plus 4 plus the clan value in two digits;
        // clan 2 gives 6 and the key Common_0106.
        int i = THE_CLASS_WORDS_OFFSET + (int)CardData.Clan;
		string key = THE_CLASS_WORDS_KEY_FORMAT + i.ToString( THE_CLASS_WORDS_SURFIX_FORMAT );
		_classValueLabel.text = SysText.Get( key );
        _typeValueLabel.text = CardData.TribeName;
		// The tribe value ALL is shown as a dash instead.
		if ( _typeValueLabel.text == "ALL" )
		{
			_typeValueLabel.text = "-";		//NGUI 3.0.7以降は空文字列を入れないとバグるそうです。
		}

		UpdateCardText();
        // Re-enables the favorite button even if a cooldown from the previous card is still
        // pending.
        _isFavoriteButtonEnabled = true;
        UpdateButtonState();
        UpdateRedEtherSystem();
    }

	/// <summary>
	/// カードの画像を更新します
	/// </summary>
	private void UpdateCardImage()
	{
        // The card id is used for the art lookup and the rarity indexes the RARITY table.
        int id = CardData.CardId;
        int rarity = CardData.Rarity;

		// キャラの種類を取得
        CardBasePrm.CharaType type = CardData.CharType; 
        // high becomes the frame material and low the card art material; card is the model that
        // receives them.
        GameObject card = null;
        Material high = null;
        Material low = null;

        bool cardIsTypeFiller = CardBasePrm.IsFollowerCard(type);
        bool cardIsTypeSpell = CardBasePrm.IsSpellCard(type);
        bool cardIsTypeField = CardBasePrm.IsAmuletCard(type);

        // Each model is active only when its own type flag is the sole true flag, so at most one
        // model is visible.
        UnitCardObject.SetActive(cardIsTypeFiller && !cardIsTypeSpell && !cardIsTypeField);
        SpellCardObject.SetActive(!cardIsTypeFiller && cardIsTypeSpell && !cardIsTypeField);
        FieldCardObject.SetActive(!cardIsTypeFiller && !cardIsTypeSpell && cardIsTypeField);
        
        // Each branch loads the frame material by key, re-finds its shader by name, loads the art
        // material, and fills that model's cost, name and stat labels with their styles.
        if ( CardBasePrm.IsSpellCard( type ) )                                                  //  スペルの場合
        {
            card = SpellCardObject;                                                             //  データベースから、カードの情報　メッシュ
            // Rarity indexes RARITY directly, so it has to be 0 to 4; rarity 2 gives
            // CardFrame_S_Silver, and 0 and 1 both map to _Bronze.
            string framekey = PREFIX + SPELL + RARITY[rarity];                                  //  フレーム用（パス指定）
            high = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(framekey, ResourcesManager.AssetLoadPathType.CardFrameMaterial)) as Material;   //  データベースから、カードフレームのメッシュ
            // Shader.Find with the material's own shader name assigns the shader found by that
            // name at runtime.
            high.shader = Shader.Find(high.shader.name);                                        //  Shaderを指定

            //  カード本体のマテリアル
            try
            {
                // Any exception from the art lookup is caught and ignored, leaving low null so the
                // shader switch below is skipped.
                low = ResourcesManager.FindCardMaterial(id, ResourcesManager.AssetLoadPathType.SpellCardMaterial);
                low.shader = Shader.Find( low.shader.name );
            }
            catch
            { 
            }


            SpellCost.text = CardData.Cost.ToString();
            SpellName.text = CardData.CardName;
            Global.SetRepositionNameLabel( SpellName, CardData.CardName, false );
            UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle( SpellCost, CardData.IsFoil );
            UIManager.GetInstance().getUIBase_CardManager().SetNameLabelStyle( SpellName, CardData.IsFoil );
        }
        else if ( CardBasePrm.IsAmuletCard( type ) )            // フィールドの場合
        {
            card = FieldCardObject;
            string framekey = PREFIX + FIELD + RARITY[rarity];
            high = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(framekey, ResourcesManager.AssetLoadPathType.CardFrameMaterial)) as Material;
            high.shader = Shader.Find(high.shader.name);

            //  カード本体のマテリアル
            try
            {
                // Amulet art is looked up with the spell card material path type.
                low = ResourcesManager.FindCardMaterial( id, ResourcesManager.AssetLoadPathType.SpellCardMaterial );
                low.shader = Shader.Find( low.shader.name );
            }
            catch
            {
            }

            FieldCost.text = CardData.Cost.ToString();
            FieldName.text = CardData.CardName;
            Global.SetRepositionNameLabel( FieldName, CardData.CardName, false );
            UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle( FieldCost, CardData.IsFoil );
            UIManager.GetInstance().getUIBase_CardManager().SetNameLabelStyle( FieldName, CardData.IsFoil );
        }
        else if ( CardBasePrm.IsFollowerCard( type ) )           //  ユニットの場合
        {
            card = UnitCardObject;
            string framekey = PREFIX + UNIT + RARITY[rarity];
            high = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(framekey, ResourcesManager.AssetLoadPathType.CardFrameMaterial)) as Material;
            high.shader = Shader.Find(high.shader.name);

            //  カード本体のマテリアル
            try
            {
                // Only the follower lookup passes _isEvolCard, so only followers change art when
                // evolved.
                low = ResourcesManager.FindCardMaterial( id, ResourcesManager.AssetLoadPathType.UnitCardMaterial, _isEvolCard );
                low.shader = Shader.Find( low.shader.name );
            }
            catch
            {
            }

            UnitCost.text = CardData.Cost.ToString();
            // Attack and life on the model follow the evolved values while _isEvolCard is set,
            // otherwise the base values.
            UnitAtk.text = _isEvolCard ? CardData.EvoAtk.ToString() : CardData.Atk.ToString();
            UnitLife.text = _isEvolCard ? CardData.EvoLife.ToString() : CardData.Life.ToString();
            UnitName.text = CardData.CardName;
            Global.SetRepositionNameLabel( UnitName, CardData.CardName, false );
            UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle( UnitCost, CardData.IsFoil );
            UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle( UnitAtk, CardData.IsFoil );
            UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle( UnitLife, CardData.IsFoil );
            UIManager.GetInstance().getUIBase_CardManager().SetNameLabelStyle( UnitName, CardData.IsFoil );
        }

        // プレミアムカードかどうかでシェーダーを切り替える
        if (low != null)
        {
            // Premium cards get the variant shader and others the basic one; the color is reset to
            // white only when the shader actually changes.
            if (CardMaster.GetInstance().GetCardParameterFromId(id).IsFoil == true)
            {
                if (_premiumShader == null)
                {
                    // Found once and cached in a static field shared by every instance.
                    _premiumShader = Shader.Find("Wizard/VariantCardShader");
                }

                if (low.shader != _premiumShader)
                {
                    low.shader = _premiumShader;
                    low.color = Color.white;
                }
            }
            else
            {
                if (_normalShader == null)
                {
                    _normalShader = Shader.Find("Wizard/Card/Basic_Front0_Back0_Normal");
                }

                if (low.shader != _normalShader)
                {
                    low.shader = _normalShader;
                    low.color = Color.white;
                }
            }
        }

        // The previous art copy is destroyed before the new one replaces it, so this view holds at
        // most one copy at a time.
        if (_cardMaterial != null)
        {
            Destroy(_cardMaterial);
        }
        // Material slots: 0 is the frame, 1 a fresh copy of the art material, and 2 the shared
        // class icon material for the clan.
        Material[] mats = new Material[3];
        mats[0] = high;
        mats[1] = _cardMaterial = Instantiate (low) as Material;
        mats[2] = CardCreatorBase.getSharedClassIconMaterial(CardData.Clan);
        //全LODにマテリアルを設定
        LODGroup lodg = card.GetComponent<LODGroup>();
        // The first renderer of every LOD gets the same three materials, so the art looks the same
        // at each detail level.
        LOD[] lods = lodg.GetLODs();
        foreach(LOD lod in lods) {
          lod.renderers[0].sharedMaterials = mats;
        }
        // The shadow is reparented under the visible model on every update, since the visible
        // model can change from card to card.
        AttachShadow( card, CardShadow.gameObject );

        // The shadow shows only in the full card list scene and only for cards with no owned
        // copies.
        CardShadow.SetActive(UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.CardAllList && !(GetPossessionCardNum() > 0));
    }

    /// <summary>
    /// カードの影を、カードの後ろにつける
    /// </summary>
    /// <param name="parentObj">親オブジェクト</param>
    /// <param name="shadowObj">影オブジェクト</param>
    private static void AttachShadow( GameObject parentObj, GameObject shadowObj )
    {
        Transform targetTransform = parentObj.transform;

        // サイズと回転を打ち消す
        Transform shadow = shadowObj.transform;
        // The shadow sits one unit behind kCARD_POS_Z and is scaled by 1/kCARD_SCALE in x and y,
        // which cancels the parent's 90x scale once the open tween finishes.
        shadow.parent = targetTransform;
        shadow.localPosition = new Vector3( 0.0f, 0.0f, kCARD_POS_Z - 1.0f );
        shadow.localRotation = Quaternion.identity;
        shadow.localScale = new Vector3( 1.0f / kCARD_SCALE, 1.0f / kCARD_SCALE, 1.0f );

        // The shadow takes the parent model's layer so it renders on the same layer.
        shadowObj.layer = parentObj.layer;
    }

    /// <summary>
    /// カード所有枚数を更新
    /// </summary>
    private void UpdateCardNum( GameObject card2dObj = null )
    {
		// The owned count is used when IsOwnCardNum is set or no list object is given; otherwise
		// the list entry's number is used, or 0 when it has no CardListTemplate or hides its
		// number.
		if ( IsOwnCardNum || card2dObj == null )
		{
			SetCardNumLabel( GetPossessionCardNum() );
		}
		else
		{
	        CardListTemplate card = card2dObj.GetComponent<CardListTemplate>();
			SetCardNumLabel( card != null && card.IsShowNum() ? card.GetNum() : 0 );
		}

	}

    /// <summary>
    /// 所持枚数を取得
    /// </summary>
    /// <returns>所有枚数</returns>
    private int GetPossessionCardNum()
    {
        // Reads the data manager on every call rather than caching, so crafts and liquefies are
        // reflected in later calls.
        return GameMgr.GetIns().GetDataMgrIns().GetPossessionCardNum( CardData.CardId );
    }

	/// <summary>
	/// カード所持枚数を設定
	/// </summary>
	/// <param name="num">所持枚数</param>
	private void SetCardNumLabel(int num)
	{
		// A count of zero or less hides the badge, though the label text is still set.
		CardNum.SetActive( num > 0 );
		_cardNumLabel.text = num.ToString ();
	}

	/// <summary>
	/// カードのテキストを反映する
	/// </summary>
	private void UpdateCardText()
	{
		//テキスト更新
		if ( _isShowCardAblityText )
		{
			// In ability mode the scroll views are reset one frame later by a coroutine, and the
			// flag marks that the next switch to flavor text has to reset them again.
			UpdateCardAbilityText();

			// 位置調整
			StartCoroutine( DelayResetScrollViewPosition() );
			_shouldResetTextScrollView = true;

		}
		else
		{
			// In flavor mode the scroll views are reset immediately, but only once after each
			// ability update.
			UpdateCardFlavorText();

			// 位置調整
			if ( _shouldResetTextScrollView )
			{
				ResetScrollViewPosition();
				_shouldResetTextScrollView = false;
			}
		}

		CardBasePrm.CharaType type = CardData.CharType;
		bool cardIsTypeFiller = CardBasePrm.IsFollowerCard( type );
		bool cardIsTypeSpell = CardBasePrm.IsSpellCard( type );
		bool cardIsTypeField = CardBasePrm.IsAmuletCard( type );


		//Unit
		UnitCardTextScrollView.gameObject.SetActive( cardIsTypeFiller && !cardIsTypeSpell && !cardIsTypeField );
		if ( UnitCardTextScrollView.gameObject.activeSelf )
		{
			UnitCardStatusObj.gameObject.SetActive( _isShowCardAblityText );
			UnitCardIntroductionObj.gameObject.SetActive( !_isShowCardAblityText );
		}

		//Spell
		SpellCardTextScrollView.gameObject.SetActive( !cardIsTypeFiller && cardIsTypeSpell && !cardIsTypeField );
		if( SpellCardTextScrollView.gameObject.activeSelf )
		{
			SpellCardStatusObj.gameObject.SetActive( _isShowCardAblityText );
			SpellCardIntroductionObj.gameObject.SetActive( !_isShowCardAblityText );
		}

		//Setting
		SettingCardTextScrollView.gameObject.SetActive( !cardIsTypeFiller && !cardIsTypeSpell && cardIsTypeField );
		if( SettingCardTextScrollView.gameObject.activeSelf )
		{
			SettingCardStatusObj.gameObject.SetActive( _isShowCardAblityText );
			SettingCardIntroductionObj.gameObject.SetActive( !_isShowCardAblityText );
		}

        // The voice row needs flavor mode and a non-empty CardVoice.
        _cardVoiceLabelRoot.gameObject.SetActive(!_isShowCardAblityText && CardData.CardVoice != string.Empty);

		_cardSetLabelRoot.gameObject.SetActive(!_isShowCardAblityText);
	}

	/// <summary>
	/// カードの効果テキスト用の情報を取得し、設定します
	/// </summary>
	private void UpdateCardAbilityText()
	{
		// キャラの種類を取得
        string text = CardData.ConvertedSkillDisc;

        CardBasePrm.CharaType type = CardData.CharType;                          //  キャラの種類を取得

        if ( CardBasePrm.IsFollowerCard( type ) )                                //  ユニットの場合
        {
			UnitCardSkill.SetWrapText(text); 
			UnitCardEvoSkill.SetWrapText( CardData.ConvertedEvoSkillDisc );
            // The right-hand stats always show base and evolved attack and life together,
            // regardless of _isEvolCard.
            UnitCardAtkRight.text = CardData.Atk.ToString();
            UnitCardLifeRight.text = CardData.Life.ToString();
            UnitCardEvoAtkRight.text = CardData.EvoAtk.ToString();
            UnitCardEvoLifeRight.text = CardData.EvoLife.ToString();
			
			// why:ユニットカードは切り替わるたびにレイアウトが崩れて表示されるので再設定させる
			UnitCardSkill.gameObject.SetActive( false );
			UnitCardSkill.gameObject.SetActive( true );
			
			UnitCardEvoSkill.gameObject.SetActive( false );
			UnitCardEvoSkill.gameObject.SetActive( true );
        }
        else if ( CardBasePrm.IsSpellCard( type ) )                                    //  スペルの場合
        {
            SpellCardSkill.SetWrapText( text );
            // why:切り替わるため再設定入れておく
			SpellCardSkill.gameObject.SetActive( false );
			SpellCardSkill.gameObject.SetActive( true );
        }
        else if ( CardBasePrm.IsAmuletCard( type ) )                              //  フィールドの場合
        {
			SettingCardSkill.SetWrapText(text);

            // why:切り替わるため再設定入れておく
			SettingCardSkill.gameObject.SetActive( false );
			SettingCardSkill.gameObject.SetActive( true );
        }
	}

    /// <summary>
    /// カードのフレーバーテキスト用の情報を取得し、設定します
    /// </summary>
	private void UpdateCardFlavorText()
	{
		// Unowned cards show ??? centred; owned cards show the base or evolved description,
		// left-aligned.
		string flavorText = "???";
        NGUIText.Alignment    flavorTextAlignment = NGUIText.Alignment.Center;

		if ( GetPossessionCardNum() > 0 )
		{
			flavorText = _isEvolCard ? CardData.EvoDescription : CardData.Description;
            flavorTextAlignment = NGUIText.Alignment.Left;
		}

		CardBasePrm.CharaType type = CardData.CharType;                          //  キャラの種類を取得
		UILabel introductionLabel = null;
		if ( CardBasePrm.IsFollowerCard( type ) )                                //  ユニットの場合
		{
			introductionLabel = UnitCardIntroduction;
		}
		else if ( CardBasePrm.IsSpellCard( type ) )                             //  スペルの場合
		{
			introductionLabel = SpellCardIntroduction;
		}
		else if ( CardBasePrm.IsAmuletCard( type ) )                            //  フィールドの場合
		{
			introductionLabel = SettingCardIntroduction;
		}
		// The text goes to the introduction label that matches the card type.
		introductionLabel.SetWrapText( flavorText );
        introductionLabel.alignment = flavorTextAlignment;

        // ボイス補足
        _cardVoiceValueLabel.text = CardData.CardVoice;
        // The set's long name is looked up by CardSetId in the master data.
        _cardSetValueLabel.text = Data.Master.CardSetNameMgr.Get( CardData.CardSetId ).LongName;
	}
    #endregion

	/// <summary>
	/// 表示しているボタン群を制御する
	/// </summary>
    private void UpdateButtonState()
    {
        // Recomputes every button's visibility from the current state; it runs after opening, text
        // toggling, evolving, favorite results and the craft and liquefy effects.
        UpdateFavoriteButton();
        UpdateVoiceButton();

        CardIntroductionButton.SetActive(IsShowFlavorTextButton);     //フレーバーテキストと効果テキストの切り替えボタンの状態を更新

        UpdateEvolutionButton();

		UpdatePremiumCardConversionButton();

        //お気に入りボタンと赤エーテル絡みボタンは依存関係にあるので、関数を分けています
        UpdateCreateLiquefyButton();

		// The keyword help mark shows only in ability mode and only when the card has keywords.
		QuestionMark.SetActive( _isShowCardAblityText && BattlePlayerView.HasKeyword( CardData ) );
    }

    /// <summary>
    /// 赤エーテル周りの設定
    /// </summary>
    private void UpdateRedEtherSystem()
    {        
        //赤エーテルフレーム
        RedEtherFrame.SetActive(IsShowCraftButtons);

        // The values are filled even when the red ether frame is hidden.
        _redEtherHaveValueLabel.text = PlayerStaticData.UserRedEtherCount.ToString ();
		_redEtherGetValueLabel.text = CardData.GetRedEther.ToString ();
		_redEtherUseValueLabel.text = CardData.UseRedEther.ToString ();
    }

	/// <summary>
	/// カードフレームのドラッグ．
	/// </summary>
	/// <param name="g"></param>
	/// <param name="dir">移動量</param>
	private void OnSwipeCard( GameObject g, Vector2 dir )
	{
		// 移動してる最中はやめて        
		if( IsAnimationPlaying )
		{
			return;
		}

		// カードを購入、アセンブル中は動作不可
		if( _craftDialog != null && _craftDialog.IsOpen() )
		{
			return;
		}

        // Reached only when no open or zoom tween is running and the craft dialog is not open; the
        // caller decides what the drag delta does.
        if (OnDragCard != null)
        {
            OnDragCard(dir);
        }
	}

	#region 拡大表示

	/// <summary>
	/// カードを最大化表示します
	/// </summary>
	/// <param name="g">オープンヴューに使いたいオブジェクト</param>
	private void OnOpenCardViewMode( GameObject g )
    {
        // Zoom opens only when enabled, idle, not already zoomed, and, in the full card list, only
        // for owned cards.
        if (!ViewModeEnabled)
        {
            return;
        }

		// 移動してる最中はやめて カードビューの開閉中
        if ( IsAnimationPlaying )
		{
			return;
		}

		// カードを購入、アセンブル中は動作不可
		if( isAnimation )
		{
			return;
		}

		// ビューモードのときは動作不可
		if( isCardViewMode )
		{
			return;
		}

        // カード一覧では未所持カードは拡大表示しない
        if (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.CardAllList && GetPossessionCardNum() <= 0)
        {
            return;
        }

		// Set before the copy is made so a second click cannot create another copy.
		isCardViewMode = true;
		// カード開閉アニメーション再生中
		IsAnimationPlaying = true;

		CardViewBG.SetActive( true );

		GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_CARD_INFO );

		// オブジェクトの生成
        CardBasePrm.CharaType type = CardData.CharType;                          //  キャラの種類を取得
        if (CardBasePrm.IsSpellCard(type))                   //  スペルの場合
        {
            // The zoom view is a new copy of the current model under this object, so the original
            // stays in place; OnCloseCardViewMode destroys the copy.
            ViewCardObject = NGUITools.AddChild(gameObject, SpellCardObject);
        }
        else if (CardBasePrm.IsAmuletCard(type))                            //フィールドの場合
        {
            ViewCardObject = NGUITools.AddChild(gameObject, FieldCardObject);
        }
        else if (CardBasePrm.IsFollowerCard(type))         // ユニットの場合
        {
            ViewCardObject = NGUITools.AddChild(gameObject, UnitCardObject);
        }

		// アニメーション
		iTween.ScaleTo( ViewCardObject, iTween.Hash( 
			"Scale", CardViewScale,
			"time", CARD_ANIMATION_TIME ) );

		// アニメーション
		iTween.RotateTo( ViewCardObject, iTween.Hash( 
			"z", CARD_ROTATION,
			"time", CARD_ANIMATION_TIME, 
			"oncompletetarget", gameObject, "oncomplete", "OnAnimationOver" ) );

		// The copy sits at local z -100; its scale tween grows it to CardViewScale (110) and its
		// rotate tween's completion clears IsAnimationPlaying.
		ViewCardObject.transform.localPosition = new Vector3( 0.0f, 0.0f, -100.0f );
    }

	/// <summary>
	/// カードを開いた状態を閉じます
	/// </summary>
    private void OnCloseCardViewMode()
    {
        // カード開閉アニメーション再生中
        if ( IsAnimationPlaying )
        {
            return;
        }

        // カードビュー解除中は動作不可
        if ( !isCardViewMode )
        {
            return;
        }
		// The lock is set here and cleared by OnAnimationOver when the move tween below ends.
		IsAnimationPlaying = true;

        isCardViewMode = false;

        // Destroys the zoomed copy made in OnOpenCardViewMode.
        Destroy( ViewCardObject );

        CardViewBG.SetActive( false );

		GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_BTN_CANCEL );
		
        // アニメーション
        GameObject obj = null;
        CardBasePrm.CharaType type = CardData.CharType;                                          //  キャラの種類を取得
        if ( CardBasePrm.IsSpellCard( type ) )                        //  スペルの場合
        {
            obj = SpellCardObject;
        }
        else if (CardBasePrm.IsAmuletCard(type))                //フィールドの場合
        {
            obj = FieldCardObject;
        }
        else if ( CardBasePrm.IsFollowerCard( type ) )       //  ユニットの場合
        {
            obj = UnitCardObject;
        }

        // Moving the original back to kCARD_POS_Z provides the completion callback that releases
        // the lock after CARD_ANIMATION_TIME.
        iTween.MoveTo(obj, iTween.Hash(
            "islocal", true,
            "z", kCARD_POS_Z,
            "time", CARD_ANIMATION_TIME,
            "oncompletetarget", gameObject,
            "oncomplete", "OnAnimationOver"));
    }

    /// <summary>
    /// カードを開いた状態を閉じます
    /// </summary>
    private void OnCloseCardViewMode( GameObject g )
    {
        // Overload with the UIEventListener click signature, used for the zoom background.
        OnCloseCardViewMode();
    }

    #endregion

    #region フボタンロジック
    //------------------------------------------------------------------------
    // 様々なボタンのロジック
    //------------------------------------------------------------------------

    /// <summary>
    /// お気に入りの更新
    /// </summary>
    private void UpdateFavoriteButton()
    {
		// Favorite state comes from the data manager's favorite card id list.
		_isFavorite = GameMgr.GetIns().GetDataMgrIns().FavoriteCardList.Contains( CardData.CardId );

		// 未所有には表示させない
        _favoriteButton.gameObject.SetActive(IsShowFavoriteButton && GetPossessionCardNum() > 0);
        SetFavoriteButtonSprite(_isFavorite);
    }

    /// <summary>
    /// お気に入りボタンに表示する画像を変更する
    /// </summary>
    /// <param name="isFavorite">現在の設定値</param>
    private void SetFavoriteButtonSprite(bool isFavorite)
    {
        const string PREFIX = "btn_favorite_";
        const string OFF = "off";
        const string ON = "on";

        // The normal sprite shows the current state and the pressed sprite the opposite; a
        // favorite shows btn_favorite_on and btn_favorite_off while pressed.
        _favoriteButton.normalSprite = PREFIX + (isFavorite ? ON : OFF);
        _favoriteButton.pressedSprite = PREFIX + (isFavorite ? OFF : ON);
    }

    /// <summary>
    /// お気に入りボタン押下時
    /// </summary>
    /// <param name="g">ボタンのオブジェクト</param>
    private void OnClickFavoriteButton(GameObject g)
    {
        if ( !_isFavoriteButtonEnabled )
        {
            return;
        }

        if (GetPossessionCardNum() <= 0)
        {
            return;
        }

        // After each accepted click, further clicks are ignored for FAVORITE_BUTTON_INVALID_TIME
        // (0.9 s).
        _isFavoriteButtonEnabled = false;
        StartCoroutine(Timer.DelayMethod(FAVORITE_BUTTON_INVALID_TIME, () =>
        {
            _isFavoriteButtonEnabled = true;
        }));

        // The sound matches the state being requested, before the server answers.
        bool isSettingFavorite = !_isFavorite;
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(isSettingFavorite ? Se.TYPE.SYS_FAVORITE_ON : Se.TYPE.SYS_FAVORITE_OFF);
        ChangeFavoriteState();
    }

    /// <summary>
    /// お気に入り状態を切り替える
    /// </summary>
    private void ChangeFavoriteState()
    {
        // _isFavorite is not changed here; UpdateButtonState refreshes it from the favorite list
        // in the success or error callback.
        bool isSettingFavorite = !_isFavorite;

        CardProtectTask task = new CardProtectTask();
        task.SetParameter(CardData.CardId, isSettingFavorite);
        StartCoroutine(NetworkManager.Connect(task, OnSuccessProtectCard, null, OnErrorProtectCard));
    }

    /// <summary>
    /// お気に入り設定が成功したとき
    /// </summary>
    /// <param name="code"></param>
    private void OnSuccessProtectCard(NetworkTask.ResultCode code)
    {
        // Refreshing the buttons also re-reads _isFavorite, which changes the liquefy part and the
        // favorite labels.
        UpdateButtonState();

        // OnChangeCardFavoriteState may also hold ConvertPremiumCard, added by the conversion
        // dialog, so conversion continues once the favorite has been cleared.
        if (OnChangeCardFavoriteState != null)
        {
            OnChangeCardFavoriteState();
        }
    }

    private void OnErrorProtectCard(int code)
    {
        // On error only the buttons are refreshed; OnChangeCardFavoriteState is not raised, so a
        // chained conversion does not run.
        UpdateButtonState();
    }

    /// <summary>
    /// ボイスボタンの更新
    /// </summary>
    private void UpdateVoiceButton()
    {
        // Voice lists are rebuilt on each update; the button shows only if the current form has at
        // least one voice, the button is allowed and the card is owned.
        CardVoiceData voiceData = new CardVoiceData(CardData.CardId);
        bool isVoiceVisiblity
            = (_isEvolCard == false && voiceData._voiceListBeforeEvo.Count > 0)
              ||
              (_isEvolCard == true && voiceData._voiceListAfterEvo.Count > 0);

        _voiceButton.gameObject.SetActive(isVoiceVisiblity && IsShowVoiceButton && GetPossessionCardNum() > 0);
    }

    /// <summary>
    /// ボイスボタン押下
    /// </summary>
    /// <param name="g"></param>
    private void OnClickVoiceButton(GameObject g)
    {
        // Each press plays the next voice for the current form; see
        // CardVoiceManager.SequentiallyPlay.
        _cardVoiceManager.SequentiallyPlay(CardData.CardId, _isEvolCard);
    }

    /// <summary>
    /// カード説明文の切り替えボタン押下
    /// </summary>
    /// <param name="g">カード説明文の切り替えボタンのオブジェクト</param>
	private void OnClickChangeCardTextTypeButton( GameObject g )
    {
		GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_TOGGLE_ON );
        // Flipping the mode and then updating the text and buttons also toggles the keyword mark,
        // which appears only in ability mode.
        _isShowCardAblityText = !_isShowCardAblityText;
        UpdateCardText();
        UpdateButtonState();
    }

    /// <summary>
    /// ユニットかどうかで切り替わるボタンの更新
    /// </summary>
    private void UpdateEvolutionButton()
    {
        // ユニットと分けているのは、
        // このボタンとカードユニット入手時ボタンが協調した動きをしているため

        CardBasePrm.CharaType type = CardData.CharType;

        if (CardBasePrm.IsFollowerCard(type))                              //ユニットカード
        {
            // For followers the button shows only when allowed and owned.
            CardEvolButton.gameObject.SetActive( IsShowEvolutionButton && GetPossessionCardNum() > 0 );

            // The caption key depends on the current form.
            string key = _isEvolCard ? "Card_0067" : "Card_0030";   // 再誕 or 解放
            _evolutionButtonLabel.text = Data.SystemText.Get( key );
        }        
        else
        {
            CardEvolButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 進化(再誕)ボタン押下
    /// </summary>
    /// <param name="g">進化(再誕)ボタンのオブジェクト</param>
    private void OnClickEvolutionButton(GameObject g)
    {
        // 効果SE
        GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_MYPAGE_EVOLVE );

        // Flipping the form, then redrawing image, text and buttons, shows the evolved art, stats,
        // description and voice availability.
        _isEvolCard = !_isEvolCard;
        UpdateCardImage();
        UpdateCardText();
        UpdateButtonState();

        // Stops the current voice without unloading, because the voice data belongs to the same
        // card.
        _cardVoiceManager.Stop(false);

        //シーンに既存の進化エフェクトがあればそれを、なければ読み込む
        if (_evolEffect != null)
        {
            // An effect loaded earlier is replayed instead of being loaded again.
            _evolEffect.Play();
        }
        else
        {
            //カードセットリスト表示で進化カード用のエフェクトの読み込みとインスタンス化
            string path = ResourcesManager.GetAssetTypePath(EVO_EFFECT_PATH, ResourcesManager.AssetLoadPathType.Effect2D, false);
            // The path is recorded so CloseDefault and OnDestroy release it.
            _assetPathList.Add(path);

            StartCoroutine(ResourcesManager.LoadAssetAsync(path, () =>
            {
                GameObject effect = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(EVO_EFFECT_PATH, ResourcesManager.AssetLoadPathType.Effect2D)) as GameObject;

                //読み込んだ後にシーンから削除されていたら何もしない
                if (effect != null)
                {
                    ParticleSystem evolEffect = effect.GetComponent<ParticleSystem>();
                    // playOnAwake is turned off before instantiating, so the copy does not start
                    // on its own.
                    evolEffect.playOnAwake = false;
                    _evolEffect = Instantiate(evolEffect) as ParticleSystem;
                    _evolEffect.transform.parent = CardTexture.transform;
                    // The copy sits 10 units along -z from CardTexture and is scaled by
                    // EVO_EFFECT_SCALE (600).
                    _evolEffect.transform.localPosition = Vector3.back * 10;
                    _evolEffect.transform.localRotation = Quaternion.identity;
                    _evolEffect.transform.localScale = Vector3.one * EVO_EFFECT_SCALE;

                    //レイヤーの変更
                    _evolEffect.gameObject.layer = gameObject.layer;
                    // Every child gets this view's layer so the whole effect renders with it.
                    Transform[] EvolEffectChildList = _evolEffect.GetComponentsInChildren<Transform>();
                    foreach (Transform child in EvolEffectChildList)
                    {
                        child.gameObject.layer = gameObject.layer;
                    }

                    //シェーダーの変更をしてから再生
                    GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader(new List<GameObject>() { _evolEffect.gameObject}, () =>
                    {
                        //生成した瞬間にエフェクトがなるのでパーティクルを１回OFF
                        //ここでListの作成から代入するまで関数取らないと返還できないから
                        //SetParticleShader内で代入せざるをえなかった
                        if (_evolEffect)
                        {
                            // Unity's truthiness check skips playing if the effect was destroyed,
                            // for example by CloseDefault, before the shader swap finished.
                            _evolEffect.gameObject.SetActive(true);
                            _evolEffect.Play();
                        }
                    });
                }
            }));
        }
    }

	/// <summary>
	/// カードのプレミアムカードへの変換について
	/// </summary>
    private void UpdatePremiumCardConversionButton() 
	{
        GameObject buttonGameObject = _premiumCardConversionButton.gameObject;
        // Greyed out when the user has no orbs but still shown; hidden for prize, premium or
        // unowned cards.
        UIManager.SetObjectToGrey(buttonGameObject, PlayerStaticData.UserOrbNum <= 0);
        buttonGameObject.SetActive(IsShowPremiumCardConversionButton && ! CardData.IsPrizeCard && ! CardData.IsFoil && GetPossessionCardNum() > 0);
	}

    /// <summary>
    /// プレミアムカード変換の押下処理
    /// </summary>
    /// <param name="g">プレミアムカード変換ボタンのオブジェクト</param>
	private void OnClickPremiumCardConversionButton( GameObject g )
	{
		if( GetPossessionCardNum() <= 0 )
		{
			return;
		}

		// The decide sound plays before the isAnimation check, so it also sounds while an effect
		// is running.
		GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

		if( isAnimation )
		{
			return;
		}

        SystemText systemText = Data.SystemText;
        // Without orbs, an OK-only dialog is shown and nothing else happens.
        if ( PlayerStaticData.UserOrbNum <= 0 )
        {
            DialogBase cannotDialog = UIManager.GetInstance().CreateDialogClose( false );
            cannotDialog.SetTitleLabel( systemText.Get( "Card_0163_1" ) );
            cannotDialog.SetText( systemText.Get( "Card_0163_2" ) );
            cannotDialog.SetButtonLayout( DialogBase.ButtonLayout.OkBtn );
            
            return;
        }

        // Conversion is refused when 3 or more copies of the premium card id are already owned.
        if ( GameMgr.GetIns().GetDataMgrIns().GetPossessionCardNum( CardData.FoilCardId ) >= 3 )
        {
            DialogBase cannotDialog = UIManager.GetInstance().CreateDialogClose( false );
            cannotDialog.SetTitleLabel( systemText.Get( "Card_0164_1" ) );
            cannotDialog.SetText( systemText.Get( "Card_0164_2" ) );
            cannotDialog.SetButtonLayout( DialogBase.ButtonLayout.OkBtn );
            
            return;
        }

        // A favorite needs an extra confirmation before the conversion dialog opens.
        if ( _isFavorite )
        {
            DialogBase confirmDialog = UIManager.GetInstance().CreateDialogClose( false );
            confirmDialog.SetTitleLabel( systemText.Get( "Card_0165_1" ) );
            confirmDialog.SetText( systemText.Get( "Card_0165_2" ) );
            confirmDialog.SetButtonLayout( DialogBase.ButtonLayout.BlueBtn_CancelBtn );
            confirmDialog.SetButtonText( systemText.Get( "Card_0165_3" ) );
            confirmDialog.onPushButton1 = () =>
                {
                    CreatePremiumCardConversionDialog();
                };

            return;
        }

        CreatePremiumCardConversionDialog();
	}

    /// <summary>プレミアムカード変換確認ダイアログの生成</summary>
    private void CreatePremiumCardConversionDialog()
    {
        SystemText systemText = Data.SystemText;
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose( false );

        // The dialog content is a fresh instance of the parts prefab, initialized with the card
        // name.
        PremiumCardConversionDialogParts parts = Instantiate( _premiumCardConversionDialogPrefab );
        parts.Initialize( CardData.CardName );

        dialog.SetObj( parts.gameObject );
        dialog.SetSize( DialogBase.Size.M );
        dialog.SetTitleLabel( systemText.Get( "Card_0162_1" ) );
        dialog.SetButtonLayout( DialogBase.ButtonLayout.BlueBtn_CancelBtn );
        dialog.SetButtonText( systemText.Get( "Card_0162_7" ) );
        dialog.onPushButton1 = () =>
            {
                // For favorites, OK first asks the server to clear the favorite and chains
                // ConvertPremiumCard on OnChangeCardFavoriteState, which is raised only on
                // success.
                if ( _isFavorite == false )
                {
                    ConvertPremiumCard();
                }
                else
                {
                    ChangeFavoriteState();
                    OnChangeCardFavoriteState += ConvertPremiumCard;
                }
            };
    }

    /// <summary>カードのプレミアムカードへの変換</summary>
    private void ConvertPremiumCard()
    {
        // Unsubscribes itself first so the chained call runs once; removing a delegate that is not
        // subscribed leaves the list unchanged.
        OnChangeCardFavoriteState -= ConvertPremiumCard;
                
        PremiumCardConversionTask task = new PremiumCardConversionTask();
        // Sends the card id together with the current owned count.
        task.SetParameter( CardData.CardId, GetPossessionCardNum() );
        StartCoroutine( NetworkManager.Connect( task, OnSuccessPremiumCardConversion ) );
    }

    /// <summary>プレミアムカードへの変換に成功したときの処理</summary>
    private void OnSuccessPremiumCardConversion( NetworkTask.ResultCode code )
    {
        // Listeners receive the original card data before the view switches to the premium card.
        if ( OnConvertedPremiumCard != null )
        {
            OnConvertedPremiumCard( CardData );
        }

        StartCoroutine( StartPremiumCardConversionAnimation() );
    }

    private IEnumerator StartPremiumCardConversionAnimation()
    {
        // isAnimation blocks the craft and liquefy dialogs, conversion, zoom and closing while the
        // effect plays.
        isAnimation = true;
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_USE_RED_ETHER );
            // Four trails fly from the conversion button to the count badge.
            yield return StartCoroutine( PlayCardCreateEffect( PREMIUM_CARD_CONVERSION_PARTICLE_COLOR, _premiumCardConversionButton.transform.position, _cardNumLabel.transform.position, PREMIUM_CARD_CONVERSION_PARTICLE_NUM ) );

            // Reloads the whole detail with the premium card id, which resets the form and the
            // text mode.
            SetCardDetail( CardData.FoilCardId );
        }
        isAnimation = false;
    }

    private void UpdateCreateLiquefyButton()
    {
        bool isPrizeCard    = this.CardData.IsPrizeCard;
        bool isPremiumCard  = this.CardData.IsFoil;

        // The liquefy part needs craft buttons allowed, a non-prize card, no favorite and no
        // shortage mode; the button inside is greyed when nothing is owned.
        this.SellPart.SetActive( IsShowCraftButtons && ! isPrizeCard && ! this._isFavorite && ! this._isShortageUI );                     //デッキ編集のカード入れ替え中はこちらを非表示にしなければならない
        UIManager.SetObjectToGrey( ButtonSell, ! IsAbleToDestruct );

        // The craft part is hidden for prize and premium cards.
        this.BuyPart.SetActive( IsShowCraftButtons && ! isPrizeCard && ! isPremiumCard );                   //報酬カード、プレミアムカードどちらも製作は不可
        // The craft button greys out when IsAbleToCraft fails, for example with too little ether
        // or 3 owned copies.
        UIManager.SetObjectToGrey( ButtonBuy, ! IsAbleToCraft );

        //売却・購入ボタンを置き換えて配置してあるテキスト
        //売却ボタンの下部
		this._notCreateLiquefyPrizeLabel.gameObject.SetActive( IsShowCraftButtons && isPrizeCard );
        this._notLiquefyFavoriteLabel.gameObject.SetActive( IsShowCraftButtons && ! isPrizeCard && this._isFavorite );
		//購入ボタンの下部
        this._notCreatePremiumLabel.gameObject.SetActive( IsShowCraftButtons && ! isPrizeCard && isPremiumCard );
    }

    /// <summary> パーティクルの演出をはさんでカードを破棄・カードの破棄(清算)</summary>
    private void StartCardDestruct()
    {
        if (!IsAbleToDestruct)
        {
            return;
        }

        // CardMake has to be on this same GameObject; it runs the liquefy and then calls
        // OnCardSell.
        CardMake cardInstance = gameObject.GetComponent<CardMake>();          //少し行儀が悪い気もするが・・・。
        cardInstance.OnCardSell = () =>
            {
                // When the last copy is gone, OnLiquefyAllCard fires before the effect coroutine
                // starts.
                if ( GetPossessionCardNum() <= 0 )
                {
                    if (OnLiquefyAllCard != null)
                    {
                        OnLiquefyAllCard(CardData);
                    }
                }

                StartCoroutine( RunCardDestruct() );
            };

        // The callback is set just above, before the liquefy starts.
        cardInstance.StartCardDestruct( CardData.CardId );                         //製作と破壊はクラスが作られた段階で紐づけておく
    }

    /// <summary>赤エーテル演出</summary>
    private IEnumerator RunCardDestruct()
    {
        // isAnimation is held for the whole effect and is cleared only after the final pause.
        isAnimation = true;
        {
		    GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_GET_RED_ETHER );
            // Trails run from the count badge to the red ether icon; their count is the card's
            // rarity, which also picks the splash effect.
            yield return StartCoroutine( PlayCardLiquefyEffect( CARD_LIQUEFY_PARTICLE_COLOR, _cardNumLabel.transform.position, RedEtherIcon.transform.position, CardData.Rarity ) );
            //ステータス更新
            iTween.ValueTo( gameObject, iTween.Hash(
                "from", int.Parse(_redEtherHaveValueLabel.text),
                "to", PlayerStaticData.UserRedEtherCount,
                "time", 0.5f,
                "onupdate", "OnUpdateRedEther",
                "oncomplete", "OnCompleteRedEther",
                "easetype", iTween.EaseType.easeOutQuad ) );

			// The ValueTo above counts the ether label from its displayed value to the new total
			// over 0.5 s through OnUpdateRedEther and OnCompleteRedEther, for example 500 to 650.
			int num = GetPossessionCardNum();
			SetCardNumLabel( num );
            // The shadow reappears once no copies remain.
            CardShadow.gameObject.SetActive(num <= 0);

            UpdateCardText();
            UpdateButtonState();

            // OnCardSellId receives the liquefied card's id after the labels and buttons are
            // refreshed.
            if (OnCardSellId != null)
            {
                OnCardSellId(CardData.CardId);
            }

            // The 0.2 s pause keeps isAnimation set briefly after the callbacks.
            yield return new WaitForSeconds( 0.2f );
        }
        isAnimation = false;
    }

    /// <summary>赤エーテルが加算・減算される演出</summary>
    /// <param name="particleColor">  パーティクルの発光の色</param>
    /// <param name="particleStartPos">パーティクルの発生位置</param>
    /// <param name="particleEndPos">  パーティクルの消失位置</param>
    /// <param name="particleNum">     発生させるパーティクルの数</param>
    private IEnumerator PlayCardLiquefyEffect( Color particleColor, Vector3 particleStartPos, Vector3 particleEndPos, int particleNum )
    {
        // Both ends are shifted one unit along -z by CARD_DESTROY_PARTICLE_OFFSET.
        particleStartPos += CARD_DESTROY_PARTICLE_OFFSET;
        particleEndPos += CARD_DESTROY_PARTICLE_OFFSET;

        var effectMgr = GameMgr.GetIns().GetEffectMgrIns();
        // Earlier instances of each effect type are stopped before new ones start.
        effectMgr.Stop( EffectMgr.EffectType.CMN_CRAFT_CARD_1 );
        // The track stop is called once per rarity point.
        for ( int i = 0; i < CardData.Rarity; i++ )
        {
            effectMgr.Stop( EffectMgr.EffectType.CMN_CRAFT_TRACK_1 );
        }
        effectMgr.Stop( EffectMgr.EffectType.CMN_CRAFT_ICON_1 );
        effectMgr.Stop( EffectMgr.EffectType.CMN_CRAFT_SPLASH_1 );
        effectMgr.Stop( EffectMgr.EffectType.CMN_CRAFT_SPLASH_2 );
        effectMgr.Stop( EffectMgr.EffectType.CMN_CRAFT_SPLASH_3 );
        effectMgr.Stop( EffectMgr.EffectType.CMN_CRAFT_SPLASH_4 );

        // The card burst plays at the card texture in the given tint.
        effectMgr.Start( EffectMgr.EffectType.CMN_CRAFT_CARD_1, CardTexture.transform.position ).ChangeParticleColor( particleColor );

        for ( int i = 0; i < particleNum; i++ )
        {
            Effect particleEffect = effectMgr.Start( EffectMgr.EffectType.CMN_CRAFT_TRACK_1, particleStartPos );

            particleEffect.ChangeParticleColor( particleColor );

            // 軌跡をまっすぐ飛ばず丸い軌跡にする 
            var vec = new Vector3( UnityEngine.Random.value * 3 - 1.5f, UnityEngine.Random.value * 3 - 1.5f, -1.0f );
            // The control point is the start plus a random offset between -1.5 and 1.5 on x and y
            // and -1 on z, so each trail bends differently.
            Vector3[] bezierPath = MotionUtils.GetBezierQuad( particleStartPos, particleStartPos + vec, particleEndPos );
            // With movetopath false, iTween does not add a lead-in curve from the current position
            // to the path start.
            iTween.MoveTo( particleEffect.GetGameObjIns(), iTween.Hash(
                "path", bezierPath,
                "time", 0.5f,
                "movetopath", false,
                "easetype", iTween.EaseType.linear ) );
        }

        // Waits for the 0.5 s trails before the arrival effects start.
        yield return new WaitForSeconds( 0.5f );

        effectMgr.Start( EffectMgr.EffectType.CMN_CRAFT_ICON_1, particleEndPos ).ChangeParticleColor( particleColor );

        EffectMgr.EffectType effectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_1;
        // The splash type is chosen by trail count 1 to 4; any other count, including 0, keeps
        // CMN_CRAFT_SPLASH_1.
        switch ( particleNum )
        {
            case 1:
                effectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_1;
                break;
            case 2:
                effectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_2;
                break;
            case 3:
                effectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_3;
                break;
            case 4:
                effectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_4;
                break;
        }

        effectMgr.Start( effectType, particleEndPos ).ChangeParticleColor( particleColor );
    }

    /// <summary>パーティクルの演出をはさんで、カードを生成</summary>
    private void StartCardCraft()
    {
        // Checked again here because the state may have changed while the dialog was open.
        if ( !IsAbleToCraft )
        {
            return;
        }

        CardMake cardInstance = gameObject.GetComponent<CardMake>( );          //少し行儀が悪い気もするが・・・。

        // OnCardBuy is assigned, not added to, so each craft leaves a single callback.
        cardInstance.OnCardBuy = ( ) => { StartCoroutine( RunCardCraft( ) ); };

        // CardMake runs the craft and then calls OnCardBuy, which starts the effect coroutine.
        cardInstance.StartCardCraft( CardData.CardId );                        //製作と破壊はクラスが作られた段階で紐づけておく
    }

    /// <summary>赤エーテル演出 / カード製作成功</summary>
    private IEnumerator RunCardCraft()
    {
        {
            // isAnimation is held for the whole effect and is cleared after the final pause.
            isAnimation = true;
            GameMgr.GetIns().GetSoundMgrIns().PlaySe( Se.TYPE.SYS_USE_RED_ETHER );
            // Trails run from the red ether icon to the count badge, the reverse of the liquefy
            // effect.
            yield return StartCoroutine( PlayCardCreateEffect( CARD_CREATE_PARTICLE_COLOR, RedEtherIcon.transform.position, _cardNumLabel.transform.position, CardData.Rarity) );

            //ステータス更新
            iTween.ValueTo( gameObject, iTween.Hash(
                "from", int.Parse(_redEtherHaveValueLabel.text),
                "to", PlayerStaticData.UserRedEtherCount,
                "time", 0.5f,
                "onupdate", "OnUpdateRedEther",
                "oncomplete", "OnCompleteRedEther",
                "easetype", iTween.EaseType.easeOutQuad ) );

			int num = GetPossessionCardNum();
			SetCardNumLabel( num );
            // The unowned shadow is always hidden after a craft.
            CardShadow.gameObject.SetActive(false);
            UpdateCardText();
            UpdateButtonState();

			// OnCardBuy is raised after the labels and buttons are refreshed.
			if ( OnCardBuy != null )
			{
				OnCardBuy();
			}
			// The 0.2 s pause keeps isAnimation set briefly after the callbacks.
			yield return new WaitForSeconds( 0.2f );
		}
		isAnimation = false;
	}

    /// <summary>赤エーテルが消費された演出</summary>
    /// <param name="particleColor">  パーティクルの発光の色</param>
    /// <param name="particleStartPos">パーティクルの発生位置</param>
    /// <param name="particleEndPos">  パーティクルの消失位置</param>
    /// <param name="particleNum">     発生させるパーティクルの数</param>
    private IEnumerator PlayCardCreateEffect( Color particleColor, Vector3 particleStartPos, Vector3 particleEndPos, int particleNum )
    {
        var effectMgr = GameMgr.GetIns().GetEffectMgrIns();
        // Same structure as PlayCardLiquefyEffect, except that an icon burst plays at the source,
        // a card burst plays at the end, and no z offset is applied.
        effectMgr.Stop( EffectMgr.EffectType.CMN_CRAFT_ICON_1 );
        // Here the track stop repeats particleNum times rather than once per rarity point.
        for( int i = 0; i < particleNum; i++ )
        {
            effectMgr.Stop ( EffectMgr.EffectType.CMN_CRAFT_TRACK_1 );
        }
        effectMgr.Stop( EffectMgr.EffectType.CMN_CRAFT_CARD_2 );
        effectMgr.Stop( EffectMgr.EffectType.CMN_CRAFT_SPLASH_1 );
        effectMgr.Stop( EffectMgr.EffectType.CMN_CRAFT_SPLASH_2 );
        effectMgr.Stop( EffectMgr.EffectType.CMN_CRAFT_SPLASH_3 );
        effectMgr.Stop( EffectMgr.EffectType.CMN_CRAFT_SPLASH_4 );

        effectMgr.Start ( EffectMgr.EffectType.CMN_CRAFT_ICON_1, particleStartPos ).ChangeParticleColor( particleColor );

        for ( int i = 0; i < particleNum; i++ )
        {
            Effect particleEffect = effectMgr.Start ( EffectMgr.EffectType.CMN_CRAFT_TRACK_1, particleStartPos );

            particleEffect.ChangeParticleColor( particleColor );

            // 軌跡をまっすぐ飛ばず丸い軌跡にする 
            var vec = new Vector3( UnityEngine.Random.value * 3 - 1.5f, UnityEngine.Random.value * 3 - 1.5f, -1.0f );
            Vector3[] bezierPath = MotionUtils.GetBezierQuad( particleStartPos, particleStartPos + vec, particleEndPos );
            iTween.MoveTo( particleEffect.GetGameObjIns(), iTween.Hash( 
                "path", bezierPath,
                "time", 0.5f,
                "movetopath", false,
                "easetype", iTween.EaseType.linear ) );
        }

        yield return new WaitForSeconds( 0.5f );

        // Vector3.back places the card burst one unit along -z from the card texture.
        effectMgr.Start ( EffectMgr.EffectType.CMN_CRAFT_CARD_2, CardTexture.transform.position + Vector3.back );

        EffectMgr.EffectType effectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_1;
        // The splash type is chosen by trail count 1 to 4; any other count keeps
        // CMN_CRAFT_SPLASH_1.
        switch ( particleNum )
        {
            case 1:
                effectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_1;
                break;
            case 2:
                effectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_2;
                break;
            case 3:
                effectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_3;
                break;
            case 4:
                effectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_4;
                break;
        }

        effectMgr.Start( effectType, particleEndPos ).ChangeParticleColor( particleColor );
    }

    /// <summary>赤エーテルがアップデートされるときに呼ばれる</summary>
    private void OnUpdateRedEther(int value)
    {
        // Receives each intermediate value of the ValueTo tween, called by name.
        _redEtherHaveValueLabel.text = value.ToString();
    }

    /// <summary>赤エーテルのアップデートが終わったときに呼ばれる</summary>
    private void OnCompleteRedEther()
    {
        // The final value comes from the player data rather than the tween, so the label ends
        // exactly on the current total.
        _redEtherHaveValueLabel.text = PlayerStaticData.UserRedEtherCount.ToString();
    }

    #endregion

    /// <summary>
    /// ダイアログ生成
    /// </summary>
    /// <param name="onOk">Okボタン押下後処理</param>
    /// <param name="buy">購入確認か？</param>
	private void CreateDialog( Action onOk, bool buy )
	{
		// Ignored while an effect coroutine is running.
		if( isAnimation )
		{
			return;
		}

		// Kept in _craftDialog so OnSwipeCard can ignore drags while it is open.
		_craftDialog = UIManager.GetInstance().CreateDialogClose( false );
		// OK runs StartCardCraft or StartCardDestruct, which check IsAbleToCraft or
		// IsAbleToDestruct again.
		_craftDialog.onPushButton1 = onOk;

		// The dialog content is a new instance of the purchase confirmation prefab.
		PurchaseConfirm confirm = Instantiate( PurchaseConfirmPrefab ) as PurchaseConfirm;
		_craftDialog.SetObj( confirm.gameObject );

		int userRedEther = PlayerStaticData.UserRedEtherCount;
		SystemText SysText = Data.SystemText;
		// Craft uses a blue button and the ether cost; liquefy uses a red button and the ether
		// gain, and also passes IsFoil.
		if ( buy )
		{
			//製作します
			_craftDialog.SetTitleLabel( SysText.Get ( "Card_0081" ) );
			_craftDialog.SetButtonLayout( DialogBase.ButtonLayout.BlueBtn_CancelBtn );
			_craftDialog.SetButtonText( SysText.Get ( "Dia_CardList_003_Button" ) );
			int useRedEther = CardData.UseRedEther;

			confirm.SetCardBuy( SysText.Get ( "Common_0205" ), userRedEther, useRedEther, CardData.CardName );
		}
		else
		{
			//清算します
			_craftDialog.SetTitleLabel( SysText.Get ( "Card_0080" ) );
			_craftDialog.SetButtonLayout( DialogBase.ButtonLayout.RedBtn_CancelBtn );
			_craftDialog.SetButtonText( SysText.Get ( "Dia_CardList_002_Button" ) );

			int getRedEther = CardData.GetRedEther;
			confirm.SetCardSell( SysText.Get ( "Common_0205" ), userRedEther, getRedEther, CardData.CardName, CardData.IsFoil );
		}
	}

    /// <summary>
    /// 次フレームにスクロールビューのポジション位置を再調整する
    /// </summary>
    private IEnumerator DelayResetScrollViewPosition()
    {
        // Waiting one frame lets the new label text lay out before the positions are reset.
        yield return null;

        ResetScrollViewPosition();
    }

    /// <summary>
    /// スクロールビューのポジションのリセット
    /// </summary>
    private void ResetScrollViewPosition()
    {
        // All three views are reset, including the inactive ones.
        UnitCardTextScrollView.ResetPosition();
        SpellCardTextScrollView.ResetPosition();
        SettingCardTextScrollView.ResetPosition();
    }

    /// <summary>
    /// 開閉状態を返す
    /// </summary>
	public bool GetIsDetailOn()
	{
		// Public read of the open state, which is set in OnPushCardDetailOn and cleared in
		// CloseDefault.
		return isDetailOn;
	}

	/// <summary>
	/// レイヤー属性を変更する
	/// </summary>
	/// <param name="o">変更対象のオブジェクト</param>
	/// <param name="layer">割り当てたいレイヤーの値</param>
	private void ChangeLayer( GameObject o, int layer )
	{
		// Depth-first recursion sets the layer on the object and every descendant.
		o.layer = layer;
		for( int cnt = 0; cnt < o.transform.childCount; cnt++ )
		{
			ChangeLayer( o.transform.GetChild( cnt ).gameObject, layer );
		}
	}

    /// <summary>ボイスデータ</summary>
    private class CardVoiceData
    {
        public readonly string _loadId;
        public readonly List<string> _voiceListBeforeEvo = new List<string>( );
        public readonly List<string> _voiceListAfterEvo = new List<string>();

        public CardVoiceData(int cardId)
        {
            var voiceDictionaries = new VoiceDictionaries( cardId );
            // The voice asset id, which CardVoiceManager prefixes with vo_.
            this._loadId = voiceDictionaries.VoiceId;
            // The base list combines play, attack, destroy and skill voices; the evolved list
            // below combines their evo counterparts in the same order.
            this._voiceListBeforeEvo.AddRange( voiceDictionaries.playVoices.GetAllVoiceList() );
            this._voiceListBeforeEvo.AddRange( voiceDictionaries.atkVoices.GetAllVoiceList() );
            this._voiceListBeforeEvo.AddRange( voiceDictionaries.destroyVoices.GetAllVoiceList() );
            this._voiceListBeforeEvo.AddRange( voiceDictionaries.skillVoices.GetAllVoiceList() );

            this._voiceListAfterEvo.AddRange( voiceDictionaries.evoVoices.GetAllVoiceList() );
            this._voiceListAfterEvo.AddRange( voiceDictionaries.evoAtkVoices.GetAllVoiceList() );
            this._voiceListAfterEvo.AddRange( voiceDictionaries.evoDestroyVoices.GetAllVoiceList() );
            this._voiceListAfterEvo.AddRange( voiceDictionaries.evoSkillVoices.GetAllVoiceList() );
        }
    }

    /// <summary>ボイス管理</summary>
    private class CardVoiceManager
    {
        /// <summary>ボイスアセットID</summary>
        private const string VOICE_DATA_PREFIX = "vo_";

        /// <summary>カードID</summary>
        private int _cardId;

        /// <summary>再誕後のボイスを再生するかフラグ</summary>
        private bool _isPlayEvoVoice;

        /// <summary>ボイス読み込みID</summary>
        private string _loadId;

        /// <summary>カードボイスデータ</summary>
        private CardVoiceData _voiceData;

        /// <summary>次に再生するボイスのインデックス</summary>
        private int _playIndex;

        /// <summary>再生ボイス一覧</summary>
        private List<string> _playVoiceList;

        /// <summary>ボイスを順次再生する</summary>
        /// <param name="isPlayEvoVoice">再誕後ボイス再生できる場合はtrue</param>
        public void SequentiallyPlay( int cardId, bool isPlayEvoVoice )
        {
            // Repeated presses on the same card cycle through the list, and switching form
            // restarts at index 0 of the other list; with 3 voices the index goes 0, 1, 2, 0.
            if( cardId == this._cardId )
            {
                // Stops the current voice without unloading, because the loaded data still belongs
                // to this card.
                this.Stop(false);
                
                if( isPlayEvoVoice != this._isPlayEvoVoice )
                {
                    this._isPlayEvoVoice = isPlayEvoVoice;
                    this._playIndex = 0;
                    this._playVoiceList = isPlayEvoVoice ? this._voiceData._voiceListAfterEvo : this._voiceData._voiceListBeforeEvo;
                }
                else
                {
                    // The modulo wraps the index back to 0 after the last voice.
                    this._playIndex = ( this._playIndex + 1 ) % this._playVoiceList.Count;
                }

                this.Play( );
            }
            else
            {
                // A different card rebuilds the voice data and starts at index 0 of the list for
                // the requested form.
                this._cardId = cardId;
                this._isPlayEvoVoice = isPlayEvoVoice;
                this._voiceData = new CardVoiceData( cardId );
                this._playIndex = 0;
                this._playVoiceList = isPlayEvoVoice ? this._voiceData._voiceListAfterEvo : this._voiceData._voiceListBeforeEvo;

                string loadId = VOICE_DATA_PREFIX + this._voiceData._loadId;
                // Voice data is reloaded only when the asset id changes; cards that share an id
                // reuse the loaded data.
                var replaced = this._loadId != loadId;
                // With a changed id, Stop(true) unloads the old data after the fade, and Play runs
                // only once the new data has loaded.
                this.Stop(replaced);
                
                if( replaced == true )
                {
                    this._loadId = loadId;
                    GameMgr.GetIns().GetSoundMgrIns().LoadVoice( _loadId, () =>
                        {
                            this.Play();
                        } );
                }
                else
                {
                    this.Play();
                }
            }
        }

        /// <summary>ボイスを停止する</summary>
        /// <param name="isUnload">trueを指定したら、ボイス読み込みIDがリセットされる</param>
        public void Stop( bool isUnload )
        {
            // Null means nothing is loaded yet, or the data was already scheduled for unloading.
            if( this._loadId == null )
            {
                return;
            }

            //SoundMgr経由で呼ばないと、破棄時にボイスデータの読み込み解除がエラーになるかも
            var soundMgr = GameMgr.GetIns( ).GetSoundMgrIns( );
            // Fades out all voices over 0.5 s; the returned value is used as the delay before
            // unloading.
            float stopVoiceTime = soundMgr.StopVoiceAll( 0.5f );

            //カードID変更に伴うボイス読み込みIDの変更なら、時間差でボイスデータを解除
            //目的は「「読み込み前のボイスの開放」の失敗」の回避なので、実行後にロードし直しで問題ない
            if ( isUnload )
            {
                string unloadId = this._loadId;
                // _loadId is cleared at once, so the next SequentiallyPlay sees the id as replaced
                // and loads the data again.
                this._loadId = null;

                // The delayed unload runs as a coroutine on UIManager's instance rather than on
                // this view.
                UIManager.GetInstance( ).StartCoroutine( Timer.DelayMethod( stopVoiceTime, ( ) =>
                     {
                         soundMgr.UnloadVoice( unloadId );
                     } ) );
            }
        }

        /// <summary>再生する</summary>
        private void Play( )
        {
            // The list holds voice names without the vo_ prefix, which is added here before the
            // name is passed to PlayVoiceScenario.
            GameMgr.GetIns().GetSoundMgrIns().PlayVoiceScenario(VOICE_DATA_PREFIX + this._playVoiceList[this._playIndex], 0.5f);
        }
    }
}
