/*
 * The query side of the environment used by simulation. It extends IAIField with query data for
 * each side, and it maps a battle card plus a side flag to its IAICard view.
 */
namespace Wizard
{
    //!< 環境が持つフィールド情報の、AIのシミュレーションがクエリするよう用に参照を渡した方の型
    public interface IAIEnvironmentDataQuery : IAIField
    {
        IAIEnvironmentPlayerDataQuery SelfQuery { get; }

        IAIEnvironmentPlayerDataQuery OpponentQuery { get; }

        /// <summary>
        /// 環境を更新する。毎回new環境更新せず、保存しておいて、使いまわす時、都度このメソッドで内容を更新する。
        /// </summary>
        void UpdateEnvironment(BattlePlayerBase ally, BattlePlayerBase opponent);

        IAICard FindCardQuery(BattleCardBase card, bool isAlly);
    }
}
