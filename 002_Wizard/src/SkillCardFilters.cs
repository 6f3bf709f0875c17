/*
 * Card filters for skills: each class implements ISkillCardFilter, taking a sequence of battle
 * cards and a SkillOptionValue and returning the cards that pass one test. Most return lazy LINQ
 * queries or iterator blocks, so the card tests run only when the caller enumerates the result.
 * The parameter filters store an option key and an operator string. SkillCompareFuncCreator turns
 * the operator into a comparison once, and the key is resolved through option.ParseInt on each
 * Filtering call. Each filter takes and returns the same card sequence type, so the output of one
 * can be passed into another.
 */
using System;
using System.Linq;
using Wizard;
using System.Collections.Generic;
using Wizard.Battle;

/// <summary>
/// Ignores both arguments and returns an empty sequence, so anything that consumes its result sees
/// no cards.
/// </summary>
public class SkillNullFilter : ISkillCardFilter
{
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		return Enumerable.Empty<IReadOnlyBattleCardInfo> ();
	}
}

/// <summary>
/// Keeps cards whose current Tribe equals the tribe fixed at construction.
/// </summary>
public class SkillTribeFilter : ISkillCardFilter 
{
	public readonly CardBasePrm.TribeType _type;
	public SkillTribeFilter(CardBasePrm.TribeType type)
	{
		_type = type;
	}
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		return cards.Where (c => c.Tribe == _type);
	}
}

/// <summary>
/// Tests each card's BaseParameter.Cost, not its current Cost, against a number read from the
/// option.
/// </summary>
public class SkillParameterBaseCostFilter : ISkillCardFilter 
{
	private readonly string _parameterText;
	private readonly string _parameterOptionText;
	private readonly Func<int, int, bool> _compareFunc;

	/// <summary>
	/// The operator is converted to a comparison once, here, while parameterText stays a key that
	/// is looked up on every Filtering call.
	/// </summary>
	public SkillParameterBaseCostFilter(string parameterText, string op)
	{
		_parameterOptionText = op;
		_parameterText = parameterText;
		_compareFunc = SkillCompareFuncCreator.Create (op);
	}

	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		// Resolved eagerly, before the lazy Where is built, so one threshold applies to the whole
		// result. The comparison is called as compare(cardValue, optionValue): if the option
		// yields 3 and a card's base cost is 2, the call is compare(2, 3).
		var value = option.ParseInt (_parameterText);
		return cards.Where(c => _compareFunc(c.BaseParameter.Cost, value));
	}
					
	/// <summary>
	/// Returns the option key exactly as it was passed to the constructor.
	/// </summary>
	public string GetParameterText() 
	{
		return _parameterText;
	}
	
	/// <summary>
	/// Returns the operator string exactly as it was passed to the constructor.
	/// </summary>
	public string GetParameterOptionText()
	{
		return _parameterOptionText;
	}
}

/// <summary>
/// Same shape as the base-cost filter, but reads c.Cost, the card's current cost.
/// </summary>
public class SkillParameterCostFilter : ISkillCardFilter 
{
	private readonly string _parameterText;
	private readonly string m_parameterOptionText;
	private readonly Func<int, int, bool> _compareFunc;

	public SkillParameterCostFilter(string parameterText, string op)
	{
		m_parameterOptionText = op;
		_parameterText = parameterText;
		_compareFunc = SkillCompareFuncCreator.Create (op);
	}

	/// <summary>
	/// The threshold is read from the option once per call. Each card is then tested as
	/// compare(c.Cost, value).
	/// </summary>
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		var value = option.ParseInt (_parameterText);
		return cards.Where(c => _compareFunc(c.Cost, value));
	}
					
	public string GetParameterText() 
	{
		return _parameterText;
	}
	
	public string GetParameterOptionText()
	{
		return m_parameterOptionText;
	}
}

/// <summary>
/// Tests BaseParameter.Atk, the card's unmodified attack, with the card value as the first argument
/// to the comparison.
/// </summary>
public class SkillParameterBaseOffenseFilter : ISkillCardFilter 
{
	private readonly string _parameterText;
	private readonly string _parameterOptionText;
	private readonly Func<int, int, bool> _compareFunc;

	public SkillParameterBaseOffenseFilter(string parameterText, string op)
	{
		_parameterOptionText = op;
		_parameterText = parameterText;
		_compareFunc = SkillCompareFuncCreator.Create (op);
	}

	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		var value = option.ParseInt (_parameterText);
		return cards.Where(c => _compareFunc(c.BaseParameter.Atk, value));
	}
					
	public string GetParameterText() 
	{
		return _parameterText;
	}
	
	public string GetParameterOptionText()
	{
		return _parameterOptionText;
	}
}

// 강화된 공격력 체크에 사용합니다. 
public class SkillParameterOffenseFilter : ISkillCardFilter 
{
	private readonly string _parameterText;
	private readonly string _parameterOptionText;
	private readonly Func<int, int, bool> _compareFunc;

	public SkillParameterOffenseFilter(string parameterText, string op)
	{
		_parameterOptionText = op;
		_parameterText = parameterText;
		_compareFunc = SkillCompareFuncCreator.Create (op);
	}

	/// <summary>
	/// Reads c.Atk. The base-offense filter reads BaseParameter.Atk instead.
	/// </summary>
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		var value = option.ParseInt (_parameterText);
		return cards.Where(c => _compareFunc(c.Atk, value));
	}
					
	public string GetParameterText() 
	{
		return _parameterText;
	}
	
	public string GetParameterOptionText()
	{
		return _parameterOptionText;
	}
}

/// <summary>
/// Tests BaseParameter.Life. Unlike the cost and attack filters, it does not keep the operator
/// string.
/// </summary>
public class SkillParameterBaseLifeFilter : ISkillCardFilter
{
	private readonly string _parameterText;
	private readonly Func<int, int, bool> _compareFunc;

	public SkillParameterBaseLifeFilter(string parameterText, string op)
	{
		_parameterText = parameterText;
		_compareFunc = SkillCompareFuncCreator.Create (op);
	}

	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		var value = option.ParseInt (_parameterText);
		return cards.Where(c => _compareFunc(c.BaseParameter.Life, value));
	}
}

/// <summary>
/// Tests the card's current Life, with the threshold read from the option on each call.
/// </summary>
public class SkillParameterLifeFilter : ISkillCardFilter 
{
	private readonly string _parameterText;
	private readonly Func<int, int, bool> _compareFunc;

	public SkillParameterLifeFilter(string parameterText, string op)
	{
		_parameterText = parameterText;
		_compareFunc = SkillCompareFuncCreator.Create (op);
	}

	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		int value = option.ParseInt (_parameterText);
		return cards.Where(c => _compareFunc(c.Life, value));
	}
}

/// <summary>
/// Matches on BaseParameter.BaseCardId, so every card that shares a base ID passes or fails alike.
/// </summary>
public class SkillParameterIdFilter : ISkillCardFilter
{
	private readonly string _parameterText;
	private readonly Func<int, int, bool> _compareFunc;
	private string _optionText = string.Empty;

	public SkillParameterIdFilter(string parameterText, string op)
	{
		_parameterText = parameterText;
		_compareFunc = SkillCompareFuncCreator.Create (op);
		_optionText = op;
	}

	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		var value = option.ParseInt (_parameterText);
		return cards.Where(c => _compareFunc(c.BaseParameter.BaseCardId, value));
	}

	/// <summary>
	/// Returns the option key string given to the constructor, not a parsed ID.
	/// </summary>
	public string GetFilterId()
	{
		return _parameterText;
	}

	/// <summary>
	/// Returns the operator string given to the constructor.
	/// </summary>
	public string GetOptionText() {
		return _optionText;
	}

}

/// <summary>
/// Only the exact, case-sensitive string "true" selects dead cards. Any other value, including
/// "True" or null, makes the filter keep cards whose IsDead is false.
/// </summary>
public class SkillParameterDestroyFilter : ISkillCardFilter
{
	private bool isDestroy = false;
	public SkillParameterDestroyFilter(string value)
	{
		isDestroy = value == "true" ? true : false;
	}

	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		return cards.Where (c => c.IsDead == isDestroy );
	}
}

/// <summary>
/// Unlike the option-based parameter filters, the threshold is an int fixed at construction, and
/// the SkillOptionValue argument is ignored.
/// </summary>
public class SkillParameterChantCountFilter : ISkillCardFilter 
{
	private readonly int parameter;
	private readonly Func<int,int,bool> _compareFunc;

	private string _optionText = string.Empty;
	
	public SkillParameterChantCountFilter(int parameter, string op)
	{
		this.parameter = parameter;
		this._compareFunc = SkillCompareFuncCreator.Create (op);
		this._optionText = op;
	}
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		// Each card is tested as compare(c.ChantCount, parameter).
		return cards.Where(c => _compareFunc(c.ChantCount,parameter));
	}

	
	public int GetParameter()
	{
		return parameter;
	}
	
	public string GetOptionText() 
	{
		return _optionText;
	}
}

/// <summary>
/// Counts attacks through AttackableCount, either against a fixed number or in a special pre_action
/// mode.
/// </summary>
public class SkillParameterAttackCountFilter : ISkillCardFilter
{
	private readonly int parameter;
	private readonly bool IsPreAction;
	private readonly Func<int,int,bool> _compareFunc;

	/// <summary>
	/// The value "pre_action" selects a fixed test, and op is not used. Any other value must parse
	/// as an int, or int.Parse throws here.
	/// </summary>
	public SkillParameterAttackCountFilter(string value, string op)
	{
		if(value == "pre_action")
		{
			IsPreAction = true;
		}
		else
		{
			parameter = int.Parse(value);
			this._compareFunc = SkillCompareFuncCreator.Create (op);
		}
	}
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		// In pre_action mode, a card passes when AttackableCount is below MaxAttackableCount: 1 of
		// 2 passes, 2 of 2 does not. Otherwise each card is tested as compare(AttackableCount,
		// parameter).
		return IsPreAction ? 
			cards.Where(c => c.AttackableCount < c.MaxAttackableCount) :
			cards.Where(c => _compareFunc(c.AttackableCount,parameter));
	}
}

public class SkillUnitFilter : ISkillCardFilter
{
	public SkillUnitFilter()
	{
	}
	
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		return cards.Where(IsUnit);
	}
	
	/// <summary>
	/// Public and static, so it can be passed as a method group, as Filtering does.
	/// </summary>
	public static bool IsUnit(IReadOnlyBattleCardInfo card)
	{
		return card.IsUnit;
	}
}

public class SkillClassFilter : ISkillCardFilter 
{
	public SkillClassFilter()
	{
	}
	
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		// Keeps cards whose IsClass flag is set.
		return cards.Where(c => c.IsClass);
	}
}

public class SkillFieldFilter : ISkillCardFilter
{
	public SkillFieldFilter()
	{
	}
	
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		// Keeps cards whose IsField flag is set.
		return cards.Where(c => c.IsField);
	}
}

public class SkillChantFieldFilter : ISkillCardFilter
{
	public SkillChantFieldFilter()
	{
	}
	
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		// Keeps cards whose IsChantField flag is set, without checking IsField.
		return cards.Where(c => c.IsChantField);
	}
}

public class SkillNotChantFieldFilter : ISkillCardFilter
{
	public SkillNotChantFieldFilter()
	{
	}

	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		// Both flags are checked, so a card that reports IsChantField without IsField is also
		// excluded.
		return cards.Where(c => c.IsField && ! c.IsChantField);
	}
}

public class SkillSpellFilter : ISkillCardFilter
{
	public SkillSpellFilter()
	{
	}
	
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		return cards.Where (c => c.IsSpell);
	}
}

public class SkillUnitAndClassFilter : ISkillCardFilter
{
	public SkillUnitAndClassFilter()
	{
	}

	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		// A card passes if either IsUnit or IsClass is true.
		return cards.Where (c => c.IsUnit || c.IsClass);
	}
}

public class SkillUnitAndAllFieldFilter : ISkillCardFilter
{
	public SkillUnitAndAllFieldFilter()
	{
	}
	
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		// A card passes if either IsUnit or IsField is true.
		return cards.Where (c => c.IsUnit || c.IsField);
	}
}

public class SkillEvolutionCardFilter : ISkillCardFilter
{
	public readonly bool _isEvolution;
	public SkillEvolutionCardFilter(bool isEvolution)
	{
		_isEvolution = isEvolution;
	}
	
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		// With true, keeps evolved cards. With false, keeps only cards that are not evolved.
		return cards.Where (c => c.IsEvolution == _isEvolution);
	}
}

public class SkillAbilitySpellChargeFilter: ISkillCardFilter
{
	private readonly string _parameterOptionText;
	
	public SkillAbilitySpellChargeFilter(string op)
	{
		this._parameterOptionText = op;
	}
	
	/// <summary>
	/// As an iterator, this method runs the operator switch only when enumeration starts. "=" keeps
	/// cards with spell charge, "!=" keeps cards without it, and any other operator yields nothing.
	/// </summary>
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		bool hasSpellCharge = true;
		switch (_parameterOptionText)
		{
			case "=":
			hasSpellCharge = true;
			break;
			case "!=":
			hasSpellCharge = false;
			break;
			default:
			yield break;
		}
		foreach (IReadOnlyBattleCardInfo card in cards)
		{
			if(card.HasSpellCharge == hasSpellCharge)
				yield return card;
		}
	}
	
	/// <summary>
	/// Returns the operator string given to the constructor.
	/// </summary>
	public string GetOptionParameter() 
	{
		return _parameterOptionText;
	}
}

public class SkillAbilitySneakFilter : ISkillCardFilter
{
	private readonly string _parameterText;
	private readonly string _parameterOptionText;
	
	public SkillAbilitySneakFilter(string op)
	{
		this._parameterOptionText = op;
	}
	
	/// <summary>
	/// The operator check sits inside the loop. An unknown operator ends the sequence at the first
	/// card, and an empty input yields nothing whatever the operator is.
	/// </summary>
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		foreach (IReadOnlyBattleCardInfo card in cards)
		{
			switch(_parameterOptionText)
			{
				case "=":
				if (card.IsSneak == true)
					yield return card;
				break;
				case "!=":
				if (card.IsSneak == false)
					yield return card;
				break;
				default:
				yield break;
			}
		}
		
	}
}

public class SkillAbilityGuardFilter : ISkillCardFilter
{
	public SkillAbilityGuardFilter()
	{
	}
	
	/// <summary>
	/// Keeps cards whose IsGuard is true, evaluated lazily as the caller enumerates.
	/// </summary>
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		foreach (IReadOnlyBattleCardInfo card in cards)
		{
			if (card.IsGuard == true)
				yield return card;
		}
	}
}

public class SkillAbilityWhiteRitualFilter : ISkillCardFilter
{
	public SkillAbilityWhiteRitualFilter()
	{
	}
	
	/// <summary>
	/// Yields the same cards as a SkillTribeFilter built with WHITE_RITUAL, but as an iterator
	/// block.
	/// </summary>
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		foreach (IReadOnlyBattleCardInfo card in cards)
		{
			if (card.Tribe == CardBasePrm.TribeType.WHITE_RITUAL)
				yield return card;
		}
	}
}

public class SkillAbilityDestroyWhiteRitualFilter : ISkillCardFilter
{
	public SkillAbilityDestroyWhiteRitualFilter()
	{
	}
	
	/// <summary>
	/// Keeps cards whose HasSkillDestroyWhiteRitual flag is true.
	/// </summary>
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		foreach (IReadOnlyBattleCardInfo card in cards)
		{
			if (card.HasSkillDestroyWhiteRitual == true)
				yield return card;
		}
	}
}

public class SkillSelectableCardFilter : ISkillCardFilter
{
	public SkillSelectableCardFilter()
	{
	}
	
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		// Drops cards whose CantBeFocusedSkill flag is set.
		return cards.Where (c => ! c.CantBeFocusedSkill);
	}
}

public class SkillUniqueBaseCardIDCardFilter : ISkillCardFilter
{
	public SkillUniqueBaseCardIDCardFilter()
	{
	}

	/// <summary>
	/// Keeps one card per BaseCardId, using BaseCardIDComp for the equality and hash checks that
	/// Distinct performs.
	/// </summary>
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		return cards.Distinct (new BaseCardIDComp());
	}
}

/// <summary>
/// Treats two cards as equal when their BaseParameter.BaseCardId values match, whatever their other
/// state.
/// </summary>
class BaseCardIDComp : EqualityComparer<IReadOnlyBattleCardInfo> 
{
	public BaseCardIDComp(){}
	
	public override bool Equals (IReadOnlyBattleCardInfo x, IReadOnlyBattleCardInfo y)
	{
		// The reference check comes first, so the same instance, or two null references, count as
		// equal before any property is read.
		if (ReferenceEquals (x, y)) 
		{
			return true;
		}
		if (x.BaseParameter.BaseCardId == y.BaseParameter.BaseCardId)
			return true;
		return false;
	}
	
	/// <summary>
	/// Uses the base card ID itself as the hash, so cards that Equals treats as the same always
	/// hash alike.
	/// </summary>
	public override int GetHashCode (IReadOnlyBattleCardInfo obj)
	{
		return obj.BaseParameter.BaseCardId;
	}
	
}

public class SkillAllCardFilter : ISkillCardFilter
{
	public SkillAllCardFilter ()
	{
	}
	
	public IEnumerable<IReadOnlyBattleCardInfo> Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
	{
		// Returns the input sequence object itself, with nothing filtered or copied.
		return cards;
	}
}
