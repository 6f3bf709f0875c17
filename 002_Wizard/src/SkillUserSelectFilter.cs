/*
 * Marks the choice as the player's own and asks for select_count cards, one by default; Select
 * keeps the first that many cards of the list it gets.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player chooses select_count cards (one by default).
/// </summary>
public class SkillUserSelectFilter : ISkillSelectFilter
{
	public int CalcCount(SkillOptionValue option)
	{
		return option.GetInt(SkillFilterCreator.ContentKeyword.select_count, 1);
	}

	public bool IsUserSelect { get { return true; } }

	public IEnumerable<BattleCardBase> Select(IList<BattleCardBase> cards, SkillOptionValue option, Func<int, int> random)
	{
		return cards.Take(CalcCount(option));
	}
}
