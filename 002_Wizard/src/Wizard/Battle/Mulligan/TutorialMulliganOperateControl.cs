/*
 * Tutorial version of mulligan dragging. It passes the view's drag-success event to the tutorial
 * manager. It raises enter and exit notices as a dragged card crosses the abandon zone boundary.
 * It lets a card be dragged only when the current tutorial step allows it.
 */
using System;
using Cute;
using Wizard.Battle.View.Vfx;
using UnityEngine;
using Wizard.Battle.Mulligan;
using Wizard.Battle.Tutorial;

namespace Wizard.Battle.Mulligan {
    public class TutorialMulliganOperateControl : MulliganOperateControl {
        
        #region 事件
        
        private event Action OnEnterMulliganAbandonZone;
        private event Action OnExitMulliganAbandonZone;
        
        #endregion

        /// <summary>
        /// Remembers whether the card was over the abandon zone on the previous move, so enter and
        /// exit fire once per crossing instead of on every move.
        /// </summary>
        private bool _isCardTouchingAbandonZone;
        private readonly TutorialBattleMgrBase _tutorialBattleMgrBase;

        public TutorialMulliganOperateControl(PlayerMulliganCtrl mulliganCtrl,
            TutorialBattleMgrBase tutorialBattleMgrBase) : base(mulliganCtrl) {
            _tutorialBattleMgrBase = tutorialBattleMgrBase;
            OnEnterMulliganAbandonZone += tutorialBattleMgrBase.OnEnterMulliganAbandonZone;
            OnExitMulliganAbandonZone += tutorialBattleMgrBase.OnExitMulliganAbandonZone;
            m_MulliganView.OnMulliganDragSuccess += tutorialBattleMgrBase.OnMulliganDragSuccess;
        }
        
        protected override void MoveMulliganCard(Vector3 mousePosition) {
            base.MoveMulliganCard(mousePosition);
            if (IsTouchingAbandonZone(mousePosition, false)) {
                if (!_isCardTouchingAbandonZone) {
                    _isCardTouchingAbandonZone = true;
                    OnEnterMulliganAbandonZone.Call();
                }
            }
            else {
                if (_isCardTouchingAbandonZone) {
                    _isCardTouchingAbandonZone = false;
                    OnExitMulliganAbandonZone.Call();
                }
            }
        }

        protected override VfxBase PutDownCard() {
            // Cleared on drop so the next drag that reaches the zone raises the enter notice
            // again; no exit notice is sent here.
            _isCardTouchingAbandonZone = false;
            return base.PutDownCard();
        }

        protected override bool IsCardDraggable(BattleCardBase hitCard) {
            // Both must pass: the base rule and the tutorial manager's permission for the
            // MULLIGAN_DRAG step.
            return base.IsCardDraggable(hitCard) && _tutorialBattleMgrBase.IsCardSelectableDuringCurrentAction(
                hitCard, TutorialAction.ActionType.MULLIGAN_DRAG);
        }
    }
}
