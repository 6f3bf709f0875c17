/*
 * Stops the looping invincibility buff effect on the card's wrap object and marks itself finished
 * in the same call, without waiting on the effect.
 */
namespace Wizard.Battle.View.Vfx
{
    public class SkillShieldStopVfx : VfxBase
    {
        BattleCardView cardView;
        public SkillShieldStopVfx(BattleCardView cardView)
        {
            this.cardView = cardView;
        }

        /// Playメソッド
        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgrIns().StopBuff(EffectMgr.EffectType.STT_LOOP_SKILL_INVINCIBLE_1, cardView.CardWrapObject);
            IsEnd = true;
        }
    }
}
