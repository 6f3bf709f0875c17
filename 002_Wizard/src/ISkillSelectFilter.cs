using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Picks a skill's targets among its candidates.
/// </summary>
public interface ISkillSelectFilter
{
	/// <summary>
	/// How many cards the skill takes.
	/// </summary>
	int CalcCount(SkillOptionValue option);

	/// <summary>
	/// The player picks (the candidates are shown for selection).
	/// </summary>
	bool IsUserSelect { get; }

	IEnumerable<BattleCardBase> Select(IList<BattleCardBase> cards, SkillOptionValue option, Func<int, int> random);
}
