/*
 * Builds the event-room deck-set request. It sends the room id and a JSON object that maps each
 * given deck's id to its 1-based position in the list.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	public class EventRoomBattleChooseDeckTask : BaseTask
	{
		public int result_reason;//結果が帰ってきた理由（ここでは0固定）.

		private bool _isEventMode;

		public EventRoomBattleChooseDeckTask()
		{
			type = ApiType.Type.EventRoomMultiDeckSet;
		}

		public void SetParameter( int room_id, List<DeckData> deckList )
		{
			EventRoomBattleChooseDeckTaskParam param = new EventRoomBattleChooseDeckTaskParam();
			param.room_id = room_id;
			Dictionary<string, string> jd = new Dictionary<string, string>();
			for( int i = 0; i < deckList.Count; i++ )
			{
				int deckId = deckList[i].GetDeckID();
				int deckNo = 0;
				// This finds the first deck with the same id, so distinct ids give position i + 1.
				// For example, ids 12 and 7 give {"12":"1","7":"2"}.
				for( int j = 0; j < deckList.Count; j++ )
				{
					DeckData dd = deckList[j];
					if( dd.GetDeckID() == deckId )
					{
						deckNo = j + 1;
						break;
					}
				}
				// If the list holds the same deck id twice, Dictionary.Add throws
				// ArgumentException.
				jd.Add( deckId.ToString(), deckNo.ToString() );
			}
			param.deck_no_list = JsonMapper.ToJson( jd );
			Params = param;
		}

		public class EventRoomBattleChooseDeckTaskParam : BaseParam
		{
			public int room_id;
			public string deck_no_list;
		}
	}
}
