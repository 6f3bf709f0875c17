using System.Collections.Generic;

/// <summary>
/// One activation of a skill: its targets, the processor that queues what it sets off, and what
/// it leaves for the skills after it.
/// </summary>
public class CallParameter
{
	public IEnumerable<BattleCardBase> targetCards;
	public SkillProcessor skillProcessor;
	public CalledSkillResultInfo calledSkillResultInfo;
	public SkillConditionCheckerOption option;

	public CallParameter(IEnumerable<BattleCardBase> targetCards, SkillProcessor skillProcessor, SkillConditionCheckerOption option = null)
	{
		this.targetCards = targetCards ?? new List<BattleCardBase>();
		this.skillProcessor = skillProcessor;
		this.option = option ?? new SkillConditionCheckerOption();
		calledSkillResultInfo = new CalledSkillResultInfo();
	}
}
