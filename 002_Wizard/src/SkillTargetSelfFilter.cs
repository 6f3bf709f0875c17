/*
 * A target filter that ignores the players and the option and yields only the card it was built
 * with, or nothing when that card is null.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

/// <summary>
/// The skill's own card.
/// </summary>
public class SkillTargetSelfFilter : ISkillTargetFilter
{
	private readonly IReadOnlyBattleCardInfo _ownerCard;

	public SkillTargetSelfFilter(IReadOnlyBattleCardInfo ownerCard)
	{
		_ownerCard = ownerCard;
	}

	public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
	{
		if (_ownerCard != null)
		{
			// Because this is an iterator, the null check runs when the sequence is enumerated,
			// not when Filtering is called.
			yield return _ownerCard;
		}
	}
}
