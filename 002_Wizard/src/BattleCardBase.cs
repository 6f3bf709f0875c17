using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.Resource;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// A card in a battle: its printed parameters, where it is, what skills gave it and what it has
/// left this turn. The rules change this state at once; the returned vfx only show the change.
/// </summary>
public abstract class BattleCardBase : IReadOnlyBattleCardInfo
{
	/// <summary>
	/// What a card is made of.
	/// </summary>
	public class BuildInfo
	{
		public int cardId;
		public int index;
		public bool isPlayer;
		public BattlePlayerBase selfBattlePlayer;
		public BattlePlayerBase opponentBattlePlayer;
		public IBattleResourceMgr resourceMgr;
		public GameObject gameObject;
		public bool isNullView;

		public BuildInfo(int cardId, int index, bool isPlayer, BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer,
			IBattleResourceMgr resourceMgr, GameObject gameObject, bool isNullView)
		{
			this.cardId = cardId;
			this.index = index;
			this.isPlayer = isPlayer;
			this.selfBattlePlayer = selfBattlePlayer;
			this.opponentBattlePlayer = opponentBattlePlayer;
			this.resourceMgr = resourceMgr;
			this.gameObject = gameObject;
			this.isNullView = isNullView;
		}
	}

	/// <summary>
	/// How a card left play.
	/// </summary>
	public class DeathTypes
	{
		public bool whenDestroy;
		public bool banishDestroy;
		public bool chantDestroy;
		public bool destroyedByKiller;
		public bool mysteriesDestroy;

		public void Clear()
		{
			whenDestroy = banishDestroy = chantDestroy = destroyedByKiller = mysteriesDestroy = false;
		}
	}

	/// <summary>
	/// A card's attack and life before and after a change, for the views.
	/// </summary>
	public class ParameterChangeInfo
	{
		public int baseAtk;
		public int currentAtk;
		public int maxAtk;
		public int baseHealth;
		public int currentHealth;
		public int maxHealth;

		public ParameterChangeInfo(BattleCardBase card)
		{
			baseAtk = card.BaseAtk;
			currentAtk = card.Atk;
			maxAtk = card.MaxAtk;
			baseHealth = card.BaseMaxLife;
			currentHealth = card.Life;
			maxHealth = card.MaxLife;
		}
	}

	/// <summary>
	/// Where a card is.
	/// </summary>
	public enum Place
	{
		None,
		Deck,
		Hand,
		InPlay,
		Cemetery,
		Banish,
	}

	public const int MAX_FIELD_COUNT = 5;

	protected readonly BuildInfo _buildInfo;
	private int _damage;
	private int _atkBuff;
	private int _lifeBuff;
	private int _costModifier;
	private int? _fixedCost;
	private int _attackedCount;
	private bool _isOnDraw;
	private bool _isOnMove;

	public event Func<VfxBase> OnLoseSkillOneTime;
	public event Func<VfxBase> OnAfterAddDamage;
	public event Func<BattleCardBase, SkillProcessor, VfxBase> OnDestroy;
	public event Func<BattleCardBase, SkillProcessor, VfxBase> OnBanish;
	public event Func<BattleCardBase, SkillProcessor, VfxBase> OnReturnCard;
	public event Func<BattleCardBase, SkillProcessor, VfxBase> OnMetamorphose;
	public event Func<VfxBase> OnPlay;

	protected BattleCardBase(BuildInfo buildInfo)
	{
		_buildInfo = buildInfo;
		CardId = buildInfo.cardId;
		Index = buildInfo.index;
		IsPlayer = buildInfo.isPlayer;
		SelfBattlePlayer = buildInfo.selfBattlePlayer;
		OpponentBattlePlayer = buildInfo.opponentBattlePlayer;
		BaseParameter = CardMaster.GetInstance().GetCardParameterFromId(buildInfo.cardId);
		deathTypes = new DeathTypes();
		_buffInfoList = new List<BuffInfo>();
		SkillApplyInformation = new SkillApplyInformation(this);
		CurrentPlace = Place.None;

		BattleCardView = CreateView(CreateViewBuildInfo(buildInfo), buildInfo.isNullView || buildInfo.gameObject == null);
		CardVfxCreator = CreateVfxCreator(buildInfo.isPlayer, BattleCardView, buildInfo.isNullView || buildInfo.gameObject == null);
		BuildSkills();
		if (!buildInfo.isNullView && BattleCardView.GameObject != null)
		{
			// The card's icons (can attack, ward, last words ...) follow its skills.
			BattleCardView.SetupIconAnimations(this, Skills);
		}
	}

	#region Views
	protected virtual BattleCardView.BuildInfo CreateViewBuildInfo(BuildInfo buildInfo)
	{
		var battleMgr = buildInfo.selfBattlePlayer == null ? null : buildInfo.selfBattlePlayer._battleMgr;
		var gameObject = buildInfo.gameObject ?? VirtualCardDummyGameObject.GetInstance();
		return new BattleCardView.BuildInfo(this,
			new BattlePlayerReadOnlyInfoPair(buildInfo.selfBattlePlayer, buildInfo.opponentBattlePlayer),
			gameObject,
			battleMgr == null || buildInfo.isNullView ? null : battleMgr.m_BattleCamera,
			battleMgr == null || buildInfo.isNullView ? null : battleMgr.BackGround,
			buildInfo.resourceMgr,
			() => SelfBattlePlayer != null && SelfBattlePlayer.IsSelfTurn && IsPlayer,
			() => Movable(true),
			() => IsOnMove,
			() => CheckConditionFixedUseCost(false),
			() => IsInHand && SelfBattlePlayer != null && SelfBattlePlayer.IsSelfTurn,
			() => HandFrameEffectType);
	}

	/// <summary>
	/// The view of the card; a null view for a simulated card.
	/// </summary>
	protected abstract BattleCardView CreateView(BattleCardView.BuildInfo buildInfo, bool isNullView);

	protected virtual ICardVfxCreator CreateVfxCreator(bool isPlayer, BattleCardView battleCardView, bool isNullView)
	{
		if (isNullView)
		{
			return NullCardVfxCreator.GetInstance();
		}
		return new CardVfxCreatorBase(isPlayer, battleCardView, _buildInfo.resourceMgr);
	}

	public BattleCardView BattleCardView { get; protected set; }
	public ICardVfxCreator CardVfxCreator { get; protected set; }
	public GameObject GameObject { get { return BattleCardView == null ? null : BattleCardView.GameObject; } }
	public Transform transform { get { return GameObject == null ? null : GameObject.transform; } }

	protected virtual HandCardFrameEffectType HandFrameEffectType
	{
		get
		{
			if (!IsInHand || !IsPlayer || SelfBattlePlayer == null || !SelfBattlePlayer.IsSelfTurn || !Movable(true))
			{
				return HandCardFrameEffectType.NONE;
			}
			return HasSpellCharge && SpellChargeCount > 0 ? HandCardFrameEffectType.PURPLE : HandCardFrameEffectType.YELLOW;
		}
	}

	public VfxBase LoadResource()
	{
		return BattleCardView.LoadResource();
	}

	/// <summary>
	/// The draw from the deck, to a hand position.
	/// </summary>
	public VfxBase Draw(Vector3 position)
	{
		return CardVfxCreator.CreateDraw(position, BaseParameter.Rarity >= 4);
	}

	public VfxBase Moving(Vector3 position)
	{
		return CardVfxCreator.CreateMoving(position);
	}

	/// <summary>
	/// The card drawn into a full hand burns.
	/// </summary>
	public VfxBase DestroyInHand()
	{
		return CardVfxCreator.CreateDestroyHand(deathTypes, SelfBattlePlayer);
	}

	/// <summary>
	/// Shows the card back in hand (after a recovery), its field mesh off as a draw leaves it.
	/// </summary>
	public VfxBase RecoveryInHand()
	{
		return SequentialVfxPlayer.Create(InstantVfx.Create(() => BattleCardView.CardTemplate.FieldNormalMeshTemp.gameObject.SetActive(false)), BattleCardView.ShowHandCardInfo(true));
	}

	/// <summary>
	/// Shows the card in play again (after a recovery rebuilt its view), at its place.
	/// </summary>
	public virtual VfxBase RecoveryInPlay(int index)
	{
		if (BattleCardView == null || BattleCardView.IsNullView)
		{
			return NullVfx.GetInstance();
		}
		if (!IsClass)
		{
			var inPlayView = SelfBattlePlayer.BattleView.InPlayView;
			return SequentialVfxPlayer.Create(InstantVfx.Create(() =>
			{
				inPlayView.AttachCardView(BattleCardView);
				inPlayView.AddCardToView(BattleCardView, 0f);
			}), new SummonCardInPlayVfx(this, false, null));
		}
		// A leader the opening built (a network battle's recovery plays after its opening) is kept, not built again.
		return SequentialVfxPlayer.Create(new DelaySetupVfx(() => BattleCardView.GameObject == null ? BattleCardView.RecoveryInPlay() : NullVfx.GetInstance()), InstantVfx.Create(() => BattleCardView.UpdateLife(Life)));
	}

	public VfxBase CreateSkillEffectVfx(SkillBase skill, List<BattleCardBase> targets)
	{
		if (BattleCardView == null || BattleCardView.IsNullView)
		{
			return NullVfx.GetInstance();
		}
		int skillIndex = Math.Max(0, Skills.Concat(EvolutionSkills).ToList().IndexOf(skill));
		var path = BaseParameter.SkillEffectPath.ElementAtOrDefault(skillIndex);
		if (string.IsNullOrEmpty(path))
		{
			return WaitVfx.Create(0.2f);
		}
		var se = BaseParameter.SkillSe.ElementAtOrDefault(skillIndex);
		var vfx = ParallelVfxPlayer.Create();
		foreach (var target in targets.Where(t => t.transform != null))
		{
			vfx.Register(new LoadAndPlayEffectVfx(path, se, target.transform, 0.5f));
		}
		return vfx;
	}

	/// <summary>
	/// The card's skill voice (its evolved one when evolved), once its voice resource is loaded.
	/// </summary>
	public VfxBase CreateSkillActivationVoiceVfx(SkillBase skill)
	{
		if (BattleCardView == null || BattleCardView.IsNullView || BattleCardView.VoiceInfo == null)
		{
			return NullVfx.GetInstance();
		}
		var voice = BattleCardView.VoiceInfo.GetSkillVoice(IsEvolution);
		if (voice == null || string.IsNullOrEmpty(voice.Voice))
		{
			return NullVfx.GetInstance();
		}
		return SequentialVfxPlayer.Create(
			new WaitLoadVoiceResourceVfx(BattleCardView, BattleCardView.VoiceInfo.VoiceId),
			new PlayCRISoundVfx(BattleCardView, voice.Voice));
	}

	public bool IsOnDraw { get { return _isOnDraw; } }
	public void SetOnDraw(bool isOnDraw) { _isOnDraw = isOnDraw; }
	public bool IsOnMove { get { return _isOnMove; } }
	public void SetOnMove(bool isOnMove) { _isOnMove = isOnMove; }
	#endregion

	#region Identity
	public int CardId { get; protected set; }
	public int Index { get; set; }
	public bool IsPlayer { get; private set; }
	public CardMaster.CardParameter BaseParameter { get; protected set; }
	public BattlePlayerBase SelfBattlePlayer { get; protected set; }
	public BattlePlayerBase OpponentBattlePlayer { get; protected set; }

	public string GetName()
	{
		return BaseParameter.CardName;
	}

	public CardBasePrm.ClanType Clan
	{
		get { return SkillApplyInformation.HasAffiliationChange ? SkillApplyInformation.ChangedClan : BaseParameter.Clan; }
	}

	public CardBasePrm.TribeType Tribe
	{
		get { return SkillApplyInformation.HasAffiliationChange ? SkillApplyInformation.ChangedTribe : BaseParameter.Tribe; }
	}

	public virtual bool IsUnit { get { return BaseParameter.CharType == CardBasePrm.CharaType.NORMAL || BaseParameter.CharType == CardBasePrm.CharaType.EVOLUTION; } }
	public virtual bool IsSpell { get { return BaseParameter.CharType == CardBasePrm.CharaType.SPELL; } }
	public virtual bool IsField { get { return BaseParameter.CharType == CardBasePrm.CharaType.FIELD || BaseParameter.CharType == CardBasePrm.CharaType.CHANT_FIELD; } }
	public virtual bool IsChantField { get { return BaseParameter.CharType == CardBasePrm.CharaType.CHANT_FIELD; } }
	public virtual bool IsClass { get { return false; } }

	public bool EquelsID(IReadOnlyBattleCardInfo card)
	{
		return card != null && card.IsPlayer == IsPlayer && card.Index == Index && card.IsClass == IsClass;
	}
	#endregion

	#region Place
	public Place CurrentPlace { get; set; }
	public bool IsInDeck { get { return CurrentPlace == Place.Deck; } }
	public bool IsInHand { get { return CurrentPlace == Place.Hand; } }
	public bool IsOnField { get { return CurrentPlace == Place.InPlay; } }
	public virtual bool IsDead { get { return CurrentPlace == Place.Cemetery || CurrentPlace == Place.Banish; } }
	public bool IsSelfTurn { get { return SelfBattlePlayer != null && SelfBattlePlayer.IsSelfTurn; } }

	/// <summary>
	/// Entered play this turn.
	/// </summary>
	public bool IsFirstTurn { get; set; }
	public DeathTypes deathTypes { get; private set; }
	public bool isDestroyedBySkill { get; private set; }
	public int SkillBanishToDestroyCount { get; set; }
	public int SkillDestroyToBanishCount { get; set; }
	public int SkillReturnToBanishCount { get; set; }

	public void FlagCardAsDestroyedBySkill()
	{
		isDestroyedBySkill = true;
	}

	public void FlagCardAsDestroyedByKiller()
	{
		deathTypes.destroyedByKiller = true;
	}
	#endregion

	#region Parameters
	public virtual int BaseAtk { get { return IsEvolution ? BaseParameter.EvoAtk : BaseParameter.Atk; } }
	public virtual int BaseMaxLife { get { return IsEvolution ? BaseParameter.EvoLife : BaseParameter.Life; } }
	public int Atk { get { return Math.Max(0, BaseAtk + _atkBuff); } }
	public int MaxAtk { get { return Math.Max(BaseAtk, Atk); } }
	public virtual int MaxLife { get { return Math.Max(0, BaseMaxLife + _lifeBuff); } }
	public virtual int Life { get { return MaxLife - _damage; } }

	/// <summary>
	/// The printed cost.
	/// </summary>
	public int BaseCost { get { return BaseParameter.Cost; } }

	public int Cost
	{
		get
		{
			if (_fixedCost.HasValue)
			{
				return _fixedCost.Value;
			}
			return Math.Max(0, BaseParameter.Cost + _costModifier);
		}
	}

	public int ChantCount { get; set; }
	public int SpellChargeCount { get; private set; }
	public bool HasSpellCharge { get { return Skills.Any(s => s.OnWhenSpellChargeStart != null); } }
	public bool HasSkillDestroyWhiteRitual { get { return false; } }
	public bool HasSkillFixedUseCost { get { return false; } }
	public int FixedUseCost { get { return Cost; } }
	public bool IsExecutedEarthRite { get; set; }

	/// <summary>
	/// The card was played for its fixed use cost.
	/// </summary>
	public bool IsExecutedFixedUseCost { get; set; }

	public bool CheckConditionFixedUseCost(bool isPrePlay)
	{
		return HasSkillFixedUseCost && SelfBattlePlayer != null && SelfBattlePlayer.Pp >= FixedUseCost;
	}

	public void AddSpellChargeCount(int count)
	{
		SpellChargeCount += count;
	}

	/// <summary>
	/// The hand card reacts to a spell charge.
	/// </summary>
	public VfxBase ActivateSpellCharge()
	{
		return CreateCostViewVfx();
	}

	/// <summary>
	/// Adds to attack and life (a negative change lowers them).
	/// </summary>
	public VfxBase AddBuff(int atk, int life)
	{
		var before = new ParameterChangeInfo(this);
		_atkBuff += atk;
		_lifeBuff += life;
		var after = new ParameterChangeInfo(this);
		if (atk < 0 || life < 0)
		{
			return CardVfxCreator.CreateDebuffStart(after);
		}
		return IsInHand ? CardVfxCreator.CreateBuffStartInHand(after) : CardVfxCreator.CreateBuffStart(after);
	}

	/// <summary>
	/// Shows the card's current cost.
	/// </summary>
	public VfxBase CreateCostViewVfx()
	{
		if (BattleCardView == null || BattleCardView.IsNullView)
		{
			return NullVfx.GetInstance();
		}
		int cost = Cost;
		return InstantVfx.Create(() => BattleCardView.UpdateCost(cost));
	}

	public VfxBase AddCost(int add)
	{
		_costModifier += add;
		return CreateCostViewVfx();
	}

	public VfxBase SetCost(int cost)
	{
		_fixedCost = cost;
		return CreateCostViewVfx();
	}

	public void ResetCost()
	{
		_costModifier = 0;
		_fixedCost = null;
	}
	#endregion

	#region Keywords and attack
	public SkillApplyInformation SkillApplyInformation { get; private set; }
	public bool IsGuard { get { return IsOnField && SkillApplyInformation.IsGuard; } }
	public bool IsQuick { get { return SkillApplyInformation.IsQuick; } }
	public bool IsRush { get { return SkillApplyInformation.IsRush; } }
	public bool IsKiller { get { return SkillApplyInformation.IsKiller; } }
	public bool IsSneak { get { return IsOnField && SkillApplyInformation.IsSneak; } }
	public bool IsDrain { get { return SkillApplyInformation.IsDrain; } }
	public bool IsAttackByLife { get { return SkillApplyInformation.IsAttackByLife; } }
	public bool IsIgnoreGuard { get { return SkillApplyInformation.IsIgnoreGuard; } }
	public bool IsAllShield { get { return SkillApplyInformation.ShieldAllCount > 0; } }
	public bool IsSkillShield { get { return SkillApplyInformation.ShieldSkillCount > 0; } }
	public bool IsIndestructible { get; set; }
	public bool IsIndependent { get; set; }
	public bool IsCantPlay { get { return SkillApplyInformation.IsCantPlay; } }
	public virtual bool IsForceBerserk { get { return SkillApplyInformation.ForceBerserkCount > 0; } }
	public bool IsForceAttackUnit { get { return false; } }
	public bool IsSkillCantAtkUnitNotHasGuard { get { return false; } }
	public bool IsCantAttack { get { return !IsUnit; } }

	/// <summary>
	/// The card may not attack the leader: it entered play this turn without storm.
	/// </summary>
	public bool IsCantAttackClass
	{
		get { return IsFirstTurn && !IsQuick; }
	}

	/// <summary>
	/// Entered play this turn and may not attack at all yet (no storm, rush or evolution).
	/// </summary>
	public bool IsSummonDrunkenness
	{
		get { return IsFirstTurn && !IsQuick && !IsRush && !IsEvolution; }
	}

	public int MaxAttackableCount { get { return IsUnit ? 1 + SkillApplyInformation.AddAttackCount : 0; } }
	public int AttackableCount { get { return Math.Max(0, MaxAttackableCount - _attackedCount); } }

	/// <summary>
	/// May attack now: a follower in play, on its side's turn, with attacks left and not asleep.
	/// </summary>
	public bool Attackable
	{
		get { return IsUnit && IsOnField && IsSelfTurn && AttackableCount > 0 && !IsSummonDrunkenness; }
	}

	public bool AreCanAttackConditionsFulfilled { get { return !IsCantAttack; } }
	public bool AreCanBeAttackedConditionsFulfilled { get { return !IsSneak && SkillApplyInformation.NotBeAttackedInfoList.Count == 0; } }
	public bool AreCanEvolveConditionsFulfilled { get { return SelfBattlePlayer != null && SelfBattlePlayer.CanEvolution(this, false); } }
	public bool AreCanPlayConditionsFulfilled { get { return !IsCantPlay; } }
	public bool AreCanShowDetailConditionsFulfilled { get { return !IsOnDraw; } }
	public bool AreCanBeSelectedConditionsFulfilled { get { return !CantBeFocusedSkill || IsPlayer == (SelfBattlePlayer != null && SelfBattlePlayer.IsSelfTurn); } }
	public bool CantBeFocusedSkill { get { return IsSneak; } }

	/// <summary>
	/// The attacker may not pick this card: an ambusher or a card that can't be attacked (a guard
	/// in the way is the attack's own rule).
	/// </summary>
	public bool CantBeFocusedAttack(BattleCardBase attackCard)
	{
		return !AreCanBeAttackedConditionsFulfilled;
	}

	public void AddAttackableCount(int add)
	{
		if (add < 0)
		{
			_attackedCount = Math.Max(0, _attackedCount + add);
		}
	}

	/// <summary>
	/// The card may attack again this turn as often as at its start.
	/// </summary>
	public VfxBase RecoveryAttackCount()
	{
		_attackedCount = 0;
		if (BattleCardView == null || BattleCardView.IsNullView)
		{
			return NullVfx.GetInstance();
		}
		return CardVfxCreator.CreateAttackFloatUp();
	}

	/// <summary>
	/// Uses one attack.
	/// </summary>
	public void ConsumeAttack()
	{
		_attackedCount++;
	}

	/// <summary>
	/// A new turn of its side: the card may attack again and is no longer new.
	/// </summary>
	public void OnSelfTurnStart()
	{
		_attackedCount = 0;
		IsFirstTurn = false;
	}
	#endregion

	#region Playing
	/// <summary>
	/// The card may be played now (checkPp: also within the play points left).
	/// </summary>
	public bool Movable(bool checkPp)
	{
		if (IsOnField)
		{
			return Attackable;
		}
		if (!IsInHand || SelfBattlePlayer == null || !SelfBattlePlayer.IsSelfTurn || SelfBattlePlayer._battleMgr.IsBattleEnd)
		{
			return false;
		}
		if (checkPp && !BaseMovable)
		{
			return false;
		}
		if (IsCantPlay)
		{
			return false;
		}
		if ((IsUnit || IsField) && SelfBattlePlayer.InPlayCards.Count >= MAX_FIELD_COUNT)
		{
			return false;
		}
		if (IsSpell)
		{
			var pair = new BattlePlayerReadOnlyInfoPair(SelfBattlePlayer, OpponentBattlePlayer);
			var option = new SkillConditionCheckerOption { PlayedCard = this };
			foreach (var skill in Skills.Where(s => s.OnWhenPlayStart != null && s.IsUserSelectType))
			{
				if (!skill.GetSelectableCards(pair, option).Any())
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// In hand and within the play points left.
	/// </summary>
	public bool BaseMovable
	{
		get { return IsInHand && SelfBattlePlayer != null && Cost <= SelfBattlePlayer.Pp && !IsCantPlay; }
	}

	public VfxBase RaisePlay()
	{
		return RaiseVfxEvent(OnPlay);
	}

	/// <summary>
	/// Runs every handler of an event in turn; their effects play one after another.
	/// </summary>
	private static VfxBase RaiseVfxEvent(Func<VfxBase> handlers)
	{
		var vfx = SequentialVfxPlayer.Create();
		if (handlers != null)
		{
			foreach (Func<VfxBase> handler in handlers.GetInvocationList())
			{
				vfx.Register(handler());
			}
		}
		return vfx;
	}

	private VfxBase RaiseCardEvent(Func<BattleCardBase, SkillProcessor, VfxBase> handlers, SkillProcessor processor)
	{
		var vfx = SequentialVfxPlayer.Create();
		if (handlers != null)
		{
			foreach (Func<BattleCardBase, SkillProcessor, VfxBase> handler in handlers.GetInvocationList())
			{
				vfx.Register(handler(this, processor));
			}
		}
		return vfx;
	}
	#endregion

	#region Skills
	public SkillCollectionBase Skills { get; protected set; }
	public SkillCollectionBase EvolutionSkills { get; protected set; }
	public bool IsSkillLosed { get; protected set; }
	public List<BuffInfo> _buffInfoList { get; private set; }

	public string SkillDisc { get { return BaseParameter.SkillDisc; } }
	public string EvoSkillDisc { get { return BaseParameter.EvoSkillDisc; } }

	public string GetCardSkillDesc()
	{
		return IsEvolution ? EvoSkillDisc : SkillDisc;
	}

	public virtual SkillCreator CreateSkillCreator(BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer, IBattleResourceMgr resourceMgr)
	{
		return new SkillCreator(this, selfBattlePlayer, opponentBattlePlayer, resourceMgr);
	}

	/// <summary>
	/// Makes the skills the card master names.
	/// </summary>
	protected void BuildSkills()
	{
		Skills = new SkillCollectionBase(this);
		EvolutionSkills = new SkillCollectionBase(this);
		if (SelfBattlePlayer == null)
		{
			return;
		}
		var creator = CreateSkillCreator(SelfBattlePlayer, OpponentBattlePlayer, _buildInfo.resourceMgr);
		foreach (var info in SkillCreator.ParseCardSkills(BaseParameter))
		{
			creator.Create(info, info.IsEvolutionSkill ? EvolutionSkills : Skills);
		}
	}

	public void RemoveBuffInfo(BuffInfo buff)
	{
		if (buff != null)
		{
			_buffInfoList.Remove(buff);
		}
	}

	/// <summary>
	/// The card loses its skills: what they gave it ends once.
	/// </summary>
	public VfxBase LoseSkill()
	{
		IsSkillLosed = true;
		var handlers = OnLoseSkillOneTime;
		OnLoseSkillOneTime = null;
		var vfx = ParallelVfxPlayer.Create();
		if (handlers != null)
		{
			foreach (Func<VfxBase> handler in handlers.GetInvocationList())
			{
				vfx.Register(handler());
			}
		}
		return vfx;
	}

	/// <summary>
	/// The card goes back to its printed state (returned to hand, shuffled into the deck).
	/// </summary>
	public void ResetState()
	{
		_damage = 0;
		_atkBuff = 0;
		_lifeBuff = 0;
		_attackedCount = 0;
		IsEvolution = false;
		IsFirstTurn = false;
		IsSkillLosed = false;
		isDestroyedBySkill = false;
		OnLoseSkillOneTime = null;
		ResetCost();
		SkillApplyInformation.Reset();
		_buffInfoList.Clear();
		deathTypes.Clear();
		foreach (var skill in Skills.Concat(EvolutionSkills))
		{
			if (skill.IsStarted)
			{
				skill.Stop();
			}
		}
	}
	#endregion

	#region Evolution
	public bool IsEvolution { get; protected set; }

	/// <summary>
	/// Turns the card to its evolved side: attack and life rise to the evolved values, damage
	/// stays.
	/// </summary>
	public VfxBase Evolve()
	{
		IsEvolution = true;
		return CardVfxCreator.CreateParameterChange(new ParameterChangeInfo(this));
	}
	#endregion

	#region Damage and heal
	/// <summary>
	/// Damage after cuts and caps.
	/// </summary>
	public int CalculateFinalDamageAmount(int damage, bool isSkillDamage)
	{
		int amount = damage - SkillApplyInformation.DamageCutAmount;
		amount = Math.Min(amount, SkillApplyInformation.DamageMaxClipping);
		return Math.Max(0, amount);
	}

	/// <summary>
	/// Deals damage; returns how much landed (0 when a shield stopped it).
	/// </summary>
	public int AddDamage(int damage, bool isSkillDamage)
	{
		if (damage <= 0)
		{
			return 0;
		}
		if (SkillApplyInformation.ConsumeShield(isSkillDamage))
		{
			return 0;
		}
		int amount = CalculateFinalDamageAmount(damage, isSkillDamage);
		_damage += amount;
		var afterDamage = RaiseVfxEvent(OnAfterAddDamage);
		if (BattleCardView != null && !BattleCardView.IsNullView && SelfBattlePlayer != null)
		{
			SelfBattlePlayer._battleMgr.VfxMgr.RegisterSequentialVfx(afterDamage);
		}
		return amount;
	}

	/// <summary>
	/// Restores life, up to the maximum; returns how much.
	/// </summary>
	public int Heal(int amount)
	{
		int healed = Math.Min(amount, _damage);
		_damage -= healed;
		return healed;
	}

	/// <summary>
	/// Life at or below zero: the card is destroyed when the board is checked.
	/// </summary>
	public bool IsLethal { get { return (IsUnit || IsClass) && Life <= 0; } }

	public VfxBase CreateDamageVfx(int damage, bool isReflected)
	{
		return CardVfxCreator.CreateDamage(damage, Life, MaxLife, BaseMaxLife, isReflected);
	}

	public VfxBase CreateHealVfx(int amount)
	{
		return CardVfxCreator.CreateHealing(amount, Life, MaxLife, BaseMaxLife);
	}
	#endregion

	#region Leaving play
	public VfxBase RaiseDestroy(SkillProcessor processor)
	{
		return RaiseCardEvent(OnDestroy, processor);
	}

	public VfxBase RaiseBanish(SkillProcessor processor)
	{
		return RaiseCardEvent(OnBanish, processor);
	}

	public VfxBase RaiseReturnCard(SkillProcessor processor)
	{
		return RaiseCardEvent(OnReturnCard, processor);
	}

	public VfxBase RaiseMetamorphose(SkillProcessor processor)
	{
		return RaiseCardEvent(OnMetamorphose, processor);
	}

	/// <summary>
	/// Destroys the card in play through its side.
	/// </summary>
	public VfxBase DestroyInPlay(SkillProcessor processor, bool isRecovery)
	{
		return SelfBattlePlayer.CardManagement(this, processor, BattlePlayerBase.CARD_MANAGEMENT.DESTROY);
	}
	#endregion

	#region Simulation
	/// <summary>
	/// A copy of the card, without a view, for the given sides (the AI's simulation and the log).
	/// </summary>
	public BattleCardBase VirtualClone(BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer)
	{
		var buildInfo = new BuildInfo(CardId, Index, IsPlayer, selfBattlePlayer, opponentBattlePlayer, _buildInfo.resourceMgr, null, true);
		var clone = CreateClone(buildInfo);
		clone.CopyStateFrom(this);
		return clone;
	}

	protected abstract BattleCardBase CreateClone(BuildInfo buildInfo);

	protected virtual void CopyStateFrom(BattleCardBase source)
	{
		_damage = source._damage;
		_atkBuff = source._atkBuff;
		_lifeBuff = source._lifeBuff;
		_costModifier = source._costModifier;
		_fixedCost = source._fixedCost;
		_attackedCount = source._attackedCount;
		CurrentPlace = source.CurrentPlace;
		IsEvolution = source.IsEvolution;
		IsFirstTurn = source.IsFirstTurn;
		IsSkillLosed = source.IsSkillLosed;
		IsIndestructible = source.IsIndestructible;
		IsIndependent = source.IsIndependent;
		ChantCount = source.ChantCount;
		SpellChargeCount = source.SpellChargeCount;
		IsExecutedEarthRite = source.IsExecutedEarthRite;
		IsExecutedFixedUseCost = source.IsExecutedFixedUseCost;
		SkillApplyInformation.CopyFrom(source.SkillApplyInformation);
		_buffInfoList.AddRange(source._buffInfoList);
	}
	#endregion

	public override string ToString()
	{
		return string.Format("{0}({1}{2})", BaseParameter == null ? CardId.ToString() : BaseParameter.CardName, IsPlayer ? "P" : "E", Index);
	}
}
