/*
 * Buys a build deck product with a chosen sales type and, on success, applies the reply locally.
 * The five currency balances in the loaded data are overwritten, and every card in card_list is
 * added to the player's holdings. Cards the player did not own before are also added to the owned
 * id list and flagged as new.
 */
using System;
using UnityEngine;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
	public class BuildDeckBuyTask : BaseTask
	{
		public class BuildDeckBuySingleTaskParam : BaseParam
		{
			public int product_id;
			public int sales_type;
		}

		public BuildDeckBuyTask ()
		{
			this.type = ApiType.Type.BuildDeckBuy;
		}

		public void SetParameter (int productId, ShopCommonUtility.SalesType sales_type)
		{
			var param = new BuildDeckBuySingleTaskParam ();
			param.product_id = productId;
			// The enum is sent as its integer value.
			param.sales_type = (int)sales_type;
			this.Params = param;
		}

		protected override int Parse ()
		{
			var result = base.Parse ();
			if (result != ResultCode.SUCCESS)
				return result;

			Wizard.Data.Load.data.user_crystal_count.total_crystal = ResponseData ["data"] ["user_crystal_count"] ["total_crystal"].ToInt ();
			Wizard.Data.Load.data.user_crystal_count.free_crystal = ResponseData ["data"] ["user_crystal_count"] ["free_crystal"].ToInt ();
			// The reply's crystal key maps to charge_crystal.
			Wizard.Data.Load.data.user_crystal_count.charge_crystal = ResponseData ["data"] ["user_crystal_count"] ["crystal"].ToInt ();
			Wizard.Data.Load.data.user_crystal_count.red_ether = ResponseData ["data"] ["user_crystal_count"] ["red_ether"].ToInt ();
			Wizard.Data.Load.data.user_crystal_count.rupy = ResponseData ["data"] ["user_crystal_count"] ["rupy"].ToInt ();

			var cardList = ResponseData ["data"] ["card_list"];
			for (int i = 0; i < cardList.Count; i++) {
				var card_id = cardList [i] ["card_id"].ToInt ();
				var number = cardList [i] ["number"].ToInt ();
				// The check runs before the count is raised, so it sees the holdings from before
				// this purchase; e.g. the first copy of a card gets listed and marked new, while a
				// later purchase of it only raises the count by number.
				if (!GameMgr.GetIns ().GetDataMgrIns ().GetUserOwnCardData ().ContainsKey (card_id)) {
					GameMgr.GetIns ().GetDataMgrIns ().GetUserOwnCardIdList ().Add (card_id);
					GameMgr.GetIns ().GetDataMgrIns ().GetAllPrm (card_id).SetIsNew (true);
				}
				GameMgr.GetIns ().GetDataMgrIns ().IncreseUserOwnCardData (card_id, number);
			}

			return result;
		}
	}
}
