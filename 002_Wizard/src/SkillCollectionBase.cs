using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Wizard;

/// <summary>
/// The skills of a card (its normal skills or its evolution skills), and the trigger infos that
/// hand the ones an event sets off to the skill processor.
/// </summary>
public class SkillCollectionBase : IEnumerable<SkillBase>
{
	private readonly List<SkillBase> _skills = new List<SkillBase>();
	private readonly BattleCardBase _ownerCard;

	public SkillCollectionBase(BattleCardBase ownerCard)
	{
		_ownerCard = ownerCard;
	}

	public SkillCollectionBase(BattleCardBase ownerCard, IEnumerable<SkillBase> skills)
		: this(ownerCard)
	{
		_skills.AddRange(skills);
	}

	public void Add(SkillBase skill)
	{
		_skills.Add(skill);
	}

	public void Remove(SkillBase skill)
	{
		_skills.Remove(skill);
	}

	public IEnumerator<SkillBase> GetEnumerator()
	{
		return _skills.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return _skills.GetEnumerator();
	}

	/// <summary>
	/// The card whose skills these are.
	/// </summary>
	public BattleCardBase OwnerCard { get { return _ownerCard; } }

	/// <summary>
	/// A fanfare that wants a target the player picks, whose conditions hold now and which has a
	/// target to pick.
	/// </summary>
	public bool CheckWhenPlaySelectTargetSkillCondition
	{
		get
		{
			if (_ownerCard == null || _ownerCard.SelfBattlePlayer == null)
			{
				return false;
			}
			var pair = new BattlePlayerReadOnlyInfoPair(_ownerCard.SelfBattlePlayer, _ownerCard.OpponentBattlePlayer);
			var option = new SkillConditionCheckerOption { PlayedCard = _ownerCard };
			return _skills.Any(s => s.OnWhenPlayStart != null && s.IsUserSelectType && s.CheckCondition(pair, null, option, true) && s.GetSelectableCards(pair, option).Any());
		}
	}

	/// <summary>
	/// The skills that trigger on an event at one timing, bundled for the processor.
	/// </summary>
	public SkillTriggerInfo CreateInfo(Func<SkillBase, SkillBase.Timing> timing, SkillConditionCheckerOption option, IList<BattleCardBase> selectedCards = null)
	{
		var skills = _skills.Where(s => { var t = timing(s); return t != null && t(option); }).ToList();
		return new SkillTriggerInfo(_ownerCard, skills, option, selectedCards);
	}

	public SkillTriggerInfo CreateWhenSpellChargeInfo(bool isPlayer, SkillProcessor processor, BattlePlayerReadOnlyInfoPair infoPair, int addCount)
	{
		var option = new SkillConditionCheckerOption { SpellChargeCount = addCount };
		return CreateInfo(s => s.OnWhenSpellChargeStart, option);
	}

	/// <summary>
	/// Sets the board figures an option may name (SkillOptionValue.Variable) from the acting card's
	/// point of view.
	/// </summary>
	public static void SetupOptionValue(SkillOptionValue option, BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption checkerOption, BattleCardBase actCard)
	{
		if (option == null || playerInfoPair == null)
		{
			return;
		}
		option.SetVariable(SkillOptionValue.Variable.SELF_INPLAY_COUNT, playerInfoPair.ReadOnlySelf.SkillInfoInPlayCards.Count());
		option.SetVariable(SkillOptionValue.Variable.OPPONENT_INPLAY_COUNT, playerInfoPair.ReadOnlyOpponent.SkillInfoInPlayCards.Count());
		option.SetVariable(SkillOptionValue.Variable.SELF_HAND_COUNT, playerInfoPair.ReadOnlySelf.SkillInfoHandCards.Count());
		var self = playerInfoPair.ReadOnlySelf as BattlePlayerBase;
		if (self != null)
		{
			option.SetVariable(SkillOptionValue.Variable.SELF_CEMETERY_COUNT, self.Cemetery);
			option.SetVariable(SkillOptionValue.Variable.SELF_PLAY_COUNT, self.TurnPlayCardCount);
			option.SetVariable(SkillOptionValue.Variable.SELF_PP_TOTAL, self.PpTotal);
		}
		if (actCard != null)
		{
			option.SetVariable(SkillOptionValue.Variable.OWNER_CHARGE_COUNT, actCard.SpellChargeCount);
			option.SetVariable(SkillOptionValue.Variable.OWNER_ATK, actCard.Atk);
			option.SetVariable(SkillOptionValue.Variable.OWNER_LIFE, actCard.Life);
		}
	}
}
