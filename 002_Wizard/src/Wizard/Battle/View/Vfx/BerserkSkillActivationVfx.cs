/*
 * Plays the berserk activation effect and sound at the card's transform, using 0.5.
 */
namespace Wizard.Battle.View.Vfx
{
    using UnityEngine;

    public class BerserkSkillActivationVfx : LoadAndPlayEffectVfx
    {
        public BerserkSkillActivationVfx(BattleCardView cardView)
         : base("stt_act_berserk_1", "se_stt_act_berserk_1", cardView.Transform, 0.5f)
        {
        }
    }
}
