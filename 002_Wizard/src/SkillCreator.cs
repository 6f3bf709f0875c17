using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.Battle.Resource;

/// <summary>
/// Makes a card's skills from its card master entry.
/// <para>A card names its skills in six texts of CardMaster.CardParameter, one entry per skill,
/// entries separated by '|' and aligned by position: Skill (the name, e.g. "damage", matching a
/// Skill_* class), SkillTiming, SkillCondition, SkillTarget (see SkillFilterCreator), SkillOption
/// (see SkillOptionValue) and SkillPreprocess. An empty or "none" entry means nothing.</para>
/// <para>Timings: when_play (fanfare), when_destroy (last words), when_evolve, before_attack,
/// after_attack, when_fight, self_turn_start, self_turn_end, op_turn_start, op_turn_end,
/// when_play_other, when_summon_other, when_destroy_other, when_discard, when_spell_charge,
/// when_necromance, inplay (while in play), inhand (while in hand), self_inhand.</para>
/// </summary>
public class SkillCreator
{
	/// <summary>
	/// One skill as the card master writes it.
	/// </summary>
	public class BuildInfo
	{
		public string skill = string.Empty;
		public string timing = string.Empty;
		public string condition = string.Empty;
		public string target = string.Empty;
		public string option = string.Empty;
		public string preprocess = string.Empty;

		public BuildInfo()
		{
		}

		public BuildInfo(string skill, string timing, string condition, string target, string option, string preprocess)
		{
			this.skill = skill ?? string.Empty;
			this.timing = timing ?? string.Empty;
			this.condition = condition ?? string.Empty;
			this.target = target ?? string.Empty;
			this.option = option ?? string.Empty;
			this.preprocess = preprocess ?? string.Empty;
		}

		public bool IsEvolutionSkill
		{
			get { return timing == "when_evolve"; }
		}
	}

	protected readonly BattleCardBase _ownerCard;
	protected readonly BattlePlayerBase _selfBattlePlayer;
	protected readonly BattlePlayerBase _opponentBattlePlayer;
	protected readonly IBattleResourceMgr _resourceMgr;

	public SkillCreator(BattleCardBase ownerCard, BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer, IBattleResourceMgr resourceMgr)
	{
		_ownerCard = ownerCard;
		_selfBattlePlayer = selfBattlePlayer;
		_opponentBattlePlayer = opponentBattlePlayer;
		_resourceMgr = resourceMgr;
	}

	/// <summary>
	/// The skills of a card master entry, in the order written. Skills of the evolved card are
	/// those with the when_evolve timing or the evolved=true condition.
	/// </summary>
	public static List<BuildInfo> ParseCardSkills(CardMaster.CardParameter parameter)
	{
		var list = new List<BuildInfo>();
		if (parameter == null)
		{
			return list;
		}
		var skills = Split(parameter.Skill);
		var timings = Split(parameter.SkillTiming);
		var conditions = Split(parameter.SkillCondition);
		var targets = Split(parameter.SkillTarget);
		var options = Split(parameter.SkillOption);
		var preprocesses = Split(parameter.SkillPreprocess);
		for (int i = 0; i < skills.Length; i++)
		{
			if (skills[i] == string.Empty || skills[i] == "none")
			{
				continue;
			}
			list.Add(new BuildInfo(skills[i], At(timings, i), At(conditions, i), At(targets, i), At(options, i), At(preprocesses, i)));
		}
		return list;
	}

	private static string[] Split(string text)
	{
		return string.IsNullOrEmpty(text) ? new string[0] : text.Split('|', ',').Select(s => s.Trim()).ToArray();
	}

	private static string At(string[] values, int index)
	{
		if (index >= values.Length || values[index] == "none")
		{
			return string.Empty;
		}
		return values[index];
	}

	/// <summary>
	/// Makes one skill. The collection, when given, receives it.
	/// </summary>
	public SkillBase Create(BuildInfo buildInfo, SkillCollectionBase collection)
	{
		var skillPrm = new SkillParameter(_ownerCard, _selfBattlePlayer, _opponentBattlePlayer, _resourceMgr);
		var skill = CreateSkill(buildInfo.skill, skillPrm, buildInfo.option);
		skill.SkillName = buildInfo.skill;
		SkillFilterCreator.Setup(skill, buildInfo.target);
		skill.ConditionList.AddRange(SkillFilterCreator.CreateConditions(buildInfo.condition, _ownerCard));
		skill.PreprocessList.AddRange(SkillFilterCreator.CreatePreprocesses(buildInfo.preprocess));
		SetTiming(skill, buildInfo.timing, _ownerCard);
		if (collection != null)
		{
			collection.Add(skill);
		}
		return skill;
	}

	/// <summary>
	/// The Skill_* instance for a skill name: the class Skill_&lt;name&gt; (e.g. "damage" makes a
	/// Skill_damage), made with the skill's parameter and option text.
	/// </summary>
	protected virtual SkillBase CreateSkill(string name, SkillParameter skillPrm, string option)
	{
		var type = typeof(SkillBase).Assembly.GetType("Skill_" + name);
		if (type == null || !typeof(SkillBase).IsAssignableFrom(type) || type.IsAbstract)
		{
			throw new ArgumentException("unknown skill: " + name);
		}
		return (SkillBase)Activator.CreateInstance(type, skillPrm, option);
	}

	/// <summary>
	/// Sets the skill's trigger for a timing name: the test of an event against the owner card.
	/// </summary>
	public static void SetTiming(SkillBase skill, string timing, BattleCardBase owner)
	{
		switch (timing)
		{
			case "when_play":
				skill.OnWhenPlayStart = o => o.PlayedCard == owner;
				break;
			case "when_destroy":
				skill.OnWhenDestroyStart = o => o.DestroyedCard == owner;
				break;
			case "when_destroy_other":
				skill.OnWhenDestroyOtherStart = o => o.DestroyedCard != null && o.DestroyedCard != owner;
				break;
			case "when_necromance":
				skill.OnWhenNecromance = o => o.NecromanceCard == owner;
				break;
			case "inplay":
				skill.OnResidentStart = o => true;
				break;
			case "inhand":
				skill.OnHandResidentStart = o => true;
				break;
			case "self_inhand":
				skill.OnInHandStart = o => true;
				break;
			case "before_attack":
				skill.OnBeforeAttackStart = o => o.AttackerCard == owner;
				break;
			case "after_attack":
				skill.OnAfterAttackStart = o => o.AttackerCard == owner;
				break;
			case "when_fight":
				skill.OnWhenFightStart = o => o.AttackerCard == owner || o.AttackTargetCard == owner;
				break;
			case "self_turn_start":
				skill.OnSelfTurnStartStart = o => true;
				break;
			case "self_turn_end":
				skill.OnSelfTurnEndStart = o => true;
				break;
			case "op_turn_start":
				skill.OnOpponentTurnStartStart = o => true;
				break;
			case "op_turn_end":
				skill.OnOpponentTurnEndStart = o => true;
				break;
			case "when_discard":
				skill.OnDisCardStart = o => o.Discards != null && o.Discards.Contains(owner);
				break;
			case "when_evolve":
				skill.OnWhenEvolveStart = o => o.EvolutionCards != null && o.EvolutionCards.Contains(owner);
				break;
			case "when_play_other":
				skill.OnWhenPlayOtherStart = o => o.PlayedCard != null && o.PlayedCard != owner && o.PlayedCard.IsPlayer == owner.IsPlayer;
				break;
			case "when_summon_other":
				skill.OnWhenSummonOtherStart = o => o.SummonedCard != null && o.SummonedCard != owner && o.SummonedCard.IsPlayer == owner.IsPlayer;
				break;
			case "when_spell_charge":
				skill.OnWhenSpellChargeStart = o => o.SpellChargeCount > 0;
				break;
			case "":
				break;
			default:
				throw new ArgumentException("unknown skill timing: " + timing);
		}
	}
}
