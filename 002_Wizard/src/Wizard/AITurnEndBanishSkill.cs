/*
 * Banishes cards in a range at the end of the turn, once the battle simulation has run, provided
 * the card itself is still alive. Targets come from a copy of all field cards, narrowed by
 * FilterTargetedCards. Independent and indestructible cards are then left out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    public class AITurnEndBanishSkill : AISkillBase
    {
        public AITurnEndBanishSkill(AIScriptTokenArgType range, AIVirtualCard baseCard,
            AIScriptTokenArgType selectType)
            : base(AIPlayTagType.TurnEndBanish, range, selectType, baseCard)
        {
        }

        protected override void CreateAllSelectSkill()
        {
            _baseCard.OnAfterBattleSimulation += () =>
            {
                if (!_baseCard.IsDead)
                {
                    ExecAllSelectTurnEndBanish();
                }
            };
        }

        private void ExecAllSelectTurnEndBanish()
        {
            // ToList makes a new list, so FilterTargetedCards narrows it by reference without
            // touching the field's AllCards collection.
            List<AIVirtualCard> allCards = _baseCard.SelfField.AllCards.ToList();
            _baseCard.SelfField.FilterTargetedCards(_baseCard, ref allCards, _range, _baseCard.IsAlly, -1);
            List<AIVirtualCard> targets = allCards.FindAll(card =>
                {
                    return (!card.IsIndependent && !card.IsIndestructible);
                });
            if (targets != null && targets.Count > 0)
            {
                for (int i = 0; i < targets.Count; i++)
                {
                    AIVirtualCard target = targets[i];
                    target.Banish();
                }
            }
        }
    }
}
