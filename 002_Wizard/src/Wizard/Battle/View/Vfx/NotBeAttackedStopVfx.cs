/*
 * Stops the looping unattackable buff, the same effect type on the same wrap object that the start
 * step uses. It sets IsEnd at once, so the stop takes no time.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class NotBeAttackedStopVfx : VfxBase
    {
        private BattleCardView cardView;

        public NotBeAttackedStopVfx(BattleCardView cardView)
        {
            this.cardView = cardView;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgrIns().StopBuff(
                EffectMgr.EffectType.STT_LOOP_UNATTACKED_1,
                cardView.CardWrapObject);
            IsEnd = true;
        }
    }
}
