/*
 * Destroys cards in a range when a card is destroyed in the AI's simulation. With ALL_SELECT,
 * every eligible target is destroyed; when isBreakLast is set and the card broke before the
 * leader-attack simulation, this waits until that simulation has run. With RANDOM_SELECT, the
 * effect is split in two: a value estimate used in card evaluation, then a pessimistic choice
 * applied before threat evaluation. Independent and indestructible cards are never destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    public class AIBreakDestroySkill : AISkillBase {

        public AIBreakDestroySkill(AIScriptTokenArgType range, AIVirtualCard baseCard, 
            AIScriptTokenArgType selectType)
            :base (AIPlayTagType.BreakDestroy, range, selectType, baseCard)
        {}

        protected override void CreateAllSelectSkill()
        {
            if (_baseCard.isBreakLast)
            {
                _baseCard.OnDestroy += (isBrokenAfterLeaderAttack) =>
                {
                    if (isBrokenAfterLeaderAttack)
                    {
                        ExecAllSelectBreakDestroy();
                    }
                    else
                    {
                        _baseCard.SelfField.OnAfterLeaderAttackSimulation += () => ExecAllSelectBreakDestroy();
                    }
                };
            }
            else
            {
                _baseCard.OnDestroy += (isBrokenAfterLeaderAttack) => ExecAllSelectBreakDestroy();
            }
        }

        private void ExecAllSelectBreakDestroy()
        {
            List<AIVirtualCard> targets = _baseCard.SelfField.GetCardsFromRange(
                _range, _baseCard.IsAlly).FindAll(card =>
                {
                    return (!card.IsIndependent && !card.IsIndestructible);
                });
            if (targets != null && targets.Count > 0)
            {
                for (int i = 0; i < targets.Count; i++)
                {
                    AIVirtualCard target = targets[i];
                    target.Destroy();
                }
            }
        }

        protected override void CreateRandomSelectSkill()
        {
            // Both handlers are attached only when OnDestroy fires; until then the random effect
            // adds nothing to evaluation.
            _baseCard.OnDestroy += (isBrokenAfterLeaderAttack) => {
                _baseCard.OnAfterInplayCardEvaluation += () =>
                {
                    List<AIVirtualCard> targets = _baseCard.SelfField.GetCardsFromRange(_range, _baseCard.IsAlly);
                    if (targets != null && targets.Count > 0)
                    {
                        // Each target is equally likely, so the expected value is the mean of the
                        // signed values. Enemies count as positive, allies as negative and
                        // excluded cards as zero, and the divisor includes every target. Example:
                        // an enemy worth 4, an ally worth 2 and an indestructible enemy give (4 -
                        // 2 + 0) / 3, about 0.67.
                        return targets.Average((target) =>
                        {
                            return (!target.IsIndependent && !target.IsIndestructible) ? (target.IsAlly ? -1f : 1f) * target.value : 0f;
                        });
                    }
                    return 0f;
                };
                _baseCard.OnBeforeEvaluateThreaten += () => {
                    List<AIVirtualCard> targets = _baseCard.SelfField.GetCardsFromRange(
                        _range, _baseCard.IsAlly);
                    if (targets != null && targets.Count > 0)
                    {
                        // Picks the target with the lowest signed value, which is the result worst
                        // for the card's owner, and destroys it only if it is destructible. On
                        // ties, the first card found is kept.
                        float minValue = float.MaxValue;
                        AIVirtualCard worstTarget = null;
                        for (int i = 0; i < targets.Count; i++)
                        {
                            AIVirtualCard target = targets[i];
                            float value = (!target.IsIndependent && !target.IsIndestructible) ? (target.IsAlly ? -1f : 1f) * target.value : 0f;
                            if (value < minValue)
                            {
                                minValue = value;
                                worstTarget = target;
                            }
                        }
                        if (worstTarget != null && (!worstTarget.IsIndependent && !worstTarget.IsIndestructible))
                        {
                            worstTarget.Destroy();
                        }
                    }
                };
            };
        }
    }
}
