using Wizard.CardControl;
using Wizard.RoomMatch;
using UnityEngine;

namespace Wizard.Replay {
    /// <summary> リプレイのオーナーのプレイヤークラス</summary>
    public class ReplayOwner : Player {
        /// <summary>
        /// SelectDeck stores the deck here before calling base, and Deck returns it.
        /// </summary>
        private DeckData m_deck;

        /// <summary> オーナーであるかを返す </summary>
        public override bool IsOwner{
            get {
                return true;
            }
        }

        /// <summary> プレイヤーの使うデッキデータを返す </summary>
        public override DeckData Deck {
            get {
                return m_deck;
            }
        }

        /// <summary> オーナーが使うデッキを、引数のデッキにする </summary>
        /// <param name="deck"> 選択デッキ </param>
        public override void SelectDeck(DeckData deck) {
            m_deck = deck;
            base.SelectDeck(deck);
        }
    }
}
