/*
 * Shifts the countdown of each countdown amulet on the field by add_chant and clamps it at zero.
 * It logs the change outside virtual battles and destroys any amulet whose count ends at zero.
 */
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Changes the countdown of the targets (countdown amulets) by "add_chant"; an amulet that
/// reaches zero is destroyed.
/// </summary>
public class Skill_chant_count_change : SkillBase
{
	public Skill_chant_count_change(SkillParameter skillPrm, string option) : base(skillPrm, option)
	{
	}

	public override VfxBase Start(CallParameter parameter)
	{
		int add = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add_chant, 0);
		var vfx = ParallelVfxPlayer.Create();
		// Targets that are not countdown amulets on the field are skipped without any message.
		foreach (var card in parameter.targetCards.Where(c => c.IsChantField && c.IsOnField).ToList())
		{
			// For example, a count of 2 with add_chant -3 gives max(0, -1) = 0, which then
			// triggers destruction. An add of 0, the default, destroys only amulets already at
			// zero.
			card.ChantCount = System.Math.Max(0, card.ChantCount + add);
			if (!SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle && !SkillPrm.selfBattlePlayer.IsNullView)
			{
				BattleLogManager.GetInstance().AddLogSkillChangeChantCount(add, card, this);
			}
			if (card.ChantCount <= 0)
			{
				// The death type is set before Destroy is called, so the flag is already in place
				// when destruction runs.
				card.deathTypes.chantDestroy = true;
				vfx.Register(card.SelfBattlePlayer.Destroy(card, parameter.skillProcessor));
			}
		}
		return vfx;
	}
}
