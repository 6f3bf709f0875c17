// Stands in for the game server's item exchange (the shop's supply card, Item Exchange): the
// exchange entries of the catalogue (Data/shop.json, "item_purchase"), each paid with an item the
// player holds (red ether, rupies or a pack ticket) for another item, a few times (rest), some of
// them a month. An exchange takes the item paid, gives the item bought and counts rest down; the
// times exchanged are kept in the user state under "item_purchase".
using System;
using LitJson;

namespace GameServerHandlers
{
	public static class ItemPurchaseApi
	{
		/// <summary>The result code of an entry that is not in the catalogue.</summary>
		private const int RC_PRODUCT_NOT_FOUND = 3001;

		/// <summary>The result code of an entry exchanged as often as it may be (rest 0).</summary>
		private const int RC_PURCHASE_LIMIT = 3002;

		/// <summary>The result code of an exchange whose price the player does not hold.</summary>
		private const int RC_NOT_ENOUGH_COST = 3003;

		/// <summary>Item.TicketType.CardPackTicket: a ticket that opens a card pack.</summary>
		private const int TICKET_CARD_PACK = 2;

		/// <summary>The entries with the player's rest, and the pack tickets the player holds.</summary>
		[GameApi("item_purchase/info")]
		public static JsonData Info(GameApiRequest request)
		{
			JsonData entries = ShopApi.Catalogue["item_purchase"];
			JsonData list = GameJson.Array();
			JsonData tickets = GameJson.Array();
			for (int i = 0; i < entries.Count; i++)
			{
				JsonData entry = GameJson.Copy(entries[i]);
				entry["rest"] = Rest(request.State, entries[i]);
				list.Add(entry);
				if (GameJson.GetInt(entry, "require_item_type") == UserRewards.TICKET && GameJson.GetInt(entry, "require_item_detail_type") == TICKET_CARD_PACK)
				{
					JsonData ticket = GameJson.Object();
					ticket["item_id"] = entry["require_item_id"];
					ticket["number"] = Held(request.State, UserRewards.TICKET, GameJson.GetInt(entry, "require_item_id"));
					tickets.Add(ticket);
				}
			}
			JsonData data = GameJson.Object();
			data["item_purchase_info"] = list;
			data["user_card_pack_ticket_list"] = tickets;
			return data;
		}

		/// <summary>Exchanges an entry once: the price is taken, the item given, rest counted down.</summary>
		[GameApi("item_purchase/purchase")]
		public static JsonData Purchase(GameApiRequest request)
		{
			JsonData state = request.State;
			JsonData entries = ShopApi.Catalogue["item_purchase"];
			JsonData entry = null;
			for (int i = 0; i < entries.Count; i++)
			{
				if (GameJson.GetInt(entries[i], "purchase_id") == request.GetInt("purchase_id"))
				{
					entry = entries[i];
				}
			}
			if (entry == null)
			{
				throw new GameApiException(RC_PRODUCT_NOT_FOUND);
			}
			if (Rest(state, entry) <= 0)
			{
				throw new GameApiException(RC_PURCHASE_LIMIT);
			}
			int requireType = GameJson.GetInt(entry, "require_item_type");
			int requireId = GameJson.GetInt(entry, "require_item_id");
			int requireNum = GameJson.GetInt(entry, "require_item_num");
			if (Held(state, requireType, requireId) < requireNum)
			{
				throw new GameApiException(RC_NOT_ENOUGH_COST);
			}
			Take(state, requireType, requireId, requireNum);
			int purchaseType = GameJson.GetInt(entry, "purchase_item_type");
			int purchaseId = GameJson.GetInt(entry, "purchase_item_id");
			UserRewards.Give(state, purchaseType, purchaseId, GameJson.GetInt(entry, "purchase_item_num"), GameJson.GetInt(entry, "purchase_item_detail_type"), string.Empty);
			CountExchange(state, entry);
			request.Save();

			JsonData data = GameJson.Object();
			data["purchase_item_type"] = purchaseType;
			data["purchase_item_detail_type"] = entry["purchase_item_detail_type"];
			data["purchase_item_id"] = purchaseId;
			data["purchase_item_current_num"] = Held(state, purchaseType, purchaseId);
			data["require_item_type"] = requireType;
			data["require_item_detail_type"] = entry["require_item_detail_type"];
			data["require_item_id"] = requireId;
			data["require_item_current_num"] = Held(state, requireType, requireId);
			return data;
		}

		/// <summary>Times the entry may still be exchanged (a monthly one's count starts again each month).</summary>
		private static int Rest(JsonData state, JsonData entry)
		{
			JsonData times = UserRewards.Find(GameJson.List(state, "item_purchase"), "purchase_id", GameJson.GetInt(entry, "purchase_id"));
			int number = GameJson.GetString(times, "month") == Month(entry) ? GameJson.GetInt(times, "number") : 0;
			return Math.Max(0, GameJson.GetInt(entry, "rest") - number);
		}

		/// <summary>Counts one exchange of the entry in the player's record (of this month, for a monthly one).</summary>
		private static void CountExchange(JsonData state, JsonData entry)
		{
			JsonData list = GameJson.List(state, "item_purchase");
			int purchaseId = GameJson.GetInt(entry, "purchase_id");
			JsonData times = UserRewards.Find(list, "purchase_id", purchaseId);
			if (times == null)
			{
				times = GameJson.Object();
				times["purchase_id"] = purchaseId;
				list.Add(times);
			}
			if (GameJson.GetString(times, "month") != Month(entry))
			{
				times["month"] = Month(entry);
				times["number"] = 0;
			}
			times["number"] = GameJson.GetInt(times, "number") + 1;
		}

		/// <summary>The month a monthly entry's count belongs to ("yyyy-MM"); empty for the others.</summary>
		private static string Month(JsonData entry)
		{
			return GameJson.GetInt(entry, "is_monthly_reset") != 0 ? UserRewards.ServerTime.ToString("yyyy-MM") : string.Empty;
		}

		/// <summary>How many of an item (red ether, rupies or a ticket) the player holds.</summary>
		private static int Held(JsonData state, int type, int id)
		{
			JsonData currency = GameJson.Child(state, "user_crystal_count");
			switch (type)
			{
			case UserRewards.RUPY:
				return GameJson.GetInt(currency, "rupy");
			case UserRewards.RED_ETHER:
				return GameJson.GetInt(currency, "red_ether");
			case UserRewards.TICKET:
				return GameJson.GetInt(UserRewards.Find(GameJson.List(state, "user_item_list"), "item_id", id), "number");
			}
			return 0;
		}

		/// <summary>Takes number of an item the player holds (checked by <see cref="Held"/> first).</summary>
		private static void Take(JsonData state, int type, int id, int number)
		{
			JsonData currency = GameJson.Child(state, "user_crystal_count");
			switch (type)
			{
			case UserRewards.RUPY:
				currency["rupy"] = GameJson.GetInt(currency, "rupy") - number;
				break;
			case UserRewards.RED_ETHER:
				currency["red_ether"] = GameJson.GetInt(currency, "red_ether") - number;
				break;
			case UserRewards.TICKET:
				JsonData ticket = UserRewards.Find(GameJson.List(state, "user_item_list"), "item_id", id);
				ticket["number"] = GameJson.GetInt(ticket, "number") - number;
				break;
			}
		}
	}
}
