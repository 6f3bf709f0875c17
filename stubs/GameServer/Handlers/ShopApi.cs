// Stands in for the game server's shop APIs: the PC crystal shop (its product list and the Steam
// micro-transaction steps), the sleeve shop, the build deck shop and the class skin shop. The
// products are the catalogue Data/shop.json; purchases are kept in the user state under "shop".
// Buying with crystals or rupies the user holds takes them from the state and gives the product.
// A crystal purchase with money opens a Steam order (Steamworks.SteamMicroTxn) and is credited only when
// Steam settles it, which it does only for an order the user authorized: the stand-in answers
// unpaid unless a test's own call authorizes it.
using System;
using System.IO;
using System.Text;
using LitJson;

namespace GameServerHandlers
{
	public static class ShopApi
	{
		/// <summary>The result code of a product that is not on sale.</summary>
		private const int RC_PRODUCT_NOT_FOUND = 3001;

		/// <summary>The result code of a product bought up to its limit.</summary>
		private const int RC_PURCHASE_LIMIT = 3002;

		/// <summary>The result code of a purchase whose cost the user does not hold.</summary>
		private const int RC_NOT_ENOUGH_COST = 3003;

		/// <summary>The result code of a money purchase with no order Steam authorized.</summary>
		private const int RC_PAYMENT_NOT_AUTHORIZED = 3004;

		/// <summary>ShopCommonUtility.SalesType: how a product is paid.</summary>
		private const int SALES_TYPE_FREE = 0;
		private const int SALES_TYPE_CRYSTAL = 1;
		private const int SALES_TYPE_RUPY = 2;

		/// <summary>Item.Id: the kinds of rewards.</summary>
		private const int ITEM_CRYSTAL_FREE = 1;
		private const int ITEM_RUPY = 2;
		private const int ITEM_RED_ETHER = 3;
		private const int ITEM_CARD = 5;
		private const int ITEM_SLEEVE = 6;
		private const int ITEM_EMBLEM = 7;

		private static JsonData s_catalogue;

		/// <summary>The products on sale (GameServerData/shop.json).</summary>
		internal static JsonData Catalogue
		{
			get
			{
				if (s_catalogue == null)
				{
					string path = Path.Combine(AppContext.BaseDirectory, "GameServerData", "shop.json");
					s_catalogue = JsonMapper.ToObject(File.ReadAllText(path, Encoding.UTF8));
				}
				return s_catalogue;
			}
		}

		#region PC crystal shop

		/// <summary>The crystal products of the PC shop.</summary>
		[GameApi("payment_pc/item_list")]
		public static JsonData PaymentPCItemList(GameApiRequest request)
		{
			JsonData items = Catalogue["payment_pc_items"];
			JsonData data = GameJson.Array();
			for (int i = 0; i < items.Count; i++)
			{
				JsonData item = GameJson.Object();
				item["id"] = items[i]["id"];
				item["store_product_id"] = items[i]["store_product_id"];
				item["name"] = items[i]["name"];
				item["text"] = items[i]["text"];
				item["price"] = items[i]["price"];
				item["purchase_limit"] = items[i]["purchase_limit"];
				data.Add(item);
			}
			return data;
		}

		/// <summary>A crystal purchase with money starts: the product is checked and the Steam user's store information given.</summary>
		[GameApi("payment_pc/start")]
		public static JsonData PaymentPCStart(GameApiRequest request)
		{
			JsonData item = FindPaymentItem(request.GetString("product_id"));
			CheckPaymentLimit(request.State, item);
			JsonData payment = PaymentState(request.State);
			payment["started_product_id"] = item["store_product_id"];
			request.Save();

			JsonData data = GameJson.Object();
			data["steam_user_info"] = GameJson.Copy(Catalogue["steam_user_info"]);
			return data;
		}

		/// <summary>
		/// Opens a Steam micro-transaction order for the product. Steam then asks the user to
		/// authorize it; the order is paid only once it is authorized and settled.
		/// </summary>
		[GameApi("steam/micro_txn_init")]
		public static JsonData SteamMicroTxnInit(GameApiRequest request)
		{
			JsonData item = FindPaymentItem(request.GetString("item_id"));
			JsonData payment = PaymentState(request.State);
			long orderId = GameJson.GetInt(payment, "next_order_id", 1);
			payment["next_order_id"] = (int)orderId + 1;

			JsonData order = GameJson.Object();
			order["order_id"] = orderId.ToString();
			order["item_id"] = item["store_product_id"];
			order["steam_id"] = request.GetString("steam_id");
			order["app_id"] = request.GetString("app_id");
			order["currency"] = request.GetString("currency");
			order["status"] = "init";
			GameJson.List(payment, "orders").Add(order);
			request.Save();
			ulong steamId;
			uint appId;
			ulong.TryParse(request.GetString("steam_id"), out steamId);
			uint.TryParse(request.GetString("app_id"), out appId);
			Steamworks.SteamMicroTxn.InitTxn((ulong)orderId, appId, steamId, item["store_product_id"].ToString());
			return GameJson.Object();
		}

		/// <summary>
		/// Finishes a crystal purchase with money: the Steam order the user authorized is settled
		/// with Steam and its crystals credited. Without such an order nothing is paid.
		/// </summary>
		[GameApi("payment_pc/finish")]
		public static JsonData PaymentPCFinish(GameApiRequest request)
		{
			JsonData item = FindPaymentItem(request.GetString("product_id"));
			JsonData payment = PaymentState(request.State);
			JsonData orders = GameJson.List(payment, "orders");
			string orderId = request.GetString("steam_order_id");
			JsonData order = null;
			for (int i = 0; i < orders.Count; i++)
			{
				if (orderId.Length > 0 && GameJson.GetString(orders[i], "order_id") == orderId
					&& GameJson.GetString(orders[i], "item_id") == item["store_product_id"].ToString()
					&& GameJson.GetString(orders[i], "status") == "init")
				{
					order = orders[i];
				}
			}
			uint appId;
			uint.TryParse(request.GetString("steam_app_id"), out appId);
			if (order == null || !Steamworks.SteamMicroTxn.FinalizeTxn(ulong.Parse(orderId), appId))
			{
				throw new GameApiException(RC_PAYMENT_NOT_AUTHORIZED);
			}
			CheckPaymentLimit(request.State, item);

			order["status"] = "paid";
			JsonData count = UserCrystalCount(request.State);
			count["crystal"] = GameJson.GetInt(count, "crystal") + GameJson.GetInt(item, "crystal");
			UpdateTotal(count);
			JsonData times = GameJson.Child(payment, "purchased_times");
			string csvId = item["id"].ToString();
			times[csvId] = GameJson.GetInt(times, csvId) + 1;
			request.Save();

			JsonData data = GameJson.Object();
			data["after_free_crystal"] = GameJson.GetInt(count, "free_crystal");
			data["after_crystal"] = GameJson.GetInt(count, "crystal");
			JsonData purchased = GameJson.Object();
			purchased["number_of_product_purchased"] = GameJson.GetInt(times, csvId);
			purchased["csv_data_id"] = csvId;
			data["purchased_times_data"] = purchased;
			return data;
		}

		/// <summary>A log line of the store purchase, kept in the state.</summary>
		[GameApi("payment/send_log")]
		public static JsonData PaymentSendLog(GameApiRequest request)
		{
			JsonData log = GameJson.Object();
			foreach (string key in request.Params.Keys)
			{
				log[key] = GameJson.Copy(request.Params[key]);
			}
			GameJson.List(PaymentState(request.State), "logs").Add(log);
			request.Save();
			return GameJson.Object();
		}

		private static JsonData FindPaymentItem(string storeProductId)
		{
			JsonData items = Catalogue["payment_pc_items"];
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i]["store_product_id"].ToString() == storeProductId)
				{
					return items[i];
				}
			}
			throw new GameApiException(RC_PRODUCT_NOT_FOUND);
		}

		private static void CheckPaymentLimit(JsonData state, JsonData item)
		{
			int limit = GameJson.GetInt(item, "purchase_limit");
			JsonData times = GameJson.Child(PaymentState(state), "purchased_times");
			if (limit > 0 && GameJson.GetInt(times, item["id"].ToString()) >= limit)
			{
				throw new GameApiException(RC_PURCHASE_LIMIT);
			}
		}

		private static JsonData PaymentState(JsonData state)
		{
			return GameJson.Child(GameJson.Child(state, "shop"), "payment_pc");
		}

		#endregion

		#region Sleeve shop

		/// <summary>The sleeve series on sale and their products, with what the user has bought.</summary>
		[GameApi("sleeve/info")]
		public static JsonData SleeveInfo(GameApiRequest request)
		{
			JsonData purchased = GameJson.List(GameJson.Child(request.State, "shop"), "sleeve_purchased");
			JsonData seriesList = Catalogue["sleeve_series"];
			JsonData list = GameJson.Array();
			for (int i = 0; i < seriesList.Count; i++)
			{
				JsonData series = GameJson.Object();
				series["series_id"] = seriesList[i]["series_id"];
				JsonData products = GameJson.Array();
				JsonData saleProducts = seriesList[i]["products"];
				for (int j = 0; j < saleProducts.Count; j++)
				{
					JsonData product = SaleInfo(saleProducts[j]);
					product["product_id"] = saleProducts[j]["product_id"];
					product["name"] = saleProducts[j]["name"];
					product["is_purchased_product"] = Contains(purchased, GameJson.GetInt(saleProducts[j], "product_id"));
					products.Add(product);
				}
				series["product_info"] = products;
				list.Add(series);
			}
			JsonData data = GameJson.Object();
			data["sleeve_list"] = list;
			return data;
		}

		/// <summary>Buys one sleeve product; it is sold once.</summary>
		[GameApi("sleeve/buy")]
		public static JsonData SleeveBuy(GameApiRequest request)
		{
			int seriesId = request.GetInt("series_id");
			int productId = request.GetInt("product_id");
			JsonData product = null;
			JsonData seriesList = Catalogue["sleeve_series"];
			for (int i = 0; i < seriesList.Count; i++)
			{
				if (GameJson.GetInt(seriesList[i], "series_id") == seriesId)
				{
					product = FindProduct(seriesList[i]["products"], productId);
				}
			}
			if (product == null)
			{
				throw new GameApiException(RC_PRODUCT_NOT_FOUND);
			}
			JsonData purchased = GameJson.List(GameJson.Child(request.State, "shop"), "sleeve_purchased");
			if (Contains(purchased, productId))
			{
				throw new GameApiException(RC_PURCHASE_LIMIT);
			}
			Pay(request.State, product, request.GetInt("sales_type", -1));
			GiveRewards(request.State, product["rewards"]);
			purchased.Add(productId);
			request.Save();

			JsonData data = GameJson.Object();
			data["user_crystal_count"] = GameJson.Copy(UserCrystalCount(request.State));
			return data;
		}

		/// <summary>The sleeves the user holds.</summary>
		[GameApi("sleeve/sleeve_list")]
		public static JsonData SleeveList(GameApiRequest request)
		{
			return GameJson.Copy(GameJson.List(request.State, "user_sleeve_list"));
		}

		#endregion

		#region Build deck shop

		/// <summary>
		/// The build deck series on sale and their products, with how often the user bought each.
		/// Each product's deck is registered under its deck code, so the deck builder can make a
		/// deck of it.
		/// </summary>
		[GameApi("build_deck/info")]
		public static JsonData BuildDeckInfo(GameApiRequest request)
		{
			JsonData counts = GameJson.Child(GameJson.Child(request.State, "shop"), "build_deck_purchased");
			JsonData codes = GameJson.Child(request.State, "deck_codes");
			JsonData seriesList = Catalogue["build_deck_series"];
			JsonData data = GameJson.Array();
			for (int i = 0; i < seriesList.Count; i++)
			{
				JsonData series = GameJson.Object();
				series["series_id"] = seriesList[i]["series_id"];
				series["is_new"] = seriesList[i]["is_new"];
				JsonData products = GameJson.Array();
				JsonData saleProducts = seriesList[i]["products"];
				for (int j = 0; j < saleProducts.Count; j++)
				{
					JsonData sale = saleProducts[j];
					JsonData product = SaleInfo(sale);
					product["product_id"] = sale["product_id"];
					product["product_name"] = sale["product_name"];
					product["leader_id"] = sale["leader_id"];
					product["deck_code"] = sale["deck_code"];
					product["purchase_num_max"] = sale["purchase_num_max"];
					product["purchase_num_current"] = GameJson.GetInt(counts, sale["product_id"].ToString());
					product["is_first_price"] = false;
					products.Add(product);

					string code = sale["deck_code"].ToString();
					if (!codes.ContainsKey(code))
					{
						codes[code] = DeckOfCode(sale);
						request.Save();
					}
				}
				series["products"] = products;
				data.Add(series);
			}
			return data;
		}

		/// <summary>Buys one build deck: its cards and rewards go to the user.</summary>
		[GameApi("build_deck/buy")]
		public static JsonData BuildDeckBuy(GameApiRequest request)
		{
			int productId = request.GetInt("product_id");
			JsonData product = null;
			JsonData seriesList = Catalogue["build_deck_series"];
			for (int i = 0; i < seriesList.Count && product == null; i++)
			{
				product = FindProduct(seriesList[i]["products"], productId);
			}
			if (product == null)
			{
				throw new GameApiException(RC_PRODUCT_NOT_FOUND);
			}
			JsonData counts = GameJson.Child(GameJson.Child(request.State, "shop"), "build_deck_purchased");
			string key = productId.ToString();
			if (GameJson.GetInt(counts, key) >= GameJson.GetInt(product, "purchase_num_max"))
			{
				throw new GameApiException(RC_PURCHASE_LIMIT);
			}
			Pay(request.State, product, request.GetInt("sales_type", -1));
			JsonData cardList = GameJson.Array();
			JsonData cards = product["card_list"];
			for (int i = 0; i < cards.Count; i++)
			{
				GiveCard(request.State, GameJson.GetInt(cards[i], "card_id"), GameJson.GetInt(cards[i], "number"));
				cardList.Add(GameJson.Copy(cards[i]));
			}
			GiveRewards(request.State, product["rewards"]);
			counts[key] = GameJson.GetInt(counts, key) + 1;
			request.Save();

			JsonData data = GameJson.Object();
			data["user_crystal_count"] = GameJson.Copy(UserCrystalCount(request.State));
			data["card_list"] = cardList;
			return data;
		}

		/// <summary>The deck builder's deck of a product: its class and every card, one id per copy.</summary>
		private static JsonData DeckOfCode(JsonData product)
		{
			JsonData deck = GameJson.Object();
			deck["clan"] = product["clan"];
			deck["deck_format"] = product["deck_format"];
			JsonData ids = GameJson.Array();
			JsonData cards = product["card_list"];
			for (int i = 0; i < cards.Count; i++)
			{
				for (int n = 0; n < GameJson.GetInt(cards[i], "number"); n++)
				{
					ids.Add(GameJson.GetInt(cards[i], "card_id"));
				}
			}
			deck["cardID"] = ids;
			return deck;
		}

		#endregion

		#region Class skin shop

		/// <summary>The class skin series on sale and their skins, with which the user owns.</summary>
		[GameApi("leader_skin/products")]
		public static JsonData LeaderSkinProducts(GameApiRequest request)
		{
			JsonData owned = GameJson.List(request.State, "user_leader_skin_list");
			JsonData seriesList = Catalogue["leader_skin_series"];
			JsonData list = GameJson.Array();
			for (int i = 0; i < seriesList.Count; i++)
			{
				JsonData products = GameJson.Array();
				bool completed = true;
				JsonData saleProducts = seriesList[i]["products"];
				for (int j = 0; j < saleProducts.Count; j++)
				{
					JsonData product = SaleInfo(saleProducts[j]);
					int skinId = GameJson.GetInt(saleProducts[j], "leader_skin_id");
					product["leader_skin_id"] = skinId;
					product["name"] = saleProducts[j]["name"];
					product["cv_name"] = saleProducts[j]["cv_name"];
					product["description"] = saleProducts[j]["description"];
					bool isOwned = false;
					for (int k = 0; k < owned.Count; k++)
					{
						isOwned |= GameJson.GetInt(owned[k], "leader_skin_id") == skinId && GameJson.GetInt(owned[k], "is_owned") != 0;
					}
					product["is_purchased"] = isOwned;
					completed &= isOwned;
					products.Add(product);
				}
				JsonData series = GameJson.Object();
				series["series_id"] = seriesList[i]["series_id"];
				series["is_completed"] = completed;
				series["reward_status"] = 0;
				series["products"] = products;
				list.Add(series);
			}
			JsonData data = GameJson.Object();
			data["series_list"] = list;
			return data;
		}

		/// <summary>Buys one class skin (product_id is its leader_skin_id); it is sold once.</summary>
		[GameApi("leader_skin/buy")]
		public static JsonData LeaderSkinBuy(GameApiRequest request)
		{
			int skinId = request.GetInt("product_id");
			JsonData product = null;
			JsonData seriesList = Catalogue["leader_skin_series"];
			for (int i = 0; i < seriesList.Count; i++)
			{
				JsonData products = seriesList[i]["products"];
				for (int j = 0; j < products.Count; j++)
				{
					if (GameJson.GetInt(products[j], "leader_skin_id") == skinId)
					{
						product = products[j];
					}
				}
			}
			if (product == null)
			{
				throw new GameApiException(RC_PRODUCT_NOT_FOUND);
			}
			JsonData owned = UserRewards.Find(GameJson.List(request.State, "user_leader_skin_list"), "leader_skin_id", skinId);
			if (owned != null && GameJson.GetInt(owned, "is_owned") != 0)
			{
				throw new GameApiException(RC_PURCHASE_LIMIT);
			}
			Pay(request.State, product, request.GetInt("sales_type", -1));
			UserRewards.Give(request.State, UserRewards.SKIN, skinId, 1, 0, GameJson.GetString(product, "name"));
			GiveRewards(request.State, product["rewards"]);
			request.Save();

			JsonData data = GameJson.Object();
			data["user_crystal_count"] = GameJson.Copy(UserCrystalCount(request.State));
			return data;
		}

		#endregion

		#region Costs and rewards

		/// <summary>The prices of a product as the client reads them (a price left out is not offered).</summary>
		private static JsonData SaleInfo(JsonData product)
		{
			JsonData info = GameJson.Object();
			if (product.ContainsKey("price_crystal"))
			{
				info["price_crystal"] = product["price_crystal"];
			}
			if (product.ContainsKey("price_rupy"))
			{
				info["price_rupy"] = product["price_rupy"];
			}
			info["rewards"] = GameJson.Copy(product.ContainsKey("rewards") ? product["rewards"] : GameJson.Array());
			return info;
		}

		private static JsonData FindProduct(JsonData products, int productId)
		{
			for (int i = 0; i < products.Count; i++)
			{
				if (GameJson.GetInt(products[i], "product_id") == productId)
				{
					return products[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Takes the product's price in the chosen currency from the user. Crystals are taken from
		/// the free ones first. A product is free only when both its prices are zero.
		/// </summary>
		private static void Pay(JsonData state, JsonData product, int salesType)
		{
			JsonData count = UserCrystalCount(state);
			if (salesType == SALES_TYPE_CRYSTAL && product.ContainsKey("price_crystal"))
			{
				int cost = GameJson.GetInt(product, "price_crystal");
				int free = GameJson.GetInt(count, "free_crystal");
				int paid = GameJson.GetInt(count, "crystal");
				if (free + paid < cost)
				{
					throw new GameApiException(RC_NOT_ENOUGH_COST);
				}
				int fromFree = Math.Min(free, cost);
				count["free_crystal"] = free - fromFree;
				count["crystal"] = paid - (cost - fromFree);
				UpdateTotal(count);
			}
			else if (salesType == SALES_TYPE_RUPY && product.ContainsKey("price_rupy"))
			{
				int cost = GameJson.GetInt(product, "price_rupy");
				int rupy = GameJson.GetInt(count, "rupy");
				if (rupy < cost)
				{
					throw new GameApiException(RC_NOT_ENOUGH_COST);
				}
				count["rupy"] = rupy - cost;
			}
			else if (salesType != SALES_TYPE_FREE
				|| GameJson.GetInt(product, "price_crystal", -1) != 0 || GameJson.GetInt(product, "price_rupy", -1) != 0)
			{
				throw new GameApiException(RC_NOT_ENOUGH_COST);
			}
		}

		private static void GiveRewards(JsonData state, JsonData rewards)
		{
			if (rewards == null)
			{
				return;
			}
			JsonData count = UserCrystalCount(state);
			for (int i = 0; i < rewards.Count; i++)
			{
				int type = GameJson.GetInt(rewards[i], "reward_type");
				int id = GameJson.GetInt(rewards[i], "reward_detail_id");
				int number = GameJson.GetInt(rewards[i], "reward_number");
				switch (type)
				{
				case ITEM_CRYSTAL_FREE:
					count["free_crystal"] = GameJson.GetInt(count, "free_crystal") + number;
					UpdateTotal(count);
					break;
				case ITEM_RUPY:
					count["rupy"] = GameJson.GetInt(count, "rupy") + number;
					break;
				case ITEM_RED_ETHER:
					count["red_ether"] = GameJson.GetInt(count, "red_ether") + number;
					break;
				case ITEM_CARD:
					GiveCard(state, id, number);
					break;
				case ITEM_SLEEVE:
					AddOwned(GameJson.List(state, "user_sleeve_list"), "sleeve_id", id);
					break;
				case ITEM_EMBLEM:
					AddOwned(GameJson.List(state, "user_emblem_list"), "emblem_id", id);
					break;
				}
			}
		}

		private static void GiveCard(JsonData state, int cardId, int number)
		{
			JsonData cards = GameJson.List(state, "user_card_list");
			for (int i = 0; i < cards.Count; i++)
			{
				if (GameJson.GetInt(cards[i], "card_id") == cardId)
				{
					cards[i]["number"] = GameJson.GetInt(cards[i], "number") + number;
					return;
				}
			}
			JsonData card = GameJson.Object();
			card["card_id"] = cardId;
			card["number"] = number;
			card["is_protected"] = 0;
			cards.Add(card);
		}

		private static void AddOwned(JsonData list, string key, int id)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (GameJson.GetInt(list[i], key) == id)
				{
					return;
				}
			}
			JsonData entry = GameJson.Object();
			entry[key] = id;
			list.Add(entry);
		}

		private static bool Contains(JsonData list, int value)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].IsInt && (int)list[i] == value)
				{
					return true;
				}
			}
			return false;
		}

		private static JsonData UserCrystalCount(JsonData state)
		{
			return GameJson.Child(state, "user_crystal_count");
		}

		private static void UpdateTotal(JsonData count)
		{
			count["total_crystal"] = GameJson.GetInt(count, "free_crystal") + GameJson.GetInt(count, "crystal");
		}

		#endregion
	}
}
