using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The conditions of a lot (draw or search) skill as the network battle reports them: the cost
/// and attack comparisons as text ("<=3"), the kinds of card, and the pool the cards come from.
/// </summary>
public static class RegisterTool
{
	/// <summary>
	/// The lot picks among the cards a skill destroyed, so its cost comes from those cards.
	/// </summary>
	public static bool IsCostFromSkillDestroyed(SkillBase skill)
	{
		return skill.ApplyingTargetFilter is SkillTargetSkillDestroyedCardFilter;
	}

	/// <summary>
	/// The cost of the card the lot concerns: the card judged unapproved when there is one, else
	/// the side's skill-destroyed card at that count.
	/// </summary>
	public static string MakeCostFromSkillDestroyed(BattleMgrBase mgr, bool isSelf, int destroyLotCount, CardDataModel unapprovedCard)
	{
		if (unapprovedCard != null)
		{
			return "=" + unapprovedCard.playCardCost;
		}
		var side = isSelf ? (BattlePlayerBase)mgr.BattlePlayer : mgr.BattleEnemy;
		var destroyed = side.SkillDestroyCards;
		if (destroyed == null || destroyed.Count == 0)
		{
			return string.Empty;
		}
		var card = destroyed[System.Math.Max(0, System.Math.Min(destroyLotCount, destroyed.Count - 1))];
		return "=" + card.Cost;
	}

	public static string MakeCostFilterText(SkillBase skill, SkillParameterCostFilter costFilter)
	{
		return costFilter.GetParameterOptionText() + skill.OptionValue.ParseInt(costFilter.GetParameterText());
	}

	public static string MakeOffenseFilterText(SkillBase skill, SkillParameterOffenseFilter offenseFilter)
	{
		return offenseFilter.GetParameterOptionText() + skill.OptionValue.ParseInt(offenseFilter.GetParameterText());
	}

	/// <summary>
	/// Adds the kinds of card a filter lets through.
	/// </summary>
	public static void SearchSkillFilterToCardTypeList(List<CARD_TYPE> list, ISkillCardFilter filter)
	{
		var types = new List<CARD_TYPE>();
		if (filter is SkillUnitFilter)
		{
			types.Add(CARD_TYPE.UNIT);
		}
		else if (filter is SkillFieldFilter)
		{
			types.Add(CARD_TYPE.FIELD);
			types.Add(CARD_TYPE.CHANT_FIELD);
		}
		else if (filter is SkillChantFieldFilter)
		{
			types.Add(CARD_TYPE.CHANT_FIELD);
		}
		else if (filter is SkillNotChantFieldFilter)
		{
			types.Add(CARD_TYPE.FIELD);
		}
		else if (filter is SkillSpellFilter)
		{
			types.Add(CARD_TYPE.SPELL);
		}
		else if (filter is SkillUnitAndAllFieldFilter)
		{
			types.Add(CARD_TYPE.UNIT);
			types.Add(CARD_TYPE.FIELD);
			types.Add(CARD_TYPE.CHANT_FIELD);
		}
		list.AddRange(types.Where(t => !list.Contains(t)));
	}

	/// <summary>
	/// The pool a filter draws from other than the deck; the battle's filters all draw from the
	/// deck.
	/// </summary>
	public static SPECIAL_LIBRARY CalculationCardSkillType(ISkillCardFilter filter, CARD_TYPE cardType)
	{
		return SPECIAL_LIBRARY.NONE;
	}
}
