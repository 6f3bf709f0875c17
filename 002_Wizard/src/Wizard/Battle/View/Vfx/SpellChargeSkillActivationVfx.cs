/*
 * Loads the spell charge activation effect and sound, then shows it on the card only if the card
 * is still in hand.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class SpellChargeSkillActivationVfx : SequentialVfxPlayer
    {
        public SpellChargeSkillActivationVfx(BattleCardView targetCardView, System.Func<bool> getIsNotHandCard)
        {
            // In recovery nothing is registered, so the sequence has no steps.
            if (BattleMgrBase.GetIns().IsRecovery) return;

            UnityEngine.GameObject effectGameObject = null;

            //リソース取得していないエフェクトを先に再生しようとするとエラーロガーが出力されるのでPlayEffectVfxを使わない。
            Register(new WaitLoadEffectAndSetSeVfx(
                "stt_act_spellcharge_1",
                "se_stt_act_spellcharge_1",
                e => { effectGameObject = e; }
            ));
            // 魔法ブーストスキル発動表示
            Register(InstantVfx.Create(() =>
            {
                // This check runs only when the step plays; if the card is no longer in hand, the
                // effect and the 0.4 s wait are never appended.
                if (getIsNotHandCard.Invoke())
                {
                    return;
                }

                // These steps are appended to this same sequence while it plays. The getter reads
                // the object that the load callback stored earlier.
                Register(new PlayEffectAndSeVfx(() => effectGameObject, targetCardView.Transform));
                Register(WaitVfx.Create(0.4f));
            }));
        }
    }
}
