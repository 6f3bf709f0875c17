/*
 * Removes a buff visually. It stops the looping buff effect on the card and then refreshes health
 * and attack in parallel. When the card is dead, no refreshes are added, so that parallel step has
 * nothing to play.
 */
namespace Wizard.Battle.View.Vfx
{
    /// <summary>バフ解除VFX</summary>
    public class StopBuffVfx : SequentialVfxPlayer
    {
        public StopBuffVfx(BattleCardView targetCardView, BattleCardBase.ParameterChangeInfo parameterChangeInfo, bool isDead)
        {
            var paralell = ParallelVfxPlayer.Create();
            // Refreshes are skipped for a dead card; only the loop effect is stopped.
            if (!isDead)
            {
                paralell.Register<RefreshHealthVfx>(new RefreshHealthVfx((IBattleCardView)targetCardView, parameterChangeInfo.currentHealth, parameterChangeInfo.maxHealth, parameterChangeInfo.baseHealth));
                paralell.Register<RefreshAttackVfx>(new RefreshAttackVfx(targetCardView, parameterChangeInfo.currentAtk, parameterChangeInfo.maxAtk, parameterChangeInfo.baseAtk, false));
            }

            this.Register<InstantVfx>(InstantVfx.Create(() =>
            {
                GameMgr.GetIns().GetEffectMgrIns().StopBuff(EffectMgr.EffectType.STT_LOOP_UP_1, targetCardView.CardWrapObject);
            }));

            this.Register<ParallelVfxPlayer>(paralell);
        }
    }
}
