/*
 * Sends a set of card ids and counts to the card create endpoint and, on success, refreshes the
 * player's red ether balance from the reply.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
	public class CardCreateTask : BaseTask
	{
		public class CardCreateTaskParam : BaseParam
		{
			public string card_id_number_array;
		}

		public CardCreateTask ()
		{
			this.type = ApiType.Type.CardCreate;
		}

		public void SetParameter (IDictionary<string, string> card_id_number_dict)
		{
			var param = new CardCreateTaskParam ();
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
