namespace Wizard.Battle.View {
    using UnityEngine;
    using Wizard.Battle.Player.ClassCharacter;
    using Wizard.Battle.View.Vfx;

    /// <summary>
    /// Null class battle card view.
    /// </summary>
    public class NullClassBattleCardView : NullBattleCardView, IClassBattleCardView {
        /// <summary>
        /// Initializes a new instance of the <see cref="NullClassBattleCardView"/> class.
        /// </summary>
        /// <param name="buildInfo">Build info.</param>
        public NullClassBattleCardView(BattleCardView.BuildInfo buildInfo) : base(buildInfo) { }

        /// <summary>
        /// Gets the class character.
        /// </summary>
        /// <value>The class character.</value>
        public IClassCharacter ClassCharacter {
            get {
                // Returns null. Callers that reach through it throw, while the other members
                // return neutral values.
                return null;
            }
        }

        /// <summary>
        /// 退場演出を開始する。
        /// </summary>
        public void StartOutFrame() {
        }

        /// <summary>
        /// 登場演出を開始する。
        /// </summary>
        public void StartIntoFrame() {
        }
        /// <summary>
        /// 現在再生中のクリップの時間を取得。
        /// </summary>
        /// <returns>クリップの時間</returns>
        public float GetCurrentClipTime() {
            // No clip plays, so the time is 0.
            return 0;
        }

        /// <summary>
        /// 現在再生中のクリップの名前が、指定した名前のものか。
        /// </summary>
        /// <param name="motionType"></param>
        /// <returns></returns>
        public bool GetCurrentClipIsName(ClassCharaPrm.MotionType motionType) {
            // False for every motion type, since nothing plays.
            return false;
        }

        /// <summary>
        /// スパインオブジェクトを殺す
        /// </summary>
        public void ClearSpineObject() {
        }
    }
}
