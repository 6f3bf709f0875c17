/*
 * Supplies what a battle manager needs at setup: a random seed, the recovery managers, and
 * factories for resources, effects and the phase creator, which receives the manager itself.
 */
using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;

namespace Wizard.BattleMgr
{
    public interface IBattleMgrContentsCreator
    {
        int RandomSeed { get; }

        IRecoveryManager RecoveryManager { get; }
        IRecoveryRecordManager RecoveryRecordManager { get; }
        IBattleResourceMgr CreateResourceMgr();
        VfxMgr CreateVfxMgr();
        IPhaseCreator CreatePhaseCreator(BattleMgrBase battleMgr);
    }
}
