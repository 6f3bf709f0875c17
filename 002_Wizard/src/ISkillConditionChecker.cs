using Wizard;

/// <summary>
/// A condition a skill needs to activate, read from the owner's side first.
/// </summary>
public interface ISkillConditionChecker
{
	bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option);

	/// <summary>
	/// The same test made before the card is played, for the hand's play hints.
	/// </summary>
	bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option);
}
