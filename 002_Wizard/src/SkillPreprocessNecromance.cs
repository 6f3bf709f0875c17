using System.Linq;
using Wizard;

/// <summary>
/// Necromance: the skill spends this many shadows (cards in the owner's cemetery) and runs only
/// when there are enough.
/// </summary>
public class SkillPreprocessNecromance : ISkillPreprocess
{
	public SkillPreprocessNecromance(int count)
	{
		Count = count;
	}

	public int Count { get; private set; }

	public bool CanExecute(SkillBase skill)
	{
		return skill.SkillPrm.selfBattlePlayer.Cemetery >= Count;
	}

	public void Execute(SkillBase skill, SkillProcessor processor)
	{
		var player = skill.SkillPrm.selfBattlePlayer;
		if (!player.IsDontConsumeNecromance)
		{
			player.ConsumeCemetery(Count);
		}
		player.NotifyNecromance(skill.SkillPrm.ownerCard, skill);
	}
}
