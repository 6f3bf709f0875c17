/*
 * Declares an effect that reports when it has ended and can be checked for removal or destroyed.
 */
namespace Wizard.Battle.View.Vfx
{    
    public interface IEffectVfx
    {
        bool IsEffectEnd { get; }
        void RemoveCheck();
        void DestroyEffect();
    }
}
