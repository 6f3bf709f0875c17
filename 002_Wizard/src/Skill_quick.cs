/*
 * Gives each target Storm when the skill starts and keeps the targets so Stop can take Storm back
 * from each and then clear the list. A handler added to the target's OnLoseSkillOneTime drops the
 * card from that list and force-removes Storm, so a later Stop skips it. Each call's effects play
 * in parallel.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Storm: the targets may attack, the leader too, on the turn they come into play.
/// </summary>
public class Skill_quick : SkillBase
{
	private readonly List<BattleCardBase> _targets = new List<BattleCardBase>();

	public Skill_quick(SkillParameter skillPrm, string option) : base(skillPrm, option)
	{
	}

	public override VfxBase Start(CallParameter parameter)
	{
		var vfx = ParallelVfxPlayer.Create();
		foreach (var card in parameter.targetCards)
		{
			var target = card;
			_targets.Add(target);
			vfx.Register(target.SkillApplyInformation.GiveQuick());
			target.OnLoseSkillOneTime += () =>
			{
				_targets.Remove(target);
				return target.SkillApplyInformation.ForceDepriveQuick();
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
			vfx.Register(card.SkillApplyInformation.DepriveQuick());
		}
		_targets.Clear();
		return vfx;
	}
}
