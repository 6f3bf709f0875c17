/*
 * Refreshes a card's health and attack displays at the same time from one ParameterChangeInfo,
 * then waits 0.3 seconds. Both refreshes are registered into a parallel player, which forms the
 * first step of this sequence.
 */
namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// パラメータ変更演出です。
    /// </summary>
    public class ParameterChangeVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// 同時に待つ時間です。
        /// </summary>
        private const float SimultaneousWaitTime = 0.3f;

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="targetCardView">対象のカードビューです。</param>
        /// <param name="parameterChangeInfo">変更後のパラメータ情報です。</param>
        public ParameterChangeVfx(BattleCardView targetCardView, BattleCardBase.ParameterChangeInfo parameterChangeInfo)
        {
            // The inner parallel player lets both values change together; the sequence only moves
            // on to the wait once the parallel player has ended.
            var parallelVfx = ParallelVfxPlayer.Create();

            /** 体力 */
            parallelVfx.Register<RefreshHealthVfx>(new
                RefreshHealthVfx(targetCardView, parameterChangeInfo.currentHealth, parameterChangeInfo.maxHealth, parameterChangeInfo.baseHealth));

            /** 攻撃力 */
            parallelVfx.Register<RefreshAttackVfx>(new
                RefreshAttackVfx(targetCardView, parameterChangeInfo.currentAtk, parameterChangeInfo.maxAtk, parameterChangeInfo.baseAtk, false));

            Register(parallelVfx);
            // The wait starts only after both refreshes have ended.
            Register(WaitVfx.Create(SimultaneousWaitTime));
        }
    }
}
