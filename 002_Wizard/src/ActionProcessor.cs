using System.Collections.Generic;
using System.Linq;
using Wizard;

/// <summary>
/// What an action of a side could do, asked before the action is taken (the enemy AI's plans).
/// </summary>
public static class ActionProcessor
{
	/// <summary>
	/// The cards that the first fanfare of the skills wanting a picked target could pick now in
	/// the pair's battle; skill is set to that fanfare. Empty when no such fanfare can pick.
	/// </summary>
	public static IEnumerable<BattleCardBase> GetSkillUserSelectableTargets(SkillCollectionBase skills, BattlePlayerPair pair, ref SkillBase skill)
	{
		var option = new SkillConditionCheckerOption { PlayedCard = skills.OwnerCard };
		foreach (var candidate in skills)
		{
			if (candidate.OnWhenPlayStart == null || !candidate.IsUserSelectType || !candidate.CheckCondition(pair, null, option, true))
			{
				continue;
			}
			var cards = candidate.GetSelectableCards(pair, option).ToList();
			if (cards.Count > 0)
			{
				skill = candidate;
				return cards;
			}
		}
		return Enumerable.Empty<BattleCardBase>();
	}
}
