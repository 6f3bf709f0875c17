using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// random_count cards at random, no two of the same card.
/// </summary>
public class SkillIdNoDuplicationRandomSelectFilter : SkillCostNoDuplicationRandomSelectFilter
{
	public override IEnumerable<BattleCardBase> Select(IList<BattleCardBase> cards, SkillOptionValue option, Func<int, int> random)
	{
		return SelectDistinct(cards, option, random, c => c.BaseParameter.BaseCardId);
	}
}
