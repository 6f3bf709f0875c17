/*
 * Declares the player view's recovery steps, each returning an effect to play.
 */
using Wizard.Battle.Sound;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
    public interface IBattlePlayerView
    {
        VfxBase Recovery(bool doseFirst);
        VfxBase RecoveryTurnStart();
    }
}
