using System.Collections.Generic;
using Wizard;

/// <summary>
/// Both sides, the owner's first.
/// </summary>
public class BothBattlePlayerFilter : ISkillBattlePlayerFilter
{
	public IEnumerable<IBattlePlayerReadOnlyInfo> Filtering(BattlePlayerReadOnlyInfoPair pair)
	{
		yield return pair.ReadOnlySelf;
		yield return pair.ReadOnlyOpponent;
	}
}
