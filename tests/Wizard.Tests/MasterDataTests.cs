/*
 * Builds a fresh Master from three shipped master assets, installs it as Data.Master, and checks
 * one card's parameters as CardMaster reports them. The asset paths come from
 * Cute.Toolbox.ResourcesManager with the Master load path type, so a ResourcesManager component is
 * created first when none exists. Data.Master is a shared static, so the previous master is saved
 * before the check and restored in a finally block, even when an assertion fails.
 */
using UnityEngine;
using Wizard;
using Xunit;

namespace Wizard.Tests
{
	/// <summary>
	/// The shipped card master, read by the client's own master loader.
	/// </summary>
	public class MasterDataTests
	{
		[Fact]
		public void CardMasterAnswersForAShippedCard()
		{
			// Every path lookup below goes through Cute.Toolbox.ResourcesManager, so one is put on
			// a new GameObject only when none is set yet, and an existing one is reused.
			if (Cute.Toolbox.ResourcesManager == null)
			{
				Cute.Toolbox.ResourcesManager = new GameObject("ResourcesManager").AddComponent<Cute.ResourcesManager>();
			}
			// The game the other tests share keeps its own master.
			Master shared = Data.Master;
			try
			{
				CheckShippedCard();
			}
			finally
			{
				// Restoring here, rather than after the asserts, keeps a failed check from leaving
				// the other tests with this test's master.
				Data.Master = shared;
			}
		}

		private static void CheckShippedCard()
		{
			Master master = new Master();
			master.StartLoadCardNameText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/cardnametextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
			master.StartLoadSkillDescText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/skilldesctextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
			master.StartLoadCard(Cute.Toolbox.ResourcesManager.GetAssetTypePath("card/card_master", Cute.ResourcesManager.AssetLoadPathType.Master, true));
			// The card lookup below runs only after this assignment, so it is made with the new
			// master installed as Data.Master.
			Data.Master = master;

			CardMaster.CardParameter card = CardMaster.GetInstance().GetCardParameterFromId(100111020);

			Assert.NotNull(card);
			Assert.Equal("Briar Archer", card.CardName);
			Assert.Equal(CardBasePrm.CharaType.NORMAL, card.CharType);
			Assert.Equal(CardBasePrm.ClanType.MIN, card.Clan);
			Assert.Equal(2, card.Cost);
			Assert.Equal(2, card.Atk);
			Assert.Equal(2, card.Life);
			Assert.Equal(4, card.EvoAtk);
			Assert.Equal(4, card.EvoLife);
			Assert.Equal("damage", card.Skill);
			Assert.Equal("when_play", card.SkillTiming);
			Assert.Contains("Entrance", card.SkillDisc);
			Assert.Equal(100111021, card.FoilCardId);
			// Id 0 must also resolve to a parameter, and its life is expected to be 20.
			Assert.Equal(20, CardMaster.GetInstance().GetCardParameterFromId(0).Life);
			// The voice id is expected to be the card id written as a decimal string.
			Assert.Equal("100111020", new VoiceDictionaries(100111020).VoiceId);
		}
	}
}
