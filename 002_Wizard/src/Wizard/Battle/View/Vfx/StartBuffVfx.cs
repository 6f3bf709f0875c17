/*
 * Applies a buff visually in two steps. First it starts the looping buff effect on the card. Then
 * it refreshes the health and attack displays in parallel, using the current, max and base values
 * from the change info.
 */
namespace Wizard.Battle.View.Vfx
{
    /// <summary>バフ付与VFX</summary>
    public class StartBuffVfx : SequentialVfxPlayer
    {
        public StartBuffVfx(BattleCardView targetCardView, BattleCardBase.ParameterChangeInfo parameterChangeInfo)
        {
            var paralell = ParallelVfxPlayer.Create();

            paralell.Register<RefreshHealthVfx>(new RefreshHealthVfx((IBattleCardView)targetCardView, parameterChangeInfo.currentHealth, parameterChangeInfo.maxHealth, parameterChangeInfo.baseHealth));
            paralell.Register<RefreshAttackVfx>(new RefreshAttackVfx(targetCardView, parameterChangeInfo.currentAtk, parameterChangeInfo.maxAtk, parameterChangeInfo.baseAtk, false));
            this.Register<InstantVfx>(InstantVfx.Create(() =>
            {
                // The loop effect is attached to the card's wrap object.
                GameMgr.GetIns().GetEffectMgrIns().StartBuff(EffectMgr.EffectType.STT_LOOP_UP_1, targetCardView.CardWrapObject);
            }));

            // The parallel refresh is registered after the effect step, so the numbers update once
            // the loop has started.
            this.Register<ParallelVfxPlayer>(paralell);
        }
    }
}
