/*
 * Sends an array of deck numbers as the new order; there is no Parse override, so BaseTask alone
 * handles the response.
 */
using UnityEngine;

namespace Wizard
{
	public class DeckOrderTask : BaseTask
	{
		public DeckOrderTask()
		{
			type = ApiType.Type.DeckOrder;
		}

		public void SetParameter( int[] deck_order )
		{
			DeckOrderTaskParam param = new DeckOrderTaskParam();
			param.deck_order = deck_order;

			Params = param;
		}
			
		public class DeckOrderTaskParam : BaseParam
		{
			public int[] deck_order;
		}
	}
}
