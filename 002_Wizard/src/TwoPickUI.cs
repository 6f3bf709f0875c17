/*
 * Drives the two-pick arena screen as a step machine polled each frame by onMove, moving from
 * server init through entry, class selection and card picking to the battle-ready and result
 * views. Network tasks started through TaskManager receive this GameObject and the name of a
 * method here, such as Init, return_arenaPrepare, OnRetireFinish or OnGotReward, and those methods
 * advance Step. Init_Coroutine reads the saved two-pick prepare state and jumps straight to the
 * matching step, so a resumed run skips stages it has already finished. Every asset path loaded
 * along the way is collected in assetPathList and released in onClose.
 */
using UnityEngine;
using System.Collections;
using Cute;
using System.Collections.Generic;
using Wizard;
using TableData = Wizard.Scripts.Network.Data.TableData;
using TaskData = Wizard.Scripts.Network.Data.TaskData;


public class TwoPickUI : UIBase
{
	/// <summary>
	/// ドラフトモード
	/// </summary>
	public static eARENA_MODE mode = eARENA_MODE.NONE;
	/// <summary>
	/// ドラフト支払い方法
	/// </summary>
	public static eARENA_PAY payType = eARENA_PAY.NONE;

	/// <summary>
	/// Values are ordered, and onClose compares them with &gt;=, so new steps must keep that order.
	/// </summary>
	public enum STEP
	{
		SCENE_INIT = 0,
		SCENE_INIT_WAIT = 1,
		SCENE_ENTRY = 2,
		SCENE_ENTRY_WAIT = 3,
		SCENE_CLASS_SEL = 4,
		SCENE_CARD_PICK = 5,
		SCENE_BATTLE_OK = 6,
		SCENE_RESULT = 7,
	}

	public enum eARENA_MODE
	{
		NONE,
		TWOPICK
	}
	public enum eARENA_PAY
	{
		NONE,
		CRYSTAL,
		TICKET = 3,
		RUPY,
	}

	private enum eBattleButtonObjIndex
	{
		WaitEffect,
		DecideEffect,
	}
	
	/// <summary>
	/// Set in onFirstStart and returned by GetInstance.
	/// </summary>
	public static TwoPickUI main;
	// 選択中のクラスのIDとスキンIDを格納
	[HideInInspector]
	public int selectClassId;
    [HideInInspector]
    public int selectSkinId;
	/// <summary>
	/// Cleared once by WaitForSetup after global loading ends.
	/// </summary>
	private bool isFirstLoad = true;
	
	[SerializeField]
	private UIPanel MatchingPanel;
	
	[HideInInspector]
	public TwoPickUI.STEP Step;
	
	
	/// <summary>
	/// These four flags make each one-time block in onMove run once per step; onOpen resets them.
	/// </summary>
	private bool isClassSelect;
	private bool isCardPick;
	private bool isBattleReady;
	private bool isResult;

	[HideInInspector]
	public UICardList _uiCardListClass;
	[SerializeField]
	public UICardList _cardListPrefab;

	[SerializeField]
	public CardDetailUI CardDetailPrefab;
	[HideInInspector]
	public CardDetailUI CardDetail;

	[SerializeField]
	protected GameObject _classSelectPrefab;
	[SerializeField]
	protected GameObject _cardSelectPrefab;

	[HideInInspector]
	public TwoPickUIClassSelect _classSelectClass;
	[HideInInspector]
	public TwoPickUICardSelect _cardSelectClass;

	[System.NonSerialized]
	public List<string> assetPathList = new List<string>();
	
	[SerializeField]
	private GameObject _bgMask;
	
	[SerializeField]
	private UITexture ClassCharacterTexture;
	[SerializeField]
	private GameObject WindowObj;
	[SerializeField]
	private UILabel WinLabel;
	[SerializeField]
	private GameObject SelecterObj;
	[SerializeField]
	private NguiObjs RewardGrpObj;
	[SerializeField]
	private NguiObjs BattleBtnObj;
	[SerializeField]	
	private NguiObjs DeckViewBtnObj;
	[SerializeField]
	private NguiObjs DeckCodeBtnObj;
	[SerializeField]
	private NguiObjs RetireBtnObj;

	[SerializeField]
	private GameObject _notColliderObject;
	
	[SerializeField]
	private NguiObjs[] BattleOrbs;
	
	[SerializeField]
	private GameObject ReceiveObject;
	
	[SerializeField]
	private GameObject _stageSelectObject;
	
	/// <summary>
	/// Resting local positions captured in onFirstStart; StartMatchingUI offsets from these and
	/// tweens back to them.
	/// </summary>
	private IDictionary<string, Vector3> defPosDict = new Dictionary<string, Vector3>();
	
	/// <summary>
	/// Count of orb effects still loading, raised per played orb in SetUpMatching and lowered by
	/// each load callback; LoadEffectWaitCoroutine waits for it to reach zero.
	/// </summary>
	private int _loadEffectNum;
	/// <summary>
	/// Orb effect objects whose shader setup has finished, switched on together by
	/// LoadEffectWaitCoroutine.
	/// </summary>
	private List<GameObject> _effectObjectList = new List<GameObject>();

	private DialogBase dialog;

	#region Unityイベント
	public override void onFirstStart()
	{
		IsShowFooterMenu = false;

		
		UIManager.GetInstance().ShowFooterMenu(false);
		main = this;
		SystemText _systemText = Data.SystemText;

		UIManager.ChangeViewSceneParam changeParame = new UIManager.ChangeViewSceneParam();
		changeParame.MyPageMenuIndex = 3;
		changeParame.IsCutCardMotion = true;
		// The top bar's back action returns to the my page and calls GoTo2Pick there after the
		// view change.
		changeParame.OnFinishChangeView = () =>
		{
			MyPageUINew myPageUi = MyPageUINew.GetInstance();
			myPageUi.GoTo2Pick();
		};
		UIManager.GetInstance().CreateTopBar(gameObject, _systemText.Get("Arena_0002"), UIManager.ViewScene.MyPage, false, changeParame);
		
		// Positions must be read here, before any tween moves these objects.
		defPosDict["ClassObj"] = ClassCharacterTexture.transform.localPosition;
		defPosDict["BattleBtnObj"] = BattleBtnObj.transform.localPosition;
		defPosDict["WindowObj"] = WindowObj.transform.localPosition;

		// Each orb label gets its battle number, starting at 1.
		for (int i = 0; i < BattleOrbs.Length; i++)
		{
			BattleOrbs[i].labels[0].text = _systemText.Get("Common_0103", (i + 1).ToString());
		}

		DeckViewBtnObj.labels[0].text	= _systemText.Get("Arena_0009");
		DeckCodeBtnObj.labels[0].text	= _systemText.Get("Card_0143");
		RetireBtnObj.labels[0].text		= _systemText.Get("Common_0051");
		
		// The card list, card detail and the two selection panels are built once here and reused
		// while the screen stays alive.
		_uiCardListClass = (Instantiate(_cardListPrefab) as UICardList).GetComponent<UICardList>();
		_uiCardListClass.SetActive(false);
		_uiCardListClass.SubmitDeckType = GenerateDeckCodeTask.SubmitDeckType.TWO_PICK;

		CardDetail = Instantiate(CardDetailPrefab);
		CardDetail.transform.parent = transform;
		CardDetail.transform.localPosition = Vector3.zero;
		CardDetail.transform.localScale = Vector3.one;
		CardDetail.Initialize(DetailLayer);
		CardDetail.gameObject.SetActive(false);

		GameObject _classSelectObject = Instantiate(_classSelectPrefab) as GameObject;
		_classSelectClass = _classSelectObject.AddComponent<TwoPickUIClassSelect>();
		_classSelectClass.transform.parent = transform;
		_classSelectClass.transform.localPosition = Vector3.zero;
		_classSelectClass.transform.localScale = Vector3.one;
		_classSelectClass.ParentObject = gameObject;
		_classSelectClass.LoadAssetList = assetPathList;
		// When a class is decided, ClassCharaSet stores it and moves Step to SCENE_CARD_PICK.
		_classSelectClass.DecideAction = ClassCharaSet;
		
		GameObject _cardSelectObject = Instantiate(_cardSelectPrefab) as GameObject;
		_cardSelectClass = _cardSelectObject.AddComponent<TwoPickUICardSelect>();
		_cardSelectClass.transform.parent = transform;
		_cardSelectClass.transform.localPosition = Vector3.zero;
		_cardSelectClass.transform.localScale = Vector3.one;
		_cardSelectClass.UiCardList = _uiCardListClass;
		_cardSelectClass.UiCardDetail = CardDetail;
		
		_classSelectClass.gameObject.SetActive(false);
		_cardSelectClass.gameObject.SetActive(false);
		// 戦闘ボタン
		BattleBtnObj.buttons[0].onClick.Clear();
		BattleBtnObj.buttons[0].onClick.Add(new EventDelegate(() =>
		                                                      {
		    OnPushBattleBtn();
		}));
		
		// デッキ確認ボタン
		DeckViewBtnObj.buttons[0].onClick.Clear();
		DeckViewBtnObj.buttons[0].onClick.Add(new EventDelegate(() =>
		                                                        {
		    OnPushDetailBtnOpen();
		}));
		
		// デッキコードボタン
		DeckCodeBtnObj.buttons[0].onClick.Clear();
		DeckCodeBtnObj.buttons[0].onClick.Add(new EventDelegate(() =>
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
			UIManager.GetInstance().createInSceneCenterLoading();
			GenerateDeckCodeTask task = new GenerateDeckCodeTask();
		    // The deck code request sends the current two-pick deck's class and card ids;
		    // GenerateDeckCodeSuccessful shows the result.
		    TableData.Arena.TwoPick.Deck deck = Data.TwoPickInfo.deckInfo;
		    int classId = deck.classId;
			task.SetParameter(classId, GenerateDeckCodeTask.SubmitDeckType.TWO_PICK, deck.cardIds);
		    StartCoroutine(Toolbox.NetworkManager.Connect(task, this.GenerateDeckCodeSuccessful,
					Wizard.BaseTask.OnRequestFailed, Wizard.BaseTask.OnFailedErrorCode));
		}));
		
		// リタイアボタン
		RetireBtnObj.buttons[0].onClick.Clear();
		RetireBtnObj.buttons[0].onClick.Add(new EventDelegate(() =>
		                                                      {
		    OnPushRetireBtn();
		}));
		// Runs alongside the base start and only waits for global loading.
		StartCoroutine(WaitForSetup());
		
		base.onFirstStart();
	}
	
	
	public static TwoPickUI GetInstance()
	{
		return main;
	}
	
	protected override void onOpen()
	{
		// Every open restarts at SCENE_INIT, so onMove asks the server for the arena state again
		// instead of trusting the previous session.
		Step = STEP.SCENE_INIT;
		isClassSelect = isCardPick = isBattleReady = isResult = isRetire = false;
		MatchingPanel.gameObject.SetActive( false );

		// Hidden on open because OnGotReward and OnRetireFinish turn it on to block input during
		// the reward animation.
		_notColliderObject.SetActive(false);
		BattleBtnObj.buttons[0].isEnabled = true;
		UIManager.SetObjectToGrey(RetireBtnObj.buttons[0].gameObject, false);

		if (Step != STEP.SCENE_INIT)
		{
        	CreateFadeOpen();
		}

		base.onOpen();
	}

    protected override void onClose()
    {
		// Releases everything loaded by Init_Coroutine, SetUpMatching, StartMatchingUI and
		// OnGotReward.
		if (assetPathList != null)
		{
        	Toolbox.ResourcesManager.RemoveAssetGroup(assetPathList);
		}
		_cardSelectClass.RemoveData();
		_uiCardListClass.RemoveData();

		ResourceHandler resourceHandler = gameObject.GetComponent<ResourceHandler>();
		if (resourceHandler != null)
		{
			resourceHandler.UnloadAll();
		}
		
		// SCENE_BATTLE_OK turns the footer on in onMove, so leaving from that step or a later one
		// turns it back off.
		if (Step >= STEP.SCENE_BATTLE_OK)
		{
			UIManager.GetInstance().ShowFooterMenu(false);
		}
	}
	#endregion

	private void CreateFadeOpen()
	{
		UIManager.GetInstance().OnReadyViewScene();
	}
	
	private IEnumerator WaitForSetup()
	{
		while (!Global.IS_LOAD_ALLDONE)
		{
			yield return null;
		}
		
		if (isFirstLoad)
		{
			isFirstLoad = false;
		}
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	public override void assetBundleEnd()
	{
		base.assetBundleEnd();
	}

	/// <summary>
	/// Called repeatedly by the base UI. Wait steps do nothing and rely on a task callback changing
	/// Step. The other steps do their setup once, guarded by their flag.
	/// </summary>
	public override void onMove()
	{
		base.onMove();

		switch (Step)
		{
		case STEP.SCENE_INIT:
			// The task is given this object and "Init", the method below that starts
			// Init_Coroutine once the arena data has arrived.
			TaskManager.GetInstance().StartArenaTopTaskData(this.gameObject, "Init", 1);
			Step = STEP.SCENE_INIT_WAIT;
			break;
		case STEP.SCENE_INIT_WAIT:
			break;
		case STEP.SCENE_ENTRY:
			Entry();
			Step = STEP.SCENE_ENTRY_WAIT;
			break;
		case STEP.SCENE_ENTRY_WAIT:
			break;
		case STEP.SCENE_CLASS_SEL:
			// Nothing to do here beyond marking the step: the class select panel is already shown
			// and handles input itself.
			if (!isClassSelect)
			{
				isClassSelect = true;
				
			}
			break;
		case STEP.SCENE_CARD_PICK:
			// Swaps the class panel for the card select panel and starts picking.
			if (!isCardPick)
			{
				isCardPick = true;
				
				_classSelectClass.gameObject.SetActive(false);
				_cardSelectClass.gameObject.SetActive(true);
				
				_cardSelectClass.Init();
			}
			break;
		case STEP.SCENE_BATTLE_OK:
			if (!isBattleReady)
			{
				isBattleReady = true;
				// The button shows the next battle number, which is the number of recorded results
				// plus one, so two results give "3".
				BattleBtnObj.labels[0].text = Data.SystemText.Get("Arena_0051", (Data.TwoPickInfo.battleResult.resultList.Count + 1).ToString());
				RewardGrpObj.objs[0].SetActive(true);	// 報酬箱
				RewardGrpObj.objs[1].SetActive(true);	// 報酬
				RewardGrpObj.objs[2].SetActive(true);	// 次の報酬
				RewardGrpObj.labels[0].text = Data.SystemText.Get("Arena_0017");
				RewardGrpObj.labels[1].text = Data.SystemText.Get("Arena_0018");

				UIManager.GetInstance().ShowFooterMenu(true);
				// Fills the orbs and reward boxes and may itself move Step to SCENE_RESULT.
				SetUpMatching();
			}
			break;
		case STEP.SCENE_RESULT:
			if (!isResult)
			{
				isResult = true;
				
				// After a result the retire button is greyed out. The label changes only when the
				// run was not retired.
				UIManager.SetObjectToGrey(RetireBtnObj.buttons[0].gameObject, true);
				if (!isRetire) BattleBtnObj.labels[0].text = Data.SystemText.Get("Arena_0027");
				RewardGrpObj.objs[0].SetActive(true);	// 報酬箱
				RewardGrpObj.objs[1].SetActive(false);	// 報酬
				RewardGrpObj.objs[2].SetActive(false);	// 次の報酬
			}
			break;
		}
	}

	/// <summary>
	/// Set by OnRetireFinish. OnPushBattleBtn and SetUpMatching instead read the server flag
	/// entryInfo.isRetire into a local of the same name.
	/// </summary>
	private bool isRetire = false;

	private void Init()
	{
		StartCoroutine(Init_Coroutine());
	}

	/// <summary>
	/// Loads the assets the saved state needs, then chooses the starting step from the prepare
	/// state. CARD_SELECT and SETTING_COMPLETED resume with the deck so far, CLASS_SELECT reopens
	/// the three offered classes, and any other state starts a new entry through SCENE_ENTRY.
	/// </summary>
	private IEnumerator Init_Coroutine()
	{
		TableData.Arena.TwoPick.Deck userArenaDeck = Data.TwoPickInfo.deckInfo;

		bool isLoad = true;
		// ロードするデータのリスト格納
		List<string> loadAssetList = new List<string>();

		if (Data.TwoPickInfo.GetPrepareState() == TaskData.Arena.TwoPickInfo.PREPARE_STATE.CARD_SELECT || 
			Data.TwoPickInfo.GetPrepareState() == TaskData.Arena.TwoPickInfo.PREPARE_STATE.SETTING_COMPLETED)
		{
            // Only these states have a chosen class. The skin id is written with two digits, so 5
            // becomes "05", to build the class character asset path.
            selectClassId = Data.TwoPickInfo.classInfo.selectedClassId;
            selectSkinId = GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByClassId(selectClassId).skin_id;

            // クラスキャラ
            loadAssetList.Add(Toolbox.ResourcesManager.GetAssetTypePath(selectSkinId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, false));
		}

		// カードリスト
		List<int> cardList = new List<int>();
		// A missing deck just gives an empty card list, so only the class art, if any, is loaded.
		if (userArenaDeck != null)
		{
			cardList.AddRange(userArenaDeck.cardIds);
		}

		loadAssetList.AddRange(_uiCardListClass.GetLoadFileList(cardList));
		
		// With nothing to load the wait is skipped. Otherwise isLoad stays true until the group
		// load callback clears it.
		if (loadAssetList.Count > 0)
		{
		 	// ロード.
		 	StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(loadAssetList, () =>
			{
		 		isLoad = false;
		 	}));
		 	// 破棄するので貯めておく.
		 	assetPathList.AddRange(loadAssetList);
		 	
		 	while (isLoad)
		 	{
		 		yield return null;
		 	}
		}

		if (Data.TwoPickInfo.GetPrepareState() == TaskData.Arena.TwoPickInfo.PREPARE_STATE.SETTING_COMPLETED)
		{
			_bgMask.SetActive( false );
		}
		if (Data.TwoPickInfo.GetPrepareState() == TaskData.Arena.TwoPickInfo.PREPARE_STATE.CARD_SELECT || Data.TwoPickInfo.GetPrepareState() == TaskData.Arena.TwoPickInfo.PREPARE_STATE.SETTING_COMPLETED)
		{
            // A full deck of ARENA_DECK_MAX cards, 30, goes straight to battle. ClassCharaSet sets
            // SCENE_CARD_PICK, so the SCENE_BATTLE_OK assignment must come after it. A shorter
            // deck stays on card picking.
            if (userArenaDeck.cardIds.Length >= ARENA_DECK_MAX)
            {
                ClassCharaSet(userArenaDeck.classId);
                Step = STEP.SCENE_BATTLE_OK;
            }
            else
            {
                ClassCharaSet(userArenaDeck.classId);
            }
            _uiCardListClass.Init(gameObject, CardDetail, null, GetInstance().OnPushDetailBtnClose, LayerMask.LayerToName(DetailLayer), false, (CardBasePrm.ClanType)userArenaDeck.classId, ARENA_DECK_MAX);

            List<int> changeList = new List<int>();
            changeList.AddRange(userArenaDeck.cardIds);
            // Cards are added to the detail list in the card manager's sort order, not pick order.
            List<int> sortedList = UIManager.GetInstance().getUIBase_CardManager().SortIDList(changeList);
            for (int i = 0; i < sortedList.Count; i++)
            {
                this._uiCardListClass.addScrollItem(sortedList[i]);
            }

			// The fade-in is delayed 0.3 seconds in this path, while the other paths fade in at
			// once.
			Invoke("CreateFadeOpen", 0.3f);
		}
		else if (Data.TwoPickInfo.GetPrepareState() == TaskData.Arena.TwoPickInfo.PREPARE_STATE.CLASS_SELECT)
		{
            _classSelectClass.Init();
            _classSelectClass.gameObject.SetActive(true);
             // The three offered classes come from the saved class info, and the step goes
             // straight to SCENE_CLASS_SEL without calling Entry.
             int[] ids = {Data.TwoPickInfo.classInfo.classId1, Data.TwoPickInfo.classInfo.classId2, Data.TwoPickInfo.classInfo.classId3 };
            _classSelectClass.setClass(ids);
            Step = STEP.SCENE_CLASS_SEL;
			CreateFadeOpen();
            _uiCardListClass.Init(gameObject, CardDetail, null, GetInstance().OnPushDetailBtnClose, LayerMask.LayerToName(DetailLayer), false, null, ARENA_DECK_MAX);
		}
		else
		{
			// SCENE_ENTRY makes onMove call Entry on the next frame. The class panel is shown now
			// and gets its classes in return_arenaPrepare.
			Step = STEP.SCENE_ENTRY;
			CreateFadeOpen();
            _classSelectClass.Init();
            _classSelectClass.gameObject.SetActive(true);
            
            _uiCardListClass.Init(gameObject, CardDetail, null, GetInstance().OnPushDetailBtnClose, LayerMask.LayerToName(DetailLayer), false, null, ARENA_DECK_MAX);
		}


		_uiCardListClass.SetShareButtonUse(true);
	}


	
	public const int ARENA_DECK_MAX = 30;
	
	private const string IconNormalStr		= "orb_empty";
	private const string IconWinStr			= "orb_win";
	private const string IconLoseStr		= "orb_lose";
	private const string TextWinStr			= "2pick_win";
	private const string TextLoseStr		= "2pick_lose";
	
	private const string IconCrystalStr		= "thumbnail_crystal";
	private const string IconRedEtherStr	= "thumbnail_liquid";
	private const string IconCardpackTicketStr = "thumbnail_cardpack_ticket";
	
	public const int MAX_PICK_NUM = 15;
	
	/// <summary>
	/// Layer of the deck detail view, passed by name to the card list.
	/// </summary>
	private const int DetailLayer			= 14;						//デッキ詳細画面レイヤー
    /// <summary>
    /// Pixel sizes for played orbs and not-yet-reached orbs in SetUpMatching.
    /// </summary>
    private const int OrbNormalSize = 70;
    private const int OrbMinSize = 25;
    /// <summary>
    /// Local position the reward box tweens to when it opens in OnGotReward.
    /// </summary>
    private static readonly Vector3 TRESURE_BOX_TARGET_POS = new Vector3(-26, -27, 0);

	#region 戦闘報酬領域
	/// <summary>
	/// Indices into RewardGrpObj.objs.
	/// </summary>
	private const int REWARD_GET_BASE_OBJ	= 0;
	private const int REWARD_ARROW_OBJ		= 1;
	private const int REWARD_NEXT_BASE_OBJ	= 2;
	private const int REWARD_GET_TITLE_OBJ	= 3;
	private const int REWARD_GET_ITEM_OBJ	= 4;
	private const int REWARD_NEXT_ITEM_OBJ	= 5;
	#endregion 戦闘報酬領域

	/// <summary>
	/// Formatted with a two-digit win count, so 3 wins gives "box_2pick_03_close".
	/// </summary>
	private const string ITEM_BOX_FILE_NAME = "box_2pick_{0}_close";

	private const int MAX_BATTLE_COUNT	= 5;
	private const int TITLE_LABEL		= 0;
	private const int WIN_LABEL			= 1;
	private const int LOSE_LABEL		= 2;
	private const int WIN_EFFECT_OBJ	= 0;
	private const int LOSE_EFFECT_OBJ	= 1;
	
	public void OnPushDetailBtnOpen()
	{
		_uiCardListClass.SetActive(true);
		_uiCardListClass.ResetScroll();
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
	}
	public void OnPushDetailBtnClose()
	{
		_uiCardListClass.SetActive(false);
	}
	
	public void OnPushStageSelect()
	{
		GameObject go = Instantiate(_stageSelectObject) as GameObject;
		SystemText _systemText = Data.SystemText;
		dialog = UIManager.GetInstance().CreateDialogClose();
		dialog.SetObj(go);
		dialog.SetTitleLabel(_systemText.Get("Common_0021"));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
	}
	
	/// <summary>
	/// Here winCount is the number of recorded results, not wins. Below the server's battle limit
	/// and not retired, it loads the two-pick deck into DataMgr and moves to the matching scene. At
	/// the limit or after retiring it requests the finish and reward. The button is disabled first,
	/// so it stays disabled if neither branch runs or if cardIds is null.
	/// </summary>
	private void OnPushBattleBtn()
	{
		int winCount = Data.TwoPickInfo.battleResult.resultList.Count;
		int maxBattleCount = Data.TwoPickInfo.entryInfo.maxBattleCount;
		bool isRetire = Data.TwoPickInfo.entryInfo.isRetire;
		
		BattleBtnObj.buttons[0].isEnabled = false;

		if (winCount < maxBattleCount && !isRetire)
		{																								//必要回数未満且つリタイアしていない
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
			BattleBtnObj.objs[(int)eBattleButtonObjIndex.WaitEffect].SetActive(false);
			BattleBtnObj.objs[(int)eBattleButtonObjIndex.DecideEffect].SetActive(true);

			DataMgr dataMgr = GameMgr.GetIns().GetDataMgrIns();
			TableData.Arena.TwoPick.Deck userArenaDeck = Data.TwoPickInfo.deckInfo;
			if (userArenaDeck.cardIds != null)
			{
			    // These DataMgr settings must be complete before ChangeViewScene leaves for the
			    // match.
			    dataMgr.m_BattleType = DataMgr.BattleType.TWO_PICK;
				// デッキIDを選択デッキにして保存
				dataMgr.SetSelectDeckId( userArenaDeck.entryId );
				// デフォルトデッキを選択していない
				dataMgr.SetSelectDefDeck( false );
				// 選択デッキのリーダーカードを1番目に持ってくる
				dataMgr.SetPlayerCharaIdByClassId( selectClassId );
				// ユーザーデッキにカードをセットする
				dataMgr.SetCurrentDeckData( userArenaDeck.cardIds );
				// スリーブ登録
				dataMgr.SetPlayerSleeveId(DeckData.DEFAULT_SLEEVE_ID);
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.RankMatch);
			}
		}
		else if (winCount == maxBattleCount || isRetire)
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			Finish();
		}
	}

	private void OnPushRetireBtn()
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		SystemText _systemText = Data.SystemText;

		dialog = UIManager.GetInstance().CreateDialogClose();
		dialog.SetTitleLabel(_systemText.Get("Common_0051"));
		dialog.SetText(_systemText.Get("Arena_0026"));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
		dialog.SetButtonText(_systemText.Get("Dia_Arena_006_Button"), null, null);
		// Confirming the dialog sends OnRetireReady to this object, which starts the retire task;
		// its callback is OnRetireFinish.
		dialog.SetReturnMsg(gameObject, "OnRetireReady");
		dialog.SetPanelDepth(2000);
	}

	private void OnRetireReady()
	{
		TaskManager.GetInstance().StartArenaRetireTaskData(this.gameObject, "OnRetireFinish", 1);
	}

	private void OnRetireFinish()
	{
		// Marks the run as retired so OnGotReward hides the next-reward arrow and box and onMove's
		// result step leaves the battle button text alone.
		Step = STEP.SCENE_RESULT;
		isRetire = true;
		_notColliderObject.SetActive(true);

		GameMgr.InputMgrIns().isBackKeyEnable = false;
		StartCoroutine(OnGotReward());
	}

	private void Finish()
	{
		// The task calls back OnGotReward when the finish request completes.
		TaskManager.GetInstance().StartArenaFinishTaskData(this.gameObject, "OnGotReward", 1);
	}
	
	/// <summary>
	/// Plays the reward box animation, then opens the received-items dialog. Input and the back key
	/// are blocked for the length of the animation.
	/// </summary>
	private IEnumerator OnGotReward()
	{
		_notColliderObject.SetActive(true);
		
		GameMgr.InputMgrIns().isBackKeyEnable = false;

		List<string> loadList = new List<string>();
		// The effect name uses wins plus one, so 3 wins loads "cmn_arena_treasure_4".
		string loadEffectName = "cmn_arena_treasure_" + (Data.TwoPickInfo.battleResult.winCount + 1).ToString();
		loadList.Add(Toolbox.ResourcesManager.GetAssetTypePath(loadEffectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, false));

		yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(loadList));
		// Both the effect and the shader assets it needs go into assetPathList for release on
		// close.
		assetPathList.AddRange(loadList);

		GameObject tresureEffectObject = Instantiate(Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(loadEffectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as UnityEngine.GameObject) as UnityEngine.GameObject;
		tresureEffectObject.transform.SetParent(RewardGrpObj.objs[REWARD_GET_ITEM_OBJ].transform);
		tresureEffectObject.transform.localPosition = Vector3.zero;
		assetPathList.AddRange(GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader(tresureEffectObject));
		// Kept hidden until the box has moved and the sound has played.
		tresureEffectObject.SetActive(false);

		if (isRetire)
		{
			RewardGrpObj.objs[REWARD_ARROW_OBJ].SetActive(false);
			RewardGrpObj.objs[REWARD_NEXT_BASE_OBJ].SetActive(false);
		}
		
		RewardGrpObj.objs[REWARD_GET_BASE_OBJ].SetActive(true);
		RewardGrpObj.objs[REWARD_GET_TITLE_OBJ].SetActive(false);
        // The box slides to TRESURE_BOX_TARGET_POS over 0.5 seconds. The one-second wait that
        // follows covers the slide and the open sound.
        iTween.MoveTo(RewardGrpObj.objs[REWARD_GET_BASE_OBJ].gameObject, iTween.Hash("position", TRESURE_BOX_TARGET_POS, "time", 0.5f, "delay", 0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_2PICK_BOX_OPEN);
        yield return new WaitForSeconds(1.0f);

		// The closed box sprite is hidden so that only the opening effect shows.
		RewardGrpObj.objs[REWARD_GET_ITEM_OBJ].GetComponent<UISprite>().enabled = false;
		tresureEffectObject.SetActive(true);
		Debug.Log("[TwoPick] reward effect " + tresureEffectObject.name + " shown");
		
		// Lets the effect play for 2.5 seconds before input comes back and the dialog opens.
		yield return new WaitForSeconds(2.5f);
		_notColliderObject.SetActive(false);

		GameMgr.InputMgrIns().isBackKeyEnable = true;

		ShowReceivedDialog();
	}

	private void GenerateDeckCodeSuccessful(NetworkTask.ResultCode error)
	{
		UIManager.GetInstance().closeInSceneCenterLoading();
		// The code is read from Data.GenerateDeckCode, which the network task filled before this
		// callback.
		string deckCode = Data.GenerateDeckCode.deck_code;
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
		dialog.SetSize(DialogBase.Size.S);
		dialog.SetTitleLabel(Data.SystemText.Get("Card_0120"));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
        dialog.SetText(Data.SystemText.Get("Card_0128", deckCode));
        dialog.SetButtonText(Data.SystemText.Get("Card_0133"), Data.SystemText.Get("Common_0008"), null);
        // The first button copies the code to the clipboard and confirms with a message containing
        // the code.
        dialog.onPushButton1 = () =>
        {
            Cute.NativePluginWrapper.SetStringToClipboard(deckCode);
            UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Card_0132", deckCode));	// クリップボードにコピーしました。
       	};
   	}

#region 戦闘準備
	private void Entry()
	{
		// Sends the stored mode and payType. The task calls return_arenaPrepare, and a loading
		// indicator covers the wait.
		TaskManager.GetInstance().StartArenaPrepareData(this.gameObject, "return_arenaPrepare", (int)mode, (int)payType);
		UIManager.GetInstance().createInSceneLoading();
	}
	
	private void return_arenaPrepare()
	{
		UIManager.GetInstance().closeInSceneLoading();
		// Offers the server's candidate classes and refreshes the currency display, since the
		// entry may have charged for it.
		int[] ids = Data.TwoPickEntry.candidateClassIds;
		_classSelectClass.setClass(ids);
		UIManager.GetInstance().UpDateCrystalNum();
		UIManager.GetInstance().UpDateRupyNum();
		Step = STEP.SCENE_CLASS_SEL;
	}
	
	/// <summary>
	/// Used as the class panel's DecideAction and by Init_Coroutine. It stores the class and skin,
	/// moves to card picking and sets the card list clan. Callers that need another step must set
	/// it afterwards.
	/// </summary>
	public void ClassCharaSet(int id)
	{
		selectClassId = id;
        selectSkinId = GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByClassId(selectClassId).skin_id;
		Step = STEP.SCENE_CARD_PICK;
		_uiCardListClass.SetClan((CardBasePrm.ClanType)id);
	}

	/// <summary>
	/// Builds the battle-ready view. Orbs for played battles show win or loss, the next orb carries
	/// the selector, and later orbs are shrunk. Reward boxes are chosen by win count, and the
	/// entrance tweens start after the fade.
	/// </summary>
	private void SetUpMatching()
	{
		int winCount = Data.TwoPickInfo.battleResult.resultList.Count;
		int getWinCount = Data.TwoPickInfo.battleResult.winCount;
		bool isRetire = Data.TwoPickInfo.entryInfo.isRetire;


		// With 5 recorded results no orb is next, so the selector is hidden.
		if (winCount < 5)
		{
			SelecterObj.gameObject.SetActive( true );
		}
		else
		{
			SelecterObj.gameObject.SetActive( false );
		}

		_loadEffectNum = 0;

		//戦歴の表示を調整
		for (int i = 0; i < 5; i++)
		{
			BattleOrbs[i].objs[0].SetActive( false );
			BattleOrbs[i].objs[1].SetActive( false );

			// The loop variable is copied because a lambda capturing i would see the value left
			// after the loop.
			int orbNumber = i;

			if (i < winCount)
			{
				BattleOrbs[i].sprites[0].width = OrbNormalSize;
				BattleOrbs[i].sprites[0].height = OrbNormalSize;
				BattleOrbs[i].labels[0].gameObject.SetActive(true);
				BattleOrbs[i].sprites[0].spriteName	= Data.TwoPickInfo.battleResult.resultList[i] ? IconWinStr : IconLoseStr;
				// Raised per played orb. Each shader callback lowers it and records its effect
				// object for LoadEffectWaitCoroutine.
				_loadEffectNum++;

				if (Data.TwoPickInfo.battleResult.resultList[i])
				{
					BattleOrbs[i].labels[1].gameObject.SetActive(true);
					BattleOrbs[i].labels[2].gameObject.SetActive(false);
					assetPathList.AddRange(GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader(BattleOrbs[i].objs[0].gameObject, ()=>
					{
						_effectObjectList.Add(BattleOrbs[orbNumber].objs[0]);
						_loadEffectNum--;
					}));
				}
				else
				{
					BattleOrbs[i].labels[1].gameObject.SetActive(false);
					BattleOrbs[i].labels[2].gameObject.SetActive(true);
					assetPathList.AddRange(GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader(BattleOrbs[i].objs[1].gameObject, ()=>
					{
						_effectObjectList.Add(BattleOrbs[orbNumber].objs[1]);
						_loadEffectNum--;
					}));
				}
			}
			else if (i > winCount)
			{
				BattleOrbs[i].labels[0].gameObject.SetActive(true);
				BattleOrbs[i].labels[1].gameObject.SetActive(false);
				BattleOrbs[i].labels[2].gameObject.SetActive(false);
				BattleOrbs[i].sprites[0].spriteName = IconNormalStr;
				BattleOrbs[i].sprites[0].width = OrbMinSize;
				BattleOrbs[i].sprites[0].height = OrbMinSize;
			}
			else
			{
				BattleOrbs[i].labels[0].gameObject.SetActive(true);
				BattleOrbs[i].labels[1].gameObject.SetActive(false);
				BattleOrbs[i].labels[2].gameObject.SetActive(false);
				BattleOrbs[i].sprites[0].spriteName = IconNormalStr;
				SelecterObj.transform.SetParent(BattleOrbs[i].gameObject.transform);
				SelecterObj.transform.localPosition = BattleOrbs[i].sprites[0].transform.localPosition;
			}
		}

		WinLabel.text = getWinCount.ToString();
		
		MatchingPanel.gameObject.SetActive( true );
		// The panel is active but transparent until StartMatchingUI has placed the parts off
		// screen.
		MatchingPanel.alpha = 0;
		RewardGrpObj.objs[(int)REWARD_GET_ITEM_OBJ].GetComponent<UISprite>().spriteName = string.Format( ITEM_BOX_FILE_NAME, getWinCount.ToString("00") );
		// No next box is named once 5 battles are recorded.
		if (winCount < 5)
		{
			RewardGrpObj.objs[(int)REWARD_NEXT_ITEM_OBJ].GetComponent<UISprite>().spriteName = string.Format( ITEM_BOX_FILE_NAME, (getWinCount + 1).ToString("00") );
		}

		
		// A finished or retired run moves to SCENE_RESULT, which onMove handles on its next pass.
		if (winCount >= 5 || isRetire)
		{
			Step = STEP.SCENE_RESULT;
		}
		
		selectClassId = Data.TwoPickInfo.classInfo.selectedClassId;
        selectSkinId = GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByClassId(selectClassId).skin_id;
		
        // Loads the class art by the same two-digit skin path Init_Coroutine loaded for resumed
        // runs.
        Texture tex = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(selectSkinId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, true), true, false) as Texture;
		ClassCharacterTexture.mainTexture = tex;
		BattleBtnObj.objs[(int)eBattleButtonObjIndex.WaitEffect].SetActive(false);
		BattleBtnObj.objs[(int)eBattleButtonObjIndex.DecideEffect].SetActive(false);

		// Fades the background mask out over 0.5 seconds.
		TweenAlpha.Begin(_bgMask, 0.5f, 0);

		StartCoroutine(StartMatchingUI());
	}

	/// <summary>
	/// Waits for any screen fade, moves the character 1500 units right, the button 300 right and
	/// the window 700 left, then tweens each back with delays of 0, 0.2 and 0.5 seconds.
	/// </summary>
	private IEnumerator StartMatchingUI()
	{
		while (UIManager.GetInstance().isFading())
		{
			yield return null;
		}

		ClassCharacterTexture.transform.localPosition = defPosDict["ClassObj"] + Vector3.right * 1500;
		BattleBtnObj.transform.localPosition = defPosDict["BattleBtnObj"] + Vector3.right * 300;
		WindowObj.transform.localPosition = defPosDict["WindowObj"] + Vector3.left * 700;
		MatchingPanel.alpha  = 1;
		// When the character tween ends, OnCompleteWindowMoveTween starts showing the orb effects.
		iTween.MoveTo(ClassCharacterTexture.gameObject, iTween.Hash("position", defPosDict["ClassObj"],						"time", 0.5f, "delay", 0.0f,	"islocal", true, "easetype", iTween.EaseType.easeOutExpo, "oncomplete", "OnCompleteWindowMoveTween", "oncompletetarget", gameObject));
		iTween.MoveTo(WindowObj, iTween.Hash(								"position", defPosDict["WindowObj"],					"time", 0.5f, "delay", 0.2f,	"islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		StartCoroutine(WindowMoveSePlay());
		iTween.MoveTo(BattleBtnObj.gameObject, iTween.Hash(					"position", defPosDict["BattleBtnObj"],					"time", 0.5f, "delay", 0.5f,	"islocal", true, "easetype", iTween.EaseType.easeOutExpo, "oncomplete", "OnCompleteBtnMoveTween", "oncompletetarget", gameObject));
		// The battle button's wait effect is switched on by ActiveButtonEffect once its shader
		// setup calls back.
		assetPathList.AddRange(GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader(BattleBtnObj.objs[(int)eBattleButtonObjIndex.WaitEffect].gameObject, ActiveButtonEffect));
	}

	private void OnCompleteWindowMoveTween()
	{
		StartCoroutine(LoadEffectWaitCoroutine());
	}

	/// <summary>
	/// Turns on the orb effects only after every load callback from SetUpMatching has fired, so
	/// they all appear together.
	/// </summary>
	private IEnumerator LoadEffectWaitCoroutine()
	{
		while (_loadEffectNum > 0)
		{
			yield return null;
		}

		for (int i = 0; i < _effectObjectList.Count; i++)
		{
			_effectObjectList[i].SetActive(true);
		}
	}

	/// <summary>
	/// Polls each frame and plays the window slide sound once, the first time the window sprite is
	/// visible in its panel.
	/// </summary>
	private IEnumerator WindowMoveSePlay()
	{
		UISprite windowBaseSprite = WindowObj.GetComponent<UISprite>();
		UIPanel parenetPanel = windowBaseSprite.transform.parent.GetComponent<UIPanel>();
		while (true)
		{
			if (parenetPanel.IsVisible(windowBaseSprite))
			{
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_WINDOW_MOVE);
				break;
			}
			yield return null;
		}
	}
#endregion 戦闘準備
	
	private void ActiveButtonEffect()
	{
		BattleBtnObj.objs[(int)eBattleButtonObjIndex.WaitEffect].SetActive(true);
	}
	
	/// <summary>
	/// Updates currency from the entry rewards when present and shows them in a dialog. Closing the
	/// dialog returns to the my page.
	/// </summary>
	protected void ShowReceivedDialog()
	{
		ReceiveReward ui = NGUITools.AddMissingComponent<ReceiveReward>(this.gameObject);
		System.Collections.Generic.List<ReceivedReward> reward = Data.TwoPickInfo.entryRewardList;
		if (reward != null)
		{
			ReceiveReward.updateAllMoney(reward);
		}
		SystemText systemText = Data.SystemText;
		
		var dialog = UIManager.GetInstance().CreateDialogClose();
		dialog.SetTitleLabel(systemText.Get("Mail_0021"));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
		dialog.SetButtonText(systemText.Get("System_0010"), null, null);
		dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
		dialog.OnClose = () =>
		{
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
		};

		dialog.SetScrollViewActive(true);
		// The ResourceHandler added here is the one onClose unloads.
		ResourceHandler rh = NGUITools.AddMissingComponent<ResourceHandler>(this.gameObject);
		ui.ShowReadDialog(reward, ReceiveObject, this.gameObject, rh, dialog);
	}
}
