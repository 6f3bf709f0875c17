/*
 * Implements IMulliganMgr with no work: every effect method ignores its arguments and returns
 * NullVfx.GetInstance(), and the controller and info getters return null, so callers can run the
 * same call sequence with nothing happening.
 */
using System;

using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Mulligan {

    public class NullMulliganMgr : IMulliganMgr {

        /// <summary>
        /// OnSubmit is stored but never invoked here, so handlers assigned to it do not run.
        /// </summary>
        public Action OnSubmit { get; set; }

        /// <summary>
        /// Callers must null-check both controllers, and GetMulliganInfo's result, before using
        /// them.
        /// </summary>
        public PlayerMulliganCtrl PlayerMlgCtrl { get { return null; } }
        public OpponentMulliganCtrl OpponentMlgCtrl { get { return null; } }

        public VfxBase InitMulligan(MulliganInfoControl mulliganInfo, BattlePlayerView view) {
            return NullVfx.GetInstance();
        }

        public VfxBase Submit(BattleMgrBase m_BtlMgrIns) {
            return NullVfx.GetInstance();
        }

        public VfxBase EnemyChangeCardVfx(BattleMgrBase btlMgrIns) {
            return NullVfx.GetInstance();
        }

        public VfxBase CompleteMulligan(BattleMgrBase m_BtlMgrIns) {
            return NullVfx.GetInstance();
        }

        public VfxBase MulliganStartDraw(bool firstAttack, SkillProcessor skillProcessor) {
            return NullVfx.GetInstance();
        }

        public VfxBase RecoverMulligan(bool didPlayerSubmitMulligan, BattleMgrBase battleMgr) {
            return NullVfx.GetInstance();
        }

        public MulliganInfoControl GetMulliganInfo() {
            return null;
        }
    }
}
