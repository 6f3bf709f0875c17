/*
 * Turns on the card template's spell boost frame effect unless the supplied check reports an
 * action card.
 */
namespace Wizard.Battle.View.Vfx
{
    public class SpellChargeLoopStartVfx : VfxBase
    {
        private readonly IBattleCardView _view;
        private readonly System.Func<bool> _getIsActionCard;

        public SpellChargeLoopStartVfx(IBattleCardView view, System.Func<bool> getIsActionCard)
        {
            _view = view;
            _getIsActionCard = getIsActionCard;
        }

        public override void Play()
        {
            base.Play();
            IsEnd = true;
            // The check runs at play time, not at construction, and the step is already marked
            // finished whichever branch is taken.
            if (_getIsActionCard())
            {
                return;
            }
            _view.CardTemplate._spellBoostFrameEffect.SetActive(true);
        }
    }
}
