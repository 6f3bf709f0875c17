/*
 * Field-level evaluation used by AI formulas. It exposes the EnemyAI, leader-directed attack sums,
 * in-play counts, attack lookups and five Eval methods that return float scores. Each Eval method
 * takes the playPtn integer list; all but one take an AIParamQuery, and all but one take a side
 * flag.
 */
using System;
using System.Collections.Generic;


namespace Wizard
{
    public interface IAIField
    {
        EnemyAI AI { get; }

        int GetInplayAttackSumToLeader(bool isAlly);

        /// <summary>
        /// ランダム（ダメージ）に対しての評価処理
        /// </summary>
        float EvalRandomDamageMultiTimes(int damageAmount, int count, IList<int> playPtn, AIParamQuery query);

        /// <summary>
        /// The side comes as isOwnerAlly here, and no AIParamQuery is taken.
        /// </summary>
        float EvalRandomMultiSelectDamage(AIScriptTokenArgType range, int selectCount, int damage, IList<int> playPtn, bool isOwnerAlly);

        float EvalAllDamage(AIScriptTokenArgType range, int damage, IList<int> playPtn, AIParamQuery query, bool isAlly);

        /// <summary>
        /// Separate arg types name the target player, the in-play category and the threshold kind,
        /// with a threshold number beside them.
        /// </summary>
        float EvalTargetingDestroy(AIScriptTokenArgType targetPlayer, AIScriptTokenArgType targetInplay, AIScriptTokenArgType thresholdType, int threshold,
            IList<int> playPtn, AIParamQuery query, bool isAlly);

        float EvalAllDestroy(AIScriptTokenArgType targetPlayer, AIScriptTokenArgType targetInplay, AIScriptTokenArgType thresholdType, int threshold,
            IList<int> playPtn, AIParamQuery query, bool isAlly);

        /// <summary>
        /// Unlike the per-player query, these counts take an isAlly flag to choose the side.
        /// </summary>
        int GetInplayCountWithIdDesignation(int id, bool isAlly, Func<IAICard, bool> filter);

        int GetInplayCount(AIScriptTokenArgType arg, bool isAlly, Func<IAICard, bool> filter);

        /// <summary>
        /// The three card parameters mirror the TAG_OWNER, TAG_TARGET and CLASH_TARGET arg types.
        /// </summary>
        int GetAttack(AIScriptTokenArgType argType, IAICard tagOwner, IAICard tagTarget, IAICard clashTarget);

        bool IsNecromance(IAICard tagOwner, IAICard tagTarget, IAICard clashTarget);
    }
}
