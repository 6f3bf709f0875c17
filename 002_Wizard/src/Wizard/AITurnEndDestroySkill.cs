/*
 * Destroys every card in a range at the end of the turn when the select type is ALL_SELECT. It
 * runs after the battle simulation, but only while the card itself is still alive. Independent and
 * indestructible cards in the range are skipped.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard
{
    public class AITurnEndDestroySkill : AISkillBase
    {
        public AITurnEndDestroySkill(AIScriptTokenArgType range, AIVirtualCard baseCard,
            AIScriptTokenArgType selectType)
            :base (AIPlayTagType.BreakDestroy, range, selectType, baseCard)
        {
        }

        protected override void CreateAllSelectSkill()
        {
            _baseCard.OnAfterBattleSimulation += () => {
                // A card destroyed during the battle simulation does not trigger its own
                // end-of-turn destroy.
                if (!_baseCard.IsDead)
                {
                    ExecAllSelectTurnEndDestroy();
                }
            };
        }

        private void ExecAllSelectTurnEndDestroy()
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
    }
}
