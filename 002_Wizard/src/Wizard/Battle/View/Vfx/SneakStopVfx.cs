/*
 * Stops the looping sneak buff effect on the card's wrap object and marks itself finished in the
 * same call, without waiting on the effect.
 */
namespace Wizard.Battle.View.Vfx
{
    public class SneakStopVfx : VfxBase
    {
        BattleCardView cardView;
        public SneakStopVfx(BattleCardView cardView)
        {
            this.cardView = cardView;
        }

        /// Playメソッド
        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgrIns().StopBuff(EffectMgr.EffectType.STT_LOOP_SNEAK_1, cardView.CardWrapObject);
            IsEnd = true;
        }
    }
}
