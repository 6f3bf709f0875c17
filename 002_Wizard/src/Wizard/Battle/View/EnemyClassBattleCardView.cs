namespace Wizard.Battle.View {
    using UnityEngine;
    using Wizard.Battle.Player.ClassCharacter;

    /// <summary>
    /// Battle card view.
    /// </summary>
    public class EnemyClassBattleCardView : ClassBattleCardViewBase {
        /// <summary>
        /// 敵クラスの先制フォーキャストアイコンの座標.
        /// </summary>
        private static readonly Vector3 ENEMY_FORECASTICON_POS = new Vector3(0.0f, -1.8f, 0.0f);

        /// <summary>
        /// The class character.
        /// </summary>
        private readonly EnemyClassCharacter m_classCharacter;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnemyClassBattleCardView"/> class.
        /// </summary>
        /// <param name="buildInfo">Build info.</param>
        public EnemyClassBattleCardView(BattleCardView.BuildInfo buildInfo
        ) : base(buildInfo, ENEMY_FORECASTICON_POS) {
            // Set only after the base constructors finish. Until then ClassCharacter, and
            // GameObject through it, see null.
            this.m_classCharacter = new EnemyClassCharacter();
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
                // Taken from the enemy's leader position, unlike the player view.
                return Global.CLASS_BATTLE_POSITION_ENEMY.y;
            }
        }

        /// <summary>
        /// 退場演出を開始する。
        /// </summary>
        public override void StartOutFrame() {
            // 敵は退場演出がなし
        }

        /// <summary>
        /// 再登場演出を開始する。
        /// </summary>
        public override void StartIntoFrame() {
            // 敵は再登場演出がなし
        }
        /// <summary>
        /// 現在再生中のクリップの時間を取得。
        /// </summary>
        /// <returns>クリップの時間</returns>
        public override float GetCurrentClipTime() {
            // Answered by the class character; no exit or entry state is tracked here.
            return m_classCharacter.GetCurrentClipTime();
        }

        /// <summary>
        /// 現在再生中のクリップの名前が、指定した名前のものか。
        /// </summary>
        /// <param name="motionType"></param>
        /// <returns></returns>
        public override bool GetCurrentClipIsName(ClassCharaPrm.MotionType motionType) {
            // Passed to the character; only it knows the clip now playing.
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
