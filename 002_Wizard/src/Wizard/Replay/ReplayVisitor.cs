using Wizard.CardControl;
using Wizard.RoomMatch;
using UnityEngine;

namespace Wizard.Replay {
    /// <summary> リプレイのビジタークラス </summary>
    public class ReplayVisitor : Player {
        /// <summary> リプレイのオーナーであるかを返す </summary>
        public override bool IsOwner {
            get {
                return false;
            }
        }

        /// <summary> 使用デッキ データ型で返す </summary>
        public override DeckData Deck {
            // The visitor never has a deck here, so callers must handle null.
            get {
                return null;
            }
        }
    }
}
