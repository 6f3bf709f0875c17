using System;
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;

/// <summary>
/// One skill of a card: when it triggers (the On*Start timings, null when absent), on whom it
/// acts (player filter, target filter, card filters, select filter), under which conditions, and
/// what it does (Start, undone by Stop).
/// </summary>
public abstract class SkillBase
{
	/// <summary>
	/// A timing: given the event, says whether this skill triggers on it.
	/// </summary>
	public delegate bool Timing(SkillConditionCheckerOption option);

	protected SkillBase(SkillParameter skillPrm, string option)
	{
		SkillPrm = skillPrm;
		OptionValue = new SkillOptionValue(option);
		ApplyCardFilterList = new List<ISkillCardFilter>();
		ConditionList = new List<ISkillConditionChecker>();
		PreprocessList = new List<ISkillPreprocess>();
		ApplyBattlePlayerFilter = new SelfBattlePlayerFilter();
		ApplyingTargetFilter = new SkillTargetSelfFilter(skillPrm == null ? null : skillPrm.ownerCard);
		ApplySelectFilter = new SkillAllSelectFilter();
	}

	public SkillParameter SkillPrm { get; private set; }
	public SkillOptionValue OptionValue { get; private set; }

	/// <summary>
	/// The name the skill has in the card master (e.g. "damage").
	/// </summary>
	public string SkillName { get; set; }

	#region Timings
	public Timing OnWhenPlayStart;
	public Timing OnWhenDestroyStart;
	public Timing OnWhenDestroyOtherStart;
	public Timing OnWhenNecromance;
	public Timing OnResidentStart;
	public Timing OnHandResidentStart;
	public Timing OnBeforeAttackStart;
	public Timing OnAfterAttackStart;
	public Timing OnSelfTurnStartStart;
	public Timing OnSelfTurnEndStart;
	public Timing OnOpponentTurnStartStart;
	public Timing OnOpponentTurnEndStart;
	public Timing OnDisCardStart;
	public Timing OnWhenEvolveStart;
	public Timing OnWhenPlayOtherStart;
	public Timing OnWhenSummonOtherStart;
	public Timing OnWhenSpellChargeStart;
	public Timing OnInHandStart;
	public Timing OnWhenFightStart;
	#endregion

	#region Targets and conditions
	public ISkillBattlePlayerFilter ApplyBattlePlayerFilter { get; set; }
	public ISkillTargetFilter ApplyingTargetFilter { get; set; }
	public List<ISkillCardFilter> ApplyCardFilterList { get; private set; }
	public ISkillSelectFilter ApplySelectFilter { get; set; }
	public List<ISkillConditionChecker> ConditionList { get; private set; }
	public List<ISkillPreprocess> PreprocessList { get; private set; }
	#endregion

	/// <summary>
	/// True while Start has run and Stop has not.
	/// </summary>
	public bool IsStarted { get; private set; }

	/// <summary>
	/// The player chooses the targets (a select filter of the user kind).
	/// </summary>
	public bool IsUserSelectType
	{
		get { return ApplySelectFilter != null && ApplySelectFilter.IsUserSelect; }
	}

	/// <summary>
	/// A skill whose targets may already be destroyed when it resolves (draw, for example).
	/// </summary>
	public virtual bool IsAllowDestroyTarget { get { return false; } }

	/// <summary>
	/// Whether the targets are pointed at when the skill starts.
	/// </summary>
	public virtual bool IsTargetIndicate { get { return true; } }

	/// <summary>
	/// Whether the activation shows the side log.
	/// </summary>
	public virtual bool ShowSideLog { get { return true; } }

	/// <summary>
	/// Runs the effect on parameter.targetCards and returns its presentation.
	/// </summary>
	public abstract VfxBase Start(CallParameter parameter);

	/// <summary>
	/// Ends a lasting effect.
	/// </summary>
	/// <summary>
	/// The skill's effect on a card of the enemy AI's simulated field, at once. Skills the
	/// simulation does not model leave the card as it is.
	/// </summary>
	public virtual void Apply(AIVirtualCard card)
	{
	}

	public virtual VfxBase Stop()
	{
		IsStarted = false;
		return NullVfx.GetInstance();
	}

	/// <summary>
	/// Starts the skill through the bookkeeping the processor needs.
	/// </summary>
	public VfxBase Execute(CallParameter parameter)
	{
		IsStarted = true;
		return Start(parameter);
	}

	/// <summary>
	/// A resident skill is logged on a card only once.
	/// </summary>
	public virtual bool IsAddLogIfResident(BattleCardBase targetCard)
	{
		return OnResidentStart == null || !targetCard._buffInfoList.Any(b => b.SourceSkill == this);
	}

	/// <summary>
	/// All conditions hold for the owner's side.
	/// </summary>
	public bool CheckCondition(BattlePlayerReadOnlyInfoPair pair, BattleCardBase checkCard = null, SkillConditionCheckerOption opt = null, bool isPrePlay = false)
	{
		if (opt == null)
		{
			opt = new SkillConditionCheckerOption();
		}
		foreach (var condition in ConditionList)
		{
			var right = isPrePlay ? condition.IsRightPrePlay(pair, opt) : condition.IsRight(pair, opt);
			if (!right)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The cards the player filter, the target filter and the card filters leave, before the
	/// select filter picks among them.
	/// </summary>
	public IEnumerable<BattleCardBase> GetSelectableCards(BattlePlayerReadOnlyInfoPair pair, SkillConditionCheckerOption option)
	{
		if (option == null)
		{
			option = new SkillConditionCheckerOption();
		}
		IEnumerable<IReadOnlyBattleCardInfo> cards = ApplyingTargetFilter.Filtering(ApplyBattlePlayerFilter.Filtering(pair), option);
		foreach (var filter in ApplyCardFilterList)
		{
			cards = filter.Filtering(cards, OptionValue);
		}
		var result = cards.OfType<BattleCardBase>().Distinct().ToList();
		if (!IsAllowDestroyTarget)
		{
			result = result.Where(c => !c.IsDead || c.IsInDeck || c.IsInHand).ToList();
		}
		return result;
	}

	/// <summary>
	/// The targets of one activation: the user's choice for a user select skill, else the select
	/// filter's pick.
	/// </summary>
	public List<BattleCardBase> DecideTargets(BattlePlayerReadOnlyInfoPair pair, SkillConditionCheckerOption option, IList<BattleCardBase> selectedCards, Func<int, int> random)
	{
		var selectable = GetSelectableCards(pair, option).ToList();
		if (IsUserSelectType)
		{
			if (selectedCards == null)
			{
				return new List<BattleCardBase>();
			}
			return selectedCards.Where(selectable.Contains).Take(Math.Max(1, ApplySelectFilter.CalcCount(OptionValue))).ToList();
		}
		return ApplySelectFilter.Select(selectable, OptionValue, random).ToList();
	}

	/// <summary>
	/// Adds the text of what this skill gave to the card's buff list.
	/// </summary>
	protected BuffInfo AddBuffInfoIfNeeded(BattleCardBase card, string text)
	{
		if (card == null || string.IsNullOrEmpty(text))
		{
			return null;
		}
		var buff = new BuffInfo(SkillPrm.ownerCard.BaseParameter.BaseCardId, text, this);
		card._buffInfoList.Add(buff);
		return buff;
	}

	/// <summary>
	/// The skill's highlight on its targets.
	/// </summary>
	protected VfxBase CreateSkillEffect(IBattleResourceMgr resourceMgr, IEnumerable<BattleCardBase> targetCards)
	{
		var owner = SkillPrm.ownerCard;
		if (owner == null || owner.SelfBattlePlayer == null || owner.SelfBattlePlayer._battleMgr.IsVirtualBattle)
		{
			return NullVfx.GetInstance();
		}
		var targets = targetCards == null ? new List<BattleCardBase>() : targetCards.ToList();
		return owner.CreateSkillEffectVfx(this, targets);
	}

	/// <summary>
	/// The owner's voice line when the skill activates.
	/// </summary>
	protected VfxBase CreateSkillActivationVoiceVfx(BattleCardBase owner = null)
	{
		owner = owner ?? SkillPrm.ownerCard;
		if (owner == null || owner.SelfBattlePlayer == null || owner.SelfBattlePlayer._battleMgr.IsVirtualBattle)
		{
			return NullVfx.GetInstance();
		}
		return owner.CreateSkillActivationVoiceVfx(this);
	}

	/// <summary>
	/// Loads a battle effect and waits for it; the loaded effect is handed to onLoaded.
	/// </summary>
	public class WaitEffectLoadVfx : SequentialVfxPlayer
	{
		public WaitEffectLoadVfx(string effectPath, EffectMgr.EngineType engineType, string sePath, IBattleResourceMgr resourceMgr, Action<EffectBattle> onLoaded)
		{
			if (resourceMgr != null)
			{
				Register(resourceMgr.LoadAndCreateEffectBattleInstance(effectPath, engineType, sePath, onLoaded));
			}
		}
	}
}
