using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

/// <summary>
/// The hands of the chosen sides without the skill's own card.
/// </summary>
public class SkillTargetHandOtherSelfFilter : ISkillTargetFilter
{
	private readonly IReadOnlyBattleCardInfo _ownerCard;

	public SkillTargetHandOtherSelfFilter(IReadOnlyBattleCardInfo ownerCard)
	{
		_ownerCard = ownerCard;
	}

	public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
	{
		return battlePlayerInfos.SelectMany(p => p.SkillInfoHandCards).Where(c => !c.EquelsID(_ownerCard)).ToList();
	}
}
