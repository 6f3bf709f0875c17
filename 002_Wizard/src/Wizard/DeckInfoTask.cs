/*
 * Asks the server for one deck by number; when the base parse returns 1, it writes the user deck
 * and the maintenance card list from the response into the data manager.
 */
using UnityEngine;

namespace Wizard
{
	public class DeckInfoTask : BaseTask
	{
		public DeckInfoTask()
		{
			type = ApiType.Type.DeckInfo;
		}

		public void SetParameter( int deck_no )
		{
			DeckInfoTaskParam param = new DeckInfoTaskParam();
			param.deck_no = deck_no;

			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			// Any other result is returned as is, and no data is stored.
			if( result != 1 )
			{
				return result;
			}
			
			GameMgr.GetIns().GetDataMgrIns().SetCustomDeck( ResponseData[ "data" ][ "user_deck" ] , true , false );
			GameMgr.GetIns().GetDataMgrIns().SetMaintenanceCardIds( ResponseData[ "data" ][ "maintenance_card_list" ] );

			return result;
		}

		public class DeckInfoTaskParam : BaseParam
		{
			public int deck_no;
		}
	}
}
