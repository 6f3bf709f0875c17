/*
 * Simulates one candidate attack plan for the AI on a detached copy of the board and scores the
 * result. The constructor turns ally followers into an ordered attacker list, optionally evolving
 * one of them. It splits enemy cards into an ordered target list and a non-target list using a
 * bitmask pattern. ExecSimulation or ExecGuardSimulation then plays the clashes and any leader
 * attacks, changing the virtual cards in place. EvaluateField should run after that to turn the
 * board into a score. The remaining public methods answer scripted-tag queries against this board,
 * and the copy constructor clones every card so a plan can be branched.
 */
using Cute;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
namespace Wizard
{
	/// <summary>
	/// Every virtual card built here is given this field, so card-level logic can call back into
	/// these lists, the add-damage values and the events.
	/// </summary>
	public class AIVirtualField : IAIField
	{
		/// <summary>
		/// Cleared when a simulation starts and set once its leader phase has been reached, whether
		/// or not any leader attack actually happened.
		/// </summary>
		private bool isLeaderAttackExecuted;

		/// <summary>
		/// Indices into AI.ALLY.HandCardList of the cards planned for play this turn. Bonus events
		/// and tag queries read it, and EvaluateField uses whether it is empty to pick the hand
		/// limit.
		/// </summary>
		public IList<int> bestPlayPtn;

		public AIParamQuery paramQuery;

		public AIStyleQuery styleQuery;

		public List<AIVirtualCard> allyCards;

		public List<AIVirtualCard> enemyCards;

		/// <summary>
		/// Attack order for the simulation. The same virtual card can appear more than once when
		/// the permutation repeats an index, and then every entry shares one card's life and
		/// attack.
		/// </summary>
		public List<AIVirtualCard> attackerSequence;

		public List<AIVirtualCard> allyAmulets;

		/// <summary>
		/// Enemies to attack in order. Index 0 is always the current target, and it is removed once
		/// it dies.
		/// </summary>
		public List<AIVirtualCard> enemyTargetSequence;

		/// <summary>
		/// Enemy cards that are left alone during the unit phase but still count toward board value
		/// and threat.
		/// </summary>
		public List<AIVirtualCard> enemyNonTargets;

		public List<AIVirtualCard> enemyAmulets;

		/// <summary>
		/// Bitmask that picks which enemies go into the target list. The first candidate maps to
		/// the highest bit.
		/// </summary>
		public int breakPtnIndex;

		public BattleCardBase evoUsedCard;

		/// <summary>
		/// Summed card values taken at construction, before any clash. EvaluateField compares the
		/// two totals to decide whether the base evolve penalty applies.
		/// </summary>
		public float allyDefValue;

		public float enemyDefValue;

		/// <summary>
		/// Sum of engagePreDebuff over living enemy cards. It is taken off an attacker's attack
		/// before each clash and before a leader attack.
		/// </summary>
		public int engagePreDebuff;

		/// <summary>
		/// Sum of engagePreBuff over living ally cards. Each attacker receives this total minus its
		/// own share, so it gets only the buff given by other cards.
		/// </summary>
		public int engagePreBuff;

		/// <summary>
		/// Graveyard sizes copied from the live players. IsNecromance spends them, so repeated
		/// checks within one simulation see the reduced counts.
		/// </summary>
		public int allyCemetery;

		public int opponentCemetery;

		public int allyAddDamage;

		public int enemyAddDamage;

		/// <summary>
		/// Added straight into the EvaluateField score.
		/// </summary>
		public float breakBonus;

		/// <summary>
		/// Grows each time an evolved attacker makes its first attack. It only counts in
		/// EvaluateField when evoUsedCard is set.
		/// </summary>
		public float evoBonus;

		public AIVirtualCard allyClass;

		public AIVirtualCard enemyClass;

		public bool isBreakBeforePlayKilled;

		/// <summary>
		/// Damage the planned hand can deal next turn. If the enemy leader ends at or below this
		/// life without an all-shield, the score gains a flat bonus.
		/// </summary>
		public int nextTurnLeaderDamage;

		public EnemyAI AI
		{
			get;
			set;
		}

		/// <summary>
		/// Each handler returns extra damage for the given attacker. The results are summed and
		/// taken off the attacker's predicted life before it decides whether to hit the leader.
		/// </summary>
		public event Func<AIVirtualCard, int> OnBeforeAttackLeaderLifeCheck;

		/// <summary>
		/// Raised once per simulation, after the leader phase and before post-battle recovery and
		/// the after-battle callbacks.
		/// </summary>
		public event Action OnAfterLeaderAttackSimulation;

		/// <summary>
		/// Raised for each clash after the before-clash skills, and before the two cards exchange
		/// damage.
		/// </summary>
		public event Action<AIVirtualCard, AIVirtualCard> OnClash;

		/// <summary>
		/// Lazily yields allies, then enemies. The two class cards are not in these lists, so they
		/// are never yielded.
		/// </summary>
		public IEnumerable<AIVirtualCard> AllCards
		{
			get
			{
				for (int i = 0; i < allyCards.Count; i++)
				{
					yield return allyCards[i];
				}
				for (int j = 0; j < enemyCards.Count; j++)
				{
					yield return enemyCards[j];
				}
				yield break;
			}
		}

		public IEnumerable<AIVirtualCard> AllyFollowers
		{
			get
			{
				return from card in allyCards
				where !card.isAmulet
				select card;
			}
		}

		public IEnumerable<AIVirtualCard> EnemyFollowers
		{
			get
			{
				return from card in enemyCards
				where !card.isAmulet
				select card;
			}
		}

		public bool IsLeaderAttackExecuted
		{
			get
			{
				return isLeaderAttackExecuted;
			}
		}

		/// <summary>
		/// Guard enemies, normal enemies and non-target enemies are wrapped in that order, then
		/// amulets. _perm and _evoIndex decide the ally attack order and which follower evolves.
		/// </summary>
		public AIVirtualField(EnemyAI ai, AIParamQuery _paramQuery, AIStyleQuery _styleQuery, List<AIVirtualCard> _oAllyAttackers, List<AIVirtualCard> _oAllyAmulets, List<AIVirtualCard> _oGuardEnemys, List<AIVirtualCard> _oNormalEnemys, List<AIVirtualCard> _oNonTargetEnemys, List<AIVirtualCard> _oEnemyAmulets, int[] _perm, int _breakPtnIndex, int _evoIndex, AIVirtualCard _allyClass, AIVirtualCard _enemyClass, bool _isGuardBreak = false)
		{
			// bestPlayPtn must be set before InitializeAlly and the enemy loops, because
			// RegisterOtherBattleBonusEventsFromPlayPtn reads it.
			AI = ai;
			bestPlayPtn = ai.bestPlayPtn;
			paramQuery = _paramQuery;
			styleQuery = _styleQuery;
			allyDefValue = 0f;
			enemyDefValue = 0f;
			evoUsedCard = null;
			breakBonus = 0f;
			evoBonus = 0f;
			// Snapshot of live player state. Later changes to the real players do not reach this
			// field.
			allyAddDamage = ai.ALLY.AddDamage;
			enemyAddDamage = ai.OPPONENT.AddDamage;
			allyCemetery = ai.ALLY.CemeteryList.Count;
			opponentCemetery = ai.OPPONENT.CemeteryList.Count;
			isBreakBeforePlayKilled = false;
			allyClass = new AIVirtualCard(_allyClass, this);
			enemyClass = new AIVirtualCard(_enemyClass, this);
			InitializeAlly(_oAllyAttackers, _oAllyAmulets, _perm, _evoIndex);
			nextTurnLeaderDamage = paramQuery.Tag_SetFutureLethal(ai.EnvironmentQuery.SelfQuery.HandCardListQuery);
			breakPtnIndex = _breakPtnIndex;
			enemyCards = new List<AIVirtualCard>();
			enemyNonTargets = new List<AIVirtualCard>();
			enemyTargetSequence = new List<AIVirtualCard>();
			enemyAmulets = new List<AIVirtualCard>();
			// In guard-break mode the pattern chooses among guards, and every normal enemy becomes
			// a non-target. Otherwise every guard is a target and the pattern chooses among normal
			// enemies.
			if (_isGuardBreak)
			{
				int guardCount = _oGuardEnemys.Count;
				int remainingPattern = _breakPtnIndex;
				for (int i = 0; i < guardCount; i++)
				{
					AIVirtualCard guardCard = new AIVirtualCard(_oGuardEnemys[i], this);
					RegisterOtherBattleBonusEventsFromPlayPtn(guardCard);
					enemyCards.Add(guardCard);
					// Bit for position i, counting from the high end. For 3 candidates and pattern
					// 5 (binary 101): i=0 has bit 4, 5/4=1, so it is a target and 1 remains. i=1
					// has bit 2, 1/2=0, so it is a non-target. i=2 has bit 1, 1/1=1, so it is a
					// target.
					int bit = (int)Mathf.Pow(2f, (float)(guardCount - i - 1));
					if (remainingPattern / bit <= 0)
					{
						enemyNonTargets.Add(guardCard);
					}
					else
					{
						// AddTarget keeps break-first and break-last cards at their ends of the
						// list instead of simply appending.
						AddTarget(guardCard, enemyTargetSequence);
						remainingPattern -= bit;
					}
				}
				int normalCount = _oNormalEnemys.Count;
				for (int j = 0; j < normalCount; j++)
				{
					AIVirtualCard normalCard = new AIVirtualCard(_oNormalEnemys[j], this);
					RegisterOtherBattleBonusEventsFromPlayPtn(normalCard);
					enemyNonTargets.Add(normalCard);
					enemyCards.Add(normalCard);
				}
			}
			else
			{
				int guardCount = _oGuardEnemys.Count;
				// Guards are gathered separately so they can be placed ahead of every chosen
				// normal target afterwards.
				List<AIVirtualCard> guardTargets = new List<AIVirtualCard>();
				for (int k = 0; k < guardCount; k++)
				{
					AIVirtualCard guardCard = new AIVirtualCard(_oGuardEnemys[k], this);
					RegisterOtherBattleBonusEventsFromPlayPtn(guardCard);
					AddTarget(guardCard, guardTargets);
					enemyCards.Add(guardCard);
				}
				int normalCount = _oNormalEnemys.Count;
				int remainingPattern = _breakPtnIndex;
				for (int l = 0; l < normalCount; l++)
				{
					AIVirtualCard normalCard = new AIVirtualCard(_oNormalEnemys[l], this);
					RegisterOtherBattleBonusEventsFromPlayPtn(normalCard);
					enemyCards.Add(normalCard);
					int bit = (int)Mathf.Pow(2f, (float)(normalCount - l - 1));
					if (remainingPattern / bit <= 0)
					{
						enemyNonTargets.Add(normalCard);
					}
					else
					{
						AddTarget(normalCard, enemyTargetSequence);
						remainingPattern -= bit;
					}
				}
				// Guards go first because IsAttackPossible refuses non-guard targets while any
				// attackable guard lives. A normal target left ahead of a guard would stall the
				// attackers.
				enemyTargetSequence.InsertRange(0, guardTargets);
			}
			// Non-target enemies never join the target list, whatever the pattern says.
			for (int m = 0; m < _oNonTargetEnemys.Count; m++)
			{
				AIVirtualCard nonTargetCard = new AIVirtualCard(_oNonTargetEnemys[m], this);
				RegisterOtherBattleBonusEventsFromPlayPtn(nonTargetCard);
				enemyNonTargets.Add(nonTargetCard);
				enemyCards.Add(nonTargetCard);
			}
			// Enemy amulets get no battle-bonus events and are not counted among the targets.
			for (int n = 0; n < _oEnemyAmulets.Count; n++)
			{
				AIVirtualCard amuletCard = new AIVirtualCard(_oEnemyAmulets[n], this);
				enemyAmulets.Add(amuletCard);
				enemyCards.Add(amuletCard);
			}
			// These three sums read allyCards and enemyCards, so they must run after every card
			// above has been created.
			InitializeBothDefValue();
			InitializeEngagePreDebuff();
			InitializeEngagePreBuff();
		}

		/// <summary>
		/// Makes a copy that can be simulated without touching the original. Every card is rebuilt
		/// with this field as its owner, and scalar state is copied as-is.
		/// </summary>
		public AIVirtualField(AIVirtualField originalField)
		{
			AI = originalField.AI;
			bestPlayPtn = originalField.bestPlayPtn;
			paramQuery = originalField.paramQuery;
			styleQuery = originalField.styleQuery;
			// Both lists are replaced below with fresh lists of cloned cards. Only the scalar
			// fields keep the original's values.
			attackerSequence = originalField.attackerSequence;
			allyAmulets = originalField.allyAmulets;
			breakPtnIndex = originalField.breakPtnIndex;
			evoUsedCard = originalField.evoUsedCard;
			allyDefValue = originalField.allyDefValue;
			enemyDefValue = originalField.enemyDefValue;
			breakBonus = originalField.breakBonus;
			evoBonus = originalField.evoBonus;
			allyAddDamage = originalField.allyAddDamage;
			enemyAddDamage = originalField.enemyAddDamage;
			allyCemetery = originalField.allyCemetery;
			opponentCemetery = originalField.opponentCemetery;
			engagePreDebuff = originalField.engagePreDebuff;
			engagePreBuff = originalField.engagePreBuff;
			nextTurnLeaderDamage = originalField.nextTurnLeaderDamage;
			// Reset rather than copied from the original.
			isBreakBeforePlayKilled = false;
			allyClass = new AIVirtualCard(originalField.allyClass, this);
			enemyClass = new AIVirtualCard(originalField.enemyClass, this);
			allyCards = new List<AIVirtualCard>();
			int attackerCount = originalField.AttackerSequence.Count;
			attackerSequence = new List<AIVirtualCard>();
			for (int i = 0; i < attackerCount; i++)
			{
				AIVirtualCard attacker = new AIVirtualCard(originalField.attackerSequence[i], this);
				attackerSequence.Add(attacker);
				allyCards.Add(attacker);
			}
			int amuletCount = originalField.allyAmulets.Count;
			allyAmulets = new List<AIVirtualCard>();
			for (int j = 0; j < amuletCount; j++)
			{
				AIVirtualCard amulet = new AIVirtualCard(originalField.allyAmulets[j], this);
				allyAmulets.Add(amulet);
				allyCards.Add(amulet);
			}
			// The enemy list is rebuilt as targets, then non-targets, then amulets. Its order can
			// therefore differ from the original's enemyCards.
			enemyCards = new List<AIVirtualCard>();
			int targetCount = originalField.enemyTargetSequence.Count;
			enemyTargetSequence = new List<AIVirtualCard>();
			for (int k = 0; k < targetCount; k++)
			{
				AIVirtualCard target = new AIVirtualCard(originalField.enemyTargetSequence[k], this);
				enemyTargetSequence.Add(target);
				enemyCards.Add(target);
			}
			int nonTargetCount = originalField.enemyNonTargets.Count;
			enemyNonTargets = new List<AIVirtualCard>();
			for (int l = 0; l < nonTargetCount; l++)
			{
				AIVirtualCard nonTarget = new AIVirtualCard(originalField.enemyNonTargets[l], this);
				enemyNonTargets.Add(nonTarget);
				enemyCards.Add(nonTarget);
			}
			enemyAmulets = new List<AIVirtualCard>();
			for (int m = 0; m < originalField.enemyAmulets.Count; m++)
			{
				AIVirtualCard enemyAmulet = new AIVirtualCard(originalField.enemyAmulets[m], this);
				enemyAmulets.Add(enemyAmulet);
				enemyCards.Add(enemyAmulet);
			}
			// For each planned hand card, paramQuery registers the damage that card deals to
			// allies onto this copied field.
			for (int n = 0; n < bestPlayPtn.Count; n++)
			{
				int index = paramQuery.enemyAI.bestPlayPtn[n];
				BattleCardBase originCard = AI.ALLY.HandCardList[index];
				paramQuery.RegisterDamageToAllyToVirtualField(originCard, this, bestPlayPtn);
			}
		}

		/// <summary>
		/// A non-null _perm lists follower indices in attack order. Followers whose index is absent
		/// are left out of both lists. A null _perm makes every follower attack once, in list
		/// order, with none evolved.
		/// </summary>
		private void InitializeAlly(List<AIVirtualCard> followers, List<AIVirtualCard> amulets, int[] _perm, int _evoIndex)
		{
			allyAmulets = amulets;
			allyCards = new List<AIVirtualCard>();
			attackerSequence = new List<AIVirtualCard>();
			int followerCount = followers.Count;
			if (_perm != null)
			{
				AIVirtualCard[] created = new AIVirtualCard[followerCount];
				for (int i = 0; i < followerCount; i++)
				{
					created[i] = null;
				}
				// Repeated indices reuse the card made on first sight. For example, perm {1,0,1}
				// creates cards for follower 1 and follower 0, then appends follower 1's card
				// again, giving [f1, f0, f1].
				for (int j = 0; j < _perm.Length; j++)
				{
					int followerIndex = _perm[j];
					if (created[followerIndex] == null)
					{
						AIVirtualCard follower = followers[followerIndex];
						AIVirtualCard virtualCard;
						// The evolving follower is rebuilt from its original battle card in
						// evolved form rather than copied, and that card is recorded for the
						// evolve scoring in EvaluateField.
						if (followerIndex == _evoIndex)
						{
							virtualCard = new AIVirtualCard(follower.originCard, true, this, paramQuery);
							created[followerIndex] = virtualCard;
							attackerSequence.Add(virtualCard);
							allyCards.Add(virtualCard);
							evoUsedCard = virtualCard.originCard;
						}
						else
						{
							virtualCard = new AIVirtualCard(follower, this);
							created[followerIndex] = virtualCard;
							attackerSequence.Add(virtualCard);
							allyCards.Add(virtualCard);
						}
						RegisterOtherBattleBonusEventsFromPlayPtn(virtualCard);
					}
					else
					{
						attackerSequence.Add(created[followerIndex]);
						allyCards.Add(created[followerIndex]);
					}
				}
			}
			else
			{
				for (int k = 0; k < followers.Count; k++)
				{
					AIVirtualCard follower = followers[k];
					AIVirtualCard virtualCard = new AIVirtualCard(follower, this);
					RegisterOtherBattleBonusEventsFromPlayPtn(virtualCard);
					attackerSequence.Add(virtualCard);
					allyCards.Add(virtualCard);
				}
			}
			// Ally amulets are kept by reference from the caller's list and only appended to
			// allyCards. They never enter the attack order.
			for (int l = 0; l < allyAmulets.Count; l++)
			{
				allyCards.Add(allyAmulets[l]);
			}
		}

		private void InitializeEngagePreDebuff()
		{
			engagePreDebuff = 0;
			// Dead cards add nothing to the total.
			engagePreDebuff += enemyCards.Sum((AIVirtualCard c) => (!c.IsDead) ? c.engagePreDebuff : 0);
		}

		private void InitializeEngagePreBuff()
		{
			engagePreBuff = 0;
			engagePreBuff += allyCards.Sum((AIVirtualCard c) => (!c.IsDead) ? c.engagePreBuff : 0);
		}

		private void InitializeBothDefValue()
		{
			// UpdateValue is called with a null play pattern. Results add onto the zeros set by
			// the constructor.
			for (int i = 0; i < allyCards.Count; i++)
			{
				allyDefValue += allyCards[i].UpdateValue(paramQuery, styleQuery, null, true);
			}
			for (int j = 0; j < enemyCards.Count; j++)
			{
				enemyDefValue += enemyCards[j].UpdateValue(paramQuery, styleQuery, null, true);
			}
		}

		/// <summary>
		/// Rebuilds the ally attack order from a new permutation, following the same reuse rules as
		/// InitializeAlly. Only an evolved card gets battle-bonus events here, taken from the ally
		/// classification lists. evoUsedCard keeps its old value when no index matches evoIndex.
		/// The defense values and engage totals are not recomputed.
		/// </summary>
		public void UpdateAttackerSequence(int[] permList, List<AIVirtualCard> attackerList, int evoIndex)
		{
			attackerSequence = new List<AIVirtualCard>();
			allyCards = new List<AIVirtualCard>();
			if (permList != null)
			{
				AIVirtualCard[] created = new AIVirtualCard[attackerList.Count];
				for (int i = 0; i < attackerList.Count; i++)
				{
					created[i] = null;
				}
				for (int j = 0; j < permList.Length; j++)
				{
					int attackerIndex = permList[j];
					if (created[attackerIndex] == null)
					{
						AIVirtualCard attacker = attackerList[attackerIndex];
						if (attackerIndex == evoIndex)
						{
							AIVirtualCard evolvedCard = new AIVirtualCard(attacker.originCard, true, this, paramQuery);
							BattlePlayerPair playerPair = new BattlePlayerPair(AI.ALLY, AI.OPPONENT);
							List<BattleCardBase> enableCardList;
							List<BattleCardBase> enableRateCardList;
							paramQuery.ClassifyIntoOtherBattleBonusListsForAlly(playerPair, out enableCardList, out enableRateCardList);
							paramQuery.RegisterOnCalcBattleBonus(evolvedCard, enableCardList);
							paramQuery.RegisterOnCalcBattleBonusRate(evolvedCard, enableRateCardList);
							created[attackerIndex] = evolvedCard;
							attackerSequence.Add(evolvedCard);
							allyCards.Add(evolvedCard);
							evoUsedCard = evolvedCard.originCard;
						}
						else
						{
							AIVirtualCard virtualCard = new AIVirtualCard(attacker, this);
							created[attackerIndex] = virtualCard;
							attackerSequence.Add(virtualCard);
							allyCards.Add(virtualCard);
						}
					}
					else
					{
						attackerSequence.Add(created[attackerIndex]);
						allyCards.Add(created[attackerIndex]);
					}
				}
			}
			else
			{
				for (int k = 0; k < attackerList.Count; k++)
				{
					AIVirtualCard attacker = attackerList[k];
					AIVirtualCard virtualCard = new AIVirtualCard(attacker, this);
					attackerSequence.Add(virtualCard);
					allyCards.Add(virtualCard);
				}
			}
			for (int l = 0; l < allyAmulets.Count; l++)
			{
				allyCards.Add(allyAmulets[l]);
			}
			// Last-word token events are created for every ally and enemy card after the lists are
			// rebuilt.
			for (int m = 0; m < allyCards.Count; m++)
			{
				paramQuery.CreateAddLastwordTokenEvent(allyCards[m]);
			}
			for (int n = 0; n < enemyCards.Count; n++)
			{
				paramQuery.CreateAddLastwordTokenEvent(enemyCards[n]);
			}
		}

		/// <summary>
		/// Break-first cards go to the front, so the newest one leads. Break-last cards go to the
		/// end. Others go just before the first break-last card. For example, [A(last)] plus a
		/// normal B gives [B, A], and adding C(first) gives [C, B, A].
		/// </summary>
		private void AddTarget(AIVirtualCard target, List<AIVirtualCard> virtualCardList)
		{
			if (target.isBreakFirst)
			{
				virtualCardList.Insert(0, target);
			}
			else if (target.isBreakLast)
			{
				virtualCardList.Add(target);
			}
			else
			{
				int breakLastIndex = virtualCardList.FindIndex((AIVirtualCard virtualCard) => virtualCard.isBreakLast);
				if (breakLastIndex >= 0)
				{
					virtualCardList.Insert(breakLastIndex, target);
				}
				else
				{
					virtualCardList.Add(target);
				}
			}
		}

		public IList<AIVirtualCard> AttackerSequence
		{
			get
			{
				return attackerSequence;
			}
		}

		/// <summary>
		/// Scans attackers in order. An attacker with no target is chosen at once only if it
		/// evolved. One aimed at a non-guard break-last card is kept only as a fallback when
		/// nothing earlier was found. Any other aimed attacker returns immediately. Returns null
		/// when no attacker qualifies.
		/// </summary>
		public AIVirtualCard GetFirstAttacker(bool useSneakPenalty = false)
		{
			AIVirtualCard firstAttacker = null;
			for (int i = 0; i < attackerSequence.Count; i++)
			{
				AIVirtualCard attacker = attackerSequence[i];
				if (attacker.attackTarget == null)
				{
					if (attacker.isUseEvo)
					{
						firstAttacker = attacker;
						break;
					}
				}
				else if (paramQuery.Tag_BreakLast(attacker.attackTarget) && !attacker.attackTarget.IsGuard)
				{
					if (firstAttacker == null)
					{
						firstAttacker = attacker;
					}
				}
				else
				{
					// When asked, an attacker hitting the opponent leader is skipped if its attack
					// does not exceed its sneak-cancel penalty.
					if (useSneakPenalty && attacker.attackTarget == AI.OPPONENT.Class)
					{
						float penalty = paramQuery.Tag_GetSneakCancelPenalty(attacker.originCard);
						if (attacker.attack <= penalty)
						{
							continue;
						}
					}
					firstAttacker = attacker;
					break;
				}
			}
			return firstAttacker;
		}

		/// <summary>
		/// Runs the unit phase against the target list. Only if every target dies does it run the
		/// leader phase, followed by post-battle recovery and callbacks. Returns true when all
		/// targets were killed. With no attackers it returns false at once, without any
		/// post-processing and without setting the leader-attack flag.
		/// </summary>
		public bool ExecSimulation()
		{
			int attackerIndex = 0;
			isLeaderAttackExecuted = false;
			if (attackerSequence.Count <= 0)
			{
				return false;
			}
			if (attackerIndex < attackerSequence.Count)
			{
				// The current attacker keeps fighting the head target until the attacker dies or
				// can no longer legally attack it. The head target is removed when it dies. The
				// loop ends when either list runs out.
				while (enemyTargetSequence.Count > 0 && attackerIndex < attackerSequence.Count)
				{
					AIVirtualCard attacker = attackerSequence[attackerIndex];
					AIVirtualCard target = enemyTargetSequence[0];
					// The evolve bonus is counted only on the evolved card's first attack.
					if (attacker.isUseEvo && attacker.isFirstTimeAttack)
					{
						evoBonus += attacker.CalculateVirtualEvoBonus();
					}
					_SimulateUnitBattle(attacker, target);
					if (attacker.IsDead || !IsAttackPossible(attacker, target))
					{
						attackerIndex++;
					}
					if (target.IsDead)
					{
						enemyTargetSequence.RemoveAt(0);
					}
					paramQuery.Tag_AttackableClass(this, null);
				}
			}
			bool hasRemainingTargets = enemyTargetSequence.Count > 0;
			if (!hasRemainingTargets)
			{
				// i advances only when the attacker dies, stops being able to attack, or declines.
				// An attacker with several attacks therefore hits the leader repeatedly.
				for (int i = 0; i < attackerSequence.Count;)
				{
					AIVirtualCard attacker = attackerSequence[i];
					if (attacker.isUseEvo && attacker.isFirstTimeAttack)
					{
						evoBonus += attacker.CalculateVirtualEvoBonus();
					}
					bool attackLeader = false;
					int attack = 0;
					int life = 0;
					if (IsAttackPossible(attacker, enemyClass))
					{
						// Life the attacker would have after pre-attack damage, computed without
						// changing the card.
						life = CalculateAttackerLifeWhenAttackLeader(attacker);
						// Predicted attack is own attack, minus the enemy debuff, plus buffs from
						// other allies. For example, 3 - 1 + (2 - 0) = 4.
						attack = attacker.attack - engagePreDebuff;
						attack += engagePreBuff - attacker.engagePreBuff;
						if (life > 0 && attack > 0)
						{
							attackLeader = true;
						}
						else if (life <= 0)
						{
							float breakValue = paramQuery.GetBreakBonus(attacker);
							List<int> lastwordTokenIds = paramQuery.GetLastwordTokenIds(attacker.BaseCard);
							if (lastwordTokenIds != null && lastwordTokenIds.Count > 0)
							{
								for (int j = 0; j < lastwordTokenIds.Count; j++)
								{
									BattleCardBase token = AI.tokenManager.getTokenFromId(lastwordTokenIds[j], true);
									breakValue += AI.Atk_EvaluateBattleCard(token, null, true);
								}
							}
							if (breakValue > (float)attacker.value)
							{
								attackLeader = true;
							}
						}
					}
					if (attackLeader)
					{
						_SimulateLeaderAttack(attacker, life, attack);
						if (enemyClass.IsDead)
						{
							// Stops the leader phase as soon as the enemy leader is dead.
							break;
						}
					}
					if (attacker.IsDead || !attacker.Attackable || !attackLeader)
					{
						i++;
					}
				}
			}
			// The flag is set even when no leader attack took place.
			isLeaderAttackExecuted = true;
			if (this.OnAfterLeaderAttackSimulation != null)
			{
				this.OnAfterLeaderAttackSimulation.Call();
			}
			// Surviving attackers and ally amulets flagged for post-battle recovery return to full
			// life.
			for (int k = 0; k < attackerSequence.Count; k++)
			{
				AIVirtualCard follower = attackerSequence[k];
				if (!follower.IsDead && follower.isEngagePostRecover)
				{
					follower.life = follower.maxLife;
				}
			}
			for (int l = 0; l < allyAmulets.Count; l++)
			{
				AIVirtualCard amulet = allyAmulets[l];
				if (!amulet.IsDead && amulet.isEngagePostRecover)
				{
					amulet.life = amulet.maxLife;
				}
			}
			allyClass.CallAfterBattleSimulation();
			for (int m = 0; m < allyCards.Count; m++)
			{
				allyCards[m].CallAfterBattleSimulation();
			}
			for (int n = 0; n < enemyCards.Count; n++)
			{
				enemyCards[n].CallAfterBattleSimulation();
			}
			return !hasRemainingTargets;
		}

		/// <summary>
		/// Returns the attacker's life after pre-attack damage on a leader attack, plus any damage
		/// from OnBeforeAttackLeaderLifeCheck handlers, both run through SimulateDamageAmount.
		/// Independent attackers take none of it. The card itself is not changed.
		/// </summary>
		private int CalculateAttackerLifeWhenAttackLeader(AIVirtualCard attacker)
		{
			int life = attacker.life;
			if (!attacker.IsIndependent)
			{
				int amount = 0;
				amount = paramQuery.GetEngagePreDamageOnVirtualField(attacker, enemyClass);
				life = attacker.life - attacker.SimulateDamageAmount(amount, true);
				if (this.OnBeforeAttackLeaderLifeCheck != null)
				{
					life -= attacker.SimulateDamageAmount(this.OnBeforeAttackLeaderLifeCheck.GetAllFuncCallResults(attacker).Sum(), true);
				}
			}
			return life;
		}

		/// <summary>
		/// Runs only the unit phase and never attacks the leader. It still sets the leader-attack
		/// flag, raises OnAfterLeaderAttackSimulation and does the same recovery and callbacks.
		/// Returns true when the target list was emptied, and false at once when there are no
		/// attackers.
		/// </summary>
		public bool ExecGuardSimulation()
		{
			int attackerIndex = 0;
			isLeaderAttackExecuted = false;
			if (attackerSequence.Count <= 0)
			{
				return false;
			}
			if (attackerIndex < attackerSequence.Count)
			{
				while (enemyTargetSequence.Count > 0 && attackerIndex < attackerSequence.Count)
				{
					AIVirtualCard attacker = attackerSequence[attackerIndex];
					AIVirtualCard target = enemyTargetSequence[0];
					if (attacker.isUseEvo && attacker.isFirstTimeAttack)
					{
						evoBonus += attacker.CalculateVirtualEvoBonus();
					}
					_SimulateUnitBattle(attacker, target);
					if (attacker.IsDead || !IsAttackPossible(attacker, target))
					{
						attackerIndex++;
					}
					if (target.IsDead)
					{
						enemyTargetSequence.RemoveAt(0);
					}
				}
			}
			isLeaderAttackExecuted = true;
			if (this.OnAfterLeaderAttackSimulation != null)
			{
				this.OnAfterLeaderAttackSimulation.Call();
			}
			for (int i = 0; i < attackerSequence.Count; i++)
			{
				AIVirtualCard follower = attackerSequence[i];
				if (!follower.IsDead && follower.isEngagePostRecover)
				{
					follower.life = follower.maxLife;
				}
			}
			for (int j = 0; j < allyAmulets.Count; j++)
			{
				AIVirtualCard amulet = allyAmulets[j];
				if (!amulet.IsDead && amulet.isEngagePostRecover)
				{
					amulet.life = amulet.maxLife;
				}
			}
			allyClass.CallAfterBattleSimulation();
			for (int k = 0; k < allyCards.Count; k++)
			{
				allyCards[k].CallAfterBattleSimulation();
			}
			for (int l = 0; l < enemyCards.Count; l++)
			{
				enemyCards[l].CallAfterBattleSimulation();
			}
			return enemyTargetSequence.Count <= 0;
		}

		/// <summary>
		/// Scores the board after a simulation: ally value minus enemy value plus break bonus, then
		/// adjusted for threat, the evolve cost, leader damage and ally leader life. A dead enemy
		/// leader returns a very large win score early and sets dstDoesWin.
		/// </summary>
		public float EvaluateField(UseEvoPenaltyType useEvoPenaltyType, out bool dstDoesWin)
		{
			dstDoesWin = false;
			// Missing class cards are rebuilt from the live players.
			if (allyClass == null || enemyClass == null)
			{
				allyClass = new AIVirtualCard(AI.ALLY.Class, false, this, paramQuery);
				enemyClass = new AIVirtualCard(AI.OPPONENT.Class, false, this, paramQuery);
			}
			float allyValue = 0f;
			for (int i = 0; i < attackerSequence.Count; i++)
			{
				AIVirtualCard attacker = attackerSequence[i];
				// Attackers marked to be destroyed at turn end are destroyed before they are
				// valued, unless they are already dead, independent or indestructible.
				if (attacker.isDestroyAtTurnEnd && !attacker.IsDead && !attacker.IsIndependent && !attacker.IsIndestructible)
				{
					attacker.Destroy();
				}
				allyValue += attacker.UpdateValue(paramQuery, styleQuery, bestPlayPtn, true);
				if (attacker.isSneakCancel)
				{
					allyValue -= paramQuery.Tag_GetSneakCancelPenalty(attacker.originCard);
				}
			}
			for (int j = 0; j < allyAmulets.Count; j++)
			{
				AIVirtualCard amulet = allyAmulets[j];
				allyValue += amulet.UpdateValue(paramQuery, styleQuery, bestPlayPtn, true);
			}
			float enemyValue = 0f;
			List<AIVirtualCard> enemyRemains = new List<AIVirtualCard>();
			for (int k = 0; k < enemyTargetSequence.Count; k++)
			{
				AIVirtualCard target = enemyTargetSequence[k];
				enemyValue += target.UpdateValue(paramQuery, styleQuery, null, true);
				if (target.originCard.IsUnit && !target.IsDead)
				{
					enemyRemains.Add(target);
					// A tiny weight on the surviving attack of remaining enemy units acts as a
					// tie-breaker between otherwise equal boards.
					enemyValue += 0.001f * target.Attack;
				}
			}
			for (int l = 0; l < enemyNonTargets.Count; l++)
			{
				AIVirtualCard nonTarget = enemyNonTargets[l];
				enemyValue += nonTarget.UpdateValue(paramQuery, styleQuery, null, true);
				if (nonTarget.originCard.IsUnit && !nonTarget.IsDead)
				{
					enemyRemains.Add(nonTarget);
					enemyValue += 0.001f * nonTarget.Attack;
				}
			}
			for (int m = 0; m < enemyAmulets.Count; m++)
			{
				AIVirtualCard amulet = enemyAmulets[m];
				enemyValue += amulet.UpdateValue(paramQuery, styleQuery, null, true);
			}
			float score = allyValue - enemyValue + breakBonus;
			if (enemyClass.IsDead)
			{
				dstDoesWin = true;
				// Overkill raises the win score. For example, defLife 20 and life -2 add 9999 +
				// 22.
				return score + 9999f + (enemyClass.defLife - enemyClass.life);
			}
			List<AIVirtualCard> aliveAttackers = attackerSequence.FindAll((AIVirtualCard attacker) => !attacker.IsDead);
			// Union also removes repeated references, so an attacker listed several times is
			// counted once here.
			List<AIVirtualCard> allyRemains = aliveAttackers.Union(allyAmulets).ToList();
			if (allyRemains.Count > 0 && enemyRemains.Count > 0)
			{
				for (int n = 0; n < allyRemains.Count; n++)
				{
					AIVirtualCard allyCard = allyRemains[n];
					score += paramQuery.Tag_EvalTurnEndRandomDamage(allyCard.originCard, ref enemyRemains);
				}
			}
			// After-play evaluations of the cards on both sides, which each card computes for
			// itself.
			for (int o = 0; o < allyCards.Count; o++)
			{
				score += allyCards[o].GetAfterInplayCardEvaluation();
			}
			for (int p = 0; p < enemyCards.Count; p++)
			{
				score += enemyCards[p].GetAfterInplayCardEvaluation();
			}
			// Each card runs its pre-threat callback before the threat search, which reads card
			// state.
			for (int q = 0; q < allyCards.Count; q++)
			{
				allyCards[q].CallBeforeEvaluateThreaten();
			}
			for (int r = 0; r < enemyCards.Count; r++)
			{
				enemyCards[r].CallBeforeEvaluateThreaten();
			}
			float threaten = _EvaluateThreaten(enemyRemains);
			score -= threaten;
			score += paramQuery.CalcReincarnationValueAfterSimulation(paramQuery.enemyAI.bestPlayPtn, aliveAttackers, enemyRemains);
			if (evoUsedCard != null)
			{
				score += evoBonus;
				int handCountBonus = paramQuery.Get_EvoHandCountBonus(evoUsedCard);
				// The hand limit is 9 when cards are planned for play and 8 otherwise. For
				// example, a bonus of 2 with 8 cards in hand and nothing planned gives an overflow
				// of 2 and a penalty of 4.
				int handLimit = (bestPlayPtn.Count <= 0) ? 8 : 9;
				int handOverflow = handCountBonus + AI.ALLY.HandCardList.Count - handLimit;
				float overflowPenalty = (float)Mathf.Max(handOverflow, 0) * 2f;
				score -= overflowPenalty;
				if (useEvoPenaltyType == UseEvoPenaltyType.DO_USE || useEvoPenaltyType == UseEvoPenaltyType.JUDGE_IN_VIRTUAL_FIELD)
				{
					score -= styleQuery.GetEvoPenalty(evoUsedCard);
				}
				AIVirtualCard evoCard = SearchVirtualCard(evoUsedCard);
				BattleCardBase attackTarget = evoCard.attackTarget;
				// The base evolve penalty applies when the evolved card did not attack a follower,
				// or when the ally board already outvalued the enemy's at construction. A flat 9
				// is used when the style penalty is zero.
				if (useEvoPenaltyType == UseEvoPenaltyType.DO_USE || useEvoPenaltyType == UseEvoPenaltyType.JUDGE_IN_VIRTUAL_FIELD)
				{
					if (attackTarget == null || !attackTarget.IsUnit || allyDefValue > enemyDefValue)
					{
						float baseEvoPenalty = styleQuery.GetBaseEvoPenalty(evoUsedCard);
						if (baseEvoPenalty != 0f)
						{
							score -= baseEvoPenalty;
						}
						else
						{
							score -= 9f;
						}
					}
				}
			}
			// Value of damage dealt to the enemy leader, never allowed to lower the score.
			float leaderDamageValue = paramQuery.EvalLeaderDamage(enemyClass.defLife - enemyClass.life, enemyClass.defLife, true);
			score += Mathf.Max(0f, leaderDamageValue);
			if (!enemyClass.IsAllShield && enemyClass.life <= nextTurnLeaderDamage)
			{
				score += 500f;
			}
			if (allyClass.life != allyClass.defLife)
			{
				// The change is negative when the ally leader lost life. For example, 15 - 20 =
				// -5.
				float lifeChangeValue = paramQuery.EvalLeaderLifeChange(allyClass.life - allyClass.defLife, allyClass.defLife);
				score += lifeChangeValue;
			}
			return score;
		}

		/// <summary>
		/// Picks the side by comparing IsPlayer with the ally class's card, then returns the first
		/// card matching by IsEqual. Class cards are not in these lists, and null is returned when
		/// nothing matches.
		/// </summary>
		public AIVirtualCard SearchVirtualCard(BattleCardBase originCard)
		{
			if (originCard.IsPlayer == allyClass.originCard.IsPlayer)
			{
				foreach (AIVirtualCard allyCard in allyCards)
				{
					if (allyCard.IsEqual(originCard))
					{
						return allyCard;
					}
				}
			}
			else
			{
				foreach (AIVirtualCard enemyCard in enemyCards)
				{
					if (enemyCard.IsEqual(originCard))
					{
						return enemyCard;
					}
				}
			}
			return null;
		}

		public float EvaluateCard(BattleCardBase originCard)
		{
			float value = 0f;
			AIVirtualCard virtualCard = SearchVirtualCard(originCard);
			if (virtualCard != null)
			{
				value = virtualCard.UpdateValue(paramQuery, styleQuery, null, true);
			}
			return value;
		}

		/// <summary>
		/// The exchange only happens if the attacker is alive and can legally attack. Before-clash
		/// skills may kill either card, which skips the damage step.
		/// </summary>
		private void _SimulateUnitBattle(AIVirtualCard attacker, AIVirtualCard defender)
		{
			if (attacker.Attackable && !attacker.IsDead && IsAttackPossible(attacker, defender))
			{
				attacker.attackTarget = defender.originCard;
				ExecBeforeClashSkills(attacker, defender);
				this.OnClash.Call(attacker, defender);
				if (!attacker.IsDead && !defender.IsDead)
				{
					int attackerAtk = 0;
					int targetAtk = 0;
					// Both attack values are fixed before either card loses life, so
					// attack-by-life uses life before the exchange.
					ExecDuringClashSkills(attacker, defender, ref attackerAtk, ref targetAtk);
					int defenderDamage = defender.SimulateDamageAmount(attackerAtk, false);
					defender.life -= defenderDamage;
					int attackerDamage = attacker.SimulateDamageAmount(targetAtk, false);
					attacker.life -= attackerDamage;
					ExecAfterClashSkills(attacker, defender, defenderDamage, attackerDamage);
				}
			}
		}

		/// <summary>
		/// Uses one attack and applies the predicted life and attack from the leader phase. Any
		/// active countdown amulet tagged as a shield absorbs the damage in place of the leader. An
		/// attacker whose life is zero or less is destroyed afterwards.
		/// </summary>
		private void _SimulateLeaderAttack(AIVirtualCard attacker, int attackerLife, int attackerAtk)
		{
			attacker.attackableCount--;
			if (!attacker.IsIndependent && !attacker.IsIndestructible && enemyCards.Any((AIVirtualCard enemy) => !enemy.IsDead && enemy.isDestroyAttackerAtTurnEnd))
			{
				attacker.isDestroyAtTurnEnd = true;
			}
			attacker.attackTarget = AI.OPPONENT.Class;
			attacker.BeforeAttackProcess(enemyClass, false);
			if (!enemyClass.IsDead)
			{
				attacker.life = attackerLife;
				attacker.attack = attackerAtk;
				int playerAddDamage = attacker.IsAlly ? allyAddDamage : enemyAddDamage;
				int damage = attacker.SimulateAttackAmount(attackerAtk, playerAddDamage);
				// Each matching amulet loses up to the full damage from its count. For example,
				// count 3 and damage 5 leave 0, which removes all the leader's shields while the
				// leader takes no damage.
				List<AIVirtualCard> shieldAmulets = enemyAmulets.FindAll((AIVirtualCard c) => c.isChant && c.chantCount > 0 && paramQuery.IsEnabledTag(AIPlayTagType.CountdownShield, c.originCard, attacker.originCard, bestPlayPtn));
				if (shieldAmulets.Count > 0)
				{
					for (int i = 0; i < shieldAmulets.Count; i++)
					{
						AIVirtualCard amulet = shieldAmulets[i];
						amulet.chantCount -= Math.Min(damage, amulet.chantCount);
						if (amulet.chantCount <= 0)
						{
							enemyClass.RemoveAllShield();
						}
					}
				}
				else
				{
					enemyClass.AddDamage(damage, false);
				}
				if (attacker.life <= 0)
				{
					attacker.Destroy();
				}
			}
		}

		/// <summary>
		/// Order matters: attack count, attack-follower skills, self buffs, clash buffs and skills,
		/// event buffs, then the attacker's clash. Only a surviving target then deals pre-attack
		/// damage and debuff and runs its own clash effects.
		/// </summary>
		private void ExecBeforeClashSkills(AIVirtualCard attacker, AIVirtualCard target)
		{
			if (!attacker.IsDead && !target.IsDead)
			{
				attacker.attackableCount--;
				attacker.ActivateSkillsWhenAttackFollower(target);
				int atkIncrease = 0;
				int lifeIncrease = 0;
				bool isPermanent = false;
				if (paramQuery.Tag_EngagePreSelfBuff(attacker, target, ref atkIncrease, ref lifeIncrease, ref isPermanent))
				{
					attacker.attack += atkIncrease;
					attacker.life += lifeIncrease;
					if (!isPermanent)
					{
						// Non-permanent buffs are also tracked as temporary so that later card
						// logic can tell them apart.
						attacker.tempAtkBuff += atkIncrease;
						attacker.tempLifeBuff += lifeIncrease;
					}
				}
				paramQuery.Tag_ClashBuff(attacker, target, bestPlayPtn);
				attacker.attack += engagePreBuff - attacker.engagePreBuff;
				paramQuery.tag_ClashSkill(attacker, target, bestPlayPtn);
				attacker.GiveEventBuffTo(AllCards, AIScriptTokenArgType.WHEN_ATTACK);
				attacker.Clash(target, false);
				if (!target.IsDead)
				{
					int engagePreDamageOnVirtualField = paramQuery.GetEngagePreDamageOnVirtualField(attacker, target);
					if (!attacker.IsIndependent)
					{
						attacker.life -= attacker.SimulateDamageAmount(engagePreDamageOnVirtualField, true);
					}
					attacker.attack -= engagePreDebuff;
					if (!attacker.IsIndependent && !attacker.IsIndestructible && enemyCards.Any((AIVirtualCard enemy) => !enemy.IsDead && enemy.isDestroyAttackerAtTurnEnd))
					{
						attacker.isDestroyAtTurnEnd = true;
					}
					paramQuery.Tag_ClashBuff(target, attacker, bestPlayPtn);
					paramQuery.tag_ClashSkill(target, attacker, bestPlayPtn);
					target.Clash(attacker, false);
				}
			}
		}

		/// <summary>
		/// Only computes the two damage values, including each side's add-damage. No card is
		/// changed.
		/// </summary>
		private void ExecDuringClashSkills(AIVirtualCard attacker, AIVirtualCard target, ref int attackerAtk, ref int targetAtk)
		{
			attackerAtk = (attacker.isAttackByLife ? attacker.life : attacker.attack);
			targetAtk = (target.isAttackByLife ? target.life : target.attack);
			int playerAddDamage = attacker.IsAlly ? allyAddDamage : enemyAddDamage;
			attackerAtk = attacker.SimulateAttackAmount(attackerAtk, playerAddDamage);
			int targetAddDamage = target.IsAlly ? allyAddDamage : enemyAddDamage;
			targetAtk = target.SimulateAttackAmount(targetAtk, targetAddDamage);
		}

		private void ExecAfterClashSkills(AIVirtualCard attacker, AIVirtualCard target, int attackDamage, int defendDamage)
		{
			attacker.AfterClash(target, attackDamage, true);
			target.AfterClash(attacker, defendDamage, false);
		}

		/// <summary>
		/// Looks for the largest threat over every subset of remaining enemy units, 2^n subsets in
		/// all. For each subset it takes the larger of the best trade against one ally attacker and
		/// the negated leader-damage value of the subset's total attack. The result is never below
		/// zero.
		/// </summary>
		private float _EvaluateThreaten(List<AIVirtualCard> enemyRemains)
		{
			float maxThreat = 0f;
			int count = enemyRemains.Count;
			int patternCount = (int)Mathf.Pow(2f, (float)count);
			for (int i = 0; i < patternCount; i++)
			{
				List<AIVirtualCard> attackers = new List<AIVirtualCard>();
				int totalAttack = 0;
				int remainingPattern = i;
				for (int j = 0; j < count; j++)
				{
					// Same high-bit-first decoding as the constructor's target pattern. Total
					// attack counts every allowed attack, so 3 atk × 1 plus 2 atk × 2 gives 7.
					int bit = (int)Mathf.Pow(2f, (float)(count - j - 1));
					if (remainingPattern / bit > 0)
					{
						AIVirtualCard enemy = enemyRemains[j];
						attackers.Add(enemy);
						totalAttack += enemy.attack * enemy.maxAttackableCount;
						remainingPattern -= bit;
					}
				}
				// Two is added when the opponent has evolves left and holds an unevolved unit.
				if (AI.OPPONENT.EvolCount > 0 && enemyRemains.Count((AIVirtualCard card) => !card.IsEvolution) > 0)
				{
					totalAttack += 2;
				}
				for (int k = 0; k < attackerSequence.Count; k++)
				{
					AIVirtualCard target = attackerSequence[k];
					float threat = _EvaluateSimpleAtk(attackers, target);
					if (threat > maxThreat)
					{
						maxThreat = threat;
					}
				}
				if (totalAttack > 0)
				{
					float leaderThreat = 0f - paramQuery.EvalLeaderDamage(totalAttack, allyClass.life, false);
					if (leaderThreat > maxThreat)
					{
						maxThreat = leaderThreat;
					}
				}
			}
			return maxThreat;
		}

		/// <summary>
		/// Value of the given enemy subset killing one ally unit: the target's value minus the
		/// attackers' losses plus their net clash bonus. Returns 0 for a non-unit or dead target,
		/// or if the subset cannot kill it.
		/// </summary>
		private float _EvaluateSimpleAtk(List<AIVirtualCard> attackers, AIVirtualCard target)
		{
			if (!target.originCard.IsUnit)
			{
				return 0f;
			}
			if (target.IsDead)
			{
				return 0f;
			}
			int totalDamage = 0;
			float lostValue = 0f;
			int count = attackers.Count;
			float clashBonus = 0f;
			bool killed = false;
			for (int i = 0; i < count; i++)
			{
				AIVirtualCard attacker = attackers[i];
				if (attacker.IsDead)
				{
					continue;
				}
				for (int j = 0; j < attacker.maxAttackableCount; j++)
				{
					// An attacker that destroys what it attacks kills the target outright unless
					// the target is independent or indestructible. Either way it makes no further
					// attacks.
					if (attacker.isDestroyWhenAttack)
					{
						if (!target.IsIndependent && !target.IsIndestructible)
						{
							killed = true;
						}
						break;
					}
					int attack = attacker.attack;
					int life = attacker.life;
					int atkIncrease = 0;
					int lifeIncrease = 0;
					bool isPermanent = false;
					if (paramQuery.Tag_EngagePreSelfBuff(attacker, target, ref atkIncrease, ref lifeIncrease, ref isPermanent))
					{
						attack += atkIncrease;
						life += lifeIncrease;
					}
					attack += engagePreBuff - attacker.engagePreBuff;
					if (attacker.isAttackByLife)
					{
						attack = attacker.life;
					}
					int targetAttack = target.isAttackByLife ? target.life : target.attack;
					int attackerAddDamage = attacker.IsAlly ? allyAddDamage : enemyAddDamage;
					int targetAddDamage = target.IsAlly ? allyAddDamage : enemyAddDamage;
					totalDamage += target.SimulateDamageAmount(attacker.SimulateAttackAmount(attack, attackerAddDamage), false);
					attacker.Clash(target, true);
					target.Clash(attacker, true);
					clashBonus += attacker.clashBonus;
					int damageTaken = attacker.SimulateDamageAmount(target.SimulateAttackAmount(targetAttack, targetAddDamage), false);
					// A killer target or lethal retaliation costs the attacker's whole value, and
					// otherwise only the damage taken. With no damage modifiers: a 4/2 attacker
					// worth 3 against a 3-attack target with life 4 worth 5 kills it and dies,
					// scoring 5 - 3 plus the clash bonus.
					if (target.isKiller)
					{
						lostValue += attacker.value;
					}
					else if (attacker.life <= damageTaken)
					{
						lostValue += (float)attacker.value;
					}
					else
					{
						lostValue += (float)damageTaken;
					}
					if (attacker.isKiller)
					{
						killed = true;
						break;
					}
					if (totalDamage >= target.life)
					{
						killed = true;
						break;
					}
				}
				if (killed)
				{
					break;
				}
			}
			if (!killed)
			{
				return 0f;
			}
			clashBonus -= target.clashBonus;
			return (float)target.value - lostValue + clashBonus;
		}

		/// <summary>
		/// Every card in range takes the ally add-damage, whichever side it belongs to.
		/// </summary>
		public void ApplyAllDamageToVirtualField(IList<AIVirtualCard> range, int damage)
		{
			for (int i = 0; i < range.Count; i++)
			{
				range[i].AddDamage(damage + allyAddDamage, true);
			}
		}

		/// <summary>
		/// Each planned hand card holding an opponent battle-bonus tag hooks a handler onto the
		/// card. tagOwner is declared inside the loop, so each handler captures its own hand card.
		/// </summary>
		private void RegisterOtherBattleBonusEventsFromPlayPtn(AIVirtualCard virtualCard)
		{
			for (int i = 0; i < bestPlayPtn.Count; i++)
			{
				BattleCardBase tagOwner = AI.ALLY.HandCardList[bestPlayPtn[i]];
				if (paramQuery.IsHoldingOtherBattleBonusTagForOpponent(tagOwner))
				{
					virtualCard.OnCalcBattleBonus += delegate(BattleCardBase tagTarget, IList<int> playPtn)
					{
						return paramQuery.GetOtherBattleBonus(tagOwner, tagTarget, playPtn);
					};
				}
				if (paramQuery.IsHoldingOtherBattleBonusRateTagForOpponent(tagOwner))
				{
					virtualCard.OnCalcBattleBonusRate += delegate(BattleCardBase tagTarget, IList<int> playPtn)
					{
						return paramQuery.GetOtherBattleBonusRate(tagOwner, tagTarget, playPtn);
					};
				}
			}
		}

		/// <summary>
		/// Only allies in the attack order may attack, and only enemies that are not amulets and
		/// can be attacked. The enemy leader is also blocked by cannot-attack-class, by
		/// force-attack-unit while a valid follower exists, or by any attackable living guard.
		/// Non-guard followers are blocked while such a guard lives, or when the attacker may only
		/// hit guards.
		/// </summary>
		public bool IsAttackPossible(AIVirtualCard attacker, AIVirtualCard target)
		{
			if (!attacker.Attackable)
			{
				return false;
			}
			if (!attacker.IsAlly || target.IsAlly)
			{
				return false;
			}
			bool isGuardOpponent = enemyCards != null && enemyCards.Any((AIVirtualCard card) => card.isGuard && !card.IsDead && !card.IsCantUnderAttack(paramQuery, attacker));
			bool isGuard = target.isGuard;
			bool isTargetClass = target == enemyClass;
			if (isTargetClass && attacker.isCantAttackClass)
			{
				return false;
			}
			if (!attackerSequence.Contains(attacker))
			{
				return false;
			}
			if (target.isAmulet || target.IsCantUnderAttack(paramQuery, attacker))
			{
				return false;
			}
			if (isTargetClass && attacker.IsForceAttackUnit && enemyCards.Any((AIVirtualCard c) => !c.IsDead && !c.IsCantUnderAttack(paramQuery, attacker) && !c.isAmulet && (!attacker.isSkillCantAtkUnitNotHasGuard || c.isGuard)))
			{
				return false;
			}
			if (isGuardOpponent)
			{
				if (isTargetClass)
				{
					return false;
				}
				if (!isGuard)
				{
					return false;
				}
			}
			if (!isTargetClass && attacker.isSkillCantAtkUnitNotHasGuard && !isGuard)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// isAlly gives the caller's side, so ALLY ranges return that side's cards and OPPONENT
		/// ranges the other side's. Only living cards are returned, filtered by follower or amulet.
		/// Null is returned for unhandled ranges.
		/// </summary>
		public List<AIVirtualCard> GetCardsFromRange(AIScriptTokenArgType range, bool isAlly)
		{
			List<AIVirtualCard> list = null;
			switch (range)
			{
			case AIScriptTokenArgType.ALLY:
			case AIScriptTokenArgType.ALLY_FOLLOWER:
			case AIScriptTokenArgType.ALLY_AMULET:
				list = ((!isAlly) ? enemyCards : allyCards);
				break;
			case AIScriptTokenArgType.OPPONENT:
			case AIScriptTokenArgType.ENEMY_FOLLOWER:
				list = ((!isAlly) ? allyCards : enemyCards);
				break;
			case AIScriptTokenArgType.BOTH:
			case AIScriptTokenArgType.BOTH_FOLLOWER:
				list = allyCards.Union(enemyCards).ToList();
				break;
			}
			if (list != null)
			{
				switch (range)
				{
				case AIScriptTokenArgType.ALLY:
				case AIScriptTokenArgType.OPPONENT:
				case AIScriptTokenArgType.BOTH:
					return list.FindAll((AIVirtualCard virtualCard) => !virtualCard.IsDead);
				case AIScriptTokenArgType.ALLY_FOLLOWER:
				case AIScriptTokenArgType.ENEMY_FOLLOWER:
				case AIScriptTokenArgType.BOTH_FOLLOWER:
					return list.FindAll((AIVirtualCard virtualCard) => !virtualCard.IsDead && virtualCard.originCard.IsUnit);
				case AIScriptTokenArgType.ALLY_AMULET:
					return list.FindAll((AIVirtualCard virtualCard) => !virtualCard.IsDead && virtualCard.isAmulet);
				}
			}
			return null;
		}

		/// <summary>
		/// Replaces the list with a filtered copy. NONE, BOTH and unlisted filters leave it
		/// unchanged, while FOLLOWER_AND_AMULET ignores the input and rebuilds from both boards.
		/// Threshold tests are strict: LIFE_SUP with threshold 3 keeps life 0 to 2.
		/// </summary>
		public void FilterTargetedCards(AIVirtualCard selfCard, ref List<AIVirtualCard> targetedCards, AIScriptTokenArgType filter, bool isAlly, int threshold = -1)
		{
			switch (filter)
			{
			case AIScriptTokenArgType.NONE:
				break;
			case AIScriptTokenArgType.SELF:
				targetedCards = targetedCards.FindAll((AIVirtualCard c) => c.IsAlly == isAlly && c.CardIndex == selfCard.CardIndex);
				break;
			case AIScriptTokenArgType.ALLY:
				targetedCards = targetedCards.FindAll((AIVirtualCard c) => c.IsAlly == isAlly);
				break;
			case AIScriptTokenArgType.OPPONENT:
				targetedCards = targetedCards.FindAll((AIVirtualCard c) => c.IsAlly != isAlly);
				break;
			case AIScriptTokenArgType.BOTH:
				break;
			case AIScriptTokenArgType.ALLY_FOLLOWER:
				targetedCards = targetedCards.FindAll((AIVirtualCard c) => c.IsAlly == isAlly && c.IsUnit);
				break;
			case AIScriptTokenArgType.ENEMY_FOLLOWER:
				targetedCards = targetedCards.FindAll((AIVirtualCard c) => c.IsAlly != isAlly && c.IsUnit);
				break;
			case AIScriptTokenArgType.FOLLOWER_AND_AMULET:
				targetedCards = allyCards.Union(enemyCards).ToList().FindAll((AIVirtualCard c) => c.IsUnit || c.IsAmulet || c.IsCountdownAmulet);
				break;
			case AIScriptTokenArgType.BOTH_FOLLOWER:
				targetedCards = targetedCards.FindAll((AIVirtualCard c) => c.IsUnit);
				break;
			case AIScriptTokenArgType.FOLLOWER:
				targetedCards = targetedCards.FindAll((AIVirtualCard c) => c.IsUnit);
				break;
			case AIScriptTokenArgType.AMULET:
				targetedCards = targetedCards.FindAll((AIVirtualCard c) => c.IsCountdownAmulet || c.IsAmulet);
				break;
			case AIScriptTokenArgType.DAMAGED_FOLLOWER:
				targetedCards = targetedCards.FindAll((AIVirtualCard c) => c.IsUnit && c.maxLife - c.life > 0);
				break;
			case AIScriptTokenArgType.EVOLVED_FOLLOWER:
				targetedCards = targetedCards.FindAll((AIVirtualCard c) => c.IsUnit && c.IsEvolution);
				break;
			case AIScriptTokenArgType.ENEMY_CLASS:
				targetedCards = targetedCards.FindAll((AIVirtualCard c) => c.originCard is ClassBattleCardBase && c.IsAlly != isAlly);
				break;
			case AIScriptTokenArgType.FIELD:
				targetedCards = targetedCards.FindAll((AIVirtualCard c) => c.IsAmulet);
				break;
			case AIScriptTokenArgType.CHANT_FIELD:
				targetedCards = targetedCards.FindAll((AIVirtualCard c) => c.IsCountdownAmulet);
				break;
			case AIScriptTokenArgType.LIFE_INF:
				targetedCards = targetedCards.FindAll((AIVirtualCard c) => c.life > threshold);
				break;
			case AIScriptTokenArgType.LIFE_SUP:
				targetedCards = targetedCards.FindAll((AIVirtualCard c) => c.life < threshold);
				break;
			case AIScriptTokenArgType.ATK_INF:
				targetedCards = targetedCards.FindAll((AIVirtualCard c) => c.Attack > threshold);
				break;
			case AIScriptTokenArgType.ATK_SUP:
				targetedCards = targetedCards.FindAll((AIVirtualCard c) => c.Attack < threshold);
				break;
			case AIScriptTokenArgType.COST_INF:
				targetedCards = targetedCards.FindAll((AIVirtualCard c) => c.BaseCard.BaseCost > threshold);
				break;
			case AIScriptTokenArgType.COST_SUP:
				targetedCards = targetedCards.FindAll((AIVirtualCard c) => c.BaseCard.BaseCost < threshold);
				break;
			case AIScriptTokenArgType.DRAGON_FOLLOWER:
				targetedCards = targetedCards.FindAll((AIVirtualCard c) => c.IsUnit && c.Clan == CardBasePrm.ClanType.DRAGON);
				break;
			}
		}

		/// <summary>
		/// The ally side sums the attack of each attack-order entry that could legally hit the
		/// enemy leader now, counting repeated entries each time. The enemy side sums living cards
		/// that are not barred from attacking the leader.
		/// </summary>
		public int GetInplayAttackSumToLeader(bool isAlly)
		{
			if (isAlly)
			{
				return attackerSequence.Sum((AIVirtualCard card) => (!IsAttackPossible(card, enemyClass)) ? 0 : card.attack);
			}
			return enemyCards.Sum((AIVirtualCard card) => (!card.IsDead && !card.isCantAttackClass) ? card.attack : 0);
		}

		/// <summary>
		/// Returns 0 when the clash target is missing and for any other argument type.
		/// </summary>
		public int GetAttack(AIScriptTokenArgType argType, IAICard tagOwner, IAICard tagTarget, IAICard clashTarget)
		{
			switch (argType)
			{
			case AIScriptTokenArgType.CLASH_TARGET:
				if (clashTarget != null)
				{
					return clashTarget.Attack;
				}
				break;
			case AIScriptTokenArgType.TAG_OWNER:
				return tagOwner.Attack;
			}
			return 0;
		}

		/// <summary>
		/// Summons a token for either side using that side's battle-bonus lists. It is placed only
		/// when fewer than 5 living cards, amulets included, are on that side. Ally tokens join the
		/// attack order and can attack later in the same simulation.
		/// </summary>
		public void summonTokenOnVirtualField(int tokenId, AIVirtualCard tokenOwner, List<AIPlayTag> condList = null)
		{
			BattlePlayerPair playerPair = new BattlePlayerPair(AI.ALLY, AI.OPPONENT);
			List<BattleCardBase> enableCardList;
			List<BattleCardBase> enableRateCardList;
			if (tokenOwner.IsAlly)
			{
				paramQuery.ClassifyIntoOtherBattleBonusListsForAlly(playerPair, out enableCardList, out enableRateCardList);
			}
			else
			{
				paramQuery.ClassifyIntoOtherBattleBonusListsForEnemy(playerPair, out enableCardList, out enableRateCardList);
			}
			BattleCardBase baseToken = AI.tokenManager.getTokenFromId(tokenId, tokenOwner.IsAlly);
			if (baseToken == null)
			{
				Debug.LogError("summonTokenOnVirtualField: baseTokenCard is null");
				return;
			}
			AIVirtualCard token = paramQuery.processToken(baseToken, this, condList);
			if (tokenOwner.IsAlly)
			{
				int allyCount = allyCards.Count((AIVirtualCard card) => !card.IsDead);
				if (allyCount < 5)
				{
					paramQuery.RegisterOnCalcBattleBonus(token, enableCardList);
					paramQuery.RegisterOnCalcBattleBonusRate(token, enableRateCardList);
					attackerSequence.Add(token);
					allyCards.Add(token);
				}
				return;
			}
			int enemyCount = enemyCards.Count((AIVirtualCard card) => !card.IsDead);
			if (enemyCount < 5)
			{
				paramQuery.RegisterOnCalcBattleBonus(token, enableCardList);
				paramQuery.RegisterOnCalcBattleBonusRate(token, enableRateCardList);
				// An enemy token becomes a target right after its owner only if the owner is a
				// target and the token is a guard or IsToBeKilled holds. Otherwise it is a
				// non-target.
				int ownerIndex = enemyTargetSequence.IndexOf(tokenOwner);
				if (ownerIndex < 0)
				{
					enemyNonTargets.Add(token);
				}
				else if (paramQuery.IsToBeKilled() || token.IsGuard)
				{
					enemyTargetSequence.Insert(ownerIndex + 1, token);
				}
				else
				{
					enemyNonTargets.Add(token);
				}
				enemyCards.Add(token);
			}
		}

		public float EvalRandomDamageMultiTimes(int damageAmount, int count, IList<int> playPtn, AIParamQuery query)
		{
			return 0f;
		}

		public float EvalRandomMultiSelectDamage(AIScriptTokenArgType range, int selectCount, int damage, IList<int> playPtn, bool isOwnerAlly)
		{
			return 0f;
		}

		public float EvalAllDamage(AIScriptTokenArgType range, int damage, IList<int> playPtn, AIParamQuery query, bool isAlly)
		{
			return 0f;
		}

		public float EvalTargetingDestroy(AIScriptTokenArgType targetPlayer, AIScriptTokenArgType targetInplay, AIScriptTokenArgType thresholdType, int threshold, IList<int> playPtn, AIParamQuery query, bool isAlly)
		{
			return 0f;
		}

		public float EvalAllDestroy(AIScriptTokenArgType targetPlayer, AIScriptTokenArgType targetInplay, AIScriptTokenArgType thresholdType, int threshold, IList<int> playPtn, AIParamQuery query, bool isAlly)
		{
			return 0f;
		}

		/// <summary>
		/// Counts living cards on the chosen side that pass the optional filter and have the given
		/// base id.
		/// </summary>
		public int GetInplayCountWithIdDesignation(int id, bool isAlly, Func<IAICard, bool> filter)
		{
			IEnumerable<AIVirtualCard> cards = from card in (isAlly ? allyCards : enemyCards)
			where !card.IsDead
			select card;
			if (filter != null)
			{
				cards = from card in cards
				where filter(card)
				select card;
			}
			return cards.Count((AIVirtualCard card) => card.BaseId == id);
		}

		/// <summary>
		/// Counts living cards on the chosen side by tribe, type or clan. Unlisted argument types
		/// count every card that passes the filter.
		/// </summary>
		public int GetInplayCount(AIScriptTokenArgType arg, bool isAlly, Func<IAICard, bool> filter)
		{
			IEnumerable<AIVirtualCard> cards = from card in (isAlly ? allyCards : enemyCards)
			where !card.IsDead
			select card;
			if (filter != null)
			{
				cards = from card in cards
				where filter(card)
				select card;
			}
			switch (arg)
			{
			case AIScriptTokenArgType.LEGION:
				return cards.Count((AIVirtualCard card) => card.Tribe == CardBasePrm.TribeType.LEGION);
			case AIScriptTokenArgType.LORD:
				return cards.Count((AIVirtualCard card) => card.Tribe == CardBasePrm.TribeType.LORD);
			case AIScriptTokenArgType.WHITE_RITUAL:
				return cards.Count((AIVirtualCard card) => card.Tribe == CardBasePrm.TribeType.WHITE_RITUAL);
			case AIScriptTokenArgType.ALL:
				return cards.Count();
			case AIScriptTokenArgType.UNIT:
				return cards.Count((AIVirtualCard card) => card.IsUnit);
			case AIScriptTokenArgType.FIELD:
				return cards.Count((AIVirtualCard card) => card.IsAmulet);
			case AIScriptTokenArgType.SNEAK:
				return cards.Count((AIVirtualCard card) => card.IsSneak);
			case AIScriptTokenArgType.NEUTRAL_FOLLOWER:
				return cards.Count((AIVirtualCard card) => card.IsUnit && card.Clan == CardBasePrm.ClanType.ALL);
			case AIScriptTokenArgType.ROYAL_FOLLOWER:
				return cards.Count((AIVirtualCard card) => card.IsUnit && card.Clan == CardBasePrm.ClanType.ROYAL);
			case AIScriptTokenArgType.DRAGON_FOLLOWER:
				return cards.Count((AIVirtualCard card) => card.IsUnit && card.Clan == CardBasePrm.ClanType.DRAGON);
			default:
				return cards.Count();
			}
		}

		/// <summary>
		/// A necromance cost of zero means no necromance. Otherwise the owner's graveyard count is
		/// spent when it covers the cost. For example, a count of 5 and cost 4 returns true and
		/// leaves 1, so a second such call returns false.
		/// </summary>
		public bool IsNecromance(IAICard tagOwner, IAICard tagTarget, IAICard clashTarget)
		{
			int necromanceCost = (int)paramQuery.EvaluateTag(null, AIPlayTagType.Necromance, tagOwner, tagTarget, clashTarget);
			if (necromanceCost == 0)
			{
				return false;
			}
			if (necromanceCost <= ((!tagOwner.IsAlly) ? opponentCemetery : allyCemetery))
			{
				if (tagOwner.IsAlly)
				{
					allyCemetery -= necromanceCost;
				}
				else
				{
					opponentCemetery -= necromanceCost;
				}
				return true;
			}
			return false;
		}
	}
}
