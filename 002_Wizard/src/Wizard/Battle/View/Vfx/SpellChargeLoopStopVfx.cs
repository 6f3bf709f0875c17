/*
 * Turns off the card template's spell boost frame effect and marks itself finished; nothing is
 * checked before hiding it.
 */
namespace Wizard.Battle.View.Vfx
{
    public class SpellChargeLoopStopVfx : VfxBase
    {
        private readonly IBattleCardView _view;

        public SpellChargeLoopStopVfx(IBattleCardView view)
        {
            _view = view;
        }

        public override void Play()
        {
            base.Play();
            _view.CardTemplate._spellBoostFrameEffect.SetActive(false);
            IsEnd = true;
        }
    }
}
