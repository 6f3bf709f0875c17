/*
 * Stops the looping reduction buff effect that DamageCutStartVfx started on the card's wrap
 * object, ending in a single Play call.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class DamageCutStopVfx : VfxBase
    {
        private BattleCardView cardView;

        public DamageCutStopVfx(BattleCardView cardView)
        {
            this.cardView = cardView;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgrIns().StopBuff(EffectMgr.EffectType.STT_LOOP_REDUCTION_1, cardView.CardWrapObject);

            IsEnd = true;
        }
    }
}
