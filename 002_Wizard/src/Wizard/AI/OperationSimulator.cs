using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	/// <summary>
	/// Plays, evolutions and attacks carried out on a virtual copy of both sides, for the AI to
	/// see their outcome. The pair given is left as it is.
	/// </summary>
	public static class OperationSimulator
	{
		private static BattleCardBase Find(BattlePlayerPair pair, BattleCardBase card)
		{
			if (card == null)
			{
				return null;
			}
			var side = card.IsPlayer == pair.Self.IsPlayer ? pair.Self : pair.Opponent;
			if (side.Class.Index == card.Index)
			{
				return side.Class;
			}
			return side.HandCardList.Concat(side.InPlayCards).FirstOrDefault(c => c.Index == card.Index);
		}

		private static List<BattleCardBase> Targets(BattlePlayerPair pair, BattleCardBase target)
		{
			var found = Find(pair, target);
			return found == null ? null : new List<BattleCardBase> { found };
		}

		/// <summary>
		/// The virtual manager's board check works on the sides of this pair.
		/// </summary>
		private static OperateMgr OperateOn(BattleCardBase card)
		{
			var side = card.SelfBattlePlayer;
			var virtualMgr = side._battleMgr as VirtualBattleMgr;
			if (virtualMgr != null)
			{
				virtualMgr.UseSides(side);
			}
			return side._battleMgr.OperateMgr;
		}

		public static BattlePlayerPair Play(BattlePlayerPair source, BattleCardBase card, BattleCardBase target)
		{
			var pair = source.VirtualClone(CloneActualFlags.All);
			var playCard = Find(pair, card);
			if (playCard != null)
			{
				OperateOn(playCard).PlayCard(playCard, playCard.IsPlayer, Targets(pair, target));
			}
			return pair;
		}

		public static BattlePlayerPair Evolve(BattlePlayerPair source, BattleCardBase card, BattleCardBase target)
		{
			var pair = source.VirtualClone(CloneActualFlags.All);
			var evoCard = Find(pair, card);
			if (evoCard != null)
			{
				OperateOn(evoCard).EvolutionCard(evoCard, evoCard.IsPlayer, Targets(pair, target));
			}
			return pair;
		}

		public static BattlePlayerPair Attack(BattlePlayerPair source, BattleCardBase attacker, BattleCardBase target)
		{
			var pair = source.VirtualClone(CloneActualFlags.All);
			var attackCard = Find(pair, attacker);
			var targetCard = Find(pair, target);
			if (attackCard != null && targetCard != null)
			{
				OperateOn(attackCard).Attack(attackCard, targetCard, attackCard.IsPlayer);
			}
			return pair;
		}
	}
}
