/*
 * Randomly picks up to the option's count of cards. Each pick removes every remaining card that
 * shares the picked card's key, so the result never holds two cards with the same key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// random_count cards at random, no two with the same cost.
/// </summary>
public class SkillCostNoDuplicationRandomSelectFilter : SkillRandomSelectFilter
{
	public override IEnumerable<BattleCardBase> Select(IList<BattleCardBase> cards, SkillOptionValue option, Func<int, int> random)
	{
		return SelectDistinct(cards, option, random, c => c.Cost);
	}

	protected IEnumerable<BattleCardBase> SelectDistinct(IList<BattleCardBase> cards, SkillOptionValue option, Func<int, int> random, Func<BattleCardBase, int> key)
	{
		var rest = cards.ToList();
		var result = new List<BattleCardBase>();
		int count = CalcCount(option);
		// The loop stops early when the distinct keys run out. For example, with costs 2, 2 and 3
		// and a count of 3, only two cards come back.
		while (result.Count < count && rest.Count > 0)
		{
			var card = rest[random(rest.Count)];
			result.Add(card);
			// This also removes the picked card itself, because its key equals its own, so it can
			// never be drawn twice.
			rest.RemoveAll(c => key(c) == key(card));
		}
		return result;
	}
}
