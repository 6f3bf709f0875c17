/*
 * Declares a hand card cost display with enter and exit hooks, and updates that either include or
 * leave out a fixed use cost.
 */
namespace Wizard.Battle.View
{
    public interface IHandCostView
    {
        void OnEnter();
        void OnExit();
        void UpdateCost(int cost, int fixedUseCost);
        void UpdateCostWithoutFixedUse(int cost);

        void InitAnim();
    }
}
