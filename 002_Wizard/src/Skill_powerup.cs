/*
 * Adds the option values for attack and life, times Sign, to each target and records the target so
 * the change can be taken back. When the skill is lasting, either Stop or a target's loss of its
 * skills undoes the buff. Both first check the _targets list, so a buff is never undone twice.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Raises the targets' attack and life by the "add_offense" and "add_life" options; lasting
/// (while its owner is in play) or for the turn when so preprocessed, else for good.
/// </summary>
public class Skill_powerup : SkillBase
{
	private readonly List<BattleCardBase> _targets = new List<BattleCardBase>();

	public Skill_powerup(SkillParameter skillPrm, string option) : base(skillPrm, option)
	{
	}

	public int GetAddOffense()
	{
		return OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add_offense, 0);
	}

	public int GetAddLife()
	{
		return OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add_life, 0);
	}

	protected virtual int Sign { get { return 1; } }

	public override VfxBase Start(CallParameter parameter)
	{
		// With add_offense 2, add_life 1 and Sign -1, each target gets -2/-1 and the log reads
		// "-2/-1".
		int atk = GetAddOffense() * Sign;
		int life = GetAddLife() * Sign;
		var vfx = ParallelVfxPlayer.Create();
		foreach (var card in parameter.targetCards.ToList())
		{
			var target = card;
			_targets.Add(target);
			vfx.Register(target.AddBuff(atk, life));
			target.SelfBattlePlayer.LogBattle(": " + target + " gets " + (atk >= 0 ? "+" : "") + atk + "/" + (life >= 0 ? "+" : "") + life + " (" + target.Atk + "/" + target.Life + ")");
			target.OnLoseSkillOneTime += () =>
			{
				// Remove fails if Stop already undid this target, so each buff is reversed at most
				// once.
				if (_targets.Remove(target) && IsLasting)
				{
					return target.AddBuff(-atk, -life);
				}
				return NullVfx.GetInstance();
			};
		}
		// The battle log is written only in a real battle that has a view.
		if (!SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle && !SkillPrm.selfBattlePlayer.IsNullView)
		{
			BattleLogManager.GetInstance().AddLogSkillBuffAdd(parameter.targetCards.ToList(), atk, life, this);
		}
		return SequentialVfxPlayer.Create(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards), vfx);
	}

	/// <summary>
	/// The change ends with the skill (a lasting or one-turn effect).
	/// </summary>
	private bool IsLasting
	{
		get { return OnResidentStart != null || OnHandResidentStart != null || PreprocessList.Any(p => p is SkillPreprocessInPlayPeriodOfTime); }
	}

	public override VfxBase Stop()
	{
		base.Stop();
		var vfx = ParallelVfxPlayer.Create();
		if (IsLasting)
		{
			// Stop recomputes the same amounts from the options that Start used.
			int atk = GetAddOffense() * Sign;
			int life = GetAddLife() * Sign;
			foreach (var target in _targets)
			{
				// A target that left both field and hand keeps its buff.
				if (target.IsOnField || target.IsInHand)
				{
					vfx.Register(target.AddBuff(-atk, -life));
				}
			}
		}
		_targets.Clear();
		return vfx;
	}

}
