/*
 * Mulligan control for watching a match. Cards cannot be moved or flipped, and drag setup does
 * nothing, so only the draggable check carries any logic.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.Mulligan;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Mulligan {
    public class WatchMulliganOperateControl : MulliganOperateControl {
        private List<BattleCardBase> _opponentFirstDrawCard;

        public WatchMulliganOperateControl(PlayerMulliganCtrl playerMulliganCtrl,
            OpponentMulliganCtrl opponentMulliganCtrl)
            : base(playerMulliganCtrl) {
            _opponentFirstDrawCard = opponentMulliganCtrl.GetFirstDrawList();
        }

        protected override bool IsCardDraggable(BattleCardBase hitCard) {
            // An admin may pick from both sides' opening cards; anyone else may pick only from the
            // player's own.
            if (GameMgr.GetIns().IsAdmin) {
                return
                    PlayerFirstDrawCards.Contains(hitCard) ||
                    _opponentFirstDrawCard.Contains(hitCard);
            }
            return 
                PlayerFirstDrawCards.Contains(hitCard);
        }

        protected override bool CanMoveCard() {
            return false;
        }

        /// <summary>
        /// Returns a shared no-op effect instead of flipping the card.
        /// </summary>
        protected override VfxBase ChangeCardSide(bool isKeyboard = false) {
            return NullVfx.GetInstance();
        }

        protected override void SetCardDragable() {
        }
    }
}
