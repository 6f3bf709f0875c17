using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

namespace Wizard
{
	/// <summary>
	/// Carries out the AI's plays and evolutions through the battle's operations. A card whose
	/// skills want targets starts the choice, which the enemy's view hands back to the AI; the
	/// AI's choice then completes the operation.
	/// </summary>
	public class AIOperationProcessor
	{
		private readonly OperateMgr _operateMgr;
		private readonly EnemyAI _ai;

		public AIOperationProcessor(OperateMgr operateMgr, EnemyAI ai)
		{
			_operateMgr = operateMgr;
			_ai = ai;
		}

		private bool IsPlayer
		{
			get { return _ai.ALLY.IsPlayer; }
		}

		/// <summary>
		/// Whether the battle will ask for a target: a play skill whose condition holds, or an
		/// evolution skill, with a card to choose.
		/// </summary>
		private static bool HasSelectableTargets(BattleCardBase card, bool isEvolution)
		{
			var side = card.SelfBattlePlayer;
			var pair = new BattlePlayerReadOnlyInfoPair(side, side.Opponent);
			var option = new SkillConditionCheckerOption { PlayedCard = card };
			var skills = OperateMgr.GetSelectTypeSkill(card, isEvolution);
			if (!isEvolution)
			{
				skills = skills.Where(s => s.CheckCondition(pair, null, option, true));
			}
			return skills.Any(s => s.GetSelectableCards(pair, new SkillConditionCheckerOption()).Any());
		}

		public VfxBase AIPlayCard(BattleCardBase card)
		{
			if (HasSelectableTargets(card, false))
			{
				return _operateMgr.InitSetCard(card, IsPlayer, true);
			}
			return _operateMgr.PlayCard(card, IsPlayer, null);
		}

		public VfxBase AIEvolutionCard(BattleCardBase card)
		{
			if (HasSelectableTargets(card, true))
			{
				return _operateMgr.BeforeEvolutionCard(card);
			}
			return _operateMgr.EvolutionCard(card, IsPlayer, null);
		}

		public VfxBase AIPlayCardWithTargetSelect(BattleCardBase card, List<BattleCardBase> targets)
		{
			return Select(card, targets);
		}

		public VfxBase AIEvolutionCardWithTargetSelect(BattleCardBase card, List<BattleCardBase> targets)
		{
			return Select(card, targets);
		}

		private VfxBase Select(BattleCardBase card, List<BattleCardBase> targets)
		{
			var vfx = SequentialVfxPlayer.Create();
			foreach (var target in targets.Where(t => t != null))
			{
				vfx.Register(_operateMgr.BattleCardSelect(card, target, IsPlayer));
			}
			return vfx;
		}
	}
}
