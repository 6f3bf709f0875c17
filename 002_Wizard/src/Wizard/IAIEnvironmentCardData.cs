/*
 * Per-card battle state that AI simulation reads. It holds keyword and status flags, shield
 * counts, the damage cut, stats, ids, tribe and clan. It also links to the player data of the
 * card's own side and of the opponent, so card-level checks can reach player-level values such as
 * PP.
 */
using System;

namespace Wizard
{
    public interface IAIEnvironmentCardData
    {
        BattleCardBase CardBase { get; }

        bool IsPlayer { get; }

        bool IsAlly { get; }

        bool IsFirstTurn { get; }

        bool IsSelfTurn { get; }

        bool IsGuard { get; }

        bool IsDrain { get; }

        bool IsKiller { get; }

        bool IsAllShield { get; }

        bool IsSkillShield { get; }

        bool IsQuick { get; }

        bool IsSneak { get; }

        bool IsAttackByLife { get; }

        bool IsCantAttackClass { get; }

        bool IsCantAttack { get; }

        /// 攻撃されるかどうか
        bool CanBeFocusedAttack { get; }

        bool IsClass { get; }

        bool IsUnit { get; }

        bool IsSpell { get; }

        bool IsField { get; }

        bool IsChantField { get; }

        bool IsEvolution { get; }

        bool IsOnField { get; }

        bool Attackable { get; }

        int Index { get; }

        int BaseId { get; }

        int SpellChargeCount { get; }

        int ChantCount { get; }

        /// <summary>
        /// Paired with IsAllShield and IsSkillShield, which are separate flags from these counts.
        /// </summary>
        int ShieldAllCount { get; }

        int ShieldSkillCount { get; }

        int AttackableCount { get; }

        int damageCutAmount { get; }

        bool IsSkillLosed { get; }

        CardBasePrm.TribeType Tribe { get; }

        CardBasePrm.ClanType Clan { get; }

        /// <summary>
        /// Together with OpponentBattlePlayerData, this lets code go from a card to both players.
        /// </summary>
        IAIEnvironmentPlayerData SelfBattlePlayerData { get; }

        IAIEnvironmentPlayerData OpponentBattlePlayerData { get; }

        int Atk { get; }

        int Life { get; }
    }
}
