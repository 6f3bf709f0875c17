using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

/// <summary>
/// The leaders and cards in play of the chosen sides, without the skill's own card when it is given
/// (inplay_other_self).
/// </summary>
public class SkillTargetInPlayFilter : ISkillTargetFilter
{
	private readonly IReadOnlyBattleCardInfo _ownerCard;

	public SkillTargetInPlayFilter(IReadOnlyBattleCardInfo ownerCard = null)
	{
		_ownerCard = ownerCard;
	}

	public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
	{
		return battlePlayerInfos.SelectMany(p => p.SkillInfoClassAndInPlayCards).Where(c => !c.EquelsID(_ownerCard)).ToList();
	}
}
