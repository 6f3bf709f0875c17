using System.Collections.Generic;
using Wizard.Battle;

/// <summary>
/// Picks a skill's candidate cards from the zones of the chosen sides, or from the event.
/// </summary>
public interface ISkillTargetFilter
{
	IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option);
}
