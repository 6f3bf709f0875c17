/*
 * Sends the chosen class in a two-pick room battle, with the draft flag choosing the API type. On
 * success it replaces the card candidates on RoomTwoPickInfo.
 */
using System;
using LitJson;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

namespace Wizard
{
	public class OpenRoom2PickBattleSelectClassTask : BaseTask
	{
		public OpenRoom2PickBattleSelectClassTask( bool isTwoPickDraft )
		{
			if ( isTwoPickDraft == true )
			{
				type = ApiType.Type.OpenRoom2PickDraftBattleSelectClass;
			}
			else
			{
				type = ApiType.Type.OpenRoom2PickBattleSelectClass;
			}
		}

		public void SetParameter( int class_id )
		{
			OpenRoom2PickBattleSelectClassTaskParam param = new OpenRoom2PickBattleSelectClassTaskParam();
			param.class_id = class_id;
			Params = param;
		}

		//通信の結果解析.
		protected override int Parse()
		{
			int ret = base.Parse();
			if ( ret != 1 )
			{
				return ret;
			}

			JsonData recodes = ResponseData[ "data" ];

			// Unlike the select-card response, candidate_card_list is read here without a presence
			// check.
			Data.RoomTwoPickInfo.candidateCardInfo = new CandidateCardInfo( recodes[ "candidate_card_list" ] );

			return ret;
		}

		public class OpenRoom2PickBattleSelectClassTaskParam : BaseParam
		{
			public int class_id;
		}
	}
}
