namespace Wizard.Battle.View {
    using System.Collections.Generic;
    using UnityEngine;
    using Wizard.Battle.View.Vfx;

    /// <summary>
    /// Null Player Battle View.
    /// </summary>
    public class NullPlayerBattleView : BattlePlayerView {

        /// <summary>
        /// Initializes a new instance of the <see cref="NullPlayerBattleView"/> class.
        /// </summary>
        public NullPlayerBattleView() : base(null) {

            // The base gets no player, so the hand, play-area and queue views are filled here with
            // do-nothing views. Callers then get objects rather than null references.
            HandView = this.CreateHandView(null);
            // This gives the same NullInPlayView that CreateInPlayView returns; it is built
            // directly rather than through the override.
            InPlayView = new NullInPlayView();
            PlayQueueView = this.CreatePlayQueueView();
        }

        #region Game Object References

        /// <summary>
        /// Starts the show select.
        /// </summary>
        /// <returns>The show select.</returns>
        /// <param name="isOnField">If set to <c>true</c> is on field.</param>
        /// <param name="actCard">Act card.</param>
        /// <param name="skill">Skill.</param>
        /// <param name="selectableCards">Selectable cards.</param>
        /// <param name="isEvol">If set to <c>true</c> is evol.</param>
        public override VfxBase StartShowSelect(
            bool isOnField,
            BattleCardBase actCard,
            SkillBase skill,
            IEnumerable<BattleCardBase> selectableCards,
            bool isEvol) {
            // Returns a do-nothing effect, so callers can still put the result into sequential or
            // parallel players without a null check.
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// Shows the turn end pulse effect.
        /// </summary>
        public override void ShowTurnEndPulseEffect() {
        }

        /// <summary>
        /// Hides the turn end pulse effect.
        /// </summary>
        /// <returns>VFX.</returns>
        public override VfxBase HideTurnEndPulseEffect() {
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// Hides the turn end button.
        /// </summary>
        public override void HideTurnEndButton() {
        }

        #endregion Game Object references

        /// <summary>
        /// Gets the VFX for attack.
        /// </summary>
        /// <returns>The prepare attack cards VFX.</returns>
        /// <param name="attackInitiator">Attack initiator.</param>
        /// <param name="attackTarget">Attack target.</param>
        public override VfxBase PrepareCardsForAttackSequenceVfx(BattleCardView attackInitiator, BattleCardView attackTarget) {
            // Nothing is prepared for an attack on this side. No attack pair is removed and no
            // tween is stopped.
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// Creates the hand view.
        /// </summary>
        /// <param name="gameObject">Game object.</param>
        protected override HandViewBase CreateHandView(GameObject gameObject) {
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
            // The queue view gets no game object, because this view never has one.
            return new NullPlayQueueView(null);
        }
    }
}
