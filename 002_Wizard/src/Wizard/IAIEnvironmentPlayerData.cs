/*
 * Per-player data used by simulation: PP, evolution counts and wait turns, deck and cemetery
 * sizes, and the hand and class-plus-inplay card lists. It also links to the class card and the
 * opponent's data. InitializeCardLists takes the battle player together with the opponent's data.
 */
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// シミュレートに必要な各プレイヤーのデータをまとめたもの
    /// BattlePlayerドメインにあったAIのロジック（これはAIが持つべきロジック）をAI側に移したことで出来たクラス
    /// </summary>
    public interface IAIEnvironmentPlayerData
    {
        BattlePlayerBase PlayerBase { get; }

        bool IsPlayer { get; }

        bool IsAlly { get; }

        int Pp { get; }                     // 現在のPp

        int PpTotal { get; }                // Ppの総量

        int EvolCount { get; }

        int EvolveWaitTurnCount { get; }    // 進化不可能のターン数

        /// <summary>
        /// NowTurnEvol and IsEvolve are separate flags, so a check on one does not cover the other.
        /// </summary>
        bool NowTurnEvol { get; }

        bool IsEvolve { get; }

        int DeckCardListCount { get; }

        int CemeteryListCount { get; }

        IList<IAIEnvironmentCardData> HandCardList { get; }

        IList<IAIEnvironmentCardData> ClassAndInplayCardList { get; }

        bool IsSelfTurn { get; }

        int AddDamage { get; }      // 追加ダメージ　とりあえず攻撃力３００％しか似ないのでそれ以外は想定しない

        IAIEnvironmentCardData Class { get; }

        /// <summary>
        /// This mirrors the opponent data passed to InitializeCardLists.
        /// </summary>
        IAIEnvironmentPlayerData OpponentPlayerData { get; }

        void InitializeCardLists(BattlePlayerBase playerBase, IAIEnvironmentPlayerData opponent);
    }
}
