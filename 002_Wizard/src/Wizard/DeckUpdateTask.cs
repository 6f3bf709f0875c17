/*
 * Saves a whole deck: SetParameter packs number, class, leader skin, sleeve, name, delete flag and
 * card ids into one param, and Parse, on a result of 1, stores the returned user deck and exposes
 * the response's achieved info.
 */
using UnityEngine;

namespace Wizard
{
	public class DeckUpdateTask : BaseTask
	{
		/// <summary>
		/// The delete flag is sent as an integer, so SetParameter maps true to 1 and false to 0
		/// through these constants.
		/// </summary>
		private const int IS_DECK_DELETE_OFF	= 0;
		private const int IS_DECK_DELETE_ON		= 1;

		/// <summary>
		/// Assigned only when Parse gets a result of 1; any other result leaves the previous value
		/// in place.
		/// </summary>
		public AchievedInfo AchievedInfo
		{
			get;
			private set;
		}

		public DeckUpdateTask()
		{
			this.type = ApiType.Type.DeckUpdate;
		}
		
		public void SetParameter( int deck_no , int class_id , int leader_skin_id , int sleeve_id , string deck_name , bool is_delete , int[] card_id_array )
		{
			DeckUpdateTaskParam param = new DeckUpdateTaskParam();
			
			param.deck_no = deck_no;
			param.class_id = class_id;
			param.leader_skin_id = leader_skin_id;
			param.sleeve_id = sleeve_id;
			param.deck_name = deck_name;
			param.is_delete = is_delete ? DeckUpdateTask.IS_DECK_DELETE_ON : DeckUpdateTask.IS_DECK_DELETE_OFF;
			param.card_id_array = card_id_array;
			
			this.Params = param;
		}
		
		protected override int Parse()
		{
			int result = base.Parse();
			if( result != 1 )
			{
				return result;
			}

			// 保存デッキの編集
			GameMgr.GetIns().GetDataMgrIns().SetCustomDeck( this.ResponseData[ "data" ][ "user_deck" ] , true , false );

			this.AchievedInfo = new AchievedInfo( this.ResponseData[ "data" ][ "achieved_info" ] );

			return result;
		}
		
		public class DeckUpdateTaskParam : BaseParam
		{
			public int deck_no;
			public int class_id;
			public int leader_skin_id;
			public int sleeve_id;
			public string deck_name;
			public int is_delete;
			public int[] card_id_array;
			
		}
	}
}
