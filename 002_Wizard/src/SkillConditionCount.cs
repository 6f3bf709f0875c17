/*
 * Checks a numeric condition on the battle state. Count picks the value named by the condition
 * key, and the comparison built from the operator tests that value against a number fixed at
 * construction. The same check runs both before play and during play.
 */
using System;
using System.Linq;
using Wizard;
using Wizard.Battle;

/// <summary>
/// Compares a count of the owner's side with a number: "self_inplay_count>=2",
/// "self_cemetery_count>=4", "self_pp_total>=7", "self_play_count>=2", "owner_charge_count>=3",
/// "opponent_inplay_count>=1".
/// </summary>
public class SkillConditionCount : ISkillConditionChecker
{
	private readonly BattleCardBase _ownerCard;
	private readonly string _name;
	private readonly Func<int, int, bool> _compare;
	private readonly int _value;

	public SkillConditionCount(BattleCardBase ownerCard, string name, string op, int value)
	{
		_ownerCard = ownerCard;
		_name = name;
		_compare = SkillCompareFuncCreator.Create(op);
		_value = value;
	}

	public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option)
	{
		// The counted value is always the left operand and the fixed number the right, as in
		// _compare(count, _value).
		return _compare(Count(playerInfoPair), _value);
	}

	public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option)
	{
		return IsRight(playerInfoPair, option);
	}

	private int Count(BattlePlayerReadOnlyInfoPair pair)
	{
		// In-play and hand counts come from the pair that is passed in. Cemetery, play count and
		// PP total come from the owner card's own player, and the charge count, attack and life
		// come from the owner card itself.
		var self = _ownerCard.SelfBattlePlayer;
		switch (_name)
		{
			case SkillOptionValue.Variable.SELF_INPLAY_COUNT:
				return pair.ReadOnlySelf.SkillInfoInPlayCards.Count();
			case SkillOptionValue.Variable.OPPONENT_INPLAY_COUNT:
				return pair.ReadOnlyOpponent.SkillInfoInPlayCards.Count();
			case SkillOptionValue.Variable.SELF_HAND_COUNT:
				return pair.ReadOnlySelf.SkillInfoHandCards.Count();
			case SkillOptionValue.Variable.SELF_CEMETERY_COUNT:
				return self.Cemetery;
			case SkillOptionValue.Variable.SELF_PLAY_COUNT:
				return self.TurnPlayCardCount;
			case SkillOptionValue.Variable.SELF_PP_TOTAL:
				return self.PpTotal;
			case SkillOptionValue.Variable.OWNER_CHARGE_COUNT:
				return _ownerCard.SpellChargeCount;
			case SkillOptionValue.Variable.OWNER_ATK:
				return _ownerCard.Atk;
			case SkillOptionValue.Variable.OWNER_LIFE:
				return _ownerCard.Life;
			// An unrecognized key counts as zero instead of throwing, so a misspelled key is
			// compared as 0, and "x>=1" then always fails.
			default:
				return 0;
		}
	}
}
