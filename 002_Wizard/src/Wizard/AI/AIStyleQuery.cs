/*
 * Picks numeric tuning values for the AI from a list of policies. UpdateStyle builds that list
 * from the deck's policies and the common ones, keeps only those that apply to the AI's class, and
 * orders them by priority. Each getter then returns the argument of the first policy of its type
 * whose condition holds, or a default. Condition and argument expressions are parsed on first use
 * and cached per policy. SetDeckStyle only takes effect after the next UpdateStyle.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	/// <summary>
	/// The play style of the AI: the common policies and the deck's own, of which the one with the
	/// highest priority whose condition holds gives the value of a policy type for a card.
	/// </summary>
	public class AIStyleQuery
	{
		private readonly EnemyAI _ai;
		private readonly AIParamQuery _paramQuery;
		/// <summary>
		/// Starts empty, so UpdateStyle works even when SetDeckStyle was never called.
		/// </summary>
		private List<AIPolicyData> _deckStyle = new List<AIPolicyData>();
		private List<AIPolicyData> _policies = new List<AIPolicyData>();
		/// <summary>
		/// Parsed expressions are kept per policy, so each policy's text is parsed at most once
		/// however often it is queried.
		/// </summary>
		private readonly Dictionary<AIPolicyData, AIScriptArgumentExpressions> _args = new Dictionary<AIPolicyData, AIScriptArgumentExpressions>();
		private readonly Dictionary<AIPolicyData, AIConditionExpressions> _conds = new Dictionary<AIPolicyData, AIConditionExpressions>();

		public AIStyleQuery(EnemyAI ai, AIParamQuery paramQuery)
		{
			_ai = ai;
			_paramQuery = paramQuery;
		}

		/// <summary>
		/// The deck's own policies (null: none).
		/// </summary>
		public void SetDeckStyle(List<AIPolicyData> styleData)
		{
			_deckStyle = styleData ?? new List<AIPolicyData>();
		}

		/// <summary>
		/// Joins the common policies and the deck's for the class the AI plays.
		/// </summary>
		public void UpdateStyle()
		{
			var category = AIPolicyData.ConvertClassIdToCategory(_paramQuery.GetClassID());
			var library = GameMgr.GetIns().GetDataMgrIns().m_AIDataLibrary;
			var common = library == null ? new List<AIPolicyData>() : library.GetCommonStyle();
			// The LINQ sort is stable, so among equal priorities the deck's policies stay ahead of
			// the common ones. Until this runs, _policies is empty and every getter returns its
			// default.
			_policies = _deckStyle.Concat(common).Where(p => p.IsApplicable(category)).OrderByDescending(p => p.Priority).ToList();
		}

		private float GetValue(AIPolicyType type, BattleCardBase card, IList<int> playPtn, float defaultValue)
		{
			// The first match in priority order wins; lower-priority policies of the same type are
			// never looked at.
			foreach (var policy in _policies)
			{
				if (policy.Type == type && Condition(policy).CheckCondition(card, playPtn, _paramQuery, null))
				{
					return Argument(policy).EvalArg(0, card, playPtn, _paramQuery, null);
				}
			}
			return defaultValue;
		}

		private AIScriptArgumentExpressions Argument(AIPolicyData policy)
		{
			AIScriptArgumentExpressions expr;
			if (!_args.TryGetValue(policy, out expr))
			{
				expr = new AIScriptArgumentExpressions(policy.Arg);
				_args.Add(policy, expr);
			}
			return expr;
		}

		private AIConditionExpressions Condition(AIPolicyData policy)
		{
			AIConditionExpressions expr;
			if (!_conds.TryGetValue(policy, out expr))
			{
				expr = new AIConditionExpressions(policy.Cond);
				_conds.Add(policy, expr);
			}
			return expr;
		}

		public float GetBaseEvoPenalty(BattleCardBase card)
		{
			return GetValue(AIPolicyType.BaseEvoPenalty, card, null, 0f);
		}

		public float GetEvoPenalty(BattleCardBase card)
		{
			return GetValue(AIPolicyType.EvoPenalty, card, null, 0f);
		}

		public float GetUnitBonus(BattleCardBase card)
		{
			return GetValue(AIPolicyType.UnitBonus, card, null, 0f);
		}

		public float GetUnitRate(BattleCardBase card)
		{
			// The default is 1 rather than 0, unlike the other getters.
			return GetValue(AIPolicyType.ModUnitRate, card, null, 1f);
		}

		public float GetPlayptnBonus(IList<int> handList)
		{
			if (handList == null || handList.Count == 0 || _ai == null || _ai.ALLY == null)
			{
				return 0f;
			}
			float bonus = 0f;
			foreach (int index in handList)
			{
				// handList holds indices into the AI's hand, and an index past its end is skipped.
				// Each card's bonus is looked up with the whole pattern, so conditions can see the
				// other cards in it, and the bonuses are summed.
				if (index < _ai.ALLY.HandCardList.Count)
				{
					bonus += GetValue(AIPolicyType.PlayptnBonus, _ai.ALLY.HandCardList[index], handList, 0f);
				}
			}
			return bonus;
		}
	}
}
