/*
 * Records battle data for recovery: setup takes the manager, battle type, random seed and
 * background id, and skill target cards are recorded separately.
 */
using System.Collections.Generic;

namespace Wizard.Battle.Recovery
{
    public interface IRecoveryRecordManager
    {
        void SetupRecording(BattleMgrBase battleMgr, DataMgr.BattleType battleType,
                            int randomSeed, int backGroundId);

        void RecordSkillTarget(IEnumerable<BattleCardBase> targetCards);
    }
}
