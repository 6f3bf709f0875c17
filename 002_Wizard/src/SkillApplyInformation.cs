/*
 * Tracks what skills have given one card. Keyword abilities are counters, so an ability holds
 * while its count is above zero. Valued effects are lists with one entry per grant, read back as a
 * sum, a minimum, a count or the latest entry. Give and Deprive each change one grant and return a
 * visual effect: usually a start effect only on the first grant, a stop effect only when the last
 * one goes, and a null effect otherwise. Reset drops everything, and CopyFrom copies another
 * instance's state.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The abilities that skills have given a card, as counters: a card has an ability while at
/// least one skill gives it. Give raises the count, Deprive lowers it, ForceDeprive clears it
/// (the card lost its skills). Each returns the presentation of the change.
/// </summary>
public class SkillApplyInformation
{
	private readonly BattleCardBase _card;

	private int _rushCount;
	private int _sneakCount;
	private int _drainCount;
	private int _attackByLifeCount;
	private int _guardCount;
	private int _quickCount;
	private int _killerCount;
	private int _cantPlayCount;
	private int _dontConsumeNecromanceCount;
	private int _ignoreGuardCount;
	private readonly List<int> _attackCountList = new List<int>();
	private readonly List<string> _shieldList = new List<string>();
	private readonly List<int> _damageCutList = new List<int>();
	private readonly List<int> _damageMaxClippingList = new List<int>();
	private readonly List<string> _cantActivateFanfareList = new List<string>();
	private readonly List<string> _reflectionList = new List<string>();
	private readonly List<KeyValuePair<CardBasePrm.ClanType, CardBasePrm.TribeType>> _affiliationList = new List<KeyValuePair<CardBasePrm.ClanType, CardBasePrm.TribeType>>();

	public SkillApplyInformation(BattleCardBase card)
	{
		_card = card;
		NotBeAttackedInfoList = new List<SkillBase>();
		NotConsumEpModifierInfoList = new List<NotConsumEpModifierInfo>();
		AttachedSkillsInfo = new AttachedSkillInformation();
	}

	/// <summary>
	/// Falls back to a null creator when the card has none, so Give and Deprive never need to check
	/// for one.
	/// </summary>
	private ICardVfxCreator VfxCreator { get { return _card.CardVfxCreator ?? NullCardVfxCreator.GetInstance(); } }

	#region State
	public bool IsRush { get { return _rushCount > 0; } }
	public bool IsSneak { get { return _sneakCount > 0; } }
	public bool IsDrain { get { return _drainCount > 0; } }
	public bool IsAttackByLife { get { return _attackByLifeCount > 0; } }
	public bool IsGuard { get { return _guardCount > 0; } }
	public bool IsQuick { get { return _quickCount > 0; } }
	public bool IsKiller { get { return _killerCount > 0; } }
	public bool IsCantPlay { get { return _cantPlayCount > 0; } }
	public bool IsDontConsumeNecromance { get { return _dontConsumeNecromanceCount > 0; } }
	public bool IsIgnoreGuard { get { return _ignoreGuardCount > 0; } }

	/// <summary>
	/// Attacks per turn added by skills.
	/// </summary>
	public int AddAttackCount { get { return _attackCountList.Sum(); } }

	/// <summary>
	/// Shields against all damage.
	/// </summary>
	public int ShieldAllCount { get { return _shieldList.Count(s => s == "all"); } }

	/// <summary>
	/// Shields against skill damage only.
	/// </summary>
	public int ShieldSkillCount { get { return _shieldList.Count(s => s == "skill"); } }

	/// <summary>
	/// Cuts from all grants add up; cuts of 1 and 2 give 3.
	/// </summary>
	public int DamageCutAmount { get { return _damageCutList.Sum(); } }

	/// <summary>
	/// The most damage one hit may do (int.MaxValue when unlimited).
	/// </summary>
	public int DamageMaxClipping { get { return _damageMaxClippingList.Count == 0 ? int.MaxValue : _damageMaxClippingList.Min(); } }

	public bool IsCantActivateFanfare(string type)
	{
		// An "all" entry blocks every fanfare type.
		return _cantActivateFanfareList.Contains(type) || _cantActivateFanfareList.Contains("all");
	}

	public bool HasAffiliationChange { get { return _affiliationList.Count > 0; } }
	/// <summary>
	/// The latest grant decides. Last() throws on an empty list, so read these only when
	/// HasAffiliationChange is true.
	/// </summary>
	public CardBasePrm.ClanType ChangedClan { get { return _affiliationList.Last().Key; } }
	public CardBasePrm.TribeType ChangedTribe { get { return _affiliationList.Last().Value; } }

	public List<SkillBase> NotBeAttackedInfoList { get; private set; }
	public List<NotConsumEpModifierInfo> NotConsumEpModifierInfoList { get; private set; }
	public AttachedSkillInformation AttachedSkillsInfo { get; private set; }

	/// <summary>
	/// Skills that make the leader count as at half life or less.
	/// </summary>
	public int ForceBerserkCount { get; set; }
	#endregion

	#region Keywords
	public VfxBase GiveGuard()
	{
		_guardCount++;
		// Counting lets overlapping grants stack. Two grants play the start effect only once, and
		// guard stays until both are deprived.
		return _guardCount == 1 ? VfxCreator.CreateGuardStart() : NullVfx.GetInstance();
	}

	public VfxBase DepriveGuard()
	{
		// At zero this returns a null effect and never lets the count go below zero.
		if (_guardCount <= 0)
		{
			return NullVfx.GetInstance();
		}
		_guardCount--;
		return _guardCount == 0 ? VfxCreator.CreateGuardStop() : NullVfx.GetInstance();
	}

	public VfxBase ForceDepriveGuard()
	{
		// Clears every grant at once and plays the stop effect only if the card had guard.
		bool had = _guardCount > 0;
		_guardCount = 0;
		return had ? VfxCreator.CreateGuardStop() : NullVfx.GetInstance();
	}

	public VfxBase GiveQuick()
	{
		_quickCount++;
		// Unlike the other keywords, every grant plays this effect. It passes whether the card
		// still has attacks left, and the card's IsCantAttackClass.
		return VfxCreator.CreateQuick(_card.AttackableCount > 0, _card.IsCantAttackClass);
	}

	public VfxBase DepriveQuick()
	{
		// Removing quick plays no effect; the count simply drops, and never below zero.
		if (_quickCount > 0)
		{
			_quickCount--;
		}
		return NullVfx.GetInstance();
	}

	public VfxBase ForceDepriveQuick()
	{
		_quickCount = 0;
		return NullVfx.GetInstance();
	}

	public VfxBase GiveKiller()
	{
		_killerCount++;
		return _killerCount == 1 ? VfxCreator.CreateKillerStart() : NullVfx.GetInstance();
	}

	public VfxBase DepriveKiller()
	{
		if (_killerCount <= 0)
		{
			return NullVfx.GetInstance();
		}
		_killerCount--;
		return _killerCount == 0 ? VfxCreator.CreateKillerStop() : NullVfx.GetInstance();
	}

	public VfxBase ForceDepriveKiller()
	{
		bool had = _killerCount > 0;
		_killerCount = 0;
		return had ? VfxCreator.CreateKillerStop() : NullVfx.GetInstance();
	}

	public VfxBase GiveRush()
	{
		_rushCount++;
		// Uses the quick effect, with true as its second argument in place of the card's
		// IsCantAttackClass.
		return VfxCreator.CreateQuick(_card.AttackableCount > 0, true);
	}

	public VfxBase DepriveRush()
	{
		if (_rushCount > 0)
		{
			_rushCount--;
		}
		return NullVfx.GetInstance();
	}

	public VfxBase ForceDepriveRush()
	{
		_rushCount = 0;
		return NullVfx.GetInstance();
	}

	public VfxBase GiveSneak()
	{
		_sneakCount++;
		return _sneakCount == 1 ? VfxCreator.CreateSneakStart() : NullVfx.GetInstance();
	}

	public VfxBase DepriveSneak()
	{
		if (_sneakCount <= 0)
		{
			return NullVfx.GetInstance();
		}
		_sneakCount--;
		return _sneakCount == 0 ? VfxCreator.CreateSneakStop() : NullVfx.GetInstance();
	}

	public VfxBase FourceDepriveSneak()
	{
		// Clears all sneak grants and plays the stop effect only if the card had sneak.
		bool had = _sneakCount > 0;
		_sneakCount = 0;
		return had ? VfxCreator.CreateSneakStop() : NullVfx.GetInstance();
	}

	public VfxBase GiveDrain()
	{
		_drainCount++;
		return _drainCount == 1 ? VfxCreator.CreateDrainStart() : NullVfx.GetInstance();
	}

	public VfxBase DepriveDrain()
	{
		if (_drainCount <= 0)
		{
			return NullVfx.GetInstance();
		}
		_drainCount--;
		return _drainCount == 0 ? VfxCreator.CreateDrainStop() : NullVfx.GetInstance();
	}

	public VfxBase FourceDepriveDrain()
	{
		bool had = _drainCount > 0;
		_drainCount = 0;
		return had ? VfxCreator.CreateDrainStop() : NullVfx.GetInstance();
	}

	public VfxBase GiveShield(string type)
	{
		_shieldList.Add(type);
		// The protection effect starts on the first shield of any type, so a skill shield added
		// beside an all shield plays nothing.
		return _shieldList.Count == 1 ? VfxCreator.CreateProtectionStart(ProtectionColorType.MultiInvalid) : NullVfx.GetInstance();
	}

	public VfxBase DepriveShield(string type)
	{
		// Removes one entry of that type; the stop effect plays only when no shield of any type
		// remains.
		if (!_shieldList.Remove(type))
		{
			return NullVfx.GetInstance();
		}
		return _shieldList.Count == 0 ? VfxCreator.CreateProtectionStop() : NullVfx.GetInstance();
	}

	public VfxBase FourceDepriveShield(string type)
	{
		// Removes every entry of that type. If a shield of another type is left, no stop effect
		// plays.
		bool had = _shieldList.RemoveAll(s => s == type) > 0;
		return had && _shieldList.Count == 0 ? VfxCreator.CreateProtectionStop() : NullVfx.GetInstance();
	}

	/// <summary>
	/// Uses up one shield that stops this damage; false when none does.
	/// </summary>
	public bool ConsumeShield(bool isSkillDamage)
	{
		// Checked first, so an all shield answers for both kinds of damage; a skill shield answers
		// only when isSkillDamage is true.
		if (_shieldList.Contains("all"))
		{
			return true;
		}
		return isSkillDamage && _shieldList.Contains("skill");
	}
	#endregion

	#region Attack and damage
	public VfxBase GiveAttackByLife()
	{
		_attackByLifeCount++;
		return NullVfx.GetInstance();
	}

	public VfxBase DepriveAttackByLife()
	{
		if (_attackByLifeCount > 0)
		{
			_attackByLifeCount--;
		}
		return NullVfx.GetInstance();
	}

	public VfxBase FourceDepriveAttackByLife()
	{
		_attackByLifeCount = 0;
		return NullVfx.GetInstance();
	}

	/// <summary>
	/// Adds attacks per turn; the card may use them this turn too.
	/// </summary>
	public VfxBase GiveAttackCount(int add)
	{
		_attackCountList.Add(add);
		// The card's attackable count rises at once. For example, one attack left plus a grant of
		// 1 gives two this turn.
		_card.AddAttackableCount(add);
		return NullVfx.GetInstance();
	}

	public VfxBase DepriveAttackCount(int add)
	{
		// The card's count is lowered only when a matching grant was found, which keeps it in step
		// with the list.
		if (_attackCountList.Remove(add))
		{
			_card.AddAttackableCount(-add);
		}
		return NullVfx.GetInstance();
	}

	public VfxBase ForceDepriveAttackCount()
	{
		// Subtracted before Clear, since the sum of an empty list is zero.
		_card.AddAttackableCount(-_attackCountList.Sum());
		_attackCountList.Clear();
		return NullVfx.GetInstance();
	}

	public VfxBase GiveDamageCut(int amount)
	{
		_damageCutList.Add(amount);
		return NullVfx.GetInstance();
	}

	public VfxBase DepriveDamageCut(int amount)
	{
		// Removes one equal entry; an amount that was never granted changes nothing.
		_damageCutList.Remove(amount);
		return NullVfx.GetInstance();
	}

	public VfxBase FourceDepriveDamageCut()
	{
		_damageCutList.Clear();
		return NullVfx.GetInstance();
	}

	public VfxBase GiveDamageMaxClipping(int max)
	{
		_damageMaxClippingList.Add(max);
		return NullVfx.GetInstance();
	}

	public VfxBase DepriveDamageMaxClipping(int max)
	{
		_damageMaxClippingList.Remove(max);
		return NullVfx.GetInstance();
	}

	public VfxBase ForceDepriveDamageMaxClipping()
	{
		_damageMaxClippingList.Clear();
		return NullVfx.GetInstance();
	}

	public VfxBase GiveReflection(string target)
	{
		_reflectionList.Add(target);
		// Like shields, the reflection effect starts on the first target and stops when the last
		// one is gone, whatever the targets are.
		return _reflectionList.Count == 1 ? VfxCreator.CreateReflectionStart() : NullVfx.GetInstance();
	}

	public VfxBase DepriveReflection(string target)
	{
		if (!_reflectionList.Remove(target))
		{
			return NullVfx.GetInstance();
		}
		return _reflectionList.Count == 0 ? VfxCreator.CreateReflectionStop() : NullVfx.GetInstance();
	}

	public VfxBase ForceDepriveReflection()
	{
		bool had = _reflectionList.Count > 0;
		_reflectionList.Clear();
		return had ? VfxCreator.CreateReflectionStop() : NullVfx.GetInstance();
	}
	#endregion

	#region Play and evolve
	public VfxBase GiveCantPlay()
	{
		_cantPlayCount++;
		return NullVfx.GetInstance();
	}

	public VfxBase DepriveCantPlay()
	{
		if (_cantPlayCount > 0)
		{
			_cantPlayCount--;
		}
		return NullVfx.GetInstance();
	}

	public VfxBase GiveCantActivateFanfare(string type)
	{
		_cantActivateFanfareList.Add(type);
		return NullVfx.GetInstance();
	}

	public VfxBase DepriveCantActivateFanfare(string type)
	{
		// Removes one entry, so a type granted twice stays blocked until both grants are removed.
		_cantActivateFanfareList.Remove(type);
		return NullVfx.GetInstance();
	}

	public VfxBase ForceDepriveCantActivateFanfare(string type)
	{
		_cantActivateFanfareList.RemoveAll(t => t == type);
		return NullVfx.GetInstance();
	}

	public VfxBase GiveNotConsumEpModifier(NotConsumEpModifierInfo info)
	{
		NotConsumEpModifierInfoList.Add(info);
		return NullVfx.GetInstance();
	}

	public VfxBase DepriveNotConsumEpModifier(NotConsumEpModifierInfo info)
	{
		// Removes one equal info; an info that was never given changes nothing.
		NotConsumEpModifierInfoList.Remove(info);
		return NullVfx.GetInstance();
	}

	public VfxBase ForceDepriveNotConsumEpModifier()
	{
		NotConsumEpModifierInfoList.Clear();
		return NullVfx.GetInstance();
	}

	public VfxBase GiveDontConsumeNecromance()
	{
		_dontConsumeNecromanceCount++;
		return NullVfx.GetInstance();
	}

	public VfxBase DepriveDontConsumeNecromance()
	{
		if (_dontConsumeNecromanceCount > 0)
		{
			_dontConsumeNecromanceCount--;
		}
		return NullVfx.GetInstance();
	}

	public VfxBase ForceDepriveDontConsumeNecromance()
	{
		_dontConsumeNecromanceCount = 0;
		return NullVfx.GetInstance();
	}

	public VfxBase GiveChangeAffiliation(CardBasePrm.ClanType clan, CardBasePrm.TribeType tribe)
	{
		_affiliationList.Add(new KeyValuePair<CardBasePrm.ClanType, CardBasePrm.TribeType>(clan, tribe));
		// Passes the card's Clan and Tribe as read after the list has changed.
		return VfxCreator.CreateChangeAffiliation(_card, _card.Clan, _card.Tribe);
	}

	public VfxBase DepriveChangeAffiliation(CardBasePrm.ClanType clan, CardBasePrm.TribeType tribe)
	{
		// Takes the most recent matching grant, so an earlier identical grant stays in place.
		int index = _affiliationList.FindLastIndex(p => p.Key == clan && p.Value == tribe);
		if (index < 0)
		{
			return NullVfx.GetInstance();
		}
		_affiliationList.RemoveAt(index);
		return VfxCreator.CreateChangeAffiliation(_card, _card.Clan, _card.Tribe);
	}

	public VfxBase ForceDepriveChangeAffiliation()
	{
		// With no change recorded, nothing is cleared and no effect plays.
		if (_affiliationList.Count == 0)
		{
			return NullVfx.GetInstance();
		}
		_affiliationList.Clear();
		return VfxCreator.CreateChangeAffiliation(_card, _card.Clan, _card.Tribe);
	}
	#endregion

	/// <summary>
	/// Shows again the lasting effects of what the card has (after a recovery rebuilt its view).
	/// </summary>
	public VfxBase AllSkillEffectRestart()
	{
		// Plays start effects in parallel for each ability that has one and that the card still
		// holds. Quick, rush and affiliation are not replayed.
		var vfx = ParallelVfxPlayer.Create();
		if (IsGuard)
		{
			vfx.Register(VfxCreator.CreateGuardStart());
		}
		if (IsKiller)
		{
			vfx.Register(VfxCreator.CreateKillerStart());
		}
		if (IsSneak)
		{
			vfx.Register(VfxCreator.CreateSneakStart());
		}
		if (IsDrain)
		{
			vfx.Register(VfxCreator.CreateDrainStart());
		}
		if (_shieldList.Count > 0)
		{
			vfx.Register(VfxCreator.CreateProtectionStart(ProtectionColorType.MultiInvalid));
		}
		if (_reflectionList.Count > 0)
		{
			vfx.Register(VfxCreator.CreateReflectionStart());
		}
		return vfx;
	}

	/// <summary>
	/// Drops everything (the card left play or went back to its printed state).
	/// </summary>
	public void Reset()
	{
		_rushCount = _sneakCount = _drainCount = _attackByLifeCount = _guardCount = _quickCount = _killerCount = 0;
		_cantPlayCount = _dontConsumeNecromanceCount = _ignoreGuardCount = 0;
		_attackCountList.Clear();
		_shieldList.Clear();
		_damageCutList.Clear();
		_damageMaxClippingList.Clear();
		_cantActivateFanfareList.Clear();
		_reflectionList.Clear();
		_affiliationList.Clear();
		NotBeAttackedInfoList.Clear();
		NotConsumEpModifierInfoList.Clear();
		// A new instance replaces the old one, so references taken earlier keep the old lists.
		AttachedSkillsInfo = new AttachedSkillInformation();
		ForceBerserkCount = 0;
	}

	/// <summary>
	/// A copy for a simulated card.
	/// </summary>
	public void CopyFrom(SkillApplyInformation source)
	{
		_rushCount = source._rushCount;
		_sneakCount = source._sneakCount;
		_drainCount = source._drainCount;
		_attackByLifeCount = source._attackByLifeCount;
		_guardCount = source._guardCount;
		_quickCount = source._quickCount;
		_killerCount = source._killerCount;
		_cantPlayCount = source._cantPlayCount;
		_dontConsumeNecromanceCount = source._dontConsumeNecromanceCount;
		_ignoreGuardCount = source._ignoreGuardCount;
		_attackCountList.Clear();
		// Entries are copied into this instance's own lists, so later changes on either side don't
		// reach the other. Object entries are shared.
		_attackCountList.AddRange(source._attackCountList);
		_shieldList.Clear();
		_shieldList.AddRange(source._shieldList);
		_damageCutList.Clear();
		_damageCutList.AddRange(source._damageCutList);
		_damageMaxClippingList.Clear();
		_damageMaxClippingList.AddRange(source._damageMaxClippingList);
		_cantActivateFanfareList.Clear();
		_cantActivateFanfareList.AddRange(source._cantActivateFanfareList);
		_reflectionList.Clear();
		_reflectionList.AddRange(source._reflectionList);
		_affiliationList.Clear();
		_affiliationList.AddRange(source._affiliationList);
		NotBeAttackedInfoList.Clear();
		NotBeAttackedInfoList.AddRange(source.NotBeAttackedInfoList);
		NotConsumEpModifierInfoList.Clear();
		NotConsumEpModifierInfoList.AddRange(source.NotConsumEpModifierInfoList);
		ForceBerserkCount = source.ForceBerserkCount;
	}
}
