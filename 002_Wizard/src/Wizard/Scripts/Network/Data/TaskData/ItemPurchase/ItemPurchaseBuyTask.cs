/*
 * Buys through a purchase id and a rest value, then makes two calls to
 * PlayerStaticData.UpdateHaveItems from the response, one for the purchased item and one for the
 * required item, each with its type, detail type, id field and current count.
 */
using Cute;
using Wizard.Scripts.Network.Data.TaskData;
using LitJson;
using Debug = Cute.Cute_Debug;

namespace Wizard.Scripts.Network.Data.TaskData.ItemPurchase
{
	public class ItemPurchaseBuyTask : BaseTask
	{
		public ItemPurchaseBuyTask()
		{
			type = ApiType.Type.ItemPurchaseBuy;
		}
		
		public void SetParameter( int purchaseId, int rest )
		{
			ItemPurchaseBuyTaskParam param = new ItemPurchaseBuyTaskParam();
			param.purchase_id = purchaseId;
			param.rest = rest;

			Params = param;
		}
		
		protected override int Parse()
		{
			int result = base.Parse();
			if( result != 1 )
			{
				return result;
			}

			JsonData jsonData = ResponseData[ "data" ];
			// The integer type codes are cast straight to the Item enums, so a code with no
			// matching member still passes through as an unnamed enum value.
			Item.Id purchasedItemId = (Item.Id)jsonData[ "purchase_item_type" ].ToInt();
			Item.TicketType purchaseItemTicketType = (Item.TicketType)jsonData[ "purchase_item_detail_type" ].ToInt();
			int purchaseItemNum = jsonData[ "purchase_item_id" ].ToInt();
			int purchaseItemCurrentNum = jsonData[ "purchase_item_current_num" ].ToInt();
			PlayerStaticData.UpdateHaveItems( purchasedItemId, purchaseItemNum, purchaseItemCurrentNum, purchaseItemTicketType );
			
			Item.Id consumedItemId = (Item.Id)jsonData[ "require_item_type" ].ToInt();
			Item.TicketType requeireItemTicketType = (Item.TicketType)jsonData[ "require_item_detail_type" ].ToInt();
			int requeireItemNum = jsonData[ "require_item_id" ].ToInt();
			int requeireItemCurrentNum = jsonData[ "require_item_current_num" ].ToInt();
			// The purchased item is updated before the required one, and each call passes the
			// server's current count for that item.
			PlayerStaticData.UpdateHaveItems( consumedItemId, requeireItemNum, requeireItemCurrentNum, requeireItemTicketType );
			
			return result;
		}
		
		public class ItemPurchaseBuyTaskParam : BaseParam
		{
			public int purchase_id;
			public int rest;
		}
	}
}
