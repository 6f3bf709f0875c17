namespace Wizard
{
    /// <summary>
    /// ATTACK is 0, so a command left unset reads as ATTACK.
    /// </summary>
    public enum PlayOutCommand
    {
        /// <summary>
        /// 攻撃、詳しく言うと相討ちも含む全ての攻撃
        /// </summary>
        ATTACK,
        /// <summary>
        /// 進化
        /// </summary>
        EVOLVE,
        /// <summary>
        /// 設置
        /// </summary>
        PLAY,
    }
}
