using System;
using System.Collections.Generic;
using System.Linq;
using Wizard;

namespace Wizard.Tests
{
	/// <summary>
	/// The shipped card master for the battle tests, and decks made of its cards.
	/// </summary>
	internal static class BattleTestData
	{

		/// <summary>
		/// What the start sets up before a battle: the game booted to its title with its managers,
		/// and the card master that the login loads, read by the client's loader.
		/// </summary>
		public static void EnsureMaster()
		{
			TestGame.Boot();
			if (Data.Master != null && Data.Master.CardList != null && Data.Master.CardList.Count > 0)
			{
				return;
			}
			var master = new Master();
			master.StartLoadCardNameText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/cardnametextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
			master.StartLoadCard(Cute.Toolbox.ResourcesManager.GetAssetTypePath("card/card_master", Cute.ResourcesManager.AssetLoadPathType.Master, true));
			Data.Master = master;
		}

		private static IEnumerable<CardMaster.CardParameter> Collectible
		{
			get
			{
				EnsureMaster();
				return CardMaster.GetInstance().GetAllCardParameters()
					.Where(c => c.CharType != CardBasePrm.CharaType.CLASS && c.CardId == c.BaseCardId && c.CardSetId != "90000");
			}
		}

		/// <summary>
		/// A 40-card deck of a class's shipped cards and the neutral ones, three of each at most.
		/// </summary>
		public static List<int> Deck(int classId)
		{
			var cards = Collectible.Where(c => (int)c.Clan == classId || c.Clan == CardBasePrm.ClanType.ALL)
				.OrderBy(c => c.Cost).Select(c => c.CardId).ToList();
			var deck = new List<int>();
			for (int copy = 0; deck.Count < 40 && copy < 40; copy++)
			{
				foreach (var id in cards)
				{
					if (deck.Count < 40)
					{
						deck.Add(id);
					}
				}
			}
			return deck;
		}

		public static int ClassOf(List<int> deck)
		{
			var clan = deck.Select(id => CardMaster.GetInstance().GetCardParameterFromId(id).Clan).FirstOrDefault(c => c != CardBasePrm.ClanType.ALL);
			return (int)clan;
		}

		/// <summary>
		/// The id of a shipped card (tokens included) that matches.
		/// </summary>
		public static int Card(Func<CardMaster.CardParameter, bool> match)
		{
			EnsureMaster();
			var card = CardMaster.GetInstance().GetAllCardParameters().FirstOrDefault(c => c.CharType != CardBasePrm.CharaType.CLASS && match(c));
			if (card == null)
			{
				throw new InvalidOperationException("no shipped card matches");
			}
			return card.CardId;
		}

		public static int Follower(Func<CardMaster.CardParameter, bool> match)
		{
			return Card(c => c.CharType == CardBasePrm.CharaType.NORMAL && match(c));
		}
	}
}
