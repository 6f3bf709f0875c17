/*
 * Deals the damage amount to every target and stores the damaged cards in the call option. Each
 * hit is logged outside virtual battles, and Apply deals the same amount to the AI's virtual card.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Deals the "damage" option (plus its side's added damage) to each target.
/// </summary>
public class Skill_damage : SkillBase
{
	public Skill_damage(SkillParameter skillPrm, string option) : base(skillPrm, option)
	{
	}

	public int GetDamage()
	{
		// For example, damage 2 with the player's AddDamage at 1 deals 3. The sum is taken at each
		// call, so it uses the value current when Start or Apply runs.
		return OptionValue.GetInt(SkillFilterCreator.ContentKeyword.damage, 0) + SkillPrm.selfBattlePlayer.AddDamage;
	}

	public override VfxBase Start(CallParameter parameter)
	{
		int damage = GetDamage();
		bool isLog = !SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle;
		var vfx = ParallelVfxPlayer.Create();
		var damaged = new List<BattleCardBase>();
		foreach (var target in parameter.targetCards.ToList())
		{
			// The clone is taken before DealDamage so the log can show the card before and after.
			// In a virtual battle no clone is made.
			var before = isLog ? target.VirtualClone(target.SelfBattlePlayer, target.OpponentBattlePlayer) : null;
			vfx.Register(target.SelfBattlePlayer.DealDamage(target, damage, SkillPrm.ownerCard, true));
			damaged.Add(target);
			if (isLog && !target.SelfBattlePlayer.IsNullView)
			{
				BattleLogManager.GetInstance().AddLogSkillDamage(before, target, null, null, this);
			}
		}
		// This replaces any earlier DamageCards list with this skill's targets, in the order they
		// were hit.
		parameter.option.DamageCards = damaged;
		return SequentialVfxPlayer.Create(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards), vfx);
	}

	public override void Apply(AIVirtualCard card)
	{
		card.AddDamage(GetDamage(), true);
	}

}
