/*
 * Plays the awake activation effect and sound at the card's transform, using 0.5.
 */
namespace Wizard.Battle.View.Vfx
{
    using UnityEngine;

    public class AwakeSkillActivationVfx : LoadAndPlayEffectVfx
    {
        public AwakeSkillActivationVfx(BattleCardView cardView)
         : base("stt_act_awake_1", "se_stt_act_awake_1", cardView.Transform, 0.5f)
        {
        }
    }
}
