using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.Battle.Mulligan;
using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;
using Wizard.Battle.Resource;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard.BattleMgr;

/// <summary>
/// Runs one battle: the two sides, the phase that is current (loading, opening, mulligan, the
/// turns, the result), the operations the sides take and the vfx that show them. One instance is
/// current at a time (GetIns).
/// </summary>
public abstract class BattleMgrBase
{
	/// <summary>
	/// How a leader fell.
	/// </summary>
	public enum FINISH_TYPE
	{
		NORMAL,
		RETIRE,
		DECK_OUT,
		SPECIAL_WIN,
		DISCONNECT,
		TIME_OUT,
	}

	/// <summary>
	/// The outcome of a battle for the player.
	/// </summary>
	public enum BATTLE_RESULT_TYPE
	{
		NONE = 0,
		WIN = 1,
		LOSE = 2,
		DRAW = 3,
		CONSISTENCY = 4,
	}

	private static BattleMgrBase _instance;

	/// <summary>
	/// Set while the battle only forecasts a play (no lasting change to show).
	/// </summary>
	public static bool IsForecast;
	public static bool isTutorial;
	/// <summary>
	/// The user's control settings (the settings dialog sets them in InputMgr; a battle first reads
	/// the saved ones): keyboard play and its shortcuts, and the mouse (off: the touch controls).
	/// </summary>
	public static bool UseKeyboard { get { return InputMgr.KeyboardControl; } }
	public static bool UseMouseControl { get { return InputMgr.MouseControl; } }
	public static bool UseKeyboardEvolutionShortcut { get { return InputMgr.KeyboardControl && InputMgr.KeyboardControlEvolution; } }
	public static bool UseKeyboardTurnEndSpaceShortcut { get { return InputMgr.KeyboardControl && InputMgr.KeyboardControlSpace; } }

	/// <summary>
	/// The saved control settings, as the battle starts with them.
	/// </summary>
	public static void LoadControlSettings()
	{
		InputMgr.MouseControl = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.MOUSE_CONTROL);
		InputMgr.KeyboardControl = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.KEYBOARD_CONTROL);
		InputMgr.KeyboardControlEvolution = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.KEYBOARD_SHORTCUT_EVOLUTION);
		InputMgr.KeyboardControlSpace = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.KEYBOARD_SHORTCUT_SPACE);
	}

	protected readonly IBattleMgrContentsCreator _contentsCreator;
	private System.Random _random;
	private readonly Dictionary<GameObject, BattleCardBase> _cardByObject = new Dictionary<GameObject, BattleCardBase>();
	private IPhase _currentPhase;
	private bool _isPaused;
	private BattleMgrBase _virtualBattleMgr;

	/// <summary>
	/// The cards with spell boost that the battle's card events have met.
	/// </summary>
	protected readonly List<BattleCardBase> spellBoostCards = new List<BattleCardBase>();

	/// <summary>
	/// The network battle's register actions.
	/// </summary>
	protected readonly RegisterActionManager registerActionManager = new RegisterActionManager();

	public event Action<bool> OnStartOpening;
	public event Action<bool> OnBattleEnd;

	protected BattleMgrBase(IBattleMgrContentsCreator contentsCreator)
		: this(contentsCreator, false)
	{
	}

	protected BattleMgrBase(IBattleMgrContentsCreator contentsCreator, bool isVirtual)
	{
		_contentsCreator = contentsCreator;
		IsVirtualBattle = isVirtual;
		_random = new System.Random(contentsCreator == null ? Environment.TickCount : contentsCreator.RandomSeed);
		if (isVirtual)
		{
			return;
		}
		_instance = this;
		isTutorial = false;
		IsForecast = false;
		VfxMgr = contentsCreator.CreateVfxMgr();
		BattleResourceMgr = contentsCreator.CreateResourceMgr();
		RecoveryManager = contentsCreator.RecoveryManager;
		RecoveryRecordManager = contentsCreator.RecoveryRecordManager;
		OperateMgr = new OperateMgr(this);
		BattlePlayer = new BattlePlayer(this);
		BattleEnemy = new BattleEnemy(this);
		BattlePlayer.Setup(BattleEnemy);
		BattleEnemy.Setup(BattlePlayer);
		PhaseCreator = contentsCreator.CreatePhaseCreator(this);
	}

	/// <summary>
	/// A manager for the AI's simulated sides: no views, no log, a random of its own.
	/// </summary>
	protected BattleMgrBase(BattleMgrBase real)
		: this(null, true)
	{
		_random = new System.Random(real.StableRandom(int.MaxValue));
		OperateMgr = new OperateMgr(this);
		VfxMgr = new VfxMgr();
		BattleResourceMgr = real.BattleResourceMgr;
	}

	public static BattleMgrBase GetIns()
	{
		return _instance;
	}

	#region Parts
	public BattlePlayer BattlePlayer { get; protected set; }
	public BattleEnemy BattleEnemy { get; protected set; }
	public VfxMgr VfxMgr { get; protected set; }
	public OperateMgr OperateMgr { get; protected set; }
	public IPhaseCreator PhaseCreator { get; protected set; }
	public IBattleResourceMgr BattleResourceMgr { get; protected set; }
	public IRecoveryManager RecoveryManager { get; protected set; }
	public IRecoveryRecordManager RecoveryRecordManager { get; protected set; }
	public OldTouchControl TouchControl { get; protected set; }
	public BackGroundBase BackGround { get { return m_BackGround; } }
	public BattleCamera Camera { get { return m_BattleCamera; } }
	public IMulliganMgr m_MulliganMgr;

	/// <summary>
	/// The enemy's AI (null when no AI plays the enemy).
	/// </summary>
	public IEnemyAI _EnemyAI;

	/// <summary>
	/// The battle runs without its scene: views are left out (the tests run it so), and so are
	/// their visual steps, dropped as they come (as during a recovery), so that whoever waits for
	/// the steps to end (the enemy AI) goes on at once.
	/// </summary>
	public bool IsHeadless
	{
		get { return _isHeadless; }
		set
		{
			_isHeadless = value;
			if (value)
			{
				var vfxMgr = new RecoveryVfxMgr();
				vfxMgr.StartDataRecovery();
				VfxMgr = vfxMgr;
			}
		}
	}

	private bool _isHeadless;

	/// <summary>
	/// A simulation for the AI.
	/// </summary>
	public bool IsVirtualBattle { get; private set; }

	public BattlePlayerBase GetBattlePlayer(bool isPlayer)
	{
		return isPlayer ? (BattlePlayerBase)BattlePlayer : BattleEnemy;
	}

	/// <summary>
	/// The pair seen from the side whose turn it is (isSelfTurn: the player's).
	/// </summary>
	public BattlePlayerPair GetBattlePlayerPair(bool isSelfTurn)
	{
		return isSelfTurn ? new BattlePlayerPair(BattlePlayer, BattleEnemy) : new BattlePlayerPair(BattleEnemy, BattlePlayer);
	}

	/// <summary>
	/// The manager the AI's simulated sides use.
	/// </summary>
	public BattleMgrBase GetVirtualBattleMgr()
	{
		if (IsVirtualBattle)
		{
			return this;
		}
		if (_virtualBattleMgr == null)
		{
			_virtualBattleMgr = new VirtualBattleMgr(this);
		}
		return _virtualBattleMgr;
	}

	public BattleControl GetBattleControl()
	{
		return GameMgr.GetIns() == null ? null : GameMgr.GetIns().GetBattleCtrlIns();
	}
	#endregion

	#region Scene objects
	public SBattleLoad m_SBattleLoad;
	public GameObject m_BtlContainer;
	public GameObject m_BtlUIContainer;
	public GameObject m_Battle3DContainer;
	public GameObject m_CardHolder;
	public GameObject m_ECardHolder;
	public GameObject PCardPlace;
	public GameObject m_CutInContainer;
	public GameObject MenuButtonObject;
	public GameObject _attackArrowHead;
	public BattleCamera m_BattleCamera;
	public BackGroundBase m_BackGround;
	public BattleDetailMgr m_DetailMgr;
	public PanelMgr m_PanelMgr;
	public ArrowControl m_ArrowControl;
	public Component m_AlertDialogue;
	public SideLogControl m_PSideLogControl;
	public SideLogControl m_ESideLogControl;
	public BattleResultNewControl m_BattleResultControl;
	public MulliganInfoControl m_MulliganInfo;
	public BattleStartControl m_BattleStartControl;
	public bool _isKeyboardEnable;

	/// <summary>
	/// Counts the damage numbers shown, to draw the newest on top.
	/// </summary>
	public int DamageCount;

	private const float BASE_ASPECT_RATIO = 16f / 9f;
	private float _baseFieldOfView;

	/// <summary>
	/// Keeps the battle field's width in view when the window's aspect changes.
	/// </summary>
	public void ChangeCameraFieldOfView(float aspectRatio)
	{
		if (m_BattleCamera == null || m_BattleCamera.m_Camera == null || aspectRatio <= 0f)
		{
			return;
		}
		if (_baseFieldOfView <= 0f)
		{
			_baseFieldOfView = m_BattleCamera.m_Camera.fieldOfView;
		}
		m_BattleCamera.m_Camera.fieldOfView = Mathf.Max(_baseFieldOfView, _baseFieldOfView * BASE_ASPECT_RATIO / aspectRatio);
	}

	/// <summary>
	/// Finds the battle card a card object shows.
	/// </summary>
	public BattleCardBase GetBattleCardFromObject(GameObject gameObject)
	{
		BattleCardBase card;
		if (gameObject != null && _cardByObject.TryGetValue(gameObject, out card))
		{
			return card;
		}
		return null;
	}

	public void RegisterCardObject(BattleCardBase card)
	{
		if (card.GameObject != null && !card.BattleCardView.IsNullView)
		{
			_cardByObject[card.GameObject] = card;
		}
	}

	/// <summary>
	/// Removes the battle's scene objects and its cards' objects (those still in the deck too).
	/// </summary>
	public virtual void DisposeBattleGameObj()
	{
		foreach (var obj in new[] { m_BtlContainer, m_BtlUIContainer, m_Battle3DContainer }.Concat(_cardByObject.Keys))
		{
			if (obj != null)
			{
				UnityEngine.Object.Destroy(obj);
			}
		}
		_cardByObject.Clear();
	}
	#endregion

	#region State
	public int TurnCount { get; protected set; }

	/// <summary>
	/// True when the player goes second (the enemy takes the first turn).
	/// </summary>
	public bool m_FirstFlg;

	public bool IsRecovery { get; set; }
	public bool IsStopOperate { get; set; }
	public bool IsBattleEnd { get; protected set; }

	/// <summary>The enemy's hand is kept from the log (an opponent's hand on another client).</summary>
	public virtual bool IsEnemyHandHidden { get { return false; } }

	/// <summary>
	/// A winner is known; what is still running only shows it.
	/// </summary>
	public bool IsBattleEndDecided { get; protected set; }

	public bool IsPlayerWin { get; protected set; }
	public FINISH_TYPE FinishType { get; protected set; }
	public BATTLE_RESULT_TYPE BattleResult { get; protected set; }

	/// <summary>
	/// 1 when the story quest counts as cleared.
	/// </summary>
	public int isQuestSuccessful = 1;

	public virtual int MaxDeckCount { get { return 40; } }

	public int StableRandom(int max)
	{
		return max <= 0 ? 0 : _random.Next(max);
	}

	public void WriteLog(string text)
	{
		if (IsVirtualBattle)
		{
			return;
		}
		Debug.Log("[Battle] " + text);
	}
	#endregion

	#region Setup
	private const string STATUS_PANEL_PLAYER = "Prefab/UI/StatusPanelP";
	private const string STATUS_PANEL_ENEMY = "Prefab/UI/StatusPanelE";
	private const string BATTLE_SUB_UI = "Prefab/Container/BattleSubUI";
	private const string DETAIL_PANEL = "Prefab/UI/DetailPanel";
	private const string ALERT_DIALOGUE = "Prefab/UI/AlertDialogue";
	private const string ARROW_HEAD = "Prefab/UI/ArrowHead";
	private const string BATTLE_RESULT = "Prefab/UI/BattleResultNew";
	private const string MULLIGAN_INFO = "Prefab/UI/MulliganInfo";
	private const string BATTLE_START = "Prefab/UI/BattleStart";
	private const string SIDE_LOG_PLAYER = "Prefab/UI/SideLogP";
	private const string SIDE_LOG_ENEMY = "Prefab/UI/SideLogE";

	/// <summary>
	/// Makes the battle scene under the loader (the containers the sides' views lay out in, the
	/// panels the battle shows) and sets the battle up.
	/// </summary>
	public virtual void LoadBattleScene(Transform root)
	{
		LoadControlSettings();
		m_Battle3DContainer = CreateChild(root, "Battle3DContainer");
		m_BtlContainer = CreateChild(root, "BattleContainer");
		m_CardHolder = CreateChild(m_BtlContainer.transform, "HandDeck");
		m_ECardHolder = CreateChild(m_BtlContainer.transform, "EHandDeck");
		m_CardHolder.AddComponent<UIGrid>();
		m_ECardHolder.AddComponent<UIGrid>();
		CreateChild(m_BtlContainer.transform, "FieldCard").AddComponent<UIGrid>();
		CreateChild(m_BtlContainer.transform, "EFieldCard").AddComponent<UIGrid>();
		PCardPlace = CreateChild(m_BtlContainer.transform, "PCardPlace");
		m_CutInContainer = CreateChild(root, "CutInContainer");

		m_BtlUIContainer = InstantiatePrefab(BATTLE_SUB_UI, root);
		foreach (var name in new[] { "TurnEndBtn", "PlayerSemetary", "EnemySemetary", "PlayerBanish", "EnemyBanish" })
		{
			FindOrCreateChild(m_BtlUIContainer.transform, name);
		}
		MenuButtonObject = FindOrCreateChild(m_BtlUIContainer.transform, "MenuButton");
		var playerStatus = CreateStatusPanel(STATUS_PANEL_PLAYER, root);
		var enemyStatus = CreateStatusPanel(STATUS_PANEL_ENEMY, root);

		var detail = InstantiatePrefab(DETAIL_PANEL, m_BtlUIContainer.transform);
		m_DetailMgr = new BattleDetailMgr(detail.GetComponent<DetailPanelControl>(),
			FindOrCreateChild(detail.transform, "DetailNormal"), FindOrCreateChild(detail.transform, "DetailField"), FindOrCreateChild(detail.transform, "DetailSkill"));
		m_AlertDialogue = InstantiatePrefab(ALERT_DIALOGUE, m_BtlUIContainer.transform).transform;
		m_AlertDialogue.gameObject.SetActive(false);
		_attackArrowHead = InstantiatePrefab(ARROW_HEAD, m_BtlContainer.transform);
		m_MulliganInfo = InstantiatePrefab(MULLIGAN_INFO, m_BtlUIContainer.transform).GetComponent<MulliganInfoControl>();
		m_MulliganInfo.Hide();
		m_BattleStartControl = InstantiatePrefab(BATTLE_START, m_BtlUIContainer.transform).GetComponent<BattleStartControl>();
		m_PSideLogControl = InstantiatePrefab(SIDE_LOG_PLAYER, m_BtlUIContainer.transform).GetComponent<SideLogControl>();
		m_ESideLogControl = InstantiatePrefab(SIDE_LOG_ENEMY, m_BtlUIContainer.transform).GetComponent<SideLogControl>();
		var battleUIContainer = m_BtlUIContainer.GetComponent<BattleUIContainer>();
		if (battleUIContainer != null)
		{
			m_PanelMgr = battleUIContainer.GetComponent<PanelMgr>();
			// The attack arrow hides its own object until it is drawn.
			m_ArrowControl = battleUIContainer.GetComponentInChildren<ArrowControl>(true);
			m_BattleCamera = battleUIContainer.GetComponent<BattleCamera>();
		}

		// The result screen is part of the battle screen from its start (it hides itself until the end).
		m_BattleResultControl = InstantiatePrefab(BATTLE_RESULT, m_BtlUIContainer.transform).GetComponent<BattleResultNewControl>();

		m_BackGround = CreateBackGround();
		m_BackGround.Setup(m_BattleCamera);

		var info = CreateSetupInfo();
		info.PlayerStatusPanel = playerStatus;
		info.EnemyStatusPanel = enemyStatus;
		SetupBattle(info);
	}

	/// <summary>
	/// Who plays what in this battle.
	/// </summary>
	protected virtual BattleSetupInfo CreateSetupInfo()
	{
		return new BattleSetupInfo();
	}

	private static GameObject CreateChild(Transform parent, string name)
	{
		var child = new GameObject(name);
		child.transform.parent = parent;
		child.transform.localPosition = Vector3.zero;
		child.transform.localScale = Vector3.one;
		return child;
	}

	private static GameObject FindOrCreateChild(Transform parent, string path)
	{
		var found = parent.FindChild(path);
		if (found != null)
		{
			return found.gameObject;
		}
		var current = parent;
		foreach (var name in path.Split('/'))
		{
			var next = current.FindChild(name);
			current = next != null ? next : CreateChild(current, name).transform;
		}
		return current.gameObject;
	}

	private static GameObject InstantiatePrefab(string path, Transform parent)
	{
		GameMgr.PrefabMgrIns().Load(path);
		var prefab = GameMgr.PrefabMgrIns().Get(path);
		var obj = prefab != null ? UnityEngine.Object.Instantiate(prefab) as GameObject : new GameObject(path);
		obj.transform.parent = parent;
		obj.transform.localScale = Vector3.one;
		return obj;
	}

	/// <summary>
	/// A side's status panel with the parts its view looks up.
	/// </summary>
	private static GameObject CreateStatusPanel(string path, Transform parent)
	{
		var panel = InstantiatePrefab(path, parent);
		foreach (var name in new[] { "AnchorL/StatusPanel/GraveIcon", "AnchorL/StatusPanel/DeckIcon", "AnchorL/StatusPanel/PPPanel/PPIcon/PPLabel",
			"AnchorL/StatusPanel/PPIcon", "AnchorL/StatusPanel/PPMaxLabel", "AnchorB/EpPanel/EpIcon" })
		{
			FindOrCreateChild(panel.transform, name);
		}
		return panel;
	}

	/// <summary>
	/// Builds both sides for a new battle: leaders, decks, views, the evolution points, who goes
	/// first.
	/// </summary>
	public virtual void SetupBattle(BattleSetupInfo info)
	{
		Wizard.Battle.UI.BattleLogUtility.SetupStatic();
		if (IsHeadless)
		{
			// A battle without its scene keeps no battle log window (one left by a battle shown
			// before closes).
			Wizard.Battle.UI.BattleLogManager.GetInstance().Clear();
		}
		m_FirstFlg = !info.IsPlayerFirst;
		TurnCount = 0;
		IsBattleEnd = false;
		IsBattleEndDecided = false;
		foreach (var side in new BattlePlayerBase[] { BattlePlayer, BattleEnemy })
		{
			bool isPlayer = side.IsPlayer;
			// The leader first: the side's hand view holds its leader's card view.
			side.CreateClass(isPlayer ? info.PlayerClassId : info.EnemyClassId, isPlayer ? info.PlayerCharaId : info.EnemyCharaId,
				isPlayer ? info.PlayerMaxLife : info.EnemyMaxLife);
			side.SetupView(isPlayer ? info.PlayerStatusPanel : info.EnemyStatusPanel, m_BtlUIContainer, m_BtlContainer, m_Battle3DContainer);
			if (!side.IsNullView)
			{
				// The leader's emotes, with the lines of the leader's emotion master.
				var dataMgr = GameMgr.GetIns().GetDataMgrIns();
				side.Emotion = isPlayer
					? (Wizard.Battle.Player.Emotion.IEmotion)new Wizard.Battle.Player.Emotion.PlayerEmotion(side.Class.ClassBattleCardView, dataMgr.GetPlayerEmotionData)
					: new Wizard.Battle.Player.Emotion.EnemyEmotion(side.Class.ClassBattleCardView, dataMgr.GetEnemyEmotionData);
			}
			RegisterCardObject(side.Class);
			side.InitDeck(isPlayer ? info.PlayerDeck : info.EnemyDeck);
			foreach (var card in side.DeckCardList)
			{
				RegisterCardObject(card);
			}
			side.CreateClassInfomationUI();
			side.SetupEvolCount(isPlayer == info.IsPlayerFirst);
		}
		WriteLog(string.Format("Battle set up: player class {0} ({1} cards) against enemy class {2} ({3} cards); {4} goes first",
			info.PlayerClassId, info.PlayerDeck.Count, info.EnemyClassId, info.EnemyDeck.Count, info.IsPlayerFirst ? "player" : "enemy"));
		SetupBattlePlayersEvent();
		SetupEvent();
		if (!IsHeadless)
		{
			TouchControl = CreateTouchControl();
			OperateMgr.SetTouchControl(TouchControl);
		}
		if (RecoveryRecordManager != null && GameMgr.GetIns() != null && GameMgr.GetIns().GetDataMgrIns() != null)
		{
			RecoveryRecordManager.SetupRecording(this, GameMgr.GetIns().GetDataMgrIns().m_BattleType, _contentsCreator.RandomSeed, CreateBackgroundId());
		}
	}

	public void SetupEvolCount(bool didPlayerGoFirst)
	{
		BattlePlayer.SetupEvolCount(didPlayerGoFirst);
		BattleEnemy.SetupEvolCount(!didPlayerGoFirst);
	}

	/// <summary>
	/// Lets the sides' events reach the battle (log, views).
	/// </summary>
	public virtual void SetupBattlePlayersEvent()
	{
	}

	/// <summary>
	/// The user's touch on the battle.
	/// </summary>
	protected virtual OldTouchControl CreateTouchControl()
	{
		return new OldTouchControl(this, m_BattleCamera, m_BackGround);
	}

	public virtual void SetupCardEvent(BattleCardBase card)
	{
		if (card.HasSpellCharge && !spellBoostCards.Contains(card))
		{
			spellBoostCards.Add(card);
		}
		RegisterCardObject(card);
	}

	protected virtual void SetupEvent()
	{
	}

	/// <summary>
	/// Sets the enemy's AI for the enemy's class and the quest's AI levels.
	/// </summary>
	public virtual void SetupEnemyAI()
	{
	}

	public virtual void SetBattleMenuBtnVisibility()
	{
	}

	protected virtual int CreateBackgroundId()
	{
		return new RoyalPalaceField().FieldId;
	}

	/// <summary>
	/// The battle field behind the board.
	/// </summary>
	protected virtual BackGroundBase CreateBackGround()
	{
		return new RoyalPalaceField();
	}

	protected virtual void FirstRecoverySetting()
	{
	}

	public virtual void RecoveryRecordSkillTarget(IEnumerable<BattleCardBase> targetCards)
	{
		if (RecoveryRecordManager != null)
		{
			RecoveryRecordManager.RecordSkillTarget(targetCards);
		}
	}

	/// <summary>
	/// The opening is about to play (the flag: the player goes first).
	/// </summary>
	public virtual void StartOpening(int firstAttack)
	{
		if (OnStartOpening != null)
		{
			OnStartOpening(firstAttack == 1);
		}
	}
	#endregion

	#region Phases
	public IPhase CurrentPhase { get { return _currentPhase; } }

	/// <summary>
	/// Leaves the current phase for the next; returns the vfx of both.
	/// </summary>
	public VfxBase ChangePhase(IPhase nextPhase)
	{
		var vfx = SequentialVfxPlayer.Create();
		if (_currentPhase != null)
		{
			vfx.Register(_currentPhase.Teardown());
		}
		_currentPhase = nextPhase;
		if (_currentPhase != null)
		{
			vfx.Register(_currentPhase.Setup());
			var first = _currentPhase.Update(0f);
			vfx.Register(first.Vfx);
			if (first.Value != null)
			{
				vfx.Register(ChangePhase(first.Value));
			}
		}
		return vfx;
	}

	/// <summary>
	/// Starts the first phase (the loading phase of the battle's phase creator).
	/// </summary>
	public void StartBattleScene()
	{
		VfxMgr.RegisterSequentialVfx(ChangePhase(PhaseCreator.CreateFirstPhase()));
	}

	/// <summary>
	/// One frame of the battle: the current phase, then the vfx.
	/// </summary>
	public virtual void Update(float dt)
	{
		if (_isPaused)
		{
			return;
		}
		if (_currentPhase != null)
		{
			var result = _currentPhase.Update(dt);
			if (result.Vfx != null)
			{
				VfxMgr.RegisterSequentialVfx(result.Vfx);
			}
			if (result.Value != null)
			{
				VfxMgr.RegisterSequentialVfx(ChangePhase(result.Value));
			}
		}
		VfxMgr.Update(dt);
	}

	public void Pause()
	{
		_isPaused = true;
		if (_currentPhase != null)
		{
			_currentPhase.Pause();
		}
	}

	public void Resume()
	{
		_isPaused = false;
	}

	/// <summary>
	/// The mulligan is decided: the first turn begins.
	/// </summary>
	public virtual VfxBase StartBattle()
	{
		var first = m_FirstFlg ? (BattlePlayerBase)BattleEnemy : BattlePlayer;
		var processor = new SkillProcessor();
		var vfx = SequentialVfxPlayer.Create();
		vfx.Register(StartTurn(first, processor));
		return vfx;
	}

	/// <summary>
	/// A side's turn begins.
	/// </summary>
	public VfxBase StartTurn(BattlePlayerBase side, SkillProcessor processor)
	{
		TurnCount++;
		if (!IsVirtualBattle && !side.IsNullView)
		{
			Wizard.Battle.UI.BattleLogManager.GetInstance().AddLogTurn(side.IsPlayer);
		}
		return side.TurnStart(processor);
	}

	/// <summary>
	/// The player sends the mulligan.
	/// </summary>
	public virtual void MulliganSubmit()
	{
		if (m_MulliganMgr != null)
		{
			VfxMgr.RegisterSequentialVfx(m_MulliganMgr.Submit(this));
		}
	}

	public virtual void SendTurnEnd()
	{
	}
	#endregion

	#region The end
	/// <summary>
	/// Checks the board after an action: followers at zero life are destroyed (their last words
	/// run), then the leaders' life decides the battle.
	/// </summary>
	public VfxBase CheckBoard(SkillProcessor processor)
	{
		var vfx = SequentialVfxPlayer.Create();
		for (int i = 0; i < 20; i++)
		{
			var destroy = ParallelVfxPlayer.Create();
			destroy.Register(BattlePlayer.DestroyLethalCards(processor));
			destroy.Register(BattleEnemy.DestroyLethalCards(processor));
			vfx.Register(destroy);
			if (processor.IsEmpty)
			{
				break;
			}
			vfx.Register(processor.Process());
		}
		JudgeLeaders();
		return vfx;
	}

	/// <summary>
	/// A leader at zero life loses; both at zero is a draw.
	/// </summary>
	private void JudgeLeaders()
	{
		if (IsBattleEndDecided || IsVirtualBattle)
		{
			return;
		}
		bool playerDead = BattlePlayer.Class.IsDead;
		bool enemyDead = BattleEnemy.Class.IsDead;
		if (!playerDead && !enemyDead)
		{
			return;
		}
		DecideEnd(playerDead && enemyDead ? BATTLE_RESULT_TYPE.DRAW : (playerDead ? BATTLE_RESULT_TYPE.LOSE : BATTLE_RESULT_TYPE.WIN), FINISH_TYPE.NORMAL);
	}

	/// <summary>
	/// A side could not draw: it loses.
	/// </summary>
	public void OnDeckOut(BattlePlayerBase side)
	{
		if (IsVirtualBattle)
		{
			return;
		}
		DecideEnd(side.IsPlayer ? BATTLE_RESULT_TYPE.LOSE : BATTLE_RESULT_TYPE.WIN, FINISH_TYPE.DECK_OUT);
	}

	/// <summary>
	/// The player gives up.
	/// </summary>
	public virtual void PlayRetire()
	{
		DecideEnd(BATTLE_RESULT_TYPE.LOSE, FINISH_TYPE.RETIRE);
		VfxMgr.RegisterSequentialVfx(DeadClass(true, FINISH_TYPE.RETIRE));
		VfxMgr.RegisterSequentialVfx(JudgeBattleResult());
	}

	/// <summary>
	/// A card's skill wins the battle for its side.
	/// </summary>
	public VfxBase PlaySpecialWin(BattlePlayerBase winner)
	{
		if (IsVirtualBattle)
		{
			return NullVfx.GetInstance();
		}
		DecideEnd(winner.IsPlayer ? BATTLE_RESULT_TYPE.WIN : BATTLE_RESULT_TYPE.LOSE, FINISH_TYPE.SPECIAL_WIN);
		return NullVfx.GetInstance();
	}

	protected void DecideEnd(BATTLE_RESULT_TYPE result, FINISH_TYPE finishType)
	{
		if (IsBattleEndDecided)
		{
			return;
		}
		IsBattleEndDecided = true;
		BattleResult = result;
		FinishType = finishType;
		IsPlayerWin = result == BATTLE_RESULT_TYPE.WIN;
		isQuestSuccessful = IsPlayerWin ? 1 : 0;
		WriteLog(string.Format("Battle over after {0} turns: {1} ({2}); player life {3}, enemy life {4}", TurnCount,
			result == BATTLE_RESULT_TYPE.WIN ? "the player wins" : result == BATTLE_RESULT_TYPE.LOSE ? "the enemy wins" : "draw",
			finishType, BattlePlayer.Class.Life, BattleEnemy.Class.Life));
		if (_EnemyAI != null)
		{
			_EnemyAI.StopEnemyAI();
		}
	}

	/// <summary>
	/// A leader falls.
	/// </summary>
	public VfxBase DeadClass(bool isPlayer, FINISH_TYPE finishType)
	{
		var side = GetBattlePlayer(isPlayer);
		if (side.IsNullView)
		{
			return NullVfx.GetInstance();
		}
		return side.Class.CardVfxCreator.CreateDestroy(side.Class.deathTypes, side);
	}

	/// <summary>
	/// Ends the battle with the decided result: the result phase follows.
	/// </summary>
	public VfxBase JudgeBattleResult()
	{
		if (!IsBattleEndDecided)
		{
			JudgeLeaders();
		}
		if (!IsBattleEndDecided)
		{
			return NullVfx.GetInstance();
		}
		return InstantVfx.Create(() => InitiateGameEndSequence(IsPlayerWin));
	}

	/// <summary>
	/// The battle is over: input stops and the result phase starts.
	/// </summary>
	public virtual void InitiateGameEndSequence(bool isWin)
	{
		if (IsBattleEnd)
		{
			return;
		}
		IsBattleEnd = true;
		IsPlayerWin = isWin;
		if (OnBattleEnd != null)
		{
			OnBattleEnd(isWin);
		}
		if (PhaseCreator != null)
		{
			var resultPhase = PhaseCreator.CreateResultPhase(isWin);
			if (resultPhase != null)
			{
				VfxMgr.RegisterSequentialVfx(ChangePhase(resultPhase));
			}
		}
	}

	public static FINISH_TYPE GetFinishTypeByStatus(BattleMgrBase battleMgr)
	{
		return battleMgr.FinishType;
	}
	#endregion

	#region Cards
	public bool CanEvolve(BattleCardBase card)
	{
		return card != null && card.SelfBattlePlayer.CanEvolution(card, false) && !IsStopOperate;
	}

	/// <summary>
	/// The card of a list with the given index.
	/// </summary>
	public BattleCardBase GetBattleCardIdx(IEnumerable<BattleCardBase> cards, int index)
	{
		return cards == null ? null : cards.FirstOrDefault(c => c.Index == index);
	}

	public virtual void ClearRegisterCardList()
	{
	}

	/// <summary>
	/// A new card of a side with its card object (index -1: the side's next index), its resources
	/// loading in the vfx. A network battle's manager also tells its agent where the card is
	/// (placeState).
	/// </summary>
	public virtual VfxWith<BattleCardBase> CreateBattleCardWithGameObject(int cardId, bool isPlayer, RealTimeNetworkBattleAgent.NetworkCardPlaceState placeState, int index)
	{
		var side = GetBattlePlayer(isPlayer);
		var card = index < 0 ? side.CreateNextIndexCard(cardId) : side.CreateCard(cardId, index);
		SetupCardEvent(card);
		return new VfxWith<BattleCardBase>(card.LoadResource(), card);
	}
	#endregion
}
