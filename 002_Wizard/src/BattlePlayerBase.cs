using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.Resource;
using Wizard.Battle.Unit;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// One side of a battle: its leader, deck, hand, cards in play, cemetery and banished cards, play
/// points and evolution points, and the rules that move its cards between those places.
/// </summary>
public abstract class BattlePlayerBase : IBattlePlayerReadOnlyInfo
{
	/// <summary>
	/// How a card leaves play.
	/// </summary>
	public enum CARD_MANAGEMENT
	{
		DESTROY,
		BANISH,
		RETURN,
	}

	public const int HAND_MAX = 9;
	public const int FIELD_MAX = BattleCardBase.MAX_FIELD_COUNT;
	public const int PP_MAX = 10;
	public const int FIRST_DRAW_COUNT = 3;

	public BattleMgrBase _battleMgr;

	private readonly List<IBattlePlayerSkill> _playerSkills = new List<IBattlePlayerSkill>();
	private readonly List<SkillBase> _stopAtTurnEndSkills = new List<SkillBase>();
	private int _nextIndex = 1;

	#region Events
	public event Func<SkillProcessor, VfxBase> OnTurnEnd;
	public event Func<VfxBase> OnTurnEndFinish;
	public event Func<VfxBase> OnTurnStartAfterDraw;
	public event Action<BattleCardBase> OnAddPlayCardEvent;
	public event Action OnAddPlayCardAfterEvent;
	public event Action OnAddHandCardAfterEvent;
	public event Func<VfxBase> OnAddCemeteryAfterEvent;
	public event Action OnChangePP;
	public event Action<BattleCardBase, SkillBase> OnNecromance;
	public event Action<BattleCardBase> OnSpellPlayEvent;
	#endregion

	protected BattlePlayerBase(BattleMgrBase battleMgr, bool isPlayer)
	{
		_battleMgr = battleMgr;
		IsPlayer = isPlayer;
		DeckCardList = new List<BattleCardBase>();
		HandCardList = new List<BattleCardBase>();
		InPlayCards = new List<BattleCardBase>();
		CemeteryList = new List<BattleCardBase>();
		BanishList = new List<BattleCardBase>();
		NecromanceZoneList = new List<BattleCardBase>();
		ReturnList = new List<BattleCardBase>();
		SkillDestroyCards = new List<BattleCardBase>();
		SkillSummonCards = new List<BattleCardBase>();
		SkillDiscards = new List<BattleCardBase>();
		LastTarget = new List<BattleCardBase>();
	}

	#region Sides
	public bool IsPlayer { get; private set; }
	public BattlePlayerBase Opponent { get; private set; }
	public ClassBattleCardBase Class { get; protected set; }

	/// <summary>
	/// Links this side with the other (both sides exist before either is set up); the side's view
	/// exists from here on (a watched battle's touch control takes it as its manager is made) and
	/// is laid out in the battle scene by SetupView.
	/// </summary>
	public virtual void Setup(BattlePlayerBase opponent)
	{
		Opponent = opponent;
		BattleView = CreateBattleView();
	}

	/// <summary>
	/// A side without views for the AI's simulation.
	/// </summary>
	public abstract BattlePlayerBase CreateVirtualPlayer();

	/// <summary>
	/// Copies a side's state into this virtual side, the cards as virtual clones.
	/// </summary>
	public void SetupClone(BattlePlayerBase source, BattlePlayerBase opponentClone, CloneActualFlags cloneFlags)
	{
		Opponent = opponentClone;
		BattleView = CreateBattleView();
		IsSelfTurn = source.IsSelfTurn;
		Pp = source.Pp;
		PpTotal = source.PpTotal;
		EvolCount = source.EvolCount;
		EvolveWaitTurnCount = source.EvolveWaitTurnCount;
		NowTurnEvol = source.NowTurnEvol;
		TurnPlayCardCount = source.TurnPlayCardCount;
		Cemetery = source.Cemetery;
		AddDamage = source.AddDamage;
		TurnCount = source.TurnCount;
		_cumulativeEvolutionCount = source._cumulativeEvolutionCount;
		_nextIndex = source._nextIndex;
		Class = (ClassBattleCardBase)source.Class.VirtualClone(this, opponentClone);
		CloneList(source.DeckCardList, DeckCardList, opponentClone);
		CloneList(source.HandCardList, HandCardList, opponentClone);
		CloneList(source.InPlayCards, InPlayCards, opponentClone);
		CloneList(source.CemeteryList, CemeteryList, opponentClone);
		CloneList(source.BanishList, BanishList, opponentClone);
	}

	private void CloneList(List<BattleCardBase> from, List<BattleCardBase> to, BattlePlayerBase opponentClone)
	{
		to.Clear();
		to.AddRange(from.Select(c => c.VirtualClone(this, opponentClone)));
	}

	/// <summary>
	/// A random number below max, from the battle's seeded random.
	/// </summary>
	public int Random(int max)
	{
		return max <= 1 ? 0 : _battleMgr.StableRandom(max);
	}
	#endregion

	#region Zones
	public List<BattleCardBase> DeckCardList { get; private set; }
	public List<BattleCardBase> HandCardList { get; private set; }
	public List<BattleCardBase> InPlayCards { get; private set; }
	public List<BattleCardBase> CemeteryList { get; private set; }
	public List<BattleCardBase> BanishList { get; private set; }
	public List<BattleCardBase> NecromanceZoneList { get; private set; }

	/// <summary>
	/// The leader first, then the cards in play.
	/// </summary>
	public List<BattleCardBase> ClassAndInPlayCardList
	{
		get
		{
			var list = new List<BattleCardBase>(InPlayCards.Count + 1);
			if (Class != null)
			{
				list.Add(Class);
			}
			list.AddRange(InPlayCards);
			return list;
		}
	}

	/// <summary>
	/// Cards a skill returned, destroyed, summoned or discarded last, for the skills after it.
	/// </summary>
	public List<BattleCardBase> ReturnList { get; set; }
	public List<BattleCardBase> SkillDestroyCards { get; set; }
	public List<BattleCardBase> SkillSummonCards { get; set; }
	public List<BattleCardBase> SkillDiscards { get; set; }
	public List<BattleCardBase> LastTarget { get; set; }
	public List<BattleCardBase> LastTargets { set { LastTarget = value ?? new List<BattleCardBase>(); } }

	public bool IsShortageDeck { get; protected set; }
	public bool IsExtraTurn { get; set; }

	/// <summary>
	/// Shadows: cards that went to the cemetery and were not spent by necromance.
	/// </summary>
	public int Cemetery { get; protected set; }
	public bool IsDontConsumeNecromance { get { return ClassAndInPlayCardList.Any(c => c.SkillApplyInformation.IsDontConsumeNecromance); } }
	#endregion

	#region IBattlePlayerReadOnlyInfo
	public IReadOnlyBattleCardInfo SkillInfoClass { get { return Class; } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoClassAndInPlayCards { get { return ClassAndInPlayCardList.Cast<IReadOnlyBattleCardInfo>(); } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoInPlayCards { get { return InPlayCards.Cast<IReadOnlyBattleCardInfo>().ToList(); } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoHandCards { get { return HandCardList.Cast<IReadOnlyBattleCardInfo>().ToList(); } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoDeckCards { get { return DeckCardList.Cast<IReadOnlyBattleCardInfo>().ToList(); } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoCemeterys { get { return CemeteryList.Cast<IReadOnlyBattleCardInfo>().ToList(); } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoBanishCards { get { return BanishList.Cast<IReadOnlyBattleCardInfo>().ToList(); } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoNecromanceZoneCards { get { return NecromanceZoneList.Cast<IReadOnlyBattleCardInfo>().ToList(); } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoReturnCards { get { return ReturnList.Cast<IReadOnlyBattleCardInfo>().ToList(); } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoSkillDestroyedCards { get { return SkillDestroyCards.Cast<IReadOnlyBattleCardInfo>().ToList(); } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoSkillSummonedCards { get { return SkillSummonCards.Cast<IReadOnlyBattleCardInfo>().ToList(); } }
	public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoLastTargets { get { return LastTarget.Cast<IReadOnlyBattleCardInfo>().ToList(); } }
	#endregion

	#region Points and turn
	public bool IsSelfTurn { get; set; }
	public int TurnCount { get; protected set; }
	public int Pp { get; protected set; }
	public int PpTotal { get; protected set; }
	public int TurnPlayCardCount { get; protected set; }

	/// <summary>
	/// Extra damage this side's skills deal (Skill_add_damage).
	/// </summary>
	public int AddDamage;

	/// <summary>
	/// Evolution points left.
	/// </summary>
	public int EvolCount { get; set; }

	/// <summary>
	/// Own turns left before evolving is allowed.
	/// </summary>
	public int EvolveWaitTurnCount { get; set; }

	/// <summary>
	/// The side may still evolve this turn.
	/// </summary>
	public bool NowTurnEvol { get; set; }

	public int EpTotal { get; protected set; }
	public int _cumulativeEvolutionCount;

	/// <summary>
	/// The side may evolve now (evolution unlocked, points left, not used this turn).
	/// </summary>
	public bool IsEvolve { get { return EvolveWaitTurnCount <= 0 && EvolCount > 0 && NowTurnEvol; } }

	/// <summary>
	/// A card in play may evolve for free under a skill.
	/// </summary>
	public bool IsExceptionEvolve
	{
		get { return EvolveWaitTurnCount <= 0 && NowTurnEvol && InPlayCards.Any(c => c.IsUnit && !c.IsEvolution && IsFreeEvolve(c)); }
	}

	/// <summary>
	/// Sets the evolution points: the side that goes second gets one more and may evolve a turn
	/// earlier.
	/// </summary>
	public void SetupEvolCount(bool isFirst)
	{
		EvolCount = isFirst ? 2 : 3;
		EpTotal = EvolCount;
		EvolveWaitTurnCount = isFirst ? 5 : 4;
		NowTurnEvol = true;
	}

	public VfxBase UsePp(int cost)
	{
		Pp = Math.Max(0, Pp - cost);
		RaiseChangePP();
		return CreatePpChangeVfx();
	}

	public VfxBase SetPpTotal(int ppTotal)
	{
		PpTotal = Math.Min(PP_MAX, Math.Max(0, ppTotal));
		RaiseChangePP();
		return CreatePpChangeVfx();
	}

	protected void RaiseChangePP()
	{
		if (OnChangePP != null)
		{
			OnChangePP();
		}
	}

	/// <summary>
	/// Shows the play points on the side's status panel.
	/// </summary>
	protected virtual VfxBase CreatePpChangeVfx()
	{
		return IsNullView ? NullVfx.GetInstance() : new PpChangeVfx(this);
	}

	/// <summary>
	/// Shows the evolution points and the turns left before evolving on the side's status panel.
	/// </summary>
	protected virtual VfxBase CreateEpChangeVfx()
	{
		return IsNullView ? NullVfx.GetInstance() : new BattlePlayerVfxCreatorBase(BattleView).CreateUpdateEp(EvolCount, EvolveWaitTurnCount);
	}
	#endregion

	#region Cards
	/// <summary>
	/// Makes a card of this side (a follower, spell, amulet or the leader by its type).
	/// </summary>
	public BattleCardBase CreateCard(int cardId, int index)
	{
		var parameter = CardMaster.GetInstance().GetCardParameterFromId(cardId);
		if (parameter == null)
		{
			throw new ArgumentException("card not in the card master: " + cardId);
		}
		bool isNullView = IsNullView;
		var buildInfo = new BattleCardBase.BuildInfo(cardId, index, IsPlayer, this, Opponent, _battleMgr.BattleResourceMgr,
			isNullView ? null : CreateCardObject(cardId, index), isNullView);
		switch (parameter.CharType)
		{
			case CardBasePrm.CharaType.SPELL:
				return new SpellBattleCard(buildInfo);
			case CardBasePrm.CharaType.FIELD:
			case CardBasePrm.CharaType.CHANT_FIELD:
				return new FieldBattleCard(buildInfo);
			default:
				return new UnitBattleCard(buildInfo);
		}
	}

	/// <summary>
	/// Makes a card with the next free index of this side.
	/// </summary>
	public BattleCardBase CreateNextIndexCard(int cardId)
	{
		return CreateCard(cardId, _nextIndex++);
	}

	/// <summary>
	/// Makes the leader.
	/// </summary>
	public void CreateClass(int classId, int charaId, int maxLife)
	{
		var buildInfo = new BattleCardBase.BuildInfo(ClassBattleCardBase.GetClassCardId(classId), 0, IsPlayer, this, Opponent,
			_battleMgr.BattleResourceMgr, IsNullView ? null : CreateCardObject(ClassBattleCardBase.GetClassCardId(classId), 0), IsNullView);
		Class = new ClassBattleCardBase(buildInfo, charaId, maxLife);
	}

	/// <summary>
	/// Views are left out (a simulated side, or a battle run without its scene).
	/// </summary>
	public virtual bool IsNullView { get { return _battleMgr.IsVirtualBattle || _battleMgr.IsHeadless; } }

	/// <summary>
	/// The object a card's view draws on.
	/// </summary>
	protected virtual GameObject CreateCardObject(int cardId, int index)
	{
		var prefab = Resources.Load("Prefab/Card/BattleCard") as GameObject;
		var gameObject = prefab != null ? UnityEngine.Object.Instantiate(prefab) as GameObject : new GameObject();
		gameObject.name = (IsPlayer ? "PCard_" : "ECard_") + index;
		return gameObject;
	}

	/// <summary>
	/// Builds the deck from card ids and shuffles it.
	/// </summary>
	public void InitDeck(IEnumerable<int> cardIds)
	{
		DeckCardList.Clear();
		foreach (var cardId in cardIds)
		{
			var card = CreateNextIndexCard(cardId);
			card.CurrentPlace = BattleCardBase.Place.Deck;
			DeckCardList.Add(card);
		}
		ShuffleDeck();
	}

	public void ShuffleDeck()
	{
		for (int i = DeckCardList.Count - 1; i > 0; i--)
		{
			int j = Random(i + 1);
			var tmp = DeckCardList[i];
			DeckCardList[i] = DeckCardList[j];
			DeckCardList[j] = tmp;
		}
	}

	public void DeckClear()
	{
		foreach (var card in DeckCardList)
		{
			card.CurrentPlace = BattleCardBase.Place.None;
		}
		DeckCardList.Clear();
	}

	public void AddTokenDeck(BattleCardBase token)
	{
		token.CurrentPlace = BattleCardBase.Place.Deck;
		DeckCardList.Insert(Random(DeckCardList.Count + 1), token);
	}

	public BattleCardBase FindCardFromGameObject(GameObject gameObject)
	{
		if (gameObject == null)
		{
			return null;
		}
		return ClassAndInPlayCardList.Concat(HandCardList).FirstOrDefault(c =>
			c.GameObject == gameObject || (c.BattleCardView != null && c.BattleCardView.CardWrapObject == gameObject));
	}
	#endregion

	#region Drawing
	/// <summary>
	/// Fewer cards in the deck than a draw needs.
	/// </summary>
	public bool CheckShortageDeck(int count)
	{
		return DeckCardList.Count < count;
	}

	/// <summary>
	/// The side had to draw from an empty deck: it loses.
	/// </summary>
	public VfxBase SendShortageDeck()
	{
		IsShortageDeck = true;
		LogBattle(" has no card left to draw and loses by deck-out");
		_battleMgr.OnDeckOut(this);
		return CreateShortageDeckVfx();
	}

	protected virtual VfxBase CreateShortageDeckVfx()
	{
		return NullVfx.GetInstance();
	}

	/// <summary>
	/// Draws from the top of the deck; with too few cards left the side loses.
	/// </summary>
	public VfxWith<IEnumerable<BattleCardBase>> Draw(int count, SkillProcessor processor)
	{
		var cards = DeckCardList.Take(count).ToList();
		var result = DrawCards(cards, processor, false);
		var vfx = SequentialVfxPlayer.Create();
		if (!IsNullView && result.Value.Any())
		{
			vfx.Register(CreateDrawVfx(result.Value));
		}
		vfx.Register(result.Vfx);
		if (cards.Count < count)
		{
			vfx.Register(SendShortageDeck());
		}
		return new VfxWith<IEnumerable<BattleCardBase>>(vfx, result.Value);
	}

	/// <summary>
	/// Moves the given deck cards to the hand; a card drawn into a full hand is destroyed. Returns
	/// the cards that reached the hand.
	/// </summary>
	public VfxWith<IEnumerable<BattleCardBase>> DrawCards(IEnumerable<BattleCardBase> cards, SkillProcessor processor, bool isOpen)
	{
		var drawn = new List<BattleCardBase>();
		var burned = new List<BattleCardBase>();
		foreach (var card in cards.ToList())
		{
			if (!DeckCardList.Remove(card))
			{
				continue;
			}
			if (HandCardList.Count >= HAND_MAX)
			{
				card.CurrentPlace = BattleCardBase.Place.Cemetery;
				CemeteryList.Add(card);
				burned.Add(card);
				LogBattle(" draws " + card + " into a full hand; it is destroyed");
				continue;
			}
			AddHandCard(card);
			drawn.Add(card);
		}
		if (drawn.Count > 0)
		{
			LogBattle(" draws " + (!IsPlayer && _battleMgr.IsEnemyHandHidden ? drawn.Count + " card(s)" : string.Join(", ", drawn.Select(c => c.ToString()).ToArray())));
		}
		var vfx = SequentialVfxPlayer.Create();
		foreach (var card in burned)
		{
			vfx.Register(card.DestroyInHand());
		}
		vfx.Register(StartPlayerSkillsOnHandCards(drawn));
		return new VfxWith<IEnumerable<BattleCardBase>>(vfx, drawn);
	}

	/// <summary>
	/// Puts a card into the hand.
	/// </summary>
	public void AddHandCard(BattleCardBase card)
	{
		card.CurrentPlace = BattleCardBase.Place.Hand;
		HandCardList.Add(card);
		if (OnAddHandCardAfterEvent != null)
		{
			OnAddHandCardAfterEvent();
		}
	}

	/// <summary>
	/// The drawn cards settle in the hand view.
	/// </summary>
	public virtual VfxBase MoveToHand(IEnumerable<BattleCardBase> cards)
	{
		if (IsNullView)
		{
			return NullVfx.GetInstance();
		}
		var vfx = SequentialVfxPlayer.Create();
		foreach (var card in cards)
		{
			vfx.Register(new PlayerDrawCardToHandVfx(card));
		}
		return vfx;
	}

	private VfxBase StartPlayerSkillsOnHandCards(IEnumerable<BattleCardBase> cards)
	{
		var vfx = ParallelVfxPlayer.Create();
		foreach (var card in cards)
		{
			foreach (var skill in _playerSkills)
			{
				vfx.Register(skill.StartBattleHandCard(card));
			}
		}
		return vfx;
	}

	/// <summary>
	/// The opening hand before the mulligan.
	/// </summary>
	public List<BattleCardBase> DrawFirstHand()
	{
		var cards = DeckCardList.Take(FIRST_DRAW_COUNT).ToList();
		foreach (var card in cards)
		{
			DeckCardList.Remove(card);
			AddHandCard(card);
		}
		return cards;
	}

	/// <summary>
	/// Returns the chosen opening cards to the deck and draws as many again.
	/// </summary>
	public List<BattleCardBase> Mulligan(IList<BattleCardBase> changeCards)
	{
		var newCards = new List<BattleCardBase>();
		if (changeCards == null || changeCards.Count == 0)
		{
			return newCards;
		}
		var drawn = DeckCardList.Take(changeCards.Count).ToList();
		foreach (var card in drawn)
		{
			DeckCardList.Remove(card);
		}
		foreach (var card in changeCards)
		{
			int index = HandCardList.IndexOf(card);
			var newCard = drawn[newCards.Count];
			newCard.CurrentPlace = BattleCardBase.Place.Hand;
			HandCardList[index] = newCard;
			newCards.Add(newCard);
			card.CurrentPlace = BattleCardBase.Place.Deck;
			DeckCardList.Insert(Random(DeckCardList.Count + 1), card);
		}
		LogBattle(" exchanges " + changeCards.Count + " card(s) in the mulligan");
		return newCards;
	}
	#endregion

	/// <summary>
	/// Keeps the mulligan for the battle's record (resuming, replays).
	/// </summary>
	public virtual void CallRecordingMulligan(IList<BattleCardBase> changeCards, IList<int> afterIndexes)
	{
		var recordManager = _battleMgr.RecoveryRecordManager as Wizard.Battle.Recovery.RecoveryRecordManagerBase;
		if (recordManager != null && changeCards != null)
		{
			recordManager.RecordMulligan(IsPlayer, changeCards, afterIndexes);
		}
	}

	#region Player skills
	public void RegisterSkill(IBattlePlayerSkill skill)
	{
		_playerSkills.Add(skill);
	}

	public void UnregisterSkill(IBattlePlayerSkill skill)
	{
		_playerSkills.Remove(skill);
	}

	public void RegisterStopAtTurnEnd(SkillBase skill)
	{
		if (!_stopAtTurnEndSkills.Contains(skill))
		{
			_stopAtTurnEndSkills.Add(skill);
		}
	}

	public void NotifyNecromance(BattleCardBase card, SkillBase skill)
	{
		if (!_battleMgr.IsVirtualBattle && !IsNullView)
		{
			Wizard.Battle.UI.BattleLogManager.GetInstance().AddLogNecromance(card);
		}
		if (OnNecromance != null)
		{
			OnNecromance(card, skill);
		}
	}

	public void NotifySkillActivated(SkillBase skill, List<BattleCardBase> targets)
	{
		LogBattle(string.Format(": {0} activates {1}{2}", skill.SkillPrm.ownerCard, skill.SkillName,
			targets.Count > 0 ? " on " + string.Join(", ", targets.Select(t => t.ToString()).ToArray()) : string.Empty));
	}
	#endregion

	#region Cemetery
	public void ConsumeCemetery(int count)
	{
		Cemetery = Math.Max(0, Cemetery - count);
	}

	/// <summary>
	/// Spends shadows (gain_count of Skill_change_cemetery).
	/// </summary>
	public VfxBase GainCemetery(int count)
	{
		ConsumeCemetery(count);
		return RaiseAddCemeteryAfter();
	}

	/// <summary>
	/// A shadow that is no card (Skill_change_cemetery's add_count).
	/// </summary>
	public VfxBase DummyCardToSemetary(GameObject dummyCard)
	{
		Cemetery++;
		if (dummyCard != null && !IsNullView)
		{
			UnityEngine.Object.Destroy(dummyCard);
		}
		return RaiseAddCemeteryAfter();
	}

	protected VfxBase RaiseAddCemeteryAfter()
	{
		var vfx = ParallelVfxPlayer.Create(IsNullView ? NullVfx.GetInstance() : new CemeteryChangeVfx(this));
		if (OnAddCemeteryAfterEvent != null)
		{
			foreach (Func<VfxBase> handler in OnAddCemeteryAfterEvent.GetInvocationList())
			{
				vfx.Register(handler());
			}
		}
		return vfx;
	}

	private void MoveToCemetery(BattleCardBase card)
	{
		card.CurrentPlace = BattleCardBase.Place.Cemetery;
		CemeteryList.Add(card);
		Cemetery++;
	}
	#endregion

	#region Hand refresh
	/// <summary>
	/// Refreshes the costs shown in the hand.
	/// </summary>
	public virtual VfxBase UpdateHandCardsCost()
	{
		return NullVfx.GetInstance();
	}

	/// <summary>
	/// Refreshes which hand cards show as playable.
	/// </summary>
	public virtual void UpdateHandCardsPlayability(bool isForce)
	{
	}

	public virtual void UpdateHandCostViewStrategy()
	{
	}

	public virtual void InitHandParameterIconPos(HandParameter.IconLayout layout)
	{
	}

	public bool CheckAttackableCards()
	{
		return IsSelfTurn && InPlayCards.Any(c => c.Attackable);
	}

	public bool CanEvolution(BattleCardBase card, bool isSkill)
	{
		if (card == null || !card.IsOnField || !card.IsUnit || card.IsEvolution || card.SelfBattlePlayer != this)
		{
			return false;
		}
		if (isSkill)
		{
			return true;
		}
		if (!IsSelfTurn || !NowTurnEvol || EvolveWaitTurnCount > 0 || _battleMgr.IsBattleEnd)
		{
			return false;
		}
		return EvolCount > 0 || IsFreeEvolve(card);
	}

	public bool IsFreeEvolve(BattleCardBase card)
	{
		return Class != null && Class.SkillApplyInformation.NotConsumEpModifierInfoList.Any(i => i.CheckNotConsumedCard(card));
	}
	#endregion

	#region Playing
	/// <summary>
	/// Plays a hand card: pays its cost, puts a follower or amulet into play or casts a spell,
	/// then runs what the play sets off. State changes at once; the vfx shows it.
	/// </summary>
	public VfxBase PlayCard(BattleCardBase card, IList<BattleCardBase> selectedCards, SkillProcessor processor)
	{
		var vfx = SequentialVfxPlayer.Create();
		HandCardList.Remove(card);
		// A card that can be played for its fixed use cost is, when the full cost is beyond the side.
		card.IsExecutedFixedUseCost = card.CheckConditionFixedUseCost(true) && Pp < card.Cost;
		int cost = card.IsExecutedFixedUseCost ? card.FixedUseCost : card.Cost;
		vfx.Register(UsePp(cost));
		TurnPlayCardCount++;
		LogBattle(" plays " + card + " (cost " + cost + ")");
		foreach (var skill in _playerSkills)
		{
			vfx.Register(skill.StopBattleHandCard(card));
		}
		var option = new SkillConditionCheckerOption { PlayedCard = card };
		vfx.Register(card.RaisePlay());

		if (card.IsSpell)
		{
			card.CurrentPlace = BattleCardBase.Place.None;
			processor.Register(card.Skills.CreateInfo(s => s.OnWhenPlayStart, option, selectedCards), false);
			vfx.Register(processor.Process());
			MoveToCemetery(card);
			vfx.Register(RaiseAddCemeteryAfter());
			if (OnSpellPlayEvent != null)
			{
				OnSpellPlayEvent(card);
			}
			vfx.Register(ChargeSpellBoost(processor));
		}
		else
		{
			vfx.Register(PutIntoPlay(card, processor, true, selectedCards));
		}
		RegisterPlayOther(card, option, processor);
		vfx.Register(processor.Process());
		vfx.Register(_battleMgr.CheckBoard(processor));
		return vfx;
	}

	/// <summary>
	/// Puts a card into play (played, or summoned by a skill): its lasting skills start, then its
	/// fanfare runs if it was played.
	/// </summary>
	public VfxBase PutIntoPlay(BattleCardBase card, SkillProcessor processor, bool isPlayed, IList<BattleCardBase> selectedCards)
	{
		var vfx = SequentialVfxPlayer.Create();
		if (InPlayCards.Count >= FIELD_MAX)
		{
			card.CurrentPlace = BattleCardBase.Place.Banish;
			BanishList.Add(card);
			LogBattle(": no room in play for " + card + "; it is banished");
			return vfx;
		}
		card.CurrentPlace = BattleCardBase.Place.InPlay;
		card.IsFirstTurn = true;
		InPlayCards.Add(card);
		if (OnAddPlayCardEvent != null)
		{
			OnAddPlayCardEvent(card);
		}
		vfx.Register(StartResidentSkills(card, processor));
		var option = new SkillConditionCheckerOption { PlayedCard = isPlayed ? card : null, SummonedCard = card };
		if (isPlayed && !card.SkillApplyInformation.IsCantActivateFanfare("all"))
		{
			processor.Register(card.Skills.CreateInfo(s => s.OnWhenPlayStart, option, selectedCards), false);
		}
		foreach (var other in InPlayCards.Where(c => c != card).ToList())
		{
			processor.Register(other.Skills.CreateInfo(s => s.OnWhenSummonOtherStart, option), false);
		}
		if (OnAddPlayCardAfterEvent != null)
		{
			OnAddPlayCardAfterEvent();
		}
		return vfx;
	}

	/// <summary>
	/// Starts the lasting (in play) skills of a card that entered play.
	/// </summary>
	public VfxBase StartResidentSkills(BattleCardBase card, SkillProcessor processor)
	{
		var option = new SkillConditionCheckerOption { SummonedCard = card };
		var skills = card.Skills.AsEnumerable();
		if (card.IsEvolution)
		{
			skills = skills.Concat(card.EvolutionSkills);
		}
		var residents = skills.Where(s => s.OnResidentStart != null && !s.IsStarted).ToList();
		if (residents.Count == 0)
		{
			return NullVfx.GetInstance();
		}
		var subProcessor = new SkillProcessor();
		subProcessor.Register(new SkillTriggerInfo(card, residents, option, null), false);
		return subProcessor.Process();
	}

	private void RegisterPlayOther(BattleCardBase card, SkillConditionCheckerOption option, SkillProcessor processor)
	{
		foreach (var other in ClassAndInPlayCardList.Where(c => c != card).ToList())
		{
			processor.Register(other.Skills.CreateInfo(s => s.OnWhenPlayOtherStart, option), false);
		}
	}

	/// <summary>
	/// A spell was played: every hand card with spell boost gains a charge.
	/// </summary>
	private VfxBase ChargeSpellBoost(SkillProcessor processor)
	{
		var vfx = ParallelVfxPlayer.Create();
		foreach (var card in HandCardList.Where(c => c.HasSpellCharge).ToList())
		{
			card.AddSpellChargeCount(1);
			processor.Register(card.Skills.CreateWhenSpellChargeInfo(IsPlayer, processor, new BattlePlayerReadOnlyInfoPair(this, Opponent), 1), false);
			if (card.IsPlayer)
			{
				vfx.Register(card.ActivateSpellCharge());
			}
		}
		return vfx;
	}
	#endregion

	#region Evolution
	/// <summary>
	/// Evolves a card in play: spends an evolution point unless a skill makes it free, turns the
	/// card, then runs its evolution skills.
	/// </summary>
	public VfxBase Evolve(BattleCardBase card, IList<BattleCardBase> selectedCards, SkillProcessor processor, bool isSkill)
	{
		var vfx = SequentialVfxPlayer.Create();
		if (!isSkill)
		{
			if (!IsFreeEvolve(card))
			{
				EvolCount--;
			}
			NowTurnEvol = false;
			vfx.Register(CreateEpChangeVfx());
		}
		_cumulativeEvolutionCount++;
		vfx.Register(card.Evolve());
		LogBattle(" evolves " + card + " (" + card.Atk + "/" + card.Life + ")");
		vfx.Register(StartResidentSkills(card, processor));
		var option = new SkillConditionCheckerOption { EvolutionCards = new List<BattleCardBase> { card } };
		processor.Register(card.EvolutionSkills.CreateInfo(s => s.OnWhenEvolveStart, option, selectedCards), false);
		vfx.Register(processor.Process());
		vfx.Register(_battleMgr.CheckBoard(processor));
		return vfx;
	}
	#endregion

	#region Leaving play
	/// <summary>
	/// Destroys, banishes or returns a card of this side (a list of cards for discards).
	/// </summary>
	public VfxBase CardManagement(BattleCardBase card, SkillProcessor processor, CARD_MANAGEMENT management)
	{
		switch (management)
		{
			case CARD_MANAGEMENT.DESTROY:
				if (card.SkillDestroyToBanishCount > 0)
				{
					return Banish(card, processor);
				}
				return Destroy(card, processor);
			case CARD_MANAGEMENT.BANISH:
				if (card.SkillBanishToDestroyCount > 0)
				{
					return Destroy(card, processor);
				}
				return Banish(card, processor);
			case CARD_MANAGEMENT.RETURN:
				if (card.SkillReturnToBanishCount > 0)
				{
					return Banish(card, processor);
				}
				return ReturnToHand(card, processor);
		}
		return NullVfx.GetInstance();
	}

	public VfxBase CardManagement(IEnumerable<BattleCardBase> cards, SkillProcessor processor, CARD_MANAGEMENT management)
	{
		var vfx = ParallelVfxPlayer.Create();
		foreach (var card in cards.ToList())
		{
			vfx.Register(CardManagement(card, processor, management));
		}
		return vfx;
	}

	/// <summary>
	/// Destroys a card: in play it goes to the cemetery and its last words are queued; in hand it
	/// is discarded.
	/// </summary>
	public VfxBase Destroy(BattleCardBase card, SkillProcessor processor)
	{
		if (card.IsClass || card.IsDead || card.IsIndestructible && card.IsOnField)
		{
			return NullVfx.GetInstance();
		}
		var vfx = SequentialVfxPlayer.Create();
		if (card.IsInHand)
		{
			HandCardList.Remove(card);
			MoveToCemetery(card);
			LogBattle(" discards " + card);
			var discardOption = new SkillConditionCheckerOption { Discards = new List<BattleCardBase> { card } };
			processor.Register(card.Skills.CreateInfo(s => s.OnDisCardStart, discardOption), false);
			vfx.Register(card.DestroyInHand());
			vfx.Register(RaiseAddCemeteryAfter());
			return vfx;
		}
		if (card.IsInDeck)
		{
			DeckCardList.Remove(card);
			MoveToCemetery(card);
			return vfx;
		}
		if (!card.IsOnField)
		{
			return vfx;
		}
		InPlayCards.Remove(card);
		vfx.Register(StopSkills(card));
		MoveToCemetery(card);
		card.deathTypes.whenDestroy = card.Skills.Any(s => s.OnWhenDestroyStart != null);
		LogBattle(": " + card + " is destroyed");
		vfx.Register(card.RaiseDestroy(processor));
		vfx.Register(IsNullView ? NullVfx.GetInstance() : new DestroyInPlayCardVfx(card.BattleCardView, card.deathTypes, this, _battleMgr.BattleResourceMgr));
		vfx.Register(RaiseAddCemeteryAfter());
		var option = new SkillConditionCheckerOption { DestroyedCard = card };
		var lastWords = card.IsEvolution ? card.Skills.Concat(card.EvolutionSkills) : card.Skills;
		processor.Register(new SkillCollectionBase(card, lastWords).CreateInfo(s => s.OnWhenDestroyStart, option), false);
		foreach (var other in ClassAndInPlayCardList.Concat(Opponent.ClassAndInPlayCardList).ToList())
		{
			processor.Register(other.Skills.CreateInfo(s => s.OnWhenDestroyOtherStart, option), false);
		}
		// A skill's destroy is logged by the skill itself.
		if (!_battleMgr.IsVirtualBattle && !IsNullView && !card.isDestroyedBySkill)
		{
			Wizard.Battle.UI.BattleLogManager.GetInstance().AddLogDeath(card);
		}
		return vfx;
	}

	/// <summary>
	/// Banishes a card: it leaves the battle without last words.
	/// </summary>
	public VfxBase Banish(BattleCardBase card, SkillProcessor processor)
	{
		if (card.IsClass || card.CurrentPlace == BattleCardBase.Place.Banish)
		{
			return NullVfx.GetInstance();
		}
		var vfx = SequentialVfxPlayer.Create();
		bool wasInHand = card.IsInHand;
		HandCardList.Remove(card);
		DeckCardList.Remove(card);
		if (card.IsOnField)
		{
			InPlayCards.Remove(card);
			vfx.Register(StopSkills(card));
		}
		card.CurrentPlace = BattleCardBase.Place.Banish;
		card.deathTypes.banishDestroy = true;
		BanishList.Add(card);
		LogBattle(": " + card + " is banished");
		vfx.Register(card.RaiseBanish(processor));
		if (wasInHand)
		{
			vfx.Register(card.CardVfxCreator.CreateBanishHand(card.deathTypes, this));
		}
		else
		{
			vfx.Register(card.CardVfxCreator.CreateBanish(card.deathTypes, this));
		}
		return vfx;
	}

	/// <summary>
	/// Returns a card in play to its owner's hand (destroyed when the hand is full).
	/// </summary>
	public VfxBase ReturnToHand(BattleCardBase card, SkillProcessor processor)
	{
		if (!card.IsOnField || card.IsClass)
		{
			return NullVfx.GetInstance();
		}
		var vfx = SequentialVfxPlayer.Create();
		InPlayCards.Remove(card);
		vfx.Register(StopSkills(card));
		card.ResetState();
		vfx.Register(card.RaiseReturnCard(processor));
		if (HandCardList.Count >= HAND_MAX)
		{
			MoveToCemetery(card);
			LogBattle(": " + card + " returns to a full hand and is destroyed");
			vfx.Register(card.DestroyInHand());
			return vfx;
		}
		AddHandCard(card);
		LogBattle(": " + card + " returns to the hand");
		return vfx;
	}

	/// <summary>
	/// Ends the lasting skills of a card leaving play.
	/// </summary>
	private VfxBase StopSkills(BattleCardBase card)
	{
		var vfx = ParallelVfxPlayer.Create();
		vfx.Register(card.LoseSkill());
		foreach (var skill in card.Skills.Concat(card.EvolutionSkills))
		{
			if (skill.IsStarted && skill.OnResidentStart != null)
			{
				vfx.Register(skill.Stop());
			}
		}
		return vfx;
	}
	#endregion

	#region Damage
	/// <summary>
	/// Deals damage to a card of this side (or its leader); a drain of the source heals the
	/// source's leader.
	/// </summary>
	public VfxBase DealDamage(BattleCardBase target, int damage, BattleCardBase source, bool isSkillDamage)
	{
		int dealt = target.AddDamage(damage, isSkillDamage);
		var vfx = SequentialVfxPlayer.Create();
		vfx.Register(target.CreateDamageVfx(dealt, false));
		if (dealt > 0)
		{
			LogBattle(": " + target + " takes " + dealt + " damage (" + target.Life + " left)");
		}
		if (target.IsClass)
		{
			vfx.Register(Class.CheckBerserk());
		}
		return vfx;
	}

	/// <summary>
	/// Heals a card of this side.
	/// </summary>
	public VfxBase HealCard(BattleCardBase target, int amount)
	{
		int healed = target.Heal(amount);
		if (healed > 0)
		{
			LogBattle(": " + target + " recovers " + healed + " (" + target.Life + ")");
		}
		var vfx = SequentialVfxPlayer.Create(target.CreateHealVfx(healed));
		if (target.IsClass)
		{
			vfx.Register(Class.CheckBerserk());
		}
		return vfx;
	}

	/// <summary>
	/// Destroys this side's followers whose life fell to zero.
	/// </summary>
	public VfxBase DestroyLethalCards(SkillProcessor processor)
	{
		var vfx = ParallelVfxPlayer.Create();
		var lethalCards = InPlayCards.Where(c => c.IsLethal).ToList();
		foreach (var card in lethalCards)
		{
			vfx.Register(Destroy(card, processor));
		}
		// Each destroy shows the graveyard count of its own time and they end in any order: the
		// count after all of them is shown last.
		if (lethalCards.Count > 1 && !IsNullView)
		{
			return SequentialVfxPlayer.Create(vfx, new CemeteryChangeVfx(this));
		}
		return vfx;
	}
	#endregion

	#region Turn
	/// <summary>
	/// The start of this side's turn: play points, attacks, countdowns, the draw and the
	/// start-of-turn skills.
	/// </summary>
	public VfxBase TurnStart(SkillProcessor processor)
	{
		var vfx = SequentialVfxPlayer.Create();
		IsSelfTurn = true;
		Opponent.IsSelfTurn = false;
		TurnCount++;
		TurnPlayCardCount = 0;
		PpTotal = Math.Min(PP_MAX, PpTotal + 1);
		Pp = PpTotal;
		RaiseChangePP();
		vfx.Register(CreatePpChangeVfx());
		if (EvolveWaitTurnCount > 0)
		{
			EvolveWaitTurnCount--;
		}
		NowTurnEvol = true;
		vfx.Register(CreateEpChangeVfx());
		LogBattle(" starts turn " + TurnCount + " (PP " + Pp + "/" + PpTotal + ", EP " + EvolCount + ")");
		foreach (var card in ClassAndInPlayCardList)
		{
			card.OnSelfTurnStart();
		}

		// Countdown amulets count down; at zero they are destroyed (last words follow).
		foreach (var card in InPlayCards.Where(c => c.IsChantField).ToList())
		{
			card.ChantCount--;
			if (card.ChantCount <= 0)
			{
				card.deathTypes.chantDestroy = true;
				vfx.Register(Destroy(card, processor));
			}
		}
		vfx.Register(processor.Process());

		vfx.Register(Draw(1, processor).Vfx);
		if (_battleMgr.IsBattleEndDecided)
		{
			return vfx;
		}
		if (OnTurnStartAfterDraw != null)
		{
			foreach (Func<VfxBase> handler in OnTurnStartAfterDraw.GetInvocationList())
			{
				vfx.Register(handler());
			}
		}

		var option = new SkillConditionCheckerOption();
		foreach (var card in ClassAndInPlayCardList.ToList())
		{
			processor.Register(card.Skills.CreateInfo(s => s.OnSelfTurnStartStart, option), false);
		}
		foreach (var card in Opponent.ClassAndInPlayCardList.ToList())
		{
			processor.Register(card.Skills.CreateInfo(s => s.OnOpponentTurnStartStart, option), false);
		}
		vfx.Register(processor.Process());
		vfx.Register(_battleMgr.CheckBoard(processor));
		UpdateHandCardsPlayability(false);
		var playerView = IsNullView ? null : BattleView as Wizard.Battle.View.BattlePlayerView;
		if (playerView != null)
		{
			// The turn end button shows once the turn's start has played.
			vfx.Register(InstantVfx.Create(playerView.ShowTurnEndButton));
		}
		return vfx;
	}

	/// <summary>
	/// The end of this side's turn: end-of-turn skills, effects that last the turn end.
	/// </summary>
	public VfxBase TurnEnd(SkillProcessor processor)
	{
		var vfx = SequentialVfxPlayer.Create();
		var option = new SkillConditionCheckerOption();
		foreach (var card in ClassAndInPlayCardList.ToList())
		{
			processor.Register(card.Skills.CreateInfo(s => s.OnSelfTurnEndStart, option), false);
		}
		foreach (var card in Opponent.ClassAndInPlayCardList.ToList())
		{
			processor.Register(card.Skills.CreateInfo(s => s.OnOpponentTurnEndStart, option), false);
		}
		vfx.Register(processor.Process());
		if (OnTurnEnd != null)
		{
			foreach (Func<SkillProcessor, VfxBase> handler in OnTurnEnd.GetInvocationList())
			{
				vfx.Register(handler(processor));
			}
		}
		foreach (var skill in _stopAtTurnEndSkills.ToList())
		{
			if (skill.IsStarted)
			{
				vfx.Register(skill.Stop());
			}
		}
		_stopAtTurnEndSkills.Clear();
		vfx.Register(processor.Process());
		vfx.Register(_battleMgr.CheckBoard(processor));
		IsSelfTurn = false;
		LogBattle(" ends turn " + TurnCount);
		if (OnTurnEndFinish != null)
		{
			foreach (Func<VfxBase> handler in OnTurnEndFinish.GetInvocationList())
			{
				vfx.Register(handler());
			}
		}
		return vfx;
	}
	#endregion

	/// <summary>
	/// The leader's emotes.
	/// </summary>
	public Wizard.Battle.Player.Emotion.IEmotion Emotion { get; set; }

	#region Views
	/// <summary>
	/// The side's view (a null view when views are left out).
	/// </summary>
	public BattlePlayerViewBase BattleView { get; protected set; }

	protected abstract BattlePlayerViewBase CreateBattleView();

	/// <summary>
	/// Makes the side's view and lays it out in the battle scene's containers.
	/// </summary>
	public void SetupView(GameObject statusPanel, GameObject uiContainer, GameObject btlContainer, GameObject battle3DContainer)
	{
		BattleView = CreateBattleView();
		if (!IsNullView)
		{
			BattleView.Setup(statusPanel, uiContainer, btlContainer, battle3DContainer);
		}
	}

	public HandControl HandControl
	{
		get { return BattleView == null || BattleView.HandView == null ? null : BattleView.HandView.GetHandControl(); }
	}

	public IStatusPanelControl StatusPanelControl
	{
		get { return BattleView == null || BattleView.StatusParentPanel == null ? null : BattleView.StatusParentPanel.GetComponent<IStatusPanelControl>(); }
	}

	public BattleCamera BattleCamera { get { return _battleMgr.m_BattleCamera; } }


	/// <summary>
	/// The class's own panel (the elf's play count, the necromancer's shadows...).
	/// </summary>
	public Wizard.Battle.UI.ClassInfomationUIBase _classInfomationUI { get; protected set; }

	/// <summary>
	/// Makes the class panel for the leader's class.
	/// </summary>
	public void CreateClassInfomationUI()
	{
		if (IsNullView || Class == null)
		{
			return;
		}
		switch (Class.BaseParameter.Clan)
		{
			case CardBasePrm.ClanType.MIN:
				_classInfomationUI = new Wizard.Battle.UI.ElfInfomationUI(this, BattleView);
				break;
			case CardBasePrm.ClanType.ROYAL:
				_classInfomationUI = new Wizard.Battle.UI.RoyalInfomationUI(this, BattleView);
				break;
			case CardBasePrm.ClanType.WITCH:
				_classInfomationUI = new Wizard.Battle.UI.WitchInfomationUI(this, BattleView);
				break;
			case CardBasePrm.ClanType.DRAGON:
				_classInfomationUI = new Wizard.Battle.UI.DragonInfomationUI(this, BattleView);
				break;
			case CardBasePrm.ClanType.NECRO:
				_classInfomationUI = new Wizard.Battle.UI.NecromanceInfomationUI(this, BattleView);
				break;
			case CardBasePrm.ClanType.VAMPIRE:
				_classInfomationUI = new Wizard.Battle.UI.VampireInfomationUI(this, BattleView);
				break;
			case CardBasePrm.ClanType.BISHOP:
				_classInfomationUI = new Wizard.Battle.UI.BishopInfomationUI(this, BattleView);
				break;
			default:
				_classInfomationUI = new Wizard.Battle.UI.ClassInfomationUIBase(this);
				break;
		}
		_classInfomationUI.SetUpEvent(this);
	}

	/// <summary>
	/// Loads what the side's cards and panels show.
	/// </summary>
	public VfxBase LoadResources(IBattleResourceMgr resourceMgr)
	{
		if (IsNullView)
		{
			return NullVfx.GetInstance();
		}
		var vfx = ParallelVfxPlayer.Create();
		foreach (var card in HandCardList.Concat(DeckCardList))
		{
			vfx.Register(card.LoadResource());
		}
		if (_classInfomationUI != null && BattleView.CommonPanel != null)
		{
			vfx.Register(_classInfomationUI.LoadResources(BattleView.CommonPanel.transform, IsPlayer));
		}
		return vfx;
	}

	/// <summary>
	/// Rebuilds the side's views after a recovery.
	/// </summary>
	public VfxBase Recovery()
	{
		if (IsNullView)
		{
			return NullVfx.GetInstance();
		}
		return BattleView.Recovery(IsSelfTurn);
	}

	/// <summary>
	/// How the side's draw is shown.
	/// </summary>
	protected virtual VfxBase CreateDrawVfx(IEnumerable<BattleCardBase> cards)
	{
		return NullVfx.GetInstance();
	}
	#endregion

	/// <summary>
	/// A line of the battle's progress in the game's log.
	/// </summary>
	public void LogBattle(string text)
	{
		if (_battleMgr.IsVirtualBattle)
		{
			return;
		}
		_battleMgr.WriteLog((IsPlayer ? "Player" : "Enemy") + text);
	}
}
