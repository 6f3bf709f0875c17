/*
 * Deals a fixed amount of break damage to the eligible cards in a range when a card is destroyed
 * in the AI's simulation. The base constructor calls CreateAllSelectSkill, which hooks the card's
 * OnDestroy event. When that event fires, ExecAllSelectBreakDamage gathers the targets and passes
 * each one to ApplyDamage.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard
{
    public class AIBreakDamageSkill : AISkillBase
    {
        private int _damageAmount;

        public AIBreakDamageSkill(AIScriptTokenArgType range, AIVirtualCard baseCard,
            AIScriptTokenArgType selectType, int damageAmount)
            :base (AIPlayTagType.BreakDamage, range, selectType, baseCard)
        {
            _damageAmount = damageAmount;
        }

        protected override void CreateAllSelectSkill()
        {
            // When isBreakLast is set and the card breaks before the leader-attack simulation, the
            // damage does not run at once; it is deferred to the field's
            // OnAfterLeaderAttackSimulation event.
            if (_baseCard.isBreakLast)
            {
                _baseCard.OnDestroy += (isBrokenAfterLeaderAttack) =>
                {
                    if (isBrokenAfterLeaderAttack)
                    {
                        ExecAllSelectBreakDamage();
                    }
                    else
                    {
                        _baseCard.SelfField.OnAfterLeaderAttackSimulation += () => ExecAllSelectBreakDamage();
                    }
                };
            } else
            {
                _baseCard.OnDestroy += (isBrokenAfterLeaderAttack) => ExecAllSelectBreakDamage();
            }
        }

        private void ExecAllSelectBreakDamage()
        {
            List<AIVirtualCard> targets = _baseCard.SelfField.GetCardsFromRange(
                _range, _baseCard.IsAlly);
            if (targets != null && targets.Count > 0)
            {
                // The bonus for the card's side is added to the base amount: for example, a base
                // of 2 plus an allyAddDamage of 1 deals 3 to each target.
                int addDamage = _baseCard.IsAlly ? _baseCard.SelfField.allyAddDamage :
                    _baseCard.SelfField.enemyAddDamage;
                int totalDamage = _damageAmount + addDamage;
                for (int i = 0; i < targets.Count; i++)
                {
                    AIVirtualCard target = targets[i];
                    if (!target.IsIndependent)
                    {
                         ApplyDamage(target, totalDamage);
                    }
                }
            }
        }

        public void ApplyDamage(AIVirtualCard target, int damage)
        {
            // Amulets and cards that are already dead take no damage.
            if (target.isAmulet || target.IsDead)
                return;
            target.AddDamage(damage, true);
        }
    }
}
