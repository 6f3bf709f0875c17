using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The first cards in order (the top of the deck for a deck target).
/// </summary>
public class SkillTopSelectFilter : ISkillSelectFilter
{
	public int CalcCount(SkillOptionValue option)
	{
		return option.GetInt(SkillFilterCreator.ContentKeyword.select_count, 1);
	}

	public bool IsUserSelect { get { return false; } }

	public IEnumerable<BattleCardBase> Select(IList<BattleCardBase> cards, SkillOptionValue option, Func<int, int> random)
	{
		return cards.Take(CalcCount(option));
	}
}
