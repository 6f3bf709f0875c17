using Cute;

namespace Wizard.Title
{
    /// <summary>
    /// ソーシャル実績のサインイン。
    /// </summary>
    public class SocialAchievementSignIn : ITitleProc
    {
        /// <summary>
        /// 終了判定。
        /// </summary>
        public bool IsFinished { get; private set; }

        /// <summary>
        /// キャンセル判定。
        /// </summary>
        public bool IsCanceled { get { return false; } }

        /// <summary>
        /// 開始する。
        /// </summary>
        public void Start()
        {
            // The step finishes inside Start, so GameSetup moves on after one frame.
            IsFinished = true;
        }
    }
}
