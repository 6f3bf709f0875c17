using System.Collections.Generic;

namespace Wizard.Battle.Recovery
{
	/// <summary>The record of a battle that is never resumed (tutorials, watching, replays): nothing is kept.</summary>
	public class NullRecoveryRecordManager : IRecoveryRecordManager
	{
		public void SetupRecording(BattleMgrBase battleMgr, DataMgr.BattleType battleType, int randomSeed, int backGroundId)
		{
		}

		public void RecordSkillTarget(IEnumerable<BattleCardBase> targetCards)
		{
		}
	}
}
