/*
 * Builds a new skill from the "skill" option and adds it to every target, recording each pairing
 * so that Stop can remove exactly those skills again. Start also starts resident skills on targets
 * already on the field and logs outside virtual battles. Stop detaches the skills and stops each
 * attached skill that had started.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Gives the targets a skill, written in the "skill" option as
/// name:timing:target:option, with '/' for '&amp;' and '~' for '=' inside the parts.
/// </summary>
public class Skill_attach_skill : SkillBase
{
	private readonly List<KeyValuePair<BattleCardBase, SkillBase>> _attached = new List<KeyValuePair<BattleCardBase, SkillBase>>();

	public Skill_attach_skill(SkillParameter skillPrm, string option) : base(skillPrm, option)
	{
	}

	/// <summary>
	/// The skill the option describes.
	/// </summary>
	public static SkillCreator.BuildInfo CreateAttachSkill(string skillText, SkillParameter skillPrm)
	{
		// For example, "n:t:target~self/clan~x:o" gives name "n", timing "t", target
		// "target=self&clan=x" and option "o". Missing parts become empty strings, and any fifth
		// part is dropped.
		var parts = (skillText ?? string.Empty).Split(':').Select(p => p.Replace('/', '&').Replace('~', '=')).ToArray();
		return new SkillCreator.BuildInfo(
			parts.Length > 0 ? parts[0] : string.Empty,
			parts.Length > 1 ? parts[1] : string.Empty,
			string.Empty,
			parts.Length > 2 ? parts[2] : string.Empty,
			parts.Length > 3 ? parts[3] : string.Empty,
			string.Empty);
	}

	public override VfxBase Start(CallParameter parameter)
	{
		// The option is parsed again on every Start, so each target gets its own newly created
		// skill.
		var buildInfo = CreateAttachSkill(OptionValue.GetOption(SkillFilterCreator.ContentKeyword.skill, null), SkillPrm);
		var vfx = ParallelVfxPlayer.Create();
		// ToList copies the targets first, so the work done while attaching does not change which
		// cards are visited.
		foreach (var card in parameter.targetCards.ToList())
		{
			var target = card;
			var creator = target.CreateSkillCreator(target.SelfBattlePlayer, target.OpponentBattlePlayer, SkillPrm.resourceMgr);
			// Stop later removes this skill from target.Skills, the same list that is handed to
			// Create here.
			var skill = creator.Create(buildInfo, target.Skills);
			target.SkillApplyInformation.AttachedSkillsInfo.Add(skill, SkillPrm.ownerCard);
			_attached.Add(new KeyValuePair<BattleCardBase, SkillBase>(target, skill));
			// Only a skill with a resident start, on a target already on the field, is started
			// here; other attached skills are not started by this method.
			if (skill.OnResidentStart != null && target.IsOnField)
			{
				vfx.Register(target.SelfBattlePlayer.StartResidentSkills(target, parameter.skillProcessor));
			}
			if (!SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle && !SkillPrm.selfBattlePlayer.IsNullView)
			{
				BattleLogManager.GetInstance().AddLogSkillAttachSkill(target, this, skill);
			}
		}
		return SequentialVfxPlayer.Create(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards), vfx);
	}

	public override VfxBase Stop()
	{
		base.Stop();
		var vfx = ParallelVfxPlayer.Create();
		foreach (var pair in _attached)
		{
			// Each skill is removed from the card's skill list and from its attached info, and
			// only skills that had started are stopped.
			pair.Key.Skills.Remove(pair.Value);
			pair.Key.SkillApplyInformation.AttachedSkillsInfo.Remove(pair.Value);
			if (pair.Value.IsStarted)
			{
				vfx.Register(pair.Value.Stop());
			}
		}
		// Clearing the list means a second Stop finds nothing to detach.
		_attached.Clear();
		return vfx;
	}
}
