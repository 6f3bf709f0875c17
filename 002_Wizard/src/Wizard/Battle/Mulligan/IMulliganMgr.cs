/*
 * Defines the opening-hand replacement phase. Setup, submit, opponent card change, completion,
 * starting draw and recovery each return a VfxBase effect, and OnSubmit lets callers hook
 * submission.
 */
using System;

using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Mulligan {
    
    public interface IMulliganMgr {

        Action OnSubmit { get; set; }

        PlayerMulliganCtrl PlayerMlgCtrl { get; }
        OpponentMulliganCtrl OpponentMlgCtrl { get; }
        VfxBase InitMulligan(MulliganInfoControl mulliganInfo, BattlePlayerView view);
        VfxBase Submit(BattleMgrBase m_BtlMgrIns);
        VfxBase EnemyChangeCardVfx(BattleMgrBase btlMgrIns);
        VfxBase CompleteMulligan(BattleMgrBase m_BtlMgrIns);
        VfxBase MulliganStartDraw(bool firstAttack, SkillProcessor skillProcessor);
        /// <summary>
        /// didPlayerSubmitMulligan tells the implementation whether the local player had already
        /// submitted.
        /// </summary>
        VfxBase RecoverMulligan(bool didPlayerSubmitMulligan, BattleMgrBase battleMgr);

        MulliganInfoControl GetMulliganInfo();
    }
}
