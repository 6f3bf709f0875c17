/*
 * Puts the evolve target highlight on one object, plays the selection sound, and ends at once.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 進化の対象エフェクトを出す（進化選択時）
    /// </summary>
    public class StartEvolutionTargetFocasVfx : VfxBase
    {
        private GameObject _gameObject;

        public StartEvolutionTargetFocasVfx(GameObject gameObject)
        {
            _gameObject = gameObject;
        }
        
        /// <summary>
        /// ターゲット再生処理
        /// </summary>
        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgrIns().StartBuff(EffectMgr.EffectType.CMN_CARD_TARGET_2, _gameObject);
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_ARROW_SELECT);

            // The highlight is not stopped here; StopEvolutionTargetFocasVfx removes the same
            // effect type from an object.
            IsEnd = true;
        }
    }
}
