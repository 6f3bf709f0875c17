/*
 * Gives each target Bane when the skill starts and keeps the targets so Stop can take Bane back
 * from each and then clear the list. A handler added to the target's OnLoseSkillOneTime drops the
 * card from that list and force-removes Bane, so a later Stop skips it. Each call's effects play
 * in parallel.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Bane: a follower the targets deal damage to in a fight is destroyed.
/// </summary>
public class Skill_killer : SkillBase
{
	private readonly List<BattleCardBase> _targets = new List<BattleCardBase>();

	public Skill_killer(SkillParameter skillPrm, string option) : base(skillPrm, option)
	{
	}

	public override VfxBase Start(CallParameter parameter)
	{
		var vfx = ParallelVfxPlayer.Create();
		foreach (var card in parameter.targetCards)
		{
			var target = card;
			_targets.Add(target);
			vfx.Register(target.SkillApplyInformation.GiveKiller());
			target.OnLoseSkillOneTime += () =>
			{
				_targets.Remove(target);
				return target.SkillApplyInformation.ForceDepriveKiller();
			};
		}
		return vfx;
	}

	public override VfxBase Stop()
	{
		base.Stop();
		var vfx = ParallelVfxPlayer.Create();
		foreach (var card in _targets)
		{
			vfx.Register(card.SkillApplyInformation.DepriveKiller());
		}
		_targets.Clear();
		return vfx;
	}
}
