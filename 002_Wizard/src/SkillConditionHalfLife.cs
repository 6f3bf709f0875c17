/*
 * Checks the life of the card that owns the skill against a fixed threshold, and treats forced
 * berserk as low life.
 */
using Wizard;
using Wizard.Battle;

public class SkillConditionHalfLife : ISkillConditionChecker 
{
	public SkillConditionHalfLife(string flg) 
	{
		// Only the exact string "true" selects the low-life check.
		IsConditionLesserHalfLife = flg == "true";
	}
	
	public bool IsConditionLesserHalfLife { get; private set; } 
	
	public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option)
	{
		IReadOnlyBattleCardInfo card = playerInfoPair.ReadOnlySelf.SkillInfoClass;
		// With the flag set, passes if forced berserk or life is 10 or less. Otherwise it passes
		// only when neither holds, for example life 11 without berserk.
		return
			IsConditionLesserHalfLife ? 
			card.IsForceBerserk || IsHalfLife(card.Life) :
			!card.IsForceBerserk && !IsHalfLife(card.Life);
	}

	public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option)
	{
		return IsRight(playerInfoPair, option);
	}

	public static bool IsHalfLife(int life) 
	{
		// Life 10 counts as half life, and 11 does not.
		return life <= 10;
	}
}
