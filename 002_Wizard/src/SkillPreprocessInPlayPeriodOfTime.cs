using System.Linq;
using Wizard;

/// <summary>
/// The effect lasts until the end of the current turn: the skill is stopped then.
/// </summary>
public class SkillPreprocessInPlayPeriodOfTime : ISkillPreprocess
{
	public bool CanExecute(SkillBase skill)
	{
		return true;
	}

	public void Execute(SkillBase skill, SkillProcessor processor)
	{
		skill.SkillPrm.selfBattlePlayer.RegisterStopAtTurnEnd(skill);
	}
}
