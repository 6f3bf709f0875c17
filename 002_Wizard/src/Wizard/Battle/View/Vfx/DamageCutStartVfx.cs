/*
 * Starts the looping reduction buff effect on the card's wrap object and ends at once;
 * DamageCutStopVfx stops the same type on the same object.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class DamageCutStartVfx : VfxBase
    {
        private BattleCardView cardView;

        public DamageCutStartVfx(BattleCardView cardView)
        {
            this.cardView = cardView;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgrIns().StartBuff(EffectMgr.EffectType.STT_LOOP_REDUCTION_1, cardView.CardWrapObject);

            IsEnd = true;
        }
    }
}
