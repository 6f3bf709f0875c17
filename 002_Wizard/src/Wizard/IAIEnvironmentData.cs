/*
 * Holds the AI data of both players and their BattlePlayerPair. UpdateEnvironment refreshes a
 * stored instance from two battle players.
 */
namespace Wizard
{
    public interface IAIEnvironmentData
    {
        BattlePlayerPair Pair { get; }

        IAIEnvironmentPlayerData Self { get; }

        IAIEnvironmentPlayerData Opponent { get; }

        /// <summary>
        /// 環境を更新する。毎回new環境更新せず、保存しておいて、使いまわす時、都度このメソッドで内容を更新する。
        /// </summary>
        void UpdateEnvironment(BattlePlayerBase ally, BattlePlayerBase opponent);
    }
}
