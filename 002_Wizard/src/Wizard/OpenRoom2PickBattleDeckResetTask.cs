/*
 * Resets the deck in a two-pick room battle. The draft flag chooses the API type, and Parse does
 * nothing beyond the base parse.
 */
using System;

namespace Wizard
{
	public class OpenRoom2PickBattleDeckResetTask : BaseTask
	{
		public OpenRoom2PickBattleDeckResetTask( bool isTwoPickDraft )
		{
			if ( isTwoPickDraft == true )
			{
				type = ApiType.Type.OpenRoom2PickDraftBattleDeckReset;
			}
			else
			{
				type = ApiType.Type.OpenRoom2PickBattleDeckReset;
			}
		}

		public void SetParameter()
		{
			OpenRoom2PickBattleDeckResetParam param = new OpenRoom2PickBattleDeckResetParam();
			Params = param;
		}

		//通信の結果解析.
		protected override int Parse()
		{
			// A code of 1 and any other code are both returned the same way, and no data is
			// stored.
			int ret = base.Parse();
			if ( ret != 1 )
			{
				return ret;
			}

			return ret;
		}

		public class OpenRoom2PickBattleDeckResetParam : BaseParam
		{
		}
	}
}
