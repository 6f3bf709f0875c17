/*
 * Starts the looping hold effect on the card's wrap object and ends at once; ForceCantAttackStop
 * stops the same type on that object.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class ForceCantAttackPlay : VfxBase
    {
        private BattleCardView cardView;

        public ForceCantAttackPlay(BattleCardView cardView)
        {
            this.cardView = cardView;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgrIns().StartBuff(EffectMgr.EffectType.STT_LOOP_HOLD_3, cardView.CardWrapObject);

            IsEnd = true;
        }
    }
}
