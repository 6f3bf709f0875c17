using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

/// <summary>
/// The decks of the chosen sides, top first.
/// </summary>
public class SkillTargetDeckFilter : ISkillTargetFilter
{
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
	{
		return battlePlayerInfos.SelectMany(p => p.SkillInfoDeckCards).ToList();
	}
}
