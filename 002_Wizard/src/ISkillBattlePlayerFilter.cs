using System.Collections.Generic;
using Wizard;

/// <summary>
/// Chooses the sides whose cards a skill looks at, from the owner's point of view.
/// </summary>
public interface ISkillBattlePlayerFilter
{
	IEnumerable<IBattlePlayerReadOnlyInfo> Filtering(BattlePlayerReadOnlyInfoPair pair);
}
