using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

namespace Wizard
{
	/// <summary>
	/// Carries out the AI's plays and evolutions through the battle's operations. A card whose
	/// skills want targets starts the choice, which the enemy's view hands back to the AI (a side
	/// without views, as in a headless battle, has it handed here, one skill after another); the
	/// AI's choice then completes the operation.
	/// </summary>
	public class AIOperationProcessor
	{
		private readonly OperateMgr _operateMgr;
		private readonly EnemyAI _ai;
		private readonly List<SkillBase> _viewlessSkills = new List<SkillBase>();
		private bool _viewlessIsEvolution;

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
				var vfx = _operateMgr.InitSetCard(card, IsPlayer, true);
				StartViewlessSelect(card, false);
				return vfx;
			}
			return SequentialVfxPlayer.Create(_operateMgr.InitSetCard(card, IsPlayer, false), _operateMgr.PlayCard(card, IsPlayer, null));
		}

		public VfxBase AIEvolutionCard(BattleCardBase card)
		{
			if (HasSelectableTargets(card, true))
			{
				var vfx = _operateMgr.BeforeEvolutionCard(card);
				StartViewlessSelect(card, true);
				return vfx;
			}
			return _operateMgr.EvolutionCard(card, IsPlayer, null);
		}

		/// <summary>
		/// Without a view the battle asks no one: the skills that want a target, as the battle
		/// lists them, go to the AI here.
		/// </summary>
		private void StartViewlessSelect(BattleCardBase card, bool isEvolution)
		{
			_viewlessSkills.Clear();
			var side = card.SelfBattlePlayer;
			if (!side.IsNullView)
			{
				return;
			}
			var pair = new BattlePlayerReadOnlyInfoPair(side, side.Opponent);
			var option = new SkillConditionCheckerOption { PlayedCard = card };
			var skills = OperateMgr.GetSelectTypeSkill(card, isEvolution);
			_viewlessSkills.AddRange(isEvolution ? skills : skills.Where(s => s.CheckCondition(pair, null, option, true)));
			_viewlessIsEvolution = isEvolution;
			AskNextViewless(card);
		}

		private void AskNextViewless(BattleCardBase card)
		{
			var side = card.SelfBattlePlayer;
			while (_viewlessSkills.Count > 0)
			{
				var skill = _viewlessSkills[0];
				var selectable = skill.GetSelectableCards(new BattlePlayerReadOnlyInfoPair(side, side.Opponent), new SkillConditionCheckerOption()).ToList();
				if (selectable.Count > 0)
				{
					_ai.SelectSkillTarget(card, skill, selectable, _viewlessIsEvolution);
					return;
				}
				_viewlessSkills.RemoveAt(0);
			}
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
			if (_viewlessSkills.Count > 0)
			{
				_viewlessSkills.RemoveAt(0);
				AskNextViewless(card);
			}
			return vfx;
		}
	}
}
