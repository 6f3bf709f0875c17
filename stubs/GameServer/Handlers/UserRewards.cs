// Gives the player what presents, missions, achievements and packs hand out, into the user state
// (currencies, cards, sleeves, emblems, degrees, class skins, tickets), and keeps the item
// acquire history that the history screen lists.
using System;
using LitJson;

namespace GameServerHandlers
{
	public static class UserRewards
	{
		// Reward types, as the client's Item.Id numbers them.
		public const int CRYSTAL_FREE = 1;
		public const int RUPY = 2;
		public const int RED_ETHER = 3;
		public const int TICKET = 4;
		public const int CARD = 5;
		public const int SLEEVE = 6;
		public const int EMBLEM = 7;
		public const int DEGREE = 8;
		public const int SKIN = 9;

		/// <summary>The state key of the item acquire history, newest first.</summary>
		public const string HISTORY_KEY = "item_acquire_history";

		/// <summary>Gives count of a reward and records it in the item acquire history with its item type (a ticket's kind) and message (unknown types give nothing).</summary>
		public static void Give(JsonData state, int type, int id, int count, int itemType, string message)
		{
			JsonData currency = GameJson.Child(state, "user_crystal_count");
			switch (type)
			{
			case CRYSTAL_FREE:
				currency["free_crystal"] = GameJson.GetInt(currency, "free_crystal") + count;
				currency["total_crystal"] = GameJson.GetInt(currency, "free_crystal") + GameJson.GetInt(currency, "crystal");
				break;
			case RUPY:
				currency["rupy"] = GameJson.GetInt(currency, "rupy") + count;
				break;
			case RED_ETHER:
				currency["red_ether"] = GameJson.GetInt(currency, "red_ether") + count;
				break;
			case TICKET:
				AddNumber(GameJson.List(state, "user_item_list"), "item_id", id, count);
				break;
			case CARD:
				AddCard(state, id, count);
				break;
			case SLEEVE:
				AddOwned(GameJson.List(state, "user_sleeve_list"), "sleeve_id", id);
				break;
			case EMBLEM:
				AddOwned(GameJson.List(state, "user_emblem_list"), "emblem_id", id);
				break;
			case DEGREE:
				AddOwned(GameJson.List(state, "user_degree_list"), "degree_id", id);
				break;
			case SKIN:
				JsonData skin = AddOwned(GameJson.List(state, "user_leader_skin_list"), "leader_skin_id", id);
				skin["is_owned"] = true;
				break;
			default:
				return;
			}
			JsonData entry = GameJson.Object();
			entry["reward_type"] = type;
			entry["reward_detail_id"] = id;
			entry["count"] = count;
			entry["item_type"] = itemType;
			entry["acquire_time"] = Now();
			entry["message"] = message ?? string.Empty;
			JsonData history = GameJson.List(state, HISTORY_KEY);
			JsonData newest = GameJson.Array();
			newest.Add(entry);
			for (int i = 0; i < history.Count; i++)
			{
				newest.Add(history[i]);
			}
			state[HISTORY_KEY] = newest;
		}

		/// <summary>Adds copies of a card (a negative number takes them away).</summary>
		public static void AddCard(JsonData state, int cardId, int number)
		{
			JsonData card = AddNumber(GameJson.List(state, "user_card_list"), "card_id", cardId, number);
			if (!card.ContainsKey("is_protected"))
			{
				card["is_protected"] = 0;
			}
		}

		/// <summary>The player's entry of a card, or null.</summary>
		public static JsonData FindCard(JsonData state, int cardId)
		{
			return Find(GameJson.List(state, "user_card_list"), "card_id", cardId);
		}

		/// <summary>Copies of a card the player owns.</summary>
		public static int CardNumber(JsonData state, int cardId)
		{
			return GameJson.GetInt(FindCard(state, cardId), "number");
		}

		public static JsonData Find(JsonData list, string key, int id)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (GameJson.GetInt(list[i], key) == id)
				{
					return list[i];
				}
			}
			return null;
		}

		private static JsonData AddNumber(JsonData list, string key, int id, int number)
		{
			JsonData entry = Find(list, key, id);
			if (entry == null)
			{
				entry = GameJson.Object();
				entry[key] = id;
				entry["number"] = 0;
				list.Add(entry);
			}
			entry["number"] = GameJson.GetInt(entry, "number") + number;
			return entry;
		}

		private static JsonData AddOwned(JsonData list, string key, int id)
		{
			JsonData entry = Find(list, key, id);
			if (entry == null)
			{
				entry = GameJson.Object();
				entry[key] = id;
				list.Add(entry);
			}
			return entry;
		}

		/// <summary>The server's clock: Japan time (UTC+9), as the client reads server times.</summary>
		public static DateTime ServerTime
		{
			get { return DateTime.UtcNow.AddHours(9); }
		}

		/// <summary>The server's time as the client reads dates.</summary>
		public static string Now()
		{
			return ServerTime.ToString("yyyy-MM-dd HH:mm:ss");
		}
	}
}
