/*
 * Keeps a snapshot of both players' board and hand for the enemy AI, and answers scoring questions
 * against it. The constructor subscribes to the opponent's turn events and to the operation
 * manager's set, evolve and attack events. Each of these calls UpdateEnvironment, which rebuilds
 * the shared AIEnvironmentData and both per-player queries. The Eval methods gather the in-play
 * cards of both sides, including leaders, and narrow them with FilterTargetedCards. They then
 * score the remaining cards through AIParamQuery or EnemyAI. Their answers are only as fresh as
 * the last update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

namespace Wizard
{
    public class AIEnvironmentDataQuery : IAIEnvironmentDataQuery, IAIField
    {
        private IAIEnvironmentData _environment;
        private IAIEnvironmentPlayerDataQuery _selfQuery;
        private IAIEnvironmentPlayerDataQuery _opponentQuery;
        private EnemyAI _selfAI;

        /// <summary>
        /// The ally is the AI's own side. Both player queries are built here so that they exist
        /// before the first event fires.
        /// </summary>
        public AIEnvironmentDataQuery(BattlePlayerBase ally, BattlePlayerBase opponent, EnemyAI ai)
        {
            _environment = new AIEnvironmentData(ally, opponent);
            _selfQuery = new AIEnvironmentPlayerDataQuery(_environment.Self, this);
            _opponentQuery = new AIEnvironmentPlayerDataQuery(_environment.Opponent, this);

            _selfAI = ai;

            // 相手ターンのドロー完了後に更新
            opponent.OnTurnStartAfterDraw += () =>
            {
                UpdateEnvironment(ally, opponent);
                // These event handlers must return a visual effect. NullVfx supplies an instance
                // for a refresh that shows nothing.
                return NullVfx.GetInstance();
            };

            opponent.OnTurnEnd += (processor) =>
            {
                UpdateEnvironment(ally, opponent);
                return NullVfx.GetInstance();
            };

            OperateMgr opeMgr = ally._battleMgr.OperateMgr;

            // Operation events only refresh the snapshot while the opponent is taking their turn.
            opeMgr.OnSetCardExecuted += card =>
            {
                if (opponent.IsSelfTurn)
                {
                    UpdateEnvironment(ally, opponent);
                }
                return NullVfx.GetInstance();
            };

            opeMgr.OnEvolve += (card) =>
            {
                if (opponent.IsSelfTurn)
                {
                    UpdateEnvironment(ally, opponent);
                }
            };

            opeMgr.OnAttackExecuted += (BattleCardBase attacker, BattleCardBase target, bool needAttack) =>
            {
                if (opponent.IsSelfTurn)
                {
                    UpdateEnvironment(ally, opponent);
                }

                return NullVfx.GetInstance();
            };
        }

        public IAIEnvironmentPlayerDataQuery SelfQuery
        {
            get { return _selfQuery; }
        }

        public IAIEnvironmentPlayerDataQuery OpponentQuery
        {
            get { return _opponentQuery; }
        }

        public EnemyAI AI
        {
            get { return _selfAI; }
        }

        /// <summary>
        /// The player queries are created again, not kept. AIEnvironmentPlayerDataQuery fills its
        /// card lists once, in its constructor. Without this, callers would keep reading the old
        /// cards.
        /// </summary>
        public void UpdateEnvironment(BattlePlayerBase ally, BattlePlayerBase opponent)
        {
            _environment.UpdateEnvironment(ally, opponent);
            _selfQuery = new AIEnvironmentPlayerDataQuery(_environment.Self, this);
            _opponentQuery = new AIEnvironmentPlayerDataQuery(_environment.Opponent, this);

            // The token pool is refreshed only when the AI has a token manager.
            if (AI.tokenManager != null)
                AI.ParamQuery.UpdateTokenPool();
        }

        /// <summary>
        /// True reads the AI's own side, and false reads the opponent's side.
        /// </summary>
        public int GetInplayAttackSumToLeader(bool isAlly)
        {
            var player = isAlly ?
                                SelfQuery :
                                OpponentQuery;
            return player.GetInplayAttackSumToLeader();
        }

        /// <summary>
        /// Random damage is always aimed at the opponent's in-play cards here.
        /// </summary>
        public float EvalRandomDamageMultiTimes(int damageAmount, int count, IList<int> playPtn, AIParamQuery query)
        {
            return query.EvalRandomDamageMultiTimes(damageAmount, count, playPtn, OpponentQuery.PlayerBase.InPlayCards);
        }

        public float EvalRandomMultiSelectDamage(AIScriptTokenArgType range, int selectCount, int damage, IList<int> playPtn, bool isOwnerAlly)
        {
            // Union drops cards that appear in both lists before the range filter runs.
            var totalInplayCards = SelfQuery.PlayerBase.ClassAndInPlayCardList.Union(OpponentQuery.PlayerBase.ClassAndInPlayCardList).ToList();
            AI.ParamQuery.FilterTargetedCards(ref totalInplayCards, range, isOwnerAlly);
            if (totalInplayCards.Count > 0)
            {
                // When there are no more candidates than picks, every candidate is hit, so the
                // all-target evaluation is used. For example, with 3 candidates and selectCount 4,
                // the total comes from EvalAllDamage rather than random selection.
                if (totalInplayCards.Count <= selectCount)
                {
                    return AI.ParamQuery.EvalAllDamage(damage, totalInplayCards, playPtn);
                }

                return AI.ParamQuery.EvalRandomMultiSelectDamage(totalInplayCards, selectCount, damage, playPtn);
            }

            return 0f;
        }

        public float EvalAllDamage(AIScriptTokenArgType range, int damage, IList<int> playPtn, AIParamQuery query, bool isAlly)
        {
            // This method takes both sides from the passed query's enemyAI, not from SelfQuery and
            // OpponentQuery.
            var allInplayCards = query.enemyAI.ALLY.ClassAndInPlayCardList.Union(query.enemyAI.OPPONENT.ClassAndInPlayCardList).ToList();
            query.FilterTargetedCards(ref allInplayCards, range, isAlly);

            if (allInplayCards.Count == 0)
            {
                return 0;
            }

            return query.EvalAllDamage(damage, allInplayCards, playPtn);
        }

        public float EvalAllDestroy(AIScriptTokenArgType targetPlayer, AIScriptTokenArgType targetInplay, AIScriptTokenArgType thresholdType, int threshold, IList<int> playPtn, AIParamQuery query, bool isAlly)
        {
            var allInplayCards = query.enemyAI.ALLY.ClassAndInPlayCardList.Union(query.enemyAI.OPPONENT.ClassAndInPlayCardList).ToList();
            // The three filters run one after another on the same list. Each one narrows what the
            // previous one left.
            query.FilterTargetedCards(ref allInplayCards, targetPlayer, isAlly, threshold);
            query.FilterTargetedCards(ref allInplayCards, targetInplay, isAlly, threshold);
            query.FilterTargetedCards(ref allInplayCards, thresholdType, isAlly, threshold);

            if (allInplayCards.Count == 0)
            {
                return 0;
            }

            var value = .0f;

            for (int i = 0; i < allInplayCards.Count; ++i)
            {
                var target = allInplayCards[i];
                // Independent and indestructible cards add nothing, since this effect cannot
                // remove them.
                if (target.IsIndependent || target.IsIndestructible)
                    continue;
                var cv = query.enemyAI.Atk_EvaluateBattleCard(target, playPtn, false);

                // An opponent card adds its value minus the break bonus, and an own card subtracts
                // it. For example, an opponent card scored 10 with bonus 2 gives +8. An own card
                // scored 6 with bonus 1 gives -5. Together they total 3.
                var iv = query.enemyAI.IsOpponentCard(target) ? cv - query.GetBreakBonus(target) : -cv + query.GetBreakBonus(target);
                value += iv;
            }

            return value;
        }

        public float EvalTargetingDestroy(AIScriptTokenArgType targetPlayer, AIScriptTokenArgType targetInplay, AIScriptTokenArgType thresholdType, int threshold, IList<int> playPtn, AIParamQuery query, bool isAlly)
        {
            var allInplayCards = query.enemyAI.ALLY.ClassAndInPlayCardList.Union(query.enemyAI.OPPONENT.ClassAndInPlayCardList).ToList();
            query.FilterTargetedCards(ref allInplayCards, targetPlayer, isAlly, threshold);
            query.FilterTargetedCards(ref allInplayCards, targetInplay, isAlly, threshold);
            query.FilterTargetedCards(ref allInplayCards, thresholdType, isAlly, threshold);

            if (allInplayCards.Count == 0)
            {
                return 0;
            }

            // The best single target is chosen, using the same per-card value as EvalAllDestroy.
            var maxValue = float.MinValue;

            for (int i = 0; i < allInplayCards.Count; ++i)
            {
                var cardInfo = allInplayCards[i];

                if (cardInfo.IsIndependent || cardInfo.IsIndestructible)
                    continue;

                var cardValue = query.enemyAI.Atk_EvaluateBattleCard(cardInfo, playPtn, false);
                var destroyValue = query.enemyAI.IsOpponentCard(cardInfo) ? cardValue - query.GetBreakBonus(cardInfo) : -cardValue + query.GetBreakBonus(cardInfo);

                if (destroyValue > maxValue)
                {
                    maxValue = destroyValue;
                }
            }

            // If every candidate was skipped, the result is 0. A real best value may still be
            // negative and is returned as it is.
            return maxValue == float.MinValue ? 0 : maxValue;
        }

        public int GetAttack(AIScriptTokenArgType argType, IAICard tagOwner, IAICard tagTarget, IAICard clashTarget)
        {
            // CLASH_TARGET gives 0 when there is no clash target. Any argument type not listed
            // also gives 0.
            switch (argType)
            {
                case AIScriptTokenArgType.CLASH_TARGET:
                    return clashTarget == null ? 0 : clashTarget.Attack;

                case AIScriptTokenArgType.TAG_OWNER:
                    return tagOwner.Attack;

                case AIScriptTokenArgType.TAG_TARGET:
                    return tagTarget.Attack;
            }

            return 0;
        }

        public int GetInplayCountWithIdDesignation(int id, bool isAlly, Func<IAICard, bool> filter)
        {
            var player = isAlly ? SelfQuery : OpponentQuery;
            return player.GetInplayCountWithIDDesignation(id, filter);
        }

        public int GetInplayCount(AIScriptTokenArgType arg, bool isAlly, Func<IAICard, bool> filter)
        {
            var player = isAlly ? SelfQuery : OpponentQuery;
            return player.GetInplayCount(arg, filter);
        }

        /// <summary>
        /// Matches on card index. It searches in-play cards, including the leader, before the hand,
        /// and returns null if neither side's snapshot has the card.
        /// </summary>
        public IAICard FindCardQuery(BattleCardBase card, bool isAlly)
        {
            var data = isAlly ? SelfQuery : OpponentQuery;
            var iplayCards = data.ClassAndInplayCardsQuery;

            for (int i = 0; i < iplayCards.Count; ++i)
            {
                if (iplayCards[i].CardIndex == card.Index)
                {
                    return iplayCards[i];
                }
            }

            var handCards = data.HandCardListQuery;

            for (int i = 0; i < handCards.Count; ++i)
            {
                if (handCards[i].CardIndex == card.Index)
                {
                    return handCards[i];
                }
            }

            return null;
        }

        public bool IsNecromance(IAICard tagOwner, IAICard tagTarget, IAICard clashTarget)
        {
            return true;
        }

    }
}
