/*
 * A condition that passes when the owner card's evolution state matches the flag given at
 * construction, both before and during play.
 */
using System;
using System.Linq;
using Wizard;
using Wizard.Battle;

/// <summary>
/// The owner card is evolved ("true") or not ("false").
/// </summary>
public class SkillConditionEvolved : ISkillConditionChecker
{
	private readonly BattleCardBase _ownerCard;
	private readonly bool _isEvolved;

	public SkillConditionEvolved(BattleCardBase ownerCard, string flg)
	{
		_ownerCard = ownerCard;
		// Any text other than "false" means evolved, so "true", an empty string or any other value
		// all require the card to be evolved.
		_isEvolved = flg != "false";
	}

	public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option)
	{
		return _ownerCard.IsEvolution == _isEvolved;
	}

	public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option)
	{
		return IsRight(playerInfoPair, option);
	}
}
