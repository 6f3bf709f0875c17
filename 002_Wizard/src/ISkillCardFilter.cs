using System.Collections.Generic;
using Wizard.Battle;

/// <summary>
/// Narrows a skill's candidate cards by a property of the card.
/// </summary>
public interface ISkillCardFilter
{
	IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option);
}
