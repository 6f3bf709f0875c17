/*
 * Heals every target by the heal option and stores the targets in the call option as healing
 * cards. Outside virtual battles it logs a list of cards before and after healing, and Apply heals
 * the AI's virtual card by the same amount.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Restores the "heal" option's life to each target, up to its maximum.
/// </summary>
public class Skill_heal : SkillBase
{
	public Skill_heal(SkillParameter skillPrm, string option) : base(skillPrm, option)
	{
	}

	public int GetHeal()
	{
		return OptionValue.GetInt(SkillFilterCreator.ContentKeyword.heal, 0);
	}

	public override VfxBase Start(CallParameter parameter)
	{
		int heal = GetHeal();
		bool isLog = !SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle;
		var vfx = ParallelVfxPlayer.Create();
		var beforeList = new List<BattleCardBase>();
		var afterList = new List<BattleCardBase>();
		foreach (var target in parameter.targetCards.ToList())
		{
			// The before and after lists are filled only when logging, and they stay
			// index-aligned: beforeList[i] is a clone taken before HealCard, and afterList[i] is
			// the live card that then changes.
			if (isLog)
			{
				beforeList.Add(target.VirtualClone(target.SelfBattlePlayer, target.OpponentBattlePlayer));
				afterList.Add(target);
			}
			vfx.Register(target.SelfBattlePlayer.HealCard(target, heal));
		}
		// Every target is recorded as a healing card, whether or not HealCard changed its life.
		parameter.option.HealingCards = parameter.targetCards.ToList();
		// This checks the skill's own player for a null view, whereas Skill_damage checks each
		// target's player.
		if (isLog && !SkillPrm.selfBattlePlayer.IsNullView)
		{
			BattleLogManager.GetInstance().AddLogSkillHeal(beforeList, afterList, this);
		}
		return SequentialVfxPlayer.Create(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards), vfx);
	}

	public override void Apply(AIVirtualCard card)
	{
		card.Heal(GetHeal());
	}
}
