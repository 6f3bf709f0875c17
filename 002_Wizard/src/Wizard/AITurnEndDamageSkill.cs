/*
 * Applies a card's end-of-turn damage in the AI simulation. With ALL_SELECT, it damages the
 * opposing leader or every opposing follower after the battle simulation. With RANDOM_SELECT, it
 * works in two steps that must run in order. Card evaluation first scores the repeated random
 * damage and records the worst breaks. The threat step then destroys those recorded targets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Wizard
{
    public class AITurnEndDamageSkill : AISkillBase
    {
        private int _damage;
        private int _count;
        /// <summary>
        /// Holds indexes into _skillTargets chosen by the last evaluation; they are only valid
        /// against the list stored in that same run.
        /// </summary>
        private List<int> _worstBreakIndexes;
        private List<AIVirtualCard> _skillTargets;

        public AITurnEndDamageSkill(AIScriptTokenArgType range, AIVirtualCard baseCard,
            AIScriptTokenArgType selectType, int damage, int count)
            :base (AIPlayTagType.BreakDestroy, range, selectType, baseCard)
        {
            _damage = damage;
            _count = count;
            _worstBreakIndexes = new List<int>();
            _skillTargets = new List<AIVirtualCard>();
        }

        protected override void CreateAllSelectSkill()
        {
            _baseCard.OnAfterBattleSimulation += () => {
                AIVirtualField selfField = _baseCard.SelfField;
                switch (_range)
                {
                    case AIScriptTokenArgType.ENEMY_CLASS:
                        // "Enemy" is relative to the card's side: for an ally card the target is
                        // the enemy leader, and for an enemy card it is the ally leader.
                        AIVirtualCard target = _baseCard.IsAlly ? selfField.enemyClass :
                            selfField.allyClass;
                        target.AddDamage(_damage, true);
                        break;
                    case AIScriptTokenArgType.ENEMY_FOLLOWER:
                        IEnumerable<AIVirtualCard> targets = _baseCard.IsAlly ?
                            selfField.EnemyFollowers : selfField.AllyFollowers;
                        foreach (AIVirtualCard t in targets)
                        {
                            t.AddDamage(_damage, true);
                        }
                        break;
                    // Any other range does nothing.
                    default:
                        break;
                }
            };
        }

        protected override void CreateRandomSelectSkill()
        {
            _baseCard.OnAfterInplayCardEvaluation += () =>
            {
                float result = 0f;
                _skillTargets = _baseCard.SelfField.GetCardsFromRange(_range, _baseCard.IsAlly);
                if (_skillTargets != null && _skillTargets.Count > 0)
                {
                    // The query fills _worstBreakIndexes through ref. When there are no targets,
                    // the list is reset so the threat step destroys nothing.
                    result = _baseCard.SelfField.paramQuery.EvalRandomDamageMultiTimesVirtualField(_damage, _count, _skillTargets, ref _worstBreakIndexes);
                }
                else
                {
                    _worstBreakIndexes = new List<int>();
                }
                return result;
            };
            _baseCard.OnBeforeEvaluateThreaten += () => {
                // All targets are gathered before any is destroyed, and independent targets are
                // skipped.
                List<AIVirtualCard> worstTargets = new List<AIVirtualCard>();
                for(int i = 0; i<_worstBreakIndexes.Count; i++)
                {
                    AIVirtualCard target = _skillTargets[_worstBreakIndexes[i]];
                    worstTargets.Add(target);
                }
                for (int i = 0; i < worstTargets.Count; i++)
                {
                    AIVirtualCard worstTarget = worstTargets[i];
                    if (!worstTarget.IsIndependent)
                    {
                        worstTarget.Destroy();
                    }
                }
            };
        }
    }
}
