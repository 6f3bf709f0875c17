// Stands in for the game server's card packs: the packs on sale (the basic set, for crystals,
// rupies or a pack ticket) and opening packs: each holds PACK_CARD_NUM cards of the set drawn by
// rarity weight, the last at least silver (rarity 2); the cards go to the player.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServerHandlers
{
	public static class PackApi
	{
		private const int PACK_CARD_SET_ID = 10001;
		private const int PACK_CARD_NUM = 8;
		private const int PACK_COST_CRYSTAL = 100;
		private const int PACK_COST_RUPY = 100;

		/// <summary>The item (ticket) id of a pack ticket.</summary>
		private const int ITEM_PACK_TICKET = 1;

		// The client's CardPackType numbers of the buttons the pack screen has (several packs at once).
		private const int TYPE_CRYSTAL = 2;
		private const int TYPE_TICKET = 5;
		private const int TYPE_RUPY = 7;

		private const int GACHA_ID_CRYSTAL = 1;
		private const int GACHA_ID_TICKET = 2;
		private const int GACHA_ID_RUPY = 3;

		/// <summary>Weight of rarity 1 (bronze) to 4 (legend) in a draw.</summary>
		private static readonly int[] RarityWeights = { 0, 675, 250, 60, 15 };

		private const int RC_PACK_ERROR = 1801;

		/// <summary>The char_type of the class (leader) card.</summary>
		private const int CHAR_TYPE_CLASS = 0;

		private static readonly Random s_random = new Random();

		[GameApi("pack/info")]
		public static JsonData Info(GameApiRequest request)
		{
			JsonData children = GameJson.Array();
			children.Add(Child(GACHA_ID_CRYSTAL, TYPE_CRYSTAL, PACK_COST_CRYSTAL));
			children.Add(Child(GACHA_ID_RUPY, TYPE_RUPY, PACK_COST_RUPY));
			JsonData ticket = Child(GACHA_ID_TICKET, TYPE_TICKET, 1);
			ticket["item_id"] = ITEM_PACK_TICKET.ToString();
			ticket["item_number"] = Tickets(request.State);
			children.Add(ticket);
			JsonData pack = GameJson.Object();
			pack["parent_gacha_id"] = PACK_CARD_SET_ID;
			pack["gacha_type"] = 1;
			pack["gacha_detail"] = "8 cards a pack; the last is silver or better.";
			pack["commence_date"] = "2016-01-01 00:00:00";
			pack["complete_date"] = "2099-12-31 23:59:59";
			pack["child_gacha_info"] = children;
			JsonData list = GameJson.Array();
			list.Add(pack);
			JsonData data = GameJson.Object();
			data["pack_config_list"] = list;
			return data;
		}

		/// <summary>Opens pack_number packs of gacha_id, paid as that choice is.</summary>
		[GameApi("pack/open")]
		public static JsonData Open(GameApiRequest request)
		{
			JsonData state = request.State;
			int packNumber = request.GetInt("pack_number", 1);
			if (request.GetInt("parent_gacha_id") != PACK_CARD_SET_ID || packNumber < 1)
			{
				throw new GameApiException(RC_PACK_ERROR);
			}
			JsonData currency = GameJson.Child(state, "user_crystal_count");
			switch (request.GetInt("gacha_id"))
			{
			case GACHA_ID_CRYSTAL:
				Pay(currency, PACK_COST_CRYSTAL * packNumber);
				break;
			case GACHA_ID_RUPY:
				Take(currency, "rupy", PACK_COST_RUPY * packNumber);
				break;
			case GACHA_ID_TICKET:
				Take(UserRewards.Find(GameJson.List(state, "user_item_list"), "item_id", ITEM_PACK_TICKET), "number", packNumber);
				break;
			default:
				throw new GameApiException(RC_PACK_ERROR);
			}
			List<int[]> cards = SetCards();
			JsonData packList = GameJson.Array();
			for (int p = 0; p < packNumber; p++)
			{
				for (int i = 0; i < PACK_CARD_NUM; i++)
				{
					int[] card = Draw(cards, i == PACK_CARD_NUM - 1 ? 2 : 1);
					UserRewards.AddCard(state, card[0], 1);
					JsonData entry = GameJson.Object();
					entry["card_id"] = card[0];
					entry["rarity"] = card[1];
					packList.Add(entry);
				}
			}
			JsonData achieved = MissionApi.Count(state, MissionApi.PACK_OPEN, packNumber);
			request.Save();
			JsonData data = GameJson.Object();
			data["achieved_info"] = achieved;
			data["user_crystal_count"] = GameJson.Copy(currency);
			data["pack_list"] = packList;
			data["rewards"] = GameJson.Array();
			return data;
		}

		private static JsonData Child(int gachaId, int typeDetail, int cost)
		{
			JsonData child = GameJson.Object();
			child["gacha_id"] = gachaId;
			child["type_detail"] = typeDetail;
			child["cost"] = cost;
			child["count"] = 1;
			return child;
		}

		private static int Tickets(JsonData state)
		{
			return GameJson.GetInt(UserRewards.Find(GameJson.List(state, "user_item_list"), "item_id", ITEM_PACK_TICKET), "number");
		}

		/// <summary>Crystals: free ones first, then bought ones.</summary>
		private static void Pay(JsonData currency, int cost)
		{
			int free = GameJson.GetInt(currency, "free_crystal");
			int bought = GameJson.GetInt(currency, "crystal");
			if (free + bought < cost)
			{
				throw new GameApiException(RC_PACK_ERROR);
			}
			int fromFree = Math.Min(free, cost);
			currency["free_crystal"] = free - fromFree;
			currency["crystal"] = bought - (cost - fromFree);
			currency["total_crystal"] = free + bought - cost;
		}

		private static void Take(JsonData holder, string key, int cost)
		{
			if (holder == null || GameJson.GetInt(holder, key) < cost)
			{
				throw new GameApiException(RC_PACK_ERROR);
			}
			holder[key] = GameJson.GetInt(holder, key) - cost;
		}

		/// <summary>The set's cards that packs hold: [card id, rarity], no foils or prize cards.</summary>
		private static List<int[]> SetCards()
		{
			List<int[]> cards = new List<int[]>();
			foreach (Dictionary<string, string> row in CardApi.ClientCardMaster())
			{
				// The leader (char_type 0, the class card) is no card of a pack.
				if (CardApi.ParseInt(row["card_set_id"]) == PACK_CARD_SET_ID && CardApi.ParseInt(row["is_foil"]) == 0 && CardApi.ParseInt(row["is_prize_card"]) == 0 && CardApi.ParseInt(row["char_type"]) != CHAR_TYPE_CLASS)
				{
					cards.Add(new[] { CardApi.ParseInt(row["card_id"]), CardApi.ParseInt(row["rarity"]) });
				}
			}
			if (cards.Count == 0)
			{
				throw new GameApiException(RC_PACK_ERROR);
			}
			return cards;
		}

		/// <summary>A card of rarity minRarity or more, each card weighted by its rarity.</summary>
		private static int[] Draw(List<int[]> cards, int minRarity)
		{
			List<int[]> candidates = cards.FindAll(c => c[1] >= minRarity);
			if (candidates.Count == 0)
			{
				candidates = cards;
			}
			int total = 0;
			foreach (int[] card in candidates)
			{
				total += RarityWeights[Math.Min(card[1], RarityWeights.Length - 1)];
			}
			int roll = s_random.Next(Math.Max(total, 1));
			foreach (int[] card in candidates)
			{
				roll -= RarityWeights[Math.Min(card[1], RarityWeights.Length - 1)];
				if (roll < 0)
				{
					return card;
				}
			}
			return candidates[candidates.Count - 1];
		}
	}
}
