using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Wizard;

/// <summary>
/// Skills of one card that one event set off, waiting in the skill processor.
/// </summary>
public class SkillTriggerInfo
{
	public SkillTriggerInfo(BattleCardBase ownerCard, List<SkillBase> skills, SkillConditionCheckerOption option, IList<BattleCardBase> selectedCards)
	{
		OwnerCard = ownerCard;
		Skills = skills;
		Option = option ?? new SkillConditionCheckerOption();
		SelectedCards = selectedCards;
	}

	public BattleCardBase OwnerCard { get; private set; }
	public List<SkillBase> Skills { get; private set; }
	public SkillConditionCheckerOption Option { get; private set; }
	public IList<BattleCardBase> SelectedCards { get; private set; }

	public bool IsEmpty { get { return Skills.Count == 0; } }
}
