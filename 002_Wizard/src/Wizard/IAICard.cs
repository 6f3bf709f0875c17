/*
 * A read-only card view used by AI evaluation. It exposes the card's kind, side, ids, base and
 * evolved stats, chant and spell charge counts, keyword flags and evolution state. It also gives
 * the field, the attached play tags and the underlying battle card. Two query-driven methods, one
 * for blocking playout attacks and one for clash bonus scoring, take an AIParamQuery.
 */
using System.Collections.Generic;


namespace Wizard
{
    public interface IAICard
    {
        bool IsUnit { get; }

        bool IsSpell { get; }

        bool IsAmulet { get; }

        bool IsCountdownAmulet { get; }

        bool IsAlly { get; }

        int BaseId { get; }

        int CardIndex { get; }

        int Attack { get; }

        /// <summary>
        /// The evolved attack is kept apart from Attack, so formulas can read either value.
        /// </summary>
        int EvolutionAttack { get; }

        int Life { get; }

        int EvolutionLife { get; }

        int ChantCount { get; }

        int SpellChargeCount { get; }

        CardBasePrm.TribeType Tribe { get; }

        CardBasePrm.ClanType Clan { get; }

        bool IsSneak { get; }

        bool IsKiller { get; }

        bool IsDestroyWhenAttack { get; }

        bool IsGuard { get; }

        bool Attackable { get; }

        bool IsCantAttackClass { get; }

        /// <summary>
        /// 現在進化するかどうか
        /// すでにevolution属性がついててもfalseになる
        /// </summary>
        bool IsToEvolving { get; }

        /// <summary>
        /// すでにevolution属性がついてるか
        /// </summary>
        bool IsEvolution { get; }

        /// <summary>
        /// 最初のターンかどうか
        /// </summary>
        bool IsFirstTurn { get; }

        /// <summary>
        /// スキル除去状態か
        /// </summary>
        bool IsSkillLosed { get; }

        bool IsOnField { get; }

        /// <summary>
        /// Field-wide evaluations, such as damage and destroy scoring, are reached through this.
        /// </summary>
        IAIField Field { get; }

        /// <summary>
        /// 付与されているAIPlayTagを取得する
        /// </summary>
        List<AIPlayTag> AttachedTags { get; }

        /// <summary>
        /// The battle-side card that matches this AI view.
        /// </summary>
        BattleCardBase BaseCard { get; }

        /// <summary>
        /// プレイアウトで指定の攻撃を防ぐ手段があるか
        /// </summary>
        bool IsCantUnderAttack(AIParamQuery query, IAICard attacker, List<int> playPtn);

        /// <summary>
        /// Returns a float clash bonus under the given query.
        /// </summary>
        float EvaluateClashBonus(AIParamQuery query);
    }
}
