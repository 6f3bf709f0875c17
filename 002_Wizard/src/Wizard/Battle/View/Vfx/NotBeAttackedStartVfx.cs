/*
 * Starts the looping unattackable buff on a card's wrap object through the effect manager. It then
 * sets IsEnd at once, so a sequence moves on while the loop keeps running.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class NotBeAttackedStartVfx : VfxBase
    {
        private BattleCardView cardView;

        public NotBeAttackedStartVfx(BattleCardView cardView)
        {
            this.cardView = cardView;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgrIns().StartBuff(
                EffectMgr.EffectType.STT_LOOP_UNATTACKED_1,
                cardView.CardWrapObject);
            IsEnd = true;
        }
    }
}
