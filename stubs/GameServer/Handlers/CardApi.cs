// Stands in for the game server's card APIs: crafting cards for red ether, breaking cards down
// into red ether, turning a card into its foil copy for a prism orb, and marking cards as
// favourites (protected). Prices come from the card master that ships with the client.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace GameServerHandlers
{
	public static class CardApi
	{
		/// <summary>The result code of a card request the player can't afford or doesn't own.</summary>
		private const int RC_CARD_ERROR = 1301;

		/// <summary>The item (ticket) id of a prism orb.</summary>
		private const int ITEM_PRISM_ORB = 3;

		private class CardPrice
		{
			public int GetRedEther;
			public int UseRedEther;
			public int FoilCardId;
		}

		private static Dictionary<int, CardPrice> s_prices;

		/// <summary>Crafts the cards of card_id_number_array (card id to count) for their red ether.</summary>
		[GameApi("card/create")]
		public static JsonData Create(GameApiRequest request)
		{
			JsonData state = request.State;
			Dictionary<int, int> cards = CardNumbers(request);
			int cost = 0;
			foreach (KeyValuePair<int, int> card in cards)
			{
				CardPrice price = Price(card.Key);
				if (price.UseRedEther <= 0)
				{
					throw new GameApiException(RC_CARD_ERROR);
				}
				cost += price.UseRedEther * card.Value;
			}
			JsonData currency = GameJson.Child(state, "user_crystal_count");
			if (GameJson.GetInt(currency, "red_ether") < cost)
			{
				throw new GameApiException(RC_CARD_ERROR);
			}
			currency["red_ether"] = GameJson.GetInt(currency, "red_ether") - cost;
			foreach (KeyValuePair<int, int> card in cards)
			{
				UserRewards.AddCard(state, card.Key, card.Value);
				MissionApi.Count(state, MissionApi.CARD_CRAFT, card.Value);
			}
			request.Save();
			return RedEther(state);
		}

		/// <summary>Breaks the owned cards of card_id_number_array down into their red ether.</summary>
		[GameApi("card/destruct")]
		public static JsonData Destruct(GameApiRequest request)
		{
			JsonData state = request.State;
			Dictionary<int, int> cards = CardNumbers(request);
			int gain = 0;
			foreach (KeyValuePair<int, int> card in cards)
			{
				if (UserRewards.CardNumber(state, card.Key) < card.Value)
				{
					throw new GameApiException(RC_CARD_ERROR);
				}
				gain += Price(card.Key).GetRedEther * card.Value;
			}
			foreach (KeyValuePair<int, int> card in cards)
			{
				UserRewards.AddCard(state, card.Key, -card.Value);
			}
			JsonData currency = GameJson.Child(state, "user_crystal_count");
			currency["red_ether"] = GameJson.GetInt(currency, "red_ether") + gain;
			request.Save();
			return RedEther(state);
		}

		/// <summary>Turns one owned base_card_id into its foil card for a prism orb.</summary>
		[GameApi("card/create_foil_card")]
		public static JsonData CreateFoilCard(GameApiRequest request)
		{
			JsonData state = request.State;
			int cardId = request.GetInt("base_card_id");
			int foilId = Price(cardId).FoilCardId;
			JsonData orb = UserRewards.Find(GameJson.List(state, "user_item_list"), "item_id", ITEM_PRISM_ORB);
			if (foilId == 0 || UserRewards.CardNumber(state, cardId) < 1 || GameJson.GetInt(orb, "number") < 1)
			{
				throw new GameApiException(RC_CARD_ERROR);
			}
			orb["number"] = GameJson.GetInt(orb, "number") - 1;
			UserRewards.AddCard(state, cardId, -1);
			UserRewards.AddCard(state, foilId, 1);
			request.Save();
			return GameJson.Object();
		}

		/// <summary>Marks card_id as a favourite (is_protected) or not.</summary>
		[GameApi("card/protect")]
		public static JsonData Protect(GameApiRequest request)
		{
			JsonData card = UserRewards.FindCard(request.State, request.GetInt("card_id"));
			if (card == null)
			{
				throw new GameApiException(RC_CARD_ERROR);
			}
			card["is_protected"] = GameJson.GetInt(request.Params, "is_protected") != 0 ? 1 : 0;
			request.Save();
			return GameJson.Object();
		}

		private static JsonData RedEther(JsonData state)
		{
			JsonData data = GameJson.Object();
			data["red_ether"] = GameJson.GetInt(GameJson.Child(state, "user_crystal_count"), "red_ether");
			return data;
		}

		/// <summary>
		/// card_id_number_array: a JSON object text of card id to "count,owned count" (as text; the
		/// owned count the client knows is not needed).
		/// </summary>
		private static Dictionary<int, int> CardNumbers(GameApiRequest request)
		{
			Dictionary<int, int> cards = new Dictionary<int, int>();
			JsonData dict = JsonMapper.ToObject(request.GetString("card_id_number_array", "{}"));
			foreach (string key in dict.Keys)
			{
				int cardId;
				int number;
				if (!int.TryParse(key, out cardId) || !int.TryParse(dict[key].ToString().Split(',')[0], out number) || number <= 0)
				{
					throw new GameApiException(RC_CARD_ERROR);
				}
				cards[cardId] = number;
			}
			return cards;
		}

		/// <summary>A card's red ether values from the client's card master; an unknown card is refused.</summary>
		private static CardPrice Price(int cardId)
		{
			if (s_prices == null)
			{
				s_prices = LoadPrices();
			}
			CardPrice price;
			if (!s_prices.TryGetValue(cardId, out price))
			{
				throw new GameApiException(RC_CARD_ERROR);
			}
			return price;
		}

		private static Dictionary<int, CardPrice> LoadPrices()
		{
			Dictionary<int, CardPrice> prices = new Dictionary<int, CardPrice>();
			foreach (Dictionary<string, string> row in ClientCardMaster())
			{
				prices[ParseInt(row["card_id"])] = new CardPrice { GetRedEther = ParseInt(row["get_red_ether"]), UseRedEther = ParseInt(row["use_red_ether"]), FoilCardId = ParseInt(row["foil_card_id"]) };
			}
			return prices;
		}

		internal static int ParseInt(string text)
		{
			int value;
			return int.TryParse(text, out value) ? value : 0;
		}

		/// <summary>The rows of the client's card master, column name to text.</summary>
		internal static List<Dictionary<string, string>> ClientCardMaster()
		{
			List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
			string file = ClientMasterFile(Path.Combine("Master", "card", "card_master.csv"));
			if (file == null)
			{
				return rows;
			}
			string[] lines = File.ReadAllLines(file);
			string[] header = lines[0].Split(',');
			for (int i = 1; i < lines.Length; i++)
			{
				string[] cols = lines[i].Split(',');
				if (cols.Length < header.Length)
				{
					continue;
				}
				Dictionary<string, string> row = new Dictionary<string, string>();
				for (int c = 0; c < header.Length; c++)
				{
					row[header[c]] = cols[c];
				}
				rows.Add(row);
			}
			return rows;
		}

		/// <summary>A data file of the client's shipped masters (under 002_Wizard/Resources), or null.</summary>
		internal static string ClientMasterFile(string relativePath)
		{
			for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				string path = Path.Combine(dir.FullName, "002_Wizard", "Resources", relativePath);
				if (File.Exists(path))
				{
					return path;
				}
			}
			return null;
		}
	}
}
