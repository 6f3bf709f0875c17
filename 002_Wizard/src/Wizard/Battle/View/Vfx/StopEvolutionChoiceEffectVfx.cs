/*
 * Stops the CMN_UI_EP_2 glow on the given object, which undoes StartEvolutionChoiceEffectVfx only
 * when given the same EP icon object.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 進化選択時のエフェクト削除
    /// </summary>
    public class StopEvolutionChoiceEffectVfx : VfxBase
    {
        private readonly GameObject _epIconObject;

        public StopEvolutionChoiceEffectVfx(GameObject epIconObject)
        {
            _epIconObject = epIconObject;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgrIns().StopBuff(EffectMgr.EffectType.CMN_UI_EP_2, _epIconObject);
            // The step completes within the same Play call.
            IsEnd = true;
        }
    }
}
