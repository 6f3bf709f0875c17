/*
 * Sends a deck number and a class id under the DeckSet type; Parse only forwards the base result,
 * so nothing from the response is stored.
 */
using UnityEngine;

namespace Wizard
{
	public class DeckSetTask : BaseTask
	{
		public DeckSetTask()
		{
			type = ApiType.Type.DeckSet;
		}

		public void SetParameter( int deck_no , int class_id )
		{
			DeckSetTaskParam param = new DeckSetTaskParam();
			param.deck_no = deck_no;
			param.class_id = class_id;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if( result != 1 )
			{
				return result;
			}
			
			return result;
		}

		public class DeckSetTaskParam : BaseParam
		{
			public int deck_no;
			public int class_id;
		}
	}
}
