/*
 * Plays a named effect with its sound at the card object's x and y and the card wrap's z, computed
 * inside a lambda.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class NecromanceSkillActivationVfx : LoadAndPlayEffectVfx
    {
        public NecromanceSkillActivationVfx(BattleCardView cardView) : base("stt_act_necromance_1", "se_stt_act_necromance_1", () => new Vector3(cardView.GameObject.transform.position.x, cardView.GameObject.transform.position.y, cardView.CardWrapObject.transform.position.z), 0.5f)
        { }
    }
}
