/*
 * Applies a card's end-of-turn heal in the AI simulation, after the battle simulation, to the
 * card's own side.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Wizard
{
    public class AITurnEndHealSkill :AISkillBase
    {
        int _heal;

        public AITurnEndHealSkill(AIScriptTokenArgType range, AIVirtualCard baseCard,
            AIScriptTokenArgType selectType, int heal)
            :base (AIPlayTagType.BreakDestroy, range, selectType, baseCard)
        {
            _heal = heal;
        }

        protected override void CreateAllSelectSkill()
        {
            _baseCard.OnAfterBattleSimulation += () =>
            {
                AIVirtualField selfField = _baseCard.SelfField;
                // The range picks the recipients: ALLY_CLASS heals the leader on the card's side,
                // and ALLY_FOLLOWER heals each follower on that side. For an enemy card, that side
                // is the enemy's. Any other range does nothing.
                switch (_range)
                {
                    case AIScriptTokenArgType.ALLY_CLASS:
                        AIVirtualCard target = _baseCard.IsAlly ? selfField.allyClass :
                            selfField.enemyClass;
                        target.Heal(_heal);
                        break;
                    case AIScriptTokenArgType.ALLY_FOLLOWER:
                        IEnumerable<AIVirtualCard> targets = _baseCard.IsAlly ?
                            selfField.AllyFollowers : selfField.EnemyFollowers;
                        foreach (AIVirtualCard t in targets)
                        {
                            t.Heal(_heal);
                        }
                        break;
                    default:
                        break;
                }
            };
        }

        /// <summary>
        /// Random selection registers no handler, so a RANDOM_SELECT heal has no effect on the
        /// simulation.
        /// </summary>
        protected override void CreateRandomSelectSkill()
        {

        }
    }
}
