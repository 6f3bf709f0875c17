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
			BattleTestData.EnsureMaster();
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

		private static BattleCardBase Put(BattlePlayerBase side, int cardId)
		{
			var card = side.CreateNextIndexCard(cardId);
			side.PutIntoPlay(card, new SkillProcessor(), false, null);
			card.IsFirstTurn = false;
			return card;
		}
	}
}
