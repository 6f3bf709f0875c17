/*
 * Shows a stat rise on a card in hand. The sequence refreshes health, then attack, then, for the
 * player's own card only, loads and plays the cost-down effect and its sound at the card. The load
 * step stores the effect in a captured local that the play step reads, so the two must stay in
 * this order.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 手札でのパラメータ上昇開始演出です。
    /// </summary>
    public class StartBuffInHandVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="targetCardView">対象のカードビューです。</param>
        /// <param name="parameterChangeInfo">変更後のパラメータ情報です。</param>
        public StartBuffInHandVfx(BattleCardView targetCardView, BattleCardBase.ParameterChangeInfo parameterChangeInfo)
        {
            Register(new RefreshHealthVfx(targetCardView, parameterChangeInfo.currentHealth, parameterChangeInfo.maxHealth, parameterChangeInfo.baseHealth));
            Register(new RefreshAttackVfx(targetCardView, parameterChangeInfo.currentAtk, parameterChangeInfo.maxAtk, parameterChangeInfo.baseAtk, false));

            // 自分カードの場合はエフェクトをだす
            if (targetCardView.CardInfo.IsPlayer)
            {
                GameObject effectGameObject = null;
                // Uses the same effect and sound names as CostChangeVfx.
                Register(new WaitLoadEffectAndSetSeVfx("stt_act_costdown_1", "se_stt_act_costdown_1", (e) => { effectGameObject = e; }));
                Register(new PlayEffectAndSeVfx(() => effectGameObject, targetCardView.Transform));
            }
        }
    }
}
