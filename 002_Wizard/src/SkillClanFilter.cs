/*
 * Keeps or drops cards by clan, where the operator text given at construction decides whether
 * cards of the chosen clan are the ones kept.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

/// <summary>
/// Keeps the cards of one class ("=") or of the other classes ("!=").
/// </summary>
public class SkillClanFilter : ISkillCardFilter
{
	public readonly CardBasePrm.ClanType _clan;
	private readonly string _parameterOptionText;

	public SkillClanFilter(CardBasePrm.ClanType clan, string op)
	{
		_clan = clan;
		_parameterOptionText = op;
	}

	public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		// Only "!=" inverts the test; any other operator, including "=", "<" or ">=", keeps the
		// cards whose clan matches.
		bool isEqual = _parameterOptionText != "!=";
		return cards.Where(c => (ClanOf(c) == _clan) == isEqual);
	}

	public string GetParameterOptionText()
	{
		return _parameterOptionText;
	}

	private static CardBasePrm.ClanType ClanOf(IReadOnlyBattleCardInfo card)
	{
		var battleCard = card as BattleCardBase;
		// A live battle card reports its current clan, and any other card info falls back to the
		// clan in its base parameter.
		return battleCard != null ? battleCard.Clan : card.BaseParameter.Clan;
	}
}
