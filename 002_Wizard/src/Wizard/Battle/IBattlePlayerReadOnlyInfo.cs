/*
 * Read-only view of one side of a battle that skill target filters query. It exposes whether the
 * side is the player, its class card, and its cards grouped by zone: in play, hand, deck,
 * cemetery, banished and others. It also gives the cards that skills destroyed, summoned or last
 * targeted.
 */
using System.Collections.Generic;
using Wizard.Battle;

/// <summary>
/// What skill target filters may read of one side of a battle.
/// </summary>
public interface IBattlePlayerReadOnlyInfo
{
	bool IsPlayer { get; }
	IReadOnlyBattleCardInfo SkillInfoClass { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoClassAndInPlayCards { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoInPlayCards { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoHandCards { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoDeckCards { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoCemeterys { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoBanishCards { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoNecromanceZoneCards { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoReturnCards { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoSkillDestroyedCards { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoSkillSummonedCards { get; }
	IEnumerable<IReadOnlyBattleCardInfo> SkillInfoLastTargets { get; }
}
