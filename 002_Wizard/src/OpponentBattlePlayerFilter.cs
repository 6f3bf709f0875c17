/*
 * Yields exactly one player, the pair's read-only opponent, read only when the sequence is
 * enumerated.
 */
using System.Collections.Generic;
using Wizard;

/// <summary>
/// The owner's opponent.
/// </summary>
public class OpponentBattlePlayerFilter : ISkillBattlePlayerFilter
{
	public IEnumerable<IBattlePlayerReadOnlyInfo> Filtering(BattlePlayerReadOnlyInfoPair pair)
	{
		yield return pair.ReadOnlyOpponent;
	}
}
