namespace Wizard.Battle.View {
    using System.Collections.Generic;
    using Wizard.Battle;
    using UnityEngine;
    using Wizard.Battle.Player.ClassCharacter;
    using Wizard.Battle.View.Vfx;

    /// <summary>
    /// Null battle view script.
    /// </summary>
    public class NullBattleView : BattlePlayerViewBase {

        /// <summary>
        /// Initializes a new instance of the <see cref="NullBattleView"/> class.
        /// </summary>
        public NullBattleView()
            : base(null) {

            // The base gets no player, and Setup below does nothing. StatusParentPanel, AnchorL,
            // CommonPanel, EpPanel and the decks therefore stay null, and GraveIcon, DeckIcon,
            // PpIconLabel, EpIcon and HandDeck throw if read. Only the views set here are usable.
            this.HandView = this.CreateHandView(null);
            // This gives the same view CreateInPlayView returns, built directly.
            this.InPlayView = new NullInPlayView();
            this.PlayQueueView = this.CreatePlayQueueView();
        }

        #region Game Object References

        /// <summary>
        /// Gets the name of the hand deck object.
        /// </summary>
        /// <value>The name of the hand deck object.</value>
        protected override string HandDeckObjectName {
            get {
                // These names are read only by the base Setup, which this class replaces, so null
                // is never searched for.
                return null;
            }
        }

        /// <summary>
        /// Gets the name of the in play card object.
        /// </summary>
        /// <value>The name of the in play card object.</value>
        protected override string InPlayCardObjectName {
            get {
                return null;
            }
        }

        /// <summary>
        /// Gets the name of the cemetery object.
        /// </summary>
        /// <value>The name of the cemetery object.</value>
        protected override string CemeteryObjectName {
            get {
                return null;
            }
        }

        /// <summary>
        /// Gets the name of the banish object.
        /// </summary>
        /// <value>The name of the banish object.</value>
        protected override string BanishObjectName {
            get {
                return null;
            }
        }

        /// <summary>
        /// PPアイコンオブジェクト.
        /// </summary>
        /// <value>The pp icon.</value>
        public override GameObject PpIcon {
            get {
                // Callers get null, not an object; they must check before use.
                return null;
            }
        }

        /// <summary>
        /// PPMaxアイコンオブジェクト.
        /// </summary>
        /// <value>The Max pp icon.</value>
        public override GameObject PpMaxIcon {
            get {
                return null;
            }
        }

        #endregion Game Object References

        /// <summary>
        /// Setup the specified statusPanel, uiContainer, btlContainer and battle3DContainer.
        /// </summary>
        /// <param name="statusPanel">Status panel.</param>
        /// <param name="uiContainer">User interface container.</param>
        /// <param name="btlContainer">Btl container.</param>
        /// <param name="battle3DContainer">Battle3 d container.</param>
        public override void Setup(
            GameObject statusPanel,
            GameObject uiContainer,
            GameObject btlContainer,
            GameObject battle3DContainer) {
        }

        #region Game Object references

        /// <summary>
        /// Starts the show select.
        /// </summary>
        /// <returns>The show select.</returns>
        /// <param name="isOnField">If set to <c>true</c> is on field.</param>
        /// <param name="actCard">Act card.</param>
        /// <param name="skill">Skill.</param>
        /// <param name="cards">Cards.</param>
        /// <param name="isEvol">If set to <c>true</c> is evol.</param>
        public override VfxBase StartShowSelect(
                bool isOnField,
                BattleCardBase actCard,
                SkillBase skill,
                IEnumerable<BattleCardBase> cards,
                bool isEvol) {
            return NullVfx.GetInstance();
        }

        #endregion Game Object references

        #region Recovery

        /// <summary> 再配置 演出 </summary>
        /// <param name="doseFirst">ゲーム開始時に再配置したかどうか？</param>
        public override VfxBase Recovery(bool doseFirst) {
            // Overridden because the base version reads the player, which is null here.
            return NullVfx.GetInstance();
        }

        /// <summary> 手札を再配置する演出 </summary>
        public override VfxBase RecoveryInHandCards() {
            // No hand to restore; returns the do-nothing effect.
            return NullVfx.GetInstance();
        }

        /// <summary> BattleUIを再配置する演出 </summary>
        public override VfxBase RecoveryBattleUI() {
            // The base version reads the player and CommonPanel, both null here.
            return NullVfx.GetInstance();
        }

        /// <summary> ゲーム開始のマリガンを再配置する演出 </summary>
        public override VfxBase RecoveryMulligan() {
            return NullVfx.GetInstance();
        }

        /// <summary> ターン開始演出を再配置する演出 </summary>
        public override VfxBase RecoveryTurnStart() {
            return NullVfx.GetInstance();
        }

        #endregion

        #region effect

        /// <summary>
        /// Clears the play queue.
        /// </summary>
        public override void ClearPlayQueue() {
        }

        /// <summary>
        /// Shows the player UI common panel.
        /// </summary>
        public override void ShowCommonPanel() {
        }

        /// <summary>
        /// パワーUIを非表示.
        /// </summary>
        public override void HideCommonPanel() {
        }

        /// <summary>
        /// Gets the VFX for attack.
        /// </summary>
        /// <returns>The vfx for attack.</returns>
        /// <param name="attackInitiator">Attack initiator.</param>
        /// <param name="attackTarget">Attack target.</param>
        public override VfxBase PrepareCardsForAttackSequenceVfx(BattleCardView attackInitiator, BattleCardView attackTarget) {
            // The base version uses AttackSelectControl and stops tweens on the cards' objects.
            // Here nothing is played.
            return NullVfx.GetInstance();
        }

        #endregion effect

        /// <summary>
        /// Creates the hand view.
        /// </summary>
        /// <param name="gameObject">Game object.</param>
        protected override HandViewBase CreateHandView(GameObject gameObject) {
            // Ignores the object given and returns the do-nothing hand view; the constructor
            // passes null.
            return new NullHandView();
        }

        /// <summary>
        /// Creates the in play view.
        /// </summary>
        /// <param name="gameObject">Game object.</param>
        protected override InPlayViewBase CreateInPlayView(GameObject gameObject) {
            return new NullInPlayView();
        }

        /// <summary>
        /// Creates the play queue view.
        /// </summary>
        /// <returns>The play queue view.</returns>
        protected override PlayQueueViewBase CreatePlayQueueView() {
            return new NullPlayQueueView(null);
        }
    }
}
