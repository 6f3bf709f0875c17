/*
 * Selects every candidate with no player choice. CalcCount answers int.MaxValue as no limit, and
 * Select returns the given list itself, in its own order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Every candidate.
/// </summary>
public class SkillAllSelectFilter : ISkillSelectFilter
{
	public int CalcCount(SkillOptionValue option)
	{
		return int.MaxValue;
	}

	public bool IsUserSelect { get { return false; } }

	public IEnumerable<BattleCardBase> Select(IList<BattleCardBase> cards, SkillOptionValue option, Func<int, int> random)
	{
		return cards;
	}
}
