using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

/// <summary>
/// The hands of the chosen sides.
/// </summary>
public class SkillTargetHandFilter : ISkillTargetFilter
{
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
	{
		return battlePlayerInfos.SelectMany(p => p.SkillInfoHandCards).ToList();
	}
}
