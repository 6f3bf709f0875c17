using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Puts the targets (cards of the hand or deck) into play.
/// </summary>
public class Skill_summon_card : SkillBaseSummon
{
	public Skill_summon_card(SkillParameter skillPrm, string option) : base(skillPrm, option)
	{
	}

	public override VfxBase Start(CallParameter parameter)
	{
		var vfx = SequentialVfxPlayer.Create(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards));
		foreach (var group in parameter.targetCards.Where(c => c.IsInHand || c.IsInDeck).GroupBy(c => c.SelfBattlePlayer).ToList())
		{
			vfx.Register(Summon(group.Key, group, parameter, false));
		}
		return vfx;
	}
}
