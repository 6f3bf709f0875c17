/*
 * Rebuilds Wizard.Data.ItemPurchaseInfo.itemPurchaseList from the reply's item_purchase_info and
 * updates owned pack ticket counts. Each entry records what is bought and what it costs, gets a
 * built display name when the server sends none, and gets a thumbnail name. The list is cleared
 * only after an OK state, so a failed request leaves the previous list intact.
 */
using Wizard.Scripts.Network.Data.TaskData.ItemPurchase;

namespace Wizard.Scripts.Network.Data.TaskData.ItemPurchase
{
	public class ItemPurchaseInfoTask : BaseTask
	{
		public ItemPurchaseInfoTask() : base()
		{
			type = ApiType.Type.ItemPurchaseInfo;
		}

		protected override int Parse()
		{
			int state = base.Parse();

			if (state != (int)DataMgrBase.State.OK)
			{
				return state;
			}

			//item_purchase_info
			Wizard.Data.ItemPurchaseInfo.itemPurchaseList.Clear();
			for (int i = 0; i < ResponseData["data"]["item_purchase_info"].Count; i++)
			{
				ItemPurchaseData itemData = new ItemPurchaseData();

				itemData.purchase_id = ResponseData["data"]["item_purchase_info"][i]["purchase_id"].ToInt();
				itemData.purchase_item_type = (Item.Id)ResponseData["data"]["item_purchase_info"][i]["purchase_item_type"].ToInt();
				itemData.purchase_item_detail_type = (Item.TicketType)ResponseData["data"]["item_purchase_info"][i]["purchase_item_detail_type"].ToInt();
				itemData.purchase_item_id = ResponseData["data"]["item_purchase_info"][i]["purchase_item_id"].ToInt();
				itemData.purchase_item_num = ResponseData["data"]["item_purchase_info"][i]["purchase_item_num"].ToInt();
				itemData.purchase_name = ResponseData["data"]["item_purchase_info"][i]["purchase_name"].ToString();

				if (string.IsNullOrEmpty(itemData.purchase_name))
				{
					// An empty or null name is replaced by the Shop_0132 system text. Its two
					// arguments are the reward name found from type, id and detail type, and the
					// item count as text.
					string rewardName = ReceiveReward.getRewardName(itemData.purchase_item_type, itemData.purchase_item_id, itemData.purchase_item_detail_type);
					itemData.purchase_name = Wizard.Data.SystemText.Get("Shop_0132", new string[] { rewardName.ToString(), itemData.purchase_item_num.ToString() });
				}

				itemData.require_item_type = (Item.Id)ResponseData["data"]["item_purchase_info"][i]["require_item_type"].ToInt();
				itemData.require_item_detail_type = (Item.TicketType)ResponseData["data"]["item_purchase_info"][i]["require_item_detail_type"].ToInt();
				itemData.require_item_id = ResponseData["data"]["item_purchase_info"][i]["require_item_id"].ToInt();
				itemData.require_item_num = ResponseData["data"]["item_purchase_info"][i]["require_item_num"].ToInt();
				// Any nonzero is_monthly_reset means true.
				itemData.isMonthryReset = ResponseData["data"]["item_purchase_info"][i]["is_monthly_reset"].ToInt() == 0 ? false : true;
				itemData.rest = ResponseData["data"]["item_purchase_info"][i]["rest"].ToInt();

				if (itemData.purchase_item_type == Item.Id.Ticket)
				{
					// Ticket thumbnails come from the first master item whose detail_id equals
					// purchase_item_id, so such an entry must exist. Other item types take their
					// image name from ReceiveReward.GetImageName.
					itemData.textureName = Wizard.Data.Master.ItemList.Find(data => data.detail_id == itemData.purchase_item_id).thumbnail;
				}
				else
				{
					itemData.textureName = ReceiveReward.GetImageName(itemData.purchase_item_type, itemData.purchase_item_detail_type);
				}

				Wizard.Data.ItemPurchaseInfo.itemPurchaseList.Add(itemData);
			}

			//user_card_pack_ticket_list
			for (int i = 0; i < ResponseData["data"]["user_card_pack_ticket_list"].Count; i++)
			{
				// Each ticket entry passes its item_id as a string and its number to
				// PlayerStaticData.UpdatePackTicketNum.
				PlayerStaticData.UpdatePackTicketNum(ResponseData["data"]["user_card_pack_ticket_list"][i]["item_id"].ToString(), ResponseData["data"]["user_card_pack_ticket_list"][i]["number"].ToInt());
			}

			return state;
		}
	}
}
