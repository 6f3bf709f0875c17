/*
 * Sends a deck number and a new name, then on a result of 1 stores the returned user deck through
 * SetCustomDeck, passing false as its second argument where the deck info and deck update tasks
 * pass true.
 */
using UnityEngine;

namespace Wizard
{
	public class DeckNameUpdateTask : BaseTask
	{
		public DeckNameUpdateTask()
		{
			type = ApiType.Type.DeckNameUpdate;
		}

		public void SetParameter( int deck_no , string deck_name )
		{
			DeckNameUpdateTaskParam param = new DeckNameUpdateTaskParam();
			param.deck_no = deck_no;
			param.deck_name = deck_name;

			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if( result != 1 )
			{
				return result;
			}
			
			GameMgr.GetIns().GetDataMgrIns().SetCustomDeck( ResponseData[ "data" ][ "user_deck" ] , false , false );

			return result;
		}
		
		public class DeckNameUpdateTaskParam : BaseParam
		{
			public int deck_no;
			public string deck_name;
		}
	}
}
