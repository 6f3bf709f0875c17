namespace Wizard.Battle.View {
    using UnityEngine;
    using Wizard.Battle.Player.ClassCharacter;

    /// <summary>
    /// Battle card view.
    /// </summary>
    public class PlayerClassBattleCardView : ClassBattleCardViewBase {
        /// <summary>
        /// プレイヤーの先制フォーキャストアイコンの座標.
        /// </summary>
        private static readonly Vector3 PLAYER_FORECASTICON_POS = new Vector3(0.0f, 2.0f, 0.0f);

        /// <summary>
        /// The character.
        /// </summary>
        private readonly PlayerClassCharacter m_classCharacter;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerClassBattleCardView"/> class.
        /// </summary>
        /// <param name="buildInfo">Build info.</param>
        public PlayerClassBattleCardView(BattleCardView.BuildInfo buildInfo
        ) : base(buildInfo, PLAYER_FORECASTICON_POS) {
            // Set only after the base constructors finish. Until then ClassCharacter, and
            // GameObject that reads through it, see null.
            this.m_classCharacter = new PlayerClassCharacter();
        }

        /// <summary>
        /// Gets the class character.
        /// </summary>
        /// <value>The class character.</value>
        public override IClassCharacter ClassCharacter {
            get {
                return this.m_classCharacter;
            }
        }

        /// <summary>
        /// Gets the original root Y position.
        /// </summary>
        /// <value>The original root Y position.</value>
        public override float OriginalRootYPosition {
            get {
                // Taken from the player's leader position, unlike the enemy view.
                return Global.CLASS_BATTLE_POSITION_PLAYER.y;
            }
        }

        /// <summary>
        /// 退場演出を開始する。
        /// </summary>
        public override void StartOutFrame() {
            // The player leader has exit and entry motions; the enemy view's versions do nothing.
            this.m_classCharacter.OutFrame();
        }

        /// <summary>
        /// 登場演出を開始する。
        /// </summary>
        public override void StartIntoFrame() {
            this.m_classCharacter.IntoFrame();
        }
        /// <summary>
        /// 現在再生中のクリップの時間を取得。
        /// </summary>
        /// <returns>クリップの時間</returns>
        public override float GetCurrentClipTime() {
            // Answered by the class character; the view keeps no animation state.
            return m_classCharacter.GetCurrentClipTime();
        }

        /// <summary>
        /// 現在再生中のクリップの名前が、指定した名前のものか。
        /// </summary>
        /// <param name="motionType"></param>
        /// <returns></returns>
        public override bool GetCurrentClipIsName(ClassCharaPrm.MotionType motionType) {
            return m_classCharacter.GetCurrentClipIsName(motionType);
        }

        /// <summary>
        /// スパインオブジェクトを殺す
        /// </summary>
        public override void ClearSpineObject() {
            // Passed to the character, which owns the Spine object.
            m_classCharacter.ClearSpineObject();
        }
    }
}
