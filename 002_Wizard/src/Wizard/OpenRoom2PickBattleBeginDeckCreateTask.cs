/*
 * Starts deck creation for a two-pick room battle. The draft flag chooses between two API types.
 * On success, candidate_class_ids is copied into a new int array on RoomTwoPickInfo.
 */
using System;
using LitJson;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

namespace Wizard
{
	public class OpenRoom2PickBattleBeginDeckCreateTask : BaseTask
	{
		public OpenRoom2PickBattleBeginDeckCreateTask( bool isTwoPickDraft )
		{
			if ( isTwoPickDraft == true )
			{
				type = ApiType.Type.OpenRoom2PickDraftBattleBeginCreateDeck;
			}
			else
			{
				type = ApiType.Type.OpenRoom2PickBattleBeginCreateDeck;
			}
		}

		public void SetParameter()
		{
			OpenRoom2PickBattleBeginDeckCreateParam param = new OpenRoom2PickBattleBeginDeckCreateParam();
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

			JsonData recode = ResponseData[ "data" ][ "candidate_class_ids" ];

			// The array is replaced on every success and sized to the response. An empty list
			// gives an empty array, never the old values.
			Data.RoomTwoPickInfo.candidateClassIds = new int[ recode.Count ];
			for ( int i = 0; i < recode.Count; i++ )
			{
				// Each element is converted with ToInt; for example, [3,7] becomes
				// candidateClassIds {3,7}.
				int value = recode[ i ].ToInt();
				Data.RoomTwoPickInfo.candidateClassIds[ i ] = value;
			}

			return ret;
		}

		public class OpenRoom2PickBattleBeginDeckCreateParam : BaseParam
		{
		}
	}
}
