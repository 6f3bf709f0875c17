using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.Battle.Mulligan;
using Wizard.BattleMgr;
using Xunit;

namespace Wizard.Tests
{
	/// <summary>
	/// The enemy AI through its own code: it reads its deck's AI data, simulates the board on its
	/// virtual field and carries out what it chose through the battle's operations.
	/// </summary>
	[Collection("Battle")]
	public class EnemyAITests
	{
		[Fact]
		public void TheEnemyAITakesLethalWhenItIsOnTheBoard()
		{
			TestGame.Boot();
			EnsureAIMaster();
			var mgr = new SingleBattleMgr(new StandardBattleMgrContentsCreator { RandomSeed = 31 }) { IsHeadless = true };
			mgr.SetupBattle(new BattleSetupInfo
			{
				PlayerClassId = 1,
				EnemyClassId = 2,
				PlayerDeck = BattleTestData.Deck(1),
				EnemyDeck = BattleTestData.Deck(2),
				IsPlayerFirst = true,
			});
			var mulligan = new SingleMulliganMgr();
			mgr.m_MulliganMgr = mulligan;
			mulligan.MulliganStartDraw(true, new SkillProcessor());
			mulligan.Submit(mgr);

			var player = mgr.BattlePlayer;
			var enemy = mgr.BattleEnemy;
			var ai = new EnemyAI();
			Assert.True(ai.SetUpBattleState(2, AI_LOGIC_LV.STRONG, "ai_deck_royal", "ai_deck_royal", string.Empty));
			ai.InitOnGame(enemy, player);
			mgr._EnemyAI = ai;

			// The enemy's two followers, there since its last turn, reach the player's leader. The
			// player's stronger follower would be worth trading with, but the leader falls first.
			int vanilla = BattleTestData.Follower(c => c.Atk == 2 && c.Life == 2 && string.IsNullOrEmpty(c.Skill));
			var first = Put(enemy, vanilla);
			var second = Put(enemy, vanilla);
			var bait = Put(player, BattleTestData.Follower(c => c.Atk >= 3 && string.IsNullOrEmpty(c.Skill)));
			player.DealDamage(player.Class, player.Class.Life - (first.Atk + second.Atk), null, true);

			mgr.OperateMgr.TurnEndOperation(true);
			Assert.True(enemy.IsSelfTurn);
			ai.ExecuteEnemyAI(false);
			Engine.RunUntil(() => mgr.IsBattleEndDecided, 3000);

			Assert.True(mgr.IsBattleEndDecided);
			Assert.False(mgr.IsPlayerWin);
			Assert.True(player.Class.Life <= 0);
			Assert.True(bait.IsOnField);
		}

		[Theory]
		[InlineData(61, 7, 6, AI_LOGIC_LV.MIDDLE)]
		[InlineData(50, 6, 5, AI_LOGIC_LV.WEAK)]
		public void EveryEnemyTurnGoesThroughTheAIAndEnds(int seed, int playerClass, int enemyClass, AI_LOGIC_LV level)
		{
			// Its attacks made before its plays act on the live board, not on the copy it planned
			// them on (else the turn never ends).
			TestGame.Boot();
			EnsureAIMaster();
			var mgr = new SingleBattleMgr(new StandardBattleMgrContentsCreator { RandomSeed = seed }) { IsHeadless = true };
			mgr.SetupBattle(new BattleSetupInfo
			{
				PlayerClassId = playerClass,
				EnemyClassId = enemyClass,
				PlayerDeck = BattleTestData.Deck(playerClass),
				EnemyDeck = BattleTestData.Deck(enemyClass),
				IsPlayerFirst = true,
			});
			var ai = new EnemyAI();
			string deck = Data.Master.AIDeckFileNameList.GetFileName(enemyClass, 0);
			Assert.True(ai.SetUpBattleState(enemyClass, level, deck, deck, string.Empty));
			mgr._EnemyAI = ai;
			var mulligan = new SingleMulliganMgr();
			mgr.m_MulliganMgr = mulligan;
			mulligan.MulliganStartDraw(true, new SkillProcessor());
			mulligan.Submit(mgr);

			var player = mgr.BattlePlayer;
			for (int turn = 0; turn < 30 && !mgr.IsBattleEndDecided; turn++)
			{
				// The player plays its dearest card that wants no target and ends its turn.
				var card = player.HandCardList.Where(c => c.Movable(true) && !OperateMgr.GetSelectTypeSkill(c, false).Any()).OrderByDescending(c => c.Cost).FirstOrDefault();
				if (card != null)
				{
					mgr.OperateMgr.PlayCard(card, true, null);
				}
				mgr.OperateMgr.TurnEndOperation(true);
				ai.ExecuteEnemyAI(false);
				Assert.True(Engine.RunUntil(() => mgr.IsBattleEndDecided || player.IsSelfTurn, 3000), "the enemy's turn " + mgr.TurnCount + " ends");
			}
			Assert.Contains(TestGame.BattleLog(mgr), l => l.StartsWith("Enemy plays "));
			Assert.Contains(TestGame.BattleLog(mgr), l => l.StartsWith("Enemy: ") && l.Contains(" attacks "));
		}

		/// <summary>
		/// The card master (BattleTestData) and the AI master as the master loader reads them at
		/// login (Master.Refresh): the deck file list, the AI decks, the common data and policies.
		/// </summary>
		private static void EnsureAIMaster()
		{
			BattleTestData.EnsureMaster();
			var master = Data.Master;
			if (master.AIDeckDic != null)
			{
				return;
			}
			var resources = Cute.Toolbox.ResourcesManager;
			System.Func<string, string> path = name => resources.GetAssetTypePath(name, Cute.ResourcesManager.AssetLoadPathType.Master, true);
			master.AIDeckFileNameList = new AIDeckFileNameList(Cute.Utility.ConvertCSV(resources.LoadObject(path("ai/ai_deck_filelist")).ToString()));
			master.StartLoadAIStyleCommonParam(path("ai/ai_style_common"));
			master.StartLoadAIExecuteLineData(path("ai/ai_execute_line"));
			master.StartLoadAICommonData(new[] { "ai/ai_common" });
			master.StartLoadAIAllyCommonData(new[] { "ai/ai_ally_common" });
			master.StartLoadAIDeckData(master.AIDeckFileNameList.GetFileNameList().ToArray());
		}

		private static BattleCardBase Put(BattlePlayerBase side, int cardId)
		{
			var card = side.CreateNextIndexCard(cardId);
			side.PutIntoPlay(card, new SkillProcessor(), false, null);
			card.IsFirstTurn = false;
			return card;
		}
	}
}
