/*
 * Changes each target's cost in one of three ways and records how much each cost actually moved.
 * For skills with a resident start, Stop reverses those amounts. After the changes, the owner's
 * player is asked to refresh the costs of the cards in hand.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Changes the targets' cost: "add" adds (negative lowers), "set" sets it, "type=half" halves it
/// (rounding down).
/// </summary>
public class Skill_cost_change : SkillBase
{
	private readonly List<KeyValuePair<BattleCardBase, int>> _changes = new List<KeyValuePair<BattleCardBase, int>>();

	public Skill_cost_change(SkillParameter skillPrm, string option) : base(skillPrm, option)
	{
	}

	public bool IsHalfCostSkill()
	{
		return OptionValue.GetString(SkillFilterCreator.ContentKeyword.type, string.Empty) == "half";
	}

	public override VfxBase Start(CallParameter parameter)
	{
		var vfx = ParallelVfxPlayer.Create();
		// int.MinValue marks that no set option was given. set therefore takes priority over half,
		// and half takes priority over add.
		int set = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.set, int.MinValue);
		int add = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add, 0);
		foreach (var card in parameter.targetCards.ToList())
		{
			var target = card;
			int before = target.Cost;
			if (set != int.MinValue)
			{
				vfx.Register(target.SetCost(set));
			}
			else if (IsHalfCostSkill())
			{
				// Halving is done as an add of the difference. For example, cost 7 gives 7/2 - 7 =
				// 3 - 7 = -4, ending at 3, because integer division drops the remainder.
				vfx.Register(target.AddCost(target.Cost / 2 - target.Cost));
			}
			else
			{
				vfx.Register(target.AddCost(add));
			}
			// The change is measured from the cost itself rather than taken from the option, so
			// whatever SetCost or AddCost actually did is what Stop reverts.
			int change = target.Cost - before;
			_changes.Add(new KeyValuePair<BattleCardBase, int>(target, change));
			target.SelfBattlePlayer.LogBattle(": the cost of " + target + " becomes " + target.Cost);
		}
		vfx.Register(SkillPrm.selfBattlePlayer.UpdateHandCardsCost());
		return vfx;
	}

	public override VfxBase Stop()
	{
		base.Stop();
		var vfx = ParallelVfxPlayer.Create();
		// Only skills with a resident start hook, on the field or in the hand, revert their
		// changes; any other cost change stays after Stop.
		if (OnResidentStart != null || OnHandResidentStart != null)
		{
			foreach (var pair in _changes)
			{
				// Stop adds back the negated change. For example, a cost of 5 set to 1 records -4,
				// and AddCost(4) returns it to 5, plus any change others have made since.
				vfx.Register(pair.Key.AddCost(-pair.Value));
			}
		}
		_changes.Clear();
		return vfx;
	}
}
