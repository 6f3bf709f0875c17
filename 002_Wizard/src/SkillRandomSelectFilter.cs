using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// random_count cards at random (one by default); the same card is not taken twice.
/// </summary>
public class SkillRandomSelectFilter : ISkillSelectFilter
{
	public int CalcCount(SkillOptionValue option)
	{
		return option.GetInt(SkillFilterCreator.ContentKeyword.random_count, 1);
	}

	public bool IsUserSelect { get { return false; } }

	public virtual IEnumerable<BattleCardBase> Select(IList<BattleCardBase> cards, SkillOptionValue option, Func<int, int> random)
	{
		var rest = cards.ToList();
		var result = new List<BattleCardBase>();
		int count = CalcCount(option);
		while (result.Count < count && rest.Count > 0)
		{
			int index = random(rest.Count);
			result.Add(rest[index]);
			rest.RemoveAt(index);
		}
		return result;
	}
}
