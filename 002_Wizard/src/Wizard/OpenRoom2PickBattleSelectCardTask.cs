/*
 * Sends the chosen card set in a two-pick room battle, with the draft flag choosing the API type.
 * On success it replaces the deck on RoomTwoPickInfo and, when present, the next card candidates.
 */
using System;
using LitJson;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

namespace Wizard
{
	public class OpenRoom2PickBattleSelectCardTask : BaseTask
	{
		public OpenRoom2PickBattleSelectCardTask( bool isTwoPickDraft )
		{
			if ( isTwoPickDraft == true )
			{
				type = ApiType.Type.OpenRoom2PickDraftBattleSelectCard;
			}
			else
			{
				type = ApiType.Type.OpenRoom2PickBattleSelectCard;
			}
		}

		public void SetParameter( int selectedId )
		{
			OpenRoom2PickBattleSelectCardTaskParam param = new OpenRoom2PickBattleSelectCardTaskParam();
			param.card_set_id = selectedId;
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

			// deck_info is read without checking for it, so each successful response is expected
			// to carry it.
			Data.RoomTwoPickInfo.deckData = new Deck( recodes[ "deck_info" ] );
			// When candidate_card_list is absent, the earlier candidateCardInfo stays as it was.
			if ( recodes.Keys.Contains( "candidate_card_list" ) == true )
			{
				Data.RoomTwoPickInfo.candidateCardInfo = new CandidateCardInfo( recodes[ "candidate_card_list" ] );
			}

			return ret;
		}

		public class OpenRoom2PickBattleSelectCardTaskParam : BaseParam
		{
			public int card_set_id;
		}
	}
}
