/*
 * Yields exactly one player, the pair's read-only self, read only when the sequence is enumerated.
 */
using System.Collections.Generic;
using Wizard;

/// <summary>
/// The owner's side.
/// </summary>
public class SelfBattlePlayerFilter : ISkillBattlePlayerFilter
{
	public IEnumerable<IBattlePlayerReadOnlyInfo> Filtering(BattlePlayerReadOnlyInfoPair pair)
	{
		yield return pair.ReadOnlySelf;
	}
}
