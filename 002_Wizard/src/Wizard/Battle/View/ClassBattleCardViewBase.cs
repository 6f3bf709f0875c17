namespace Wizard.Battle.View {
    using UnityEngine;
    using Wizard.Battle.Player.ClassCharacter;
    using Wizard.Battle.View.Vfx;

    /// <summary>
    /// Battle card view base.
    /// </summary>
    public abstract class ClassBattleCardViewBase : BattleCardView, IClassBattleCardView {
        private Vector3 _forecastIconPosition = Vector3.zero;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClassBattleCardViewBase"/> class.
        /// </summary>
        /// <param name="buildInfo">Build info.</param>
        /// <param name="pos">Position.</param>
        protected ClassBattleCardViewBase(BattleCardView.BuildInfo buildInfo, Vector3 pos
        ) : base(buildInfo) {
            // Set by the subclass: (0, 2, 0) for the player, (0, -1.8, 0) for the enemy.
            this._forecastIconPosition = pos;
        }

        /// <summary>
        /// Gets the class character.
        /// </summary>
        /// <value>The class character.</value>
        public abstract IClassCharacter ClassCharacter { get; }

        /// <summary>
        /// スパインオブジェクトを殺す
        /// </summary>
        public abstract void ClearSpineObject();

        /// <summary>
        /// 退場演出を開始する。
        /// </summary>
        public abstract void StartOutFrame();

        /// <summary>
        /// 登場演出を開始する。
        /// </summary>
        public abstract void StartIntoFrame();

        /// <summary>
        /// 現在再生中のクリップの時間を取得。
        /// </summary>
        /// <returns>クリップの時間</returns>
        public abstract float GetCurrentClipTime();

        /// <summary>
        /// 現在再生中のクリップの名前が、指定した名前のものか。
        /// </summary>
        /// <param name="motionType"></param>
        /// <returns></returns>
        public abstract bool GetCurrentClipIsName(ClassCharaPrm.MotionType motionType);

        /// <summary>
        /// Gets the game object.
        /// </summary>
        /// <value>The game object.</value>
        public override GameObject GameObject {
            get {
                // Read from the class character on every access. The empty setter drops any value
                // the base class assigns.
                return this.ClassCharacter.GameObject;
            }

            // クラスキャラは親ではなく子クラスでキャラクタークラスからオブジェクトを取ってくる
            protected set { }
        }

        /// <summary>
        /// Gets a value indicating whether this
        /// <see cref="ClassBattleCardViewBase"/> in play model active.
        /// </summary>
        /// <value><c>true</c> if in play model active; otherwise,
        /// <c>false</c>.</value>
        public override bool InPlayModelActive {
            get {
                // activeSelf is the object's own flag and ignores whether a parent is inactive.
                // Assignments are dropped.
                return this.GameObject.activeSelf;
            }

            // クラスキャラは親のセットがかかっても無視
            set { }
        }

        /// <summary>
        /// Gets the forecast icon position.
        /// </summary>
        /// <value>The forecast icon position.</value>
        public override Vector3 ForecastIconPosition {
            get {
                return this._forecastIconPosition;
            }
        }

        /// <summary>
        /// Gets the forecast icon scale.
        /// </summary>
        /// <value>The forecast icon scale.</value>
        public override Vector3 ForecastIconScale {
            get {
                // A fixed scale, built new on each read.
                return new Vector3(0.04f, 0.04f, 1.0f);
            }
        }

        /// <summary>
        /// Loads the resource.
        /// </summary>
        /// <returns>The resource.</returns>
        public override VfxBase LoadResource() {
            // Loading is left to the class character; nothing is unloaded, see below.
            return this.ClassCharacter.CreateLoadResouceVfx();
        }

        /// <summary>
        /// Unloads the resource.
        /// </summary>
        /// <returns>The resource.</returns>
        public override VfxBase UnloadResource() {
            // The leader's resources are never unloaded through this view.
            return NullVfx.GetInstance();
        }

        /// <summary> 手札のフレームエフェクト表示制御 </summary>
        public override void ShowInHandFrameEffect(bool enable) {
        }

        /// <summary>
        /// カード音声再生オブジェクトをセットアップ.
        /// </summary>
        protected override void SetupVoiceObject() {
            // Do nothing
        }

        /// <summary>
        /// Sets the name of the vo cue.
        /// </summary>
        /// <param name="cueName">Cue name.</param>
        public override void SetVoiceFileCueName(string cueName) {
            // Do nothing
        }

        /// <summary>
        /// Plaies the vo.
        /// 声を再生.
        /// </summary>
        /// <param name="voiceName">Cue name.</param>
        public override void PlayVoice(string voiceName) {
            // Do nothing
        }

        /// <summary>
        /// Recoverys the in play.
        /// </summary>
        /// <returns>The in play.</returns>
        public override VfxBase RecoveryInPlay() {
            // The resource loads before the object is switched on, so the leader does not appear
            // before its resources are loaded.
            return SequentialVfxPlayer.Create(
                this.LoadResource(),
                InstantVfx.Create(() => { this.GameObject.SetActive(true); })
            );
        }
    }
}
