/*
 * Builds the open-room deck-set request. Every custom deck known to DataMgr is mapped to its
 * 1-based position in the given list, or to 0 when it is not in the list.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	public class OpenRoomBattleChooseDeckTask : BaseTask
	{
		public int result_reason;//結果が帰ってきた理由（ここでは0固定）.

		public OpenRoomBattleChooseDeckTask()
		{
			type = ApiType.Type.OpenRoomMultiDeckSet;
		}

		public void SetParameter( int room_id, List<DeckData> deckList )
		{
			OpenRoomBattleChooseDeckTaskParam param = new OpenRoomBattleChooseDeckTaskParam();
			param.room_id = room_id;
			Dictionary<string, string> jd = new Dictionary<string, string>();
			DataMgr mgr = GameMgr.GetIns().GetDataMgrIns();
			int customDeckCount = mgr.GetCustomDeckNum( false );
			// Unlike the event-room version, this loop runs over all custom decks, not over
			// deckList. For example, custom ids 3, 5, 9 with deckList [9, 3] give
			// {"3":"2","5":"0","9":"1"}.
			for( int i = 0; i < customDeckCount; i++ )
			{
				DeckData deck = mgr.GetCustomDeck_UsingOffset( i, false );
				int deckId = deck.GetDeckID();
				// Stays 0 when the inner search finds no match, which marks the deck as not
				// chosen.
				int deckNo = 0;
				for( int j = 0; j < deckList.Count; j++ )
				{
					DeckData dd = deckList[j];
					if( dd.GetDeckID() == deckId )
					{
						deckNo = j + 1;
						break;
					}
				}
				jd.Add( deckId.ToString(), deckNo.ToString() );
			}
			param.deck_no_list = JsonMapper.ToJson( jd );
			Params = param;
		}

		public class OpenRoomBattleChooseDeckTaskParam : BaseParam
		{
			public int room_id;
			public string deck_no_list;
		}
	}
}
