/*
 * Removes the CMN_CARD_TARGET_2 highlight from the given object, which undoes
 * StartEvolutionTargetFocasVfx when given the same object. No sound plays on removal.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 進化の対象エフェクトを削除する（進化選択時）
    /// </summary>
    public class StopEvolutionTargetFocasVfx : VfxBase
    {
        private GameObject _gameObject;
        
        public StopEvolutionTargetFocasVfx(GameObject gameObject)
        {
            _gameObject = gameObject;
        }
        
        /// <summary>
        /// ターゲット削除処理
        /// </summary>
        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgrIns().StopBuff(EffectMgr.EffectType.CMN_CARD_TARGET_2, _gameObject);

            // The step completes within the same Play call, so a sequence can move on at once.
            IsEnd = true;
        }
    }
}
