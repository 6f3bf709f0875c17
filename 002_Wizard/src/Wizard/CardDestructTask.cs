/*
 * Sends a set of card ids and counts to the card destruct endpoint and, on success, refreshes the
 * player's red ether balance from the reply.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
	public class CardDestructTask : BaseTask
	{
		public class CardDestructTaskParam : BaseParam
		{
			public string card_id_number_array;
		}

		public CardDestructTask ()
		{
			this.type = ApiType.Type.CardDestruct;
		}

		public void SetParameter (IDictionary<string, string> card_id_number_dict)
		{
			var param = new CardDestructTaskParam ();
			// The dictionary goes out as one JSON string field, not as separate parameters.
			param.card_id_number_array = LitJson.JsonMapper.ToJson (card_id_number_dict);
			this.Params = param;
		}

		protected override int Parse ()
		{
			var result = base.Parse ();
			if (result != ResultCode.SUCCESS)
				return result;

			PlayerStaticData.UserRedEtherCount = this.ResponseData ["data"] ["red_ether"].ToInt ();

			return result;
		}
	}
}
