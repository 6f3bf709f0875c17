/// <summary>
/// Lowers the targets' attack and life by the "add_offense" and "add_life" options; a follower
/// whose life falls to zero is destroyed.
/// </summary>
public class Skill_power_down : Skill_powerup
{
	public Skill_power_down(SkillParameter skillPrm, string option) : base(skillPrm, option)
	{
	}

	protected override int Sign { get { return -1; } }
}
