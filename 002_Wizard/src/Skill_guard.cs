/*
 * Gives each target guard and keeps a list of those cards, so Stop can take guard away from every
 * card that is still tracked.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Ward: while the targets have it, the opponent's followers must attack them first.
/// </summary>
public class Skill_guard : SkillBase
{
	private readonly List<BattleCardBase> _targets = new List<BattleCardBase>();

	public Skill_guard(SkillParameter skillPrm, string option) : base(skillPrm, option)
	{
	}

	public override VfxBase Start(CallParameter parameter)
	{
		var vfx = ParallelVfxPlayer.Create();
		foreach (var card in parameter.targetCards)
		{
			var target = card;
			_targets.Add(target);
			vfx.Register(target.SkillApplyInformation.GiveGuard());
			// When the target loses its skills, this handler drops the card from the list and
			// forces guard off, so Stop does not take guard from that card a second time.
			target.OnLoseSkillOneTime += () =>
			{
				_targets.Remove(target);
				return target.SkillApplyInformation.ForceDepriveGuard();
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
			// Stop uses DepriveGuard, while the skill-loss handler uses ForceDepriveGuard.
			vfx.Register(card.SkillApplyInformation.DepriveGuard());
		}
		_targets.Clear();
		return vfx;
	}
}
