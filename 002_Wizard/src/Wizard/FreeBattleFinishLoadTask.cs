/*
 * Free-battle finish-load request with no parameters. On success it records the response's
 * matching_state through FinishLoadTaskBase.
 */
using System;

namespace Wizard
{
	public class FreeBattleFinishLoadTask : FinishLoadTaskBase
	{
		public FreeBattleFinishLoadTask()
		{
			type = ApiType.Type.FreeBattleFinishLoad;
		}
		
		public void SetParameter()
		{
			FreeBattleFinishLoadTaskParam param = new FreeBattleFinishLoadTaskParam();
			Params = param;
		}

		//通信の結果解析.
		protected override int Parse()
		{
			// The matching state is written only when the base parse returns 1.
			int ret = base.Parse();
			if( ret != 1 )
			{
				return ret;
			}
			//マッチング情報をセット.
			SettingFinishLoadData();

			return ret;
		}

		public class FreeBattleFinishLoadTaskParam : BaseParam
		{
		}
	}
}
