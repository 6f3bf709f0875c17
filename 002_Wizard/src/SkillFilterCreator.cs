/*
 * Parses the text fields of a skill definition into filter, condition and preprocess objects. Each
 * text is split on '&' into clauses, and one shared regex breaks every clause into a key, an
 * operator and a value. Setup writes its results straight onto the skill, while the condition and
 * preprocess parsers return new lists. Unknown keys or values throw, except that condition keys
 * fall through to count conditions and malformed preprocess clauses are skipped.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Builds a skill's target choice from its target text: clauses "key op value" joined by '&amp;'
/// (op is one of = != &lt;= &gt;= &lt; &gt;).
/// <list type="bullet">
/// <item>character=me|op|both: whose cards (me by default)</item>
/// <item>target=self|inplay|inplay_other_self|hand|hand_other_self|deck|played_card|summoned_card|destroyed_card|
/// attacker|be_attacked|fight_target|damaged|not_damaged|received_damage|healing|evolution_card|
/// discard|in_hand_card|last_target|necromance|return_card|skill_destroyed|skill_drew|
/// skill_summoned|destroyed_list|unique_base_card_id (self by default)</item>
/// <item>card_type=unit|class|unit_and_class|spell|field|chant_field|not_chant_field|
/// unit_and_all_field|all</item>
/// <item>tribe, clan, cost, base_cost, offense, base_offense, life, base_life, id, chant_count,
/// attack_count, evolution, destroy, spell_charge, sneak, guard, white_ritual,
/// destroy_white_ritual, selectable, unique: card filters</item>
/// <item>select=all|user|random|top|cost_no_dup_random|id_no_dup_random (all by default; counts
/// come from the options select_count and random_count)</item>
/// </list>
/// </summary>
public static class SkillFilterCreator
{
	/// <summary>
	/// The keys of option and target texts.
	/// </summary>
	public enum ContentKeyword
	{
		character,
		target,
		card_type,
		select,
		select_count,
		random_count,
		repeat_count,
		tribe,
		clan,
		type,
		damage,
		add_damage,
		heal,
		add_offense,
		add_life,
		multiply_offense,
		multiply_life,
		set,
		add,
		attack_count,
		add_count,
		cut_amount,
		cut_clipping,
		add_charge,
		diff_charge,
		add_chant,
		gain_chant,
		gain_count,
		summon_token,
		summon_card,
		skill,
		card_id,
	}

	/// <summary>
	/// An enum value by its name, or the default when the text names none.
	/// </summary>
	public static T ParseEnum<T>(string text, T defaultValue) where T : struct
	{
		T value;
		// The match ignores case, and Enum.TryParse also accepts numeric text such as "3". Text
		// that it cannot parse yields defaultValue.
		return Enum.TryParse(text, true, out value) ? value : defaultValue;
	}

	/// <summary>
	/// Captures a lowercase key, an operator and the value with its surrounding spaces removed.
	/// Two-character operators are listed before "=", "&lt;" and "&gt;", so they win. For example,
	/// " cost &lt;= 3 " gives key "cost", op "&lt;=" and value "3". A key containing capitals or
	/// digits does not match.
	/// </summary>
	private static readonly Regex ClauseRegex = new Regex(@"^\s*([a-z_]+)\s*(!=|<=|>=|==|=|<|>)\s*(.*?)\s*$");

	/// <summary>
	/// Sets the skill's player filter, target filter, card filters and select filter.
	/// </summary>
	public static void Setup(SkillBase skill, string targetText)
	{
		// The owner card is read once and passed to the target filters that need it.
		var owner = skill.SkillPrm.ownerCard;
		// A null text counts as empty and leaves the skill's filters untouched. Empty pieces, such
		// as those produced by "&&", are dropped.
		foreach (var clause in (targetText ?? string.Empty).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
		{
			var match = ClauseRegex.Match(clause);
			if (!match.Success)
			{
				// A clause with no operator, such as a bare "self", aborts the setup, but the
				// clauses already processed stay applied to the skill.
				throw new FormatException("skill target clause: " + clause);
			}
			string key = match.Groups[1].Value;
			string op = match.Groups[2].Value;
			string value = match.Groups[3].Value;
			// character, target and select each replace a single slot, so the last occurrence wins
			// and the operator is ignored. Every other key appends another card filter, so all of
			// those filters apply.
			switch (key)
			{
				case "character":
					skill.ApplyBattlePlayerFilter = CreateBattlePlayerFilter(value);
					break;
				case "target":
					skill.ApplyingTargetFilter = CreateTargetFilter(value, owner);
					break;
				case "select":
					skill.ApplySelectFilter = CreateSelectFilter(value);
					break;
				default:
					skill.ApplyCardFilterList.Add(CreateCardFilter(key, op, value));
					break;
			}
		}
	}

	public static ISkillBattlePlayerFilter CreateBattlePlayerFilter(string value)
	{
		switch (value)
		{
			case "me": return new SelfBattlePlayerFilter();
			case "op": return new OpponentBattlePlayerFilter();
			case "both": return new BothBattlePlayerFilter();
			// These values are matched case-sensitively, unlike tribe and clan, which are parsed
			// with case ignored.
			default: throw new FormatException("skill character: " + value);
		}
	}

	public static ISkillTargetFilter CreateTargetFilter(string value, BattleCardBase owner)
	{
		switch (value)
		{
			// self and fight_target receive the owner card. inplay_other_self differs from inplay
			// only in being given the owner card.
			case "self": return new SkillTargetSelfFilter(owner);
			case "inplay": return new SkillTargetInPlayFilter();
			case "inplay_other_self": return new SkillTargetInPlayFilter(owner);
			case "hand": return new SkillTargetHandFilter();
			case "hand_other_self": return new SkillTargetHandOtherSelfFilter(owner);
			case "deck": return new SkillTargetDeckFilter();
			case "played_card": return new SkillTargetPlayedCardFilter();
			case "summoned_card": return new SkillTargetSummonedCardFilter();
			case "destroyed_card": return new SkillTargetDestroyedCardFilter();
			case "attacker": return new SkillTargetAttackerFilter();
			case "be_attacked": return new SkillTargetBeAttackedFilter();
			case "fight_target": return new SkillTargetFightTargetFilter(owner);
			case "damaged": return new SkillTargetDamagedCardFilter();
			case "not_damaged": return new SkillTargetNotDamagedCardFilter();
			case "received_damage": return new SkillTargetReceivedDamageCardFilter();
			case "healing": return new SkillTargetHealingCardFilter();
			case "evolution_card": return new SkillTargetEvolutionCardFilter();
			case "discard": return new SkillTargetDiscardFilter();
			case "in_hand_card": return new SkillTargetInHandCardFilter();
			case "last_target": return new SkillTargetLastTargetFilter();
			case "necromance": return new SkillTargetNecromanceFilter();
			case "return_card": return new SkillTargetReturnCardFilter();
			case "skill_destroyed": return new SkillTargetSkillDestroyedCardFilter();
			case "skill_drew": return new SkillTargetSkillDrewCardFilter();
			case "skill_summoned": return new SkillTargetSkillSummonedCardFilter();
			case "destroyed_list": return new SkillTargetDestroyedCardListFilter();
			case "unique_base_card_id": return new SkillTargetUniqueBaseCardIDCardFilter();
			default: throw new FormatException("skill target: " + value);
		}
	}

	public static ISkillSelectFilter CreateSelectFilter(string value)
	{
		switch (value)
		{
			case "all": return new SkillAllSelectFilter();
			case "user": return new SkillUserSelectFilter();
			case "random": return new SkillRandomSelectFilter();
			case "top": return new SkillTopSelectFilter();
			case "cost_no_dup_random": return new SkillCostNoDuplicationRandomSelectFilter();
			case "id_no_dup_random": return new SkillIdNoDuplicationRandomSelectFilter();
			// select values are matched exactly; the counts the selection uses are not read here.
			default: throw new FormatException("skill select: " + value);
		}
	}

	public static ISkillCardFilter CreateCardFilter(string key, string op, string value)
	{
		// op reaches only the filters whose constructors take it. Keys such as tribe, evolution,
		// destroy and guard ignore the operator.
		switch (key)
		{
			case "card_type":
				switch (value)
				{
					case "unit": return new SkillUnitFilter();
					case "class": return new SkillClassFilter();
					case "unit_and_class": return new SkillUnitAndClassFilter();
					case "spell": return new SkillSpellFilter();
					case "field": return new SkillFieldFilter();
					case "chant_field": return new SkillChantFieldFilter();
					case "not_chant_field": return new SkillNotChantFieldFilter();
					case "unit_and_all_field": return new SkillUnitAndAllFieldFilter();
					case "all": return new SkillAllCardFilter();
					default: throw new FormatException("skill card_type: " + value);
				}
			case "tribe":
				// Enum.Parse ignores case but throws ArgumentException, not FormatException, for
				// an unknown tribe or clan name.
				return new SkillTribeFilter((CardBasePrm.TribeType)Enum.Parse(typeof(CardBasePrm.TribeType), value, true));
			case "clan":
				return new SkillClanFilter((CardBasePrm.ClanType)Enum.Parse(typeof(CardBasePrm.ClanType), value, true), op);
			case "cost": return new SkillParameterCostFilter(value, op);
			case "base_cost": return new SkillParameterBaseCostFilter(value, op);
			case "offense": return new SkillParameterOffenseFilter(value, op);
			case "base_offense": return new SkillParameterBaseOffenseFilter(value, op);
			case "life": return new SkillParameterLifeFilter(value, op);
			case "base_life": return new SkillParameterBaseLifeFilter(value, op);
			case "id": return new SkillParameterIdFilter(value, op);
			// chant_count alone is converted to an int here, and int.Parse throws on text that is
			// not a number. The other parameter filters receive the raw text.
			case "chant_count": return new SkillParameterChantCountFilter(int.Parse(value), op);
			case "attack_count": return new SkillParameterAttackCountFilter(value, op);
			// Only the exact text "true" passes true; any other value, including "True", passes
			// false. This is the reverse default of SkillConditionEvolved, which treats everything
			// except "false" as true.
			case "evolution": return new SkillEvolutionCardFilter(value == "true");
			case "destroy": return new SkillParameterDestroyFilter(value);
			case "spell_charge": return new SkillAbilitySpellChargeFilter(op);
			case "sneak": return new SkillAbilitySneakFilter(op);
			case "guard": return new SkillAbilityGuardFilter();
			case "white_ritual": return new SkillAbilityWhiteRitualFilter();
			case "destroy_white_ritual": return new SkillAbilityDestroyWhiteRitualFilter();
			case "selectable": return new SkillSelectableCardFilter();
			case "unique": return new SkillUniqueBaseCardIDCardFilter();
			default: throw new FormatException("skill card filter: " + key);
		}
	}

	/// <summary>
	/// A skill's conditions from its condition text ("none" or clauses joined by '&amp;'):
	/// evolved=true|false, half_life=true|false, or a count such as self_inplay_count>=2.
	/// </summary>
	public static List<ISkillConditionChecker> CreateConditions(string conditionText, BattleCardBase owner)
	{
		var list = new List<ISkillConditionChecker>();
		// The text is split the same way as in Setup, and a null text gives an empty list.
		foreach (var clause in (conditionText ?? string.Empty).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
		{
			// "none" is skipped wherever it appears, so a text of just "none" gives an empty list.
			if (clause.Trim() == "none")
			{
				continue;
			}
			var match = ClauseRegex.Match(clause);
			if (!match.Success)
			{
				throw new FormatException("skill condition clause: " + clause);
			}
			string key = match.Groups[1].Value;
			string op = match.Groups[2].Value;
			string value = match.Groups[3].Value;
			switch (key)
			{
				case "evolved":
					list.Add(new SkillConditionEvolved(owner, value));
					break;
				case "half_life":
					// half_life receives only its value; the owner card and the operator are not
					// passed on.
					list.Add(new SkillConditionHalfLife(value));
					break;
				default:
					// Any other key becomes a count condition and is not checked against the known
					// names here. Its value must be an integer, or int.Parse throws.
					list.Add(new SkillConditionCount(owner, key, op, int.Parse(value)));
					break;
			}
		}
		return list;
	}

	/// <summary>
	/// A skill's preprocesses from its preprocess text ("none", "necromance=N", "period=turn").
	/// </summary>
	public static List<ISkillPreprocess> CreatePreprocesses(string preprocessText)
	{
		var list = new List<ISkillPreprocess>();
		foreach (var clause in (preprocessText ?? string.Empty).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
		{
			var match = ClauseRegex.Match(clause);
			// Unlike the other two parsers, a clause that fails the regex is skipped silently, so
			// a bare "necromance" is ignored. Only a well-formed clause with an unknown key
			// throws.
			if (clause.Trim() == "none" || !match.Success)
			{
				continue;
			}
			switch (match.Groups[1].Value)
			{
				case "necromance":
					// The value after "necromance" must be an integer, or int.Parse throws.
					list.Add(new SkillPreprocessNecromance(int.Parse(match.Groups[3].Value)));
					break;
				case "period":
					// The value is not read here, so "period=turn" and any other period value
					// build the same preprocess.
					list.Add(new SkillPreprocessInPlayPeriodOfTime());
					break;
				default:
					throw new FormatException("skill preprocess: " + clause);
			}
		}
		return list;
	}
}
