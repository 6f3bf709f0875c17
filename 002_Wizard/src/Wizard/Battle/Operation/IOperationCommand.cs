/*
 * A command is applied to the battle manager, ticked by Update, and reports completion through
 * IsEnd.
 */
namespace Wizard.Battle.Operation
{
    public interface IOperationCommand
    {
        bool IsEnd { get; }

        void Operation(BattleMgrBase battleMgr);

        void Update(float dt);
    }
}
