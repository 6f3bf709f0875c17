/*
 * Estimates the damage the AI's followers can deal to the opponent's leader this turn if the hand
 * cards listed in handList are played, and decides whether that is lethal. Attackers come from the
 * field and from the storm followers of the play. The opponent's wards are cleared by the weakest
 * hitters that suffice, and the attackers left over, plus any evolution gain and tag bonuses, give
 * the damage. An unaffordable play or a ward left standing gives 0.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// Whether a play lets the AI take the opponent's leader this turn: the damage its followers
	/// (those in play and the storm followers of the play) can bring to the leader after clearing
	/// the wards in the way, with an evolution if one is left.
	/// </summary>
	public class AIPlayOutChecker
	{
		/// <summary>
		/// One attacker in the estimate. As a struct, a default value (null Card) shows that no
		/// pool member matched, and pool edits work on copies that are put back in.
		/// </summary>
		private struct Attacker
		{
			public BattleCardBase Card;
			public int Attack;
			public int Count;
			public bool CanHitLeader;
		}

		/// <summary>
		/// evoUnitOnPlayOut is set only when the estimate reaches the leader's life and the leader
		/// is not fully shielded; otherwise it keeps the value passed in.
		/// </summary>
		public bool CheckPlayOut(AIParamQuery query, BattlePlayerBase ally, BattlePlayerBase opponent, IList<int> handList, ref BattleCardBase evoUnitOnPlayOut)
		{
			BattleCardBase evoUnit;
			int damage = CalculateDamage(query, ally, opponent, handList, 0, 0, out evoUnit);
			if (damage >= opponent.Class.Life && !opponent.Class.IsAllShield)
			{
				evoUnitOnPlayOut = evoUnit;
				return true;
			}
			return false;
		}

		public int CalculatePlayOutDamageProspected(AIParamQuery query, BattlePlayerBase ally, BattlePlayerBase opponent, IList<int> handList, EnemyAI ai, int engagePreDamage, int engagePreDebuff)
		{
			BattleCardBase evoUnit;
			return CalculateDamage(query, ally, opponent, handList, engagePreDamage, engagePreDebuff, out evoUnit);
		}

		private int CalculateDamage(AIParamQuery query, BattlePlayerBase ally, BattlePlayerBase opponent, IList<int> handList, int engagePreDamage, int engagePreDebuff, out BattleCardBase evoUnit)
		{
			evoUnit = null;
			var attackers = new List<Attacker>();
			foreach (var card in ally.InPlayCards)
			{
				if (!card.IsUnit || !card.Attackable || query.Tag_DoNotAttack(card, handList))
				{
					continue;
				}
				// A follower whose life would be used up by the engagement's pre-damage is not
				// counted.
				if (card.Life <= engagePreDamage)
				{
					continue;
				}
				attackers.Add(new Attacker { Card = card, Attack = Mathf.Max(0, card.Atk - engagePreDebuff), Count = card.AttackableCount, CanHitLeader = !card.IsCantAttackClass });
			}
			int rest = ally.Pp;
			var hand = ally.HandCardList;
			int space = BattlePlayerBase.FIELD_MAX - ally.InPlayCards.Count;
			int bonus = 0;
			if (handList != null)
			{
				foreach (int index in handList)
				{
					if (index < 0 || index >= hand.Count)
					{
						continue;
					}
					var card = hand[index];
					// The costs of all listed cards are summed. For example, 5 PP with cards
					// costing 3 and 4 leaves rest at -2, and the check below then returns 0.
					rest -= card.Cost;
					bonus += (int)query.EvaluateTag(handList, AIPlayTagType.PlayoutDamageBonus, new AIVirtualCard(card, false, null, query), null, null);
					if (card.IsUnit && card.IsQuick && space > 0)
					{
						space--;
						attackers.Add(new Attacker { Card = card, Attack = Mathf.Max(0, card.BaseParameter.Atk - engagePreDebuff), Count = 1, CanHitLeader = true });
					}
				}
			}
			if (rest < 0)
			{
				return 0;
			}

			// Wards must fall first: each is cleared by the weakest attackers whose attacks
			// together reach its life.
			var guards = opponent.InPlayCards.Where(c => c.IsGuard).OrderBy(c => c.Life).ToList();
			var pool = attackers.OrderBy(a => a.Attack).ToList();
			foreach (var guard in guards)
			{
				int life = guard.Life;
				while (life > 0 && pool.Count > 0)
				{
					// Example: a ward with life 7 against attacks 2, 3 and 6. No single attack
					// reaches 7, so the 6 hits and leaves 1. The 2 then clears it, and the 3 stays
					// for the leader.
					var hitter = pool.FirstOrDefault(a => a.Attack >= life && !a.Card.IsIgnoreGuard);
					if (hitter.Card == null)
					{
						hitter = pool.Last();
					}
					pool.Remove(hitter);
					life -= hitter.Attack;
					// A follower with more attacks left goes back into the pool with one fewer.
					if (hitter.Count > 1)
					{
						hitter.Count--;
						pool.Add(hitter);
						pool = pool.OrderBy(a => a.Attack).ToList();
					}
				}
				if (life > 0)
				{
					return 0;
				}
			}
			var leaderHitters = pool.Where(a => a.CanHitLeader).ToList();
			// Every remaining attack that can reach the leader also adds the side's added damage.
			int damage = leaderHitters.Sum(a => (a.Attack + ally.AddDamage) * a.Count);
			if (leaderHitters.Count > 0 && ally.IsEvolve)
			{
				// An evolution adds its attack gain to one leader hitter.
				var best = leaderHitters.Where(a => !a.Card.IsEvolution && query.IsAbleEvoCard(a.Card))
					.OrderByDescending(a => a.Card.BaseParameter.EvoAtk - a.Card.BaseParameter.Atk).FirstOrDefault();
				if (best.Card != null)
				{
					damage += Mathf.Max(0, best.Card.BaseParameter.EvoAtk - best.Card.BaseParameter.Atk) * best.Count;
					evoUnit = best.Card;
				}
			}
			return damage + bonus;
		}
	}
}
