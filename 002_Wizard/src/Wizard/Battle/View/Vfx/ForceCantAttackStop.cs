/*
 * Stops the looping hold effect that ForceCantAttackPlay started on the card's wrap object, ending
 * in a single Play call.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class ForceCantAttackStop : VfxBase
    {
        private BattleCardView cardView;

        public ForceCantAttackStop(BattleCardView cardView)
        {
            this.cardView = cardView;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgrIns().StopBuff(EffectMgr.EffectType.STT_LOOP_HOLD_3, cardView.CardWrapObject);

            IsEnd = true;
        }
    }
}
