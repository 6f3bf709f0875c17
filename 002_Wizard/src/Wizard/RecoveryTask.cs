/*
 * Asks the server for battle recovery data. On success it always replaces BattleRecoveryInfo. It
 * replaces the two-pick and arena info only when the response includes them.
 */
using System;
using LitJson;
using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard
{
	public class RecoveryTask : BaseTask
	{
		public RecoveryTask()
		{
			type = ApiType.Type.BattleRecovery;
		}

		public void SetParameter()
		{
			RecoveryTaskParam param = new RecoveryTaskParam();
			Params = param;
		}

		//通信の結果解析.
		protected override int Parse()
		{
			int ret = base.Parse();
			if( ret != 1 )
			{
				return ret;
			}

			JsonData recodes = ResponseData["data"];
			// On success the recovery info is always replaced; none when the battle is gone (no data).
			Data.BattleRecoveryInfo = recodes.Count != 0 ? new BattleRecoveryInfo( recodes ) : null;

			// Missing entries leave the earlier TwoPickInfo and ArenaActiveList as they were, even
			// when the recovery info became null.
			if( recodes.Keys.Contains( "twoPickInfo" ) == true )
			{
				Data.TwoPickInfo = new Scripts.Network.Data.TaskData.Arena.TwoPickInfo( recodes["twoPickInfo"] );
			}

			if( recodes.Keys.Contains( "arenaInfo" ) == true )
			{
				Data.ArenaActiveList = new ArenaActiveList( recodes["arenaInfo"] );
			}

			return ret;
		}

		public class RecoveryTaskParam : BaseParam
		{
		}
	}
}
