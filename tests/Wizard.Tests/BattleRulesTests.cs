using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle.Mulligan;
using Wizard.BattleMgr;
using Xunit;

namespace Wizard.Tests
{
	/// <summary>
	/// The battle rules through the battle's own code, without its scene: a whole battle between
	/// two decks of the shipped cards, and the rules a fault would break, grouped.
	/// </summary>
	[Collection("Battle")]
	public class BattleRulesTests
	{
		#region Harness
		/// <summary>
		/// A practice battle run without its scene; the test acts through OperateMgr.
		/// </summary>
		private sealed class Battle
		{
			public readonly SingleBattleMgr Mgr;

			public Battle(int seed, int playerClass, int enemyClass)
			{
				BattleTestData.EnsureMaster();
				Mgr = new SingleBattleMgr(new StandardBattleMgrContentsCreator { RandomSeed = seed }) { IsHeadless = true };
				Mgr.SetupBattle(new BattleSetupInfo
				{
					PlayerClassId = playerClass,
					EnemyClassId = enemyClass,
					PlayerDeck = BattleTestData.Deck(playerClass),
					EnemyDeck = BattleTestData.Deck(enemyClass),
					IsPlayerFirst = true,
				});
				var mulligan = new SingleMulliganMgr();
				Mgr.m_MulliganMgr = mulligan;
				mulligan.MulliganStartDraw(true, new SkillProcessor());
				mulligan.Submit(Mgr);
			}

			public BattlePlayer P { get { return Mgr.BattlePlayer; } }
			public BattleEnemy E { get { return Mgr.BattleEnemy; } }
			public OperateMgr Op { get { return Mgr.OperateMgr; } }

			public BattleCardBase ToHand(BattlePlayerBase side, int cardId)
			{
				var card = side.CreateNextIndexCard(cardId);
				side.AddHandCard(card);
				return card;
			}

			/// <summary>
			/// A card put into play for the side, there since last turn unless new.
			/// </summary>
			public BattleCardBase ToField(BattlePlayerBase side, int cardId, bool isNew = false)
			{
				var card = side.CreateNextIndexCard(cardId);
				side.PutIntoPlay(card, new SkillProcessor(), false, null);
				card.IsFirstTurn = isNew;
				return card;
			}

			public BattlePlayerBase Current { get { return P.IsSelfTurn ? (BattlePlayerBase)P : E; } }

			/// <summary>
			/// A scripted turn of the side whose turn it is: play what it can (the dearest first,
			/// targets at the strongest opposing follower), evolve once, attack (ward first, then
			/// the leader, else a follower it kills), end the turn.
			/// </summary>
			public void PlayTurn()
			{
				var side = Current;
				var other = side.Opponent;
				for (int guard = 0; guard < 20 && !Mgr.IsBattleEndDecided; guard++)
				{
					var card = side.HandCardList.Where(c => c.Movable(true)).OrderByDescending(c => c.Cost).FirstOrDefault();
					if (card == null)
					{
						break;
					}
					Op.PlayCard(card, side.IsPlayer, PickTargets(card, OperateMgr.GetSelectTypeSkill(card, false)), false);
				}
				var evolveCard = side.InPlayCards.Where(c => side.CanEvolution(c, false)).OrderByDescending(c => c.Atk).FirstOrDefault();
				if (evolveCard != null && !Mgr.IsBattleEndDecided)
				{
					Op.EvolutionCard(evolveCard, side.IsPlayer, PickTargets(evolveCard, OperateMgr.GetSelectTypeSkill(evolveCard, true)));
				}
				foreach (var attacker in side.InPlayCards.ToList())
				{
					if (Mgr.IsBattleEndDecided || !attacker.IsOnField || !attacker.Attackable)
					{
						continue;
					}
					var targets = other.ClassAndInPlayCardList.Where(t => OperateMgr.CanAttack(attacker, t)).ToList();
					var target = targets.FirstOrDefault(t => t.IsGuard)
						?? targets.FirstOrDefault(t => t.IsClass)
						?? targets.Where(t => t.Life <= attacker.Atk).OrderByDescending(t => t.Atk).FirstOrDefault();
					if (target != null)
					{
						Op.Attack(attacker, target, side.IsPlayer);
					}
				}
				if (!Mgr.IsBattleEndDecided)
				{
					Op.TurnEndOperation(side.IsPlayer);
				}
			}

			private List<BattleCardBase> PickTargets(BattleCardBase card, IEnumerable<SkillBase> selectSkills)
			{
				var side = card.SelfBattlePlayer;
				var targets = new List<BattleCardBase>();
				foreach (var skill in selectSkills)
				{
					var pick = skill.GetSelectableCards(new BattlePlayerPair(side, side.Opponent), new SkillConditionCheckerOption())
						.OrderByDescending(c => c.IsPlayer != side.IsPlayer).ThenByDescending(c => c.Atk).FirstOrDefault();
					if (pick != null)
					{
						targets.Add(pick);
					}
				}
				return targets;
			}

			public bool LogHas(string text)
			{
				return TestGame.BattleLog(Mgr).Any(l => l.Contains(text));
			}
		}
		#endregion

		[Fact]
		public void OneBattleRunsToItsEnd()
		{
			var battle = new Battle(7, 2, 4);
			for (int turn = 0; turn < 80 && !battle.Mgr.IsBattleEndDecided; turn++)
			{
				battle.PlayTurn();
			}

			Assert.True(battle.Mgr.IsBattleEndDecided);
			Assert.NotEqual(BattleMgrBase.BATTLE_RESULT_TYPE.NONE, battle.Mgr.BattleResult);
			Assert.True(battle.P.Class.IsDead || battle.E.Class.IsDead || battle.P.IsShortageDeck || battle.E.IsShortageDeck);
			Assert.True(battle.LogHas("Player plays "));
			Assert.True(battle.LogHas("Enemy plays "));
			Assert.True(battle.LogHas(" attacks "));
			Assert.True(battle.LogHas(" evolves "));
			Assert.True(battle.LogHas("Battle over"));
		}

		[Fact]
		public void PlayPointsTurnsFightsAndTheEnd()
		{
			var battle = new Battle(1, 1, 1);
			Assert.Equal(1, battle.P.PpTotal);
			battle.Op.TurnEndOperation(true);
			Assert.Equal(1, battle.E.PpTotal);

			// Out of turn nothing is played.
			var early = battle.ToHand(battle.P, BattleTestData.Follower(c => c.Cost == 1));
			battle.Op.PlayCard(early, true, null);
			Assert.True(early.IsInHand);
			battle.Op.TurnEndOperation(false);
			Assert.Equal(2, battle.P.PpTotal);

			// Points cap at ten and pay for cards.
			battle.P.SetPpTotal(12);
			Assert.Equal(10, battle.P.PpTotal);
			var card = battle.ToHand(battle.P, BattleTestData.Follower(c => c.Cost == 2 && string.IsNullOrEmpty(c.Skill)));
			battle.Op.PlayCard(card, true, null);
			Assert.True(card.IsOnField);
			Assert.Equal(0, battle.P.Pp);
			var unpaid = battle.ToHand(battle.P, BattleTestData.Follower(c => c.Cost == 2 && string.IsNullOrEmpty(c.Skill)));
			battle.Op.PlayCard(unpaid, true, null);
			Assert.True(unpaid.IsInHand);

			// Followers trade blows; the leader takes the attack.
			var a = battle.ToField(battle.P, BattleTestData.Follower(c => c.Atk == 2 && c.Life == 2 && string.IsNullOrEmpty(c.Skill)));
			var b = battle.ToField(battle.E, BattleTestData.Follower(c => c.Atk == 1 && c.Life == 1 && string.IsNullOrEmpty(c.Skill)));
			battle.Op.Attack(a, b, true);
			Assert.True(b.IsDead);
			Assert.Equal(1, a.Life);
			Assert.False(a.Attackable);
			var striker = battle.ToField(battle.P, BattleTestData.Follower(c => c.Atk == 2 && string.IsNullOrEmpty(c.Skill)));
			battle.E.DealDamage(battle.E.Class, 18 - striker.Atk, null, true);
			battle.Op.Attack(striker, battle.E.Class, true);
			Assert.False(battle.Mgr.IsBattleEndDecided);
			Assert.Equal(2, battle.E.Class.Life);

			// A leader at zero life loses.
			var finisher = battle.ToField(battle.P, BattleTestData.Follower(c => c.Atk >= 2 && string.IsNullOrEmpty(c.Skill)));
			battle.Op.Attack(finisher, battle.E.Class, true);
			Assert.True(battle.Mgr.IsBattleEndDecided);
			Assert.True(battle.Mgr.IsPlayerWin);

			// Giving up loses.
			var retire = new Battle(18, 1, 1);
			retire.Mgr.PlayRetire();
			Assert.Equal(BattleMgrBase.BATTLE_RESULT_TYPE.LOSE, retire.Mgr.BattleResult);
			Assert.Equal(BattleMgrBase.FINISH_TYPE.RETIRE, retire.Mgr.FinishType);
		}

		[Fact]
		public void DrawingTheHandLimitAndDeckOut()
		{
			var battle = new Battle(3, 1, 1);
			int hand = battle.E.HandCardList.Count;
			int deck = battle.E.DeckCardList.Count;
			battle.Op.TurnEndOperation(true);
			Assert.Equal(hand + 1, battle.E.HandCardList.Count);
			Assert.Equal(deck - 1, battle.E.DeckCardList.Count);

			// A card drawn into a full hand is destroyed.
			battle.Op.TurnEndOperation(false);
			while (battle.E.HandCardList.Count < BattlePlayerBase.HAND_MAX)
			{
				battle.ToHand(battle.E, BattleTestData.Follower(c => c.Cost == 1));
			}
			var top = battle.E.DeckCardList[0];
			battle.Op.TurnEndOperation(true);
			Assert.Equal(BattlePlayerBase.HAND_MAX, battle.E.HandCardList.Count);
			Assert.False(top.IsInHand);
			Assert.Contains(top, battle.E.CemeteryList);

			// Drawing from an empty deck loses.
			battle.Op.TurnEndOperation(false);
			battle.E.DeckClear();
			battle.Op.TurnEndOperation(true);
			Assert.True(battle.E.IsShortageDeck);
			Assert.True(battle.Mgr.IsBattleEndDecided);
			Assert.Equal(BattleMgrBase.BATTLE_RESULT_TYPE.WIN, battle.Mgr.BattleResult);
			Assert.Equal(BattleMgrBase.FINISH_TYPE.DECK_OUT, battle.Mgr.FinishType);
		}

		[Fact]
		public void Keywords()
		{
			// Storm attacks at once; rush at once but only followers; a new follower waits.
			var battle = new Battle(8, 4, 1);
			var enemy = battle.ToField(battle.E, BattleTestData.Follower(c => c.Life >= 3 && string.IsNullOrEmpty(c.Skill)));
			var plain = battle.ToField(battle.P, BattleTestData.Follower(c => string.IsNullOrEmpty(c.Skill)), true);
			Assert.False(OperateMgr.CanAttack(plain, battle.E.Class));
			Assert.False(OperateMgr.CanAttack(plain, enemy));
			var storm = battle.ToField(battle.P, BattleTestData.Follower(c => c.Skill == "quick"), true);
			Assert.True(storm.IsQuick);
			Assert.True(OperateMgr.CanAttack(storm, battle.E.Class));
			var rush = battle.ToField(battle.P, BattleTestData.Follower(c => c.Skill == "rush"), true);
			Assert.False(OperateMgr.CanAttack(rush, battle.E.Class));
			Assert.True(OperateMgr.CanAttack(rush, enemy));

			// Ambush can't be attacked until it attacks.
			var ambush = battle.ToField(battle.E, BattleTestData.Follower(c => string.IsNullOrEmpty(c.Skill)));
			ambush.SkillApplyInformation.GiveSneak();
			Assert.True(ambush.IsSneak);
			Assert.False(OperateMgr.CanAttack(storm, ambush));
			var ambusher = battle.ToField(battle.P, BattleTestData.Follower(c => string.IsNullOrEmpty(c.Skill)));
			ambusher.SkillApplyInformation.GiveSneak();
			battle.Op.Attack(ambusher, battle.E.Class, true);
			Assert.False(ambusher.IsSneak);

			// Ward is attacked first.
			var ward = battle.ToField(battle.E, BattleTestData.Follower(c => c.Skill == "guard"));
			var attacker = battle.ToField(battle.P, BattleTestData.Follower(c => string.IsNullOrEmpty(c.Skill)));
			Assert.True(ward.IsGuard);
			Assert.False(OperateMgr.CanAttack(attacker, battle.E.Class));
			Assert.False(OperateMgr.CanAttack(attacker, enemy));
			Assert.True(OperateMgr.CanAttack(attacker, ward));
			battle.Op.Attack(attacker, battle.E.Class, true);
			Assert.Equal(20 - ambusher.Atk, battle.E.Class.Life);

			// Bane destroys what it damages.
			var necro = new Battle(10, 5, 1);
			var bane = necro.ToField(necro.P, BattleTestData.Follower(c => c.Skill == "killer"));
			var big = necro.ToField(necro.E, BattleTestData.Follower(c => c.Life > bane.Atk + 1 && string.IsNullOrEmpty(c.Skill)));
			necro.Op.Attack(bane, big, true);
			Assert.True(big.IsDead);

			// Drain heals the leader by the damage dealt.
			var vampire = new Battle(11, 6, 1);
			var drain = vampire.ToField(vampire.P, BattleTestData.Follower(c => c.Skill == "drain"));
			vampire.P.DealDamage(vampire.P.Class, 10, null, true);
			vampire.Op.Attack(drain, vampire.E.Class, true);
			Assert.Equal(10 + drain.Atk, vampire.P.Class.Life);
		}

		[Fact]
		public void SkillTimingsAndEvolving()
		{
			// Fanfare: a spell played with its target.
			var battle = new Battle(13, 4, 5);
			// Ten play points: the turn that comes round fills a total of nine and one more.
			battle.P.SetPpTotal(9);
			battle.Op.TurnEndOperation(true);
			battle.Op.TurnEndOperation(false);
			var spell = battle.ToHand(battle.P, BattleTestData.Card(c => c.Skill == "damage" && c.SkillTarget.Contains("select=user") && c.CharType == CardBasePrm.CharaType.SPELL));
			var target = battle.ToField(battle.E, BattleTestData.Follower(c => c.Life <= 2 && string.IsNullOrEmpty(c.Skill)));
			battle.Op.PlayCard(spell, true, new List<BattleCardBase> { target });
			Assert.True(target.IsDead);
			Assert.Contains(spell, battle.P.CemeteryList);

			// Last words: a follower destroyed leaves its token.
			var lastWords = battle.ToField(battle.E, BattleTestData.Follower(c => c.SkillTiming == "when_destroy" && c.Skill == "summon_token"));
			var attacker = battle.ToField(battle.P, BattleTestData.Follower(c => c.Atk >= lastWords.Life && string.IsNullOrEmpty(c.Skill)));
			battle.Op.Attack(attacker, lastWords, true);
			Assert.True(lastWords.IsDead);
			Assert.Single(battle.E.InPlayCards);
			Assert.NotEqual(lastWords.CardId, battle.E.InPlayCards[0].CardId);

			// End of turn: an amulet heals at the end of its side's turn only.
			var amulet = battle.ToField(battle.P, BattleTestData.Card(c => c.SkillTiming == "self_turn_end" && c.Skill == "heal"));
			battle.P.DealDamage(battle.P.Class, 5, null, true);
			battle.Op.TurnEndOperation(true);
			Assert.True(battle.P.Class.Life > 15);
			int life = battle.P.Class.Life;
			battle.Op.TurnEndOperation(false);
			Assert.Equal(life, battle.P.Class.Life);

			// Evolving spends a point, once a turn, after the wait.
			var card = battle.ToField(battle.P, BattleTestData.Follower(c => string.IsNullOrEmpty(c.Skill) && c.EvoAtk > c.Atk));
			Assert.False(battle.P.CanEvolution(card, false));
			battle.P.EvolveWaitTurnCount = 0;
			int points = battle.P.EvolCount;
			battle.Op.EvolutionCard(card, true, null);
			Assert.True(card.IsEvolution);
			Assert.Equal(card.BaseParameter.EvoAtk, card.Atk);
			Assert.Equal(points - 1, battle.P.EvolCount);
			var second = battle.ToField(battle.P, BattleTestData.Follower(c => string.IsNullOrEmpty(c.Skill)));
			Assert.False(battle.P.CanEvolution(second, false));
		}

		[Fact]
		public void WardRuleAndOtherAlliedFollowers()
		{
			// Past a ward the leader and the other followers can still be picked: the ward rule
			// refuses them (the touch's ward alert), not "can't be attacked".
			var battle = new Battle(20, 1, 2);
			var enemy = battle.ToField(battle.E, BattleTestData.Follower(c => string.IsNullOrEmpty(c.Skill)));
			battle.ToField(battle.E, BattleTestData.Follower(c => c.Skill == "guard"));
			var ally = battle.ToField(battle.P, BattleTestData.Follower(c => string.IsNullOrEmpty(c.Skill)));
			Assert.False(enemy.CantBeFocusedAttack(ally));
			Assert.False(battle.E.Class.CantBeFocusedAttack(ally));
			Assert.False(OperateMgr.CanAttack(ally, enemy));

			// "All other allied followers": the entrance leaves its own card as printed.
			battle.P.SetPpTotal(9);
			battle.Op.TurnEndOperation(true);
			battle.Op.TurnEndOperation(false);
			var monarch = battle.ToHand(battle.P, BattleTestData.Follower(c => c.Skill == "powerup" && c.SkillTiming == "when_play"));
			battle.Op.PlayCard(monarch, true, null);
			Assert.True(monarch.IsOnField);
			Assert.Equal(monarch.BaseParameter.Atk, monarch.Atk);
			Assert.Equal(ally.BaseParameter.Atk + 1, ally.Atk);
		}
	}
}
