/*
 * A query view of one player for evaluation formulas. It gives the hand and class-plus-inplay
 * cards as IAICard lists, the leader card, the evolution state, and counts. A count is made either
 * by card id or by an AIScriptTokenArgType category.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
    public interface IAIEnvironmentPlayerDataQuery
    {
        BattlePlayerBase PlayerBase { get; }

        /// <summary>
        /// シミュレートする評価式から達するのに使えるだけのプロパティにしてある
        /// </summary>
        IList<IAICard> HandCardListQuery { get; }

        /// <summary>
        /// シミュレートする評価式から達するのに使えるだけのプロパティにしてある
        /// </summary>
        IList<IAICard> ClassAndInplayCardsQuery { get; }

        IAICard Leader { get; }

        bool IsEvolve { get; }

        /// <summary>
        /// 場に攻撃できるユニットの攻撃力の総和（防御側リーダーを攻撃）
        /// </summary>
        int GetInplayAttackSumToLeader();

        /// <summary>
        /// Both count methods also take a predicate on IAICard next to the id or category.
        /// </summary>
        int GetInplayCountWithIDDesignation(int id, Func<IAICard, bool> filter);

        int GetInplayCount(AIScriptTokenArgType arg, Func<IAICard, bool> filter);
    }
}
