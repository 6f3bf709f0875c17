/*
 * Starts the EP icon glow that shows while an evolve target is being chosen, tinted by a flag.
 * StopEvolutionChoiceEffectVfx removes it.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 進化選択時のエフェクト生成
    /// </summary>
    public class StartEvolutionChoiceEffectVfx : VfxBase
    {
        private readonly GameObject _epIconObject;
        private bool _isExeption;
        
        public StartEvolutionChoiceEffectVfx(GameObject epIconObject,bool isExeption)
        {
            _epIconObject = epIconObject;
            _isExeption = isExeption;
        }

        public override void Play()
        {
            var exGameObj = GameMgr.GetIns().GetEffectMgrIns()
                .StartBuff(EffectMgr.EffectType.CMN_UI_EP_2, _epIconObject).GetGameObjIns();

            // When the flag is true the glow is dark blue (0, 0.2, 0.4); otherwise it is warm
            // yellow (1, 0.8, 0.2), both fully opaque.
            if (_isExeption)
            {
                MotionUtils.ChangeParticleSystemColor(exGameObj,new Color(0f, 0.2f, 0.4f, 1));
            }
            else
            {
                MotionUtils.ChangeParticleSystemColor(exGameObj,new Color(1f, 0.8f, 0.2f, 1));

            }

            // The step completes within its single Play call while the glow keeps running.
            IsEnd = true;
        }
    }
}
