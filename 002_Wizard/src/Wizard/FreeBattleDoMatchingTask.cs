/*
 * Free-battle matching request. It sends the deck number and need_init, and on success stores the
 * matching result through DoMatchingBase.
 */
using System;

namespace Wizard
{
	public class FreeBattleDoMatchingTask : DoMatchingBase
	{
		public FreeBattleDoMatchingTask()
		{
			type = ApiType.Type.FreeBattleDoMatching;
		}

		public void SetParameter( int deck_no, int need_init )
		{
			FreeBattleDoMatchingTaskParam param = new FreeBattleDoMatchingTaskParam();
			param.deck_no = deck_no;
			param.need_init = need_init;
			Params = param;
		}

		//通信の結果解析.
		protected override int Parse()
		{
			int ret = base.Parse();
			// Any code other than 1 is passed back unchanged, and the stored matching data is left
			// as it was.
			if( ret != 1 )
			{
				return ret;
			}
			SettingDoMatchingData();

			return ret;
		}

		public class FreeBattleDoMatchingTaskParam : BaseParam
		{
			public int deck_no;
			public int need_init;
		}
	}
}
