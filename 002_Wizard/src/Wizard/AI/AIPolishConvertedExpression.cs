/*
 * Evaluates one AI script expression against the cards involved in a decision. The text is
 * tokenized and put into reverse Polish order once, in the constructor. Each evaluation then walks
 * that token list with a stack: numbers, ids and argument tokens are pushed as they are, variables
 * and functions are computed from the current board, and operators pop two values and push one.
 * The CheckCondition and EvalArg overloads first turn battle cards into AI cards, then pass
 * everything on to GetBooleanValue or GetFloatValue. The instance holds only the token list, so
 * one instance can be evaluated again and again with different cards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// One expression of the AI script, kept in reverse Polish order and evaluated against the
	/// tag's owner, target and clash target. A comparison gives 1 or 0, OR gives 1 when either side
	/// is not 0. Variables and functions read the board through the card's field and the query.
	/// </summary>
	public class AIPolishConvertedExpression
	{
		/// <summary>
		/// Postfix token list, set once in the constructor and never changed afterwards, so no
		/// evaluation has to parse text.
		/// </summary>
		private readonly List<AIScriptToken> _polish;

		/// <summary>
		/// Stack entry. Type keeps ID and ARG operands apart, so function helpers can find them by
		/// kind; results of variables, functions and operators are always pushed as NUMERIC.
		/// </summary>
		private struct Operand
		{
			public float Value;
			public AIScriptTokenType Type;

			public Operand(float value, AIScriptTokenType type)
			{
				Value = value;
				Type = type;
			}
		}

		public AIPolishConvertedExpression(string text)
		{
			// An empty token list makes every evaluation fall back to its default result.
			_polish = AIScriptParser.ConvertToPolish(AIScriptParser.Tokenize(text));
		}

		/// <summary>
		/// The card id of an id expression (#id); a plain number is read as the id too.
		/// </summary>
		public int EvalID()
		{
			// The first ID token wins wherever it sits, and every other token is ignored.
			foreach (var token in _polish)
			{
				if (token.Type == AIScriptTokenType.ID)
				{
					return token.Int_Value;
				}
			}
			// The fallback applies only when the whole expression is a single numeric token; the
			// cast truncates, so 3.7 gives 3.
			if (_polish.Count == 1 && _polish[0].Type == AIScriptTokenType.NUMERIC)
			{
				return (int)_polish[0].Value;
			}
			// Any other shape, including an empty expression, gives 0.
			return 0;
		}

		public bool GetBooleanValue(IAICard tagOwner, IAICard tagTarget, IAICard clashTarget, IList<int> playPtn, AIParamQuery query)
		{
			// An empty expression counts as true, so a missing condition passes. Without this
			// check GetFloatValue would return 0 and the condition would read as false.
			if (_polish.Count == 0)
			{
				return true;
			}
			// Any nonzero result counts as true, including negatives and fractions such as 0.5.
			return GetFloatValue(tagOwner, tagTarget, clashTarget, playPtn, query) != 0f;
		}

		public float GetFloatValue(IAICard tagOwner, IAICard tagTarget, IAICard clashTarget, IList<int> playPtn, AIParamQuery query)
		{
			if (_polish.Count == 0)
			{
				return 0f;
			}
			// A new stack is made on every call, so nothing carries over between evaluations.
			var stack = new Stack<Operand>();
			foreach (var token in _polish)
			{
				switch (token.Type)
				{
				case AIScriptTokenType.NUMERIC:
					stack.Push(new Operand(token.Value, AIScriptTokenType.NUMERIC));
					break;
				case AIScriptTokenType.ID:
					// The integer id is stored as a float here; IdAt casts it back.
					stack.Push(new Operand(token.Int_Value, AIScriptTokenType.ID));
					break;
				case AIScriptTokenType.ARG:
					stack.Push(new Operand(token.Value, AIScriptTokenType.ARG));
					break;
				case AIScriptTokenType.VARIABLE:
					stack.Push(new Operand(EvalVariable(token.VariableType, tagOwner, tagTarget, clashTarget, playPtn, query), AIScriptTokenType.NUMERIC));
					break;
				case AIScriptTokenType.FUNC:
					// token.Value holds the argument count. Arguments are popped from the end, so
					// args[0] is the leftmost one: after pushing A and B with a count of 2, B goes
					// into args[1] and A into args[0]. Missing operands are padded with a numeric
					// 0.
					var args = new Operand[(int)token.Value];
					for (int i = args.Length - 1; i >= 0; i--)
					{
						args[i] = stack.Count > 0 ? stack.Pop() : new Operand(0f, AIScriptTokenType.NUMERIC);
					}
					stack.Push(new Operand(EvalFunction(token.FuncType, args, tagOwner, tagTarget, clashTarget, playPtn, query), AIScriptTokenType.NUMERIC));
					break;
				default:
					// Right is popped first because it was pushed last: for "5 3 -", 3 is popped,
					// then 5, and the result is 2. A missing operand counts as 0.
					float right = stack.Count > 0 ? stack.Pop().Value : 0f;
					float left = stack.Count > 0 ? stack.Pop().Value : 0f;
					stack.Push(new Operand(EvalOperator(token.Type, left, right), AIScriptTokenType.NUMERIC));
					break;
				}
			}
			// The top of the stack is the result; any leftovers below it are ignored, and an empty
			// stack gives 0.
			return stack.Count > 0 ? stack.Peek().Value : 0f;
		}

		/// <summary>
		/// This overload has no clash target, so clash-based functions and variables see null.
		/// </summary>
		public bool CheckCondition(BattleCardBase tagOwner, IList<int> playPtn, AIParamQuery query, BattleCardBase tagTarget = null)
		{
			return GetBooleanValue(ToAICard(tagOwner, query), ToAICard(tagTarget, query), null, playPtn, query);
		}

		public bool CheckCondition(AIVirtualCard tagOwner, IList<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
		{
			return GetBooleanValue(tagOwner, tagTarget, clashTarget, playPtn, query);
		}

		public float EvalArg(BattleCardBase tagOwner, IList<int> playPtn, AIParamQuery query, BattleCardBase tagTarget)
		{
			return GetFloatValue(ToAICard(tagOwner, query), ToAICard(tagTarget, query), null, playPtn, query);
		}

		public float EvalArg(AIVirtualCard tagOwner, IList<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget, AIVirtualCard clashTarget)
		{
			return GetFloatValue(tagOwner, tagTarget, clashTarget, playPtn, query);
		}

		/// <summary>
		/// The AI's view of a battle card: the environment's one when it is in play or in hand,
		/// else a virtual card made from it.
		/// </summary>
		private static IAICard ToAICard(BattleCardBase card, AIParamQuery query)
		{
			// A null card stays null, so each function or variable applies its own null default.
			if (card == null)
			{
				return null;
			}
			if (query != null && query.enemyAI != null && query.enemyAI.EnvironmentQuery != null)
			{
				// Prefers the AI card the environment already tracks, looked up on the side
				// IsAllyCard reports; otherwise a new virtual card is built.
				var found = query.enemyAI.EnvironmentQuery.FindCardQuery(card, query.enemyAI.IsAllyCard(card));
				if (found != null)
				{
					return found;
				}
			}
			return new AIVirtualCard(card, false, null, query);
		}

		private static float EvalOperator(AIScriptTokenType type, float left, float right)
		{
			switch (type)
			{
			case AIScriptTokenType.PLUS: return left + right;
			case AIScriptTokenType.MINUS: return left - right;
			case AIScriptTokenType.MULTI: return left * right;
			// Division by zero gives 0 instead of infinity or NaN.
			case AIScriptTokenType.DIV: return right == 0f ? 0f : left / right;
			case AIScriptTokenType.MORE_THAN: return left > right ? 1f : 0f;
			case AIScriptTokenType.LESS_THAN: return left < right ? 1f : 0f;
			case AIScriptTokenType.MORE_EQUAL: return left >= right ? 1f : 0f;
			case AIScriptTokenType.LESS_EQUAL: return left <= right ? 1f : 0f;
			// Equality uses Mathf.Approximately, so small float rounding differences still compare
			// equal.
			case AIScriptTokenType.EQUAL: return Mathf.Approximately(left, right) ? 1f : 0f;
			case AIScriptTokenType.MAX: return Mathf.Max(left, right);
			case AIScriptTokenType.MIN: return Mathf.Min(left, right);
			// The result is 1 or 0, not the operand itself: 0 OR 2 gives 1.
			case AIScriptTokenType.OR: return (left != 0f || right != 0f) ? 1f : 0f;
			}
			return 0f;
		}

		private static IAIField FieldOf(IAICard owner, AIParamQuery query)
		{
			// The owner's own field comes first, then the environment query; the result is null
			// when neither is there.
			if (owner != null && owner.Field != null)
			{
				return owner.Field;
			}
			return query != null && query.enemyAI != null ? query.enemyAI.EnvironmentQuery : null;
		}

		private static BattlePlayerBase PlayerOf(IAICard card, AIParamQuery query, bool isSelf)
		{
			if (query == null || query.enemyAI == null)
			{
				return null;
			}
			// A null card counts as ally. The ally card asking for self gets ALLY; an enemy-side
			// card asking for self gets OPPONENT, and the reverse for opponent.
			bool isAlly = card == null || card.IsAlly;
			return (isAlly == isSelf) ? query.enemyAI.ALLY : query.enemyAI.OPPONENT;
		}

		private static float EvalFunction(AIScriptTokenFuncType func, Operand[] args, IAICard owner, IAICard target, IAICard clash, IList<int> playPtn, AIParamQuery query)
		{
			// Field, side and first argument are computed once per call. arg0 is NONE whenever the
			// first operand is not an ARG token.
			IAIField field = FieldOf(owner, query);
			bool isAlly = owner == null || owner.IsAlly;
			AIScriptTokenArgType arg0 = ArgAt(args, 0);
			switch (func)
			{
			case AIScriptTokenFuncType.MEMBER_COUNT:
			case AIScriptTokenFuncType.INPLAY_COUNT:
				return CountInPlay(field, args, isAlly);
			case AIScriptTokenFuncType.INPLAY_COUNT_E:
				return CountInPlay(field, args, !isAlly);
			case AIScriptTokenFuncType.INPLAY_ATTACKABLE_COUNT:
				// With no argument the count defaults to UNIT, and the filter keeps only
				// attackable units.
				return field == null ? 0 : field.GetInplayCount(arg0 == AIScriptTokenArgType.NONE ? AIScriptTokenArgType.UNIT : arg0, isAlly, c => c.IsUnit && c.Attackable);
			case AIScriptTokenFuncType.HAND_COUNT:
			{
				// Any argument other than OPPONENT, including none, counts the owner's own side.
				var player = PlayerOf(owner, query, arg0 != AIScriptTokenArgType.OPPONENT);
				return player == null ? 0 : player.HandCardList.Count;
			}
			case AIScriptTokenFuncType.DECK_COUNT:
			{
				var player = PlayerOf(owner, query, arg0 != AIScriptTokenArgType.OPPONENT);
				return player == null ? 0 : player.DeckCardList.Count;
			}
			case AIScriptTokenFuncType.PLAYOUT_ATTACKER_COUNT:
			case AIScriptTokenFuncType.BEFORE_PLAYPTN_COUNT:
				return field == null ? 0 : field.GetInplayCount(AIScriptTokenArgType.UNIT, isAlly, null);
			case AIScriptTokenFuncType.EVAL_DAMAGE:
			case AIScriptTokenFuncType.EVAL_TARGETING_DAMAGE:
			case AIScriptTokenFuncType.EVAL_ECHO_DAMAGE:
				// The amount is the last argument, so (ARG, 3) gives 3. With no arguments, index
				// -1 reads as 0.
				return query == null ? 0f : query.EvalTargetingDamage((int)ValueAt(args, args.Length - 1), arg0, isAlly, playPtn);
			case AIScriptTokenFuncType.EVAL_ALL_DAMAGE:
				// The target group defaults to OPPONENT when no argument is given.
				return field == null ? 0f : field.EvalAllDamage(arg0 == AIScriptTokenArgType.NONE ? AIScriptTokenArgType.OPPONENT : arg0, (int)ValueAt(args, args.Length - 1), playPtn, query, isAlly);
			case AIScriptTokenFuncType.EVAL_TARGETING_DESTROY:
				// Reads arguments by fixed position 0 to 3; a missing position gives NONE or 0.
				return field == null ? 0f : field.EvalTargetingDestroy(arg0, ArgAt(args, 1), ArgAt(args, 2), (int)ValueAt(args, 3), playPtn, query, isAlly);
			case AIScriptTokenFuncType.EVAL_ALL_DESTROY:
				return field == null ? 0f : field.EvalAllDestroy(arg0, ArgAt(args, 1), ArgAt(args, 2), (int)ValueAt(args, 3), playPtn, query, isAlly);
			case AIScriptTokenFuncType.EVAL_LEADER_DAMAGE:
			{
				var opponent = PlayerOf(owner, query, false);
				// Life falls back to 20 when no opponent player is found.
				int life = opponent == null ? 20 : opponent.Class.Life;
				return query == null ? 0f : query.EvalLeaderDamage((int)ValueAt(args, 0), life, true);
			}
			case AIScriptTokenFuncType.EVAL_LEADER_HEAL:
			{
				var self = PlayerOf(owner, query, true);
				if (self == null)
				{
					return 0f;
				}
				// Healing is capped by missing life: with MaxLife 20, Life 15 and an argument of
				// 8, heal is 5.
				int heal = Mathf.Min((int)ValueAt(args, 0), self.Class.MaxLife - self.Class.Life);
				return query.EvalLeaderLifeChange(heal, self.Class.MaxLife);
			}
			case AIScriptTokenFuncType.EVAL_RANDOM_MULTI_DAMAGE:
				return field == null ? 0f : field.EvalRandomDamageMultiTimes((int)ValueAt(args, 0), (int)ValueAt(args, 1), playPtn, query);
			case AIScriptTokenFuncType.EVAL_RANDOM_MULTI_SELECT_DAMAGE:
				// The last two arguments are the two numbers; the target group defaults to
				// ENEMY_FOLLOWER.
				return field == null ? 0f : field.EvalRandomMultiSelectDamage(arg0 == AIScriptTokenArgType.NONE ? AIScriptTokenArgType.ENEMY_FOLLOWER : arg0, (int)ValueAt(args, args.Length - 2), (int)ValueAt(args, args.Length - 1), playPtn, isAlly);
			case AIScriptTokenFuncType.EVAL_INSTANT_ATTACK:
			{
				float total = ValueAt(args, 0);
				float part = ValueAt(args, 1);
				// Gives the ratio of the second argument to the first: 2 of 4 gives 0.5, and a
				// zero first argument gives 0.
				return total == 0f ? 0f : part / total;
			}
			case AIScriptTokenFuncType.FORCED_EXCHANGE:
				if (target == null || owner == null)
				{
					return 0f;
				}
				// Gives 1 only when each card's attack reaches the other's life, so the two would
				// destroy each other.
				return (owner.Attack >= target.Life && target.Attack >= owner.Life) ? 1f : 0f;
			case AIScriptTokenFuncType.LIFE:
			{
				// CardFor picks owner, target or clash from the argument, and life is read
				// straight from that card.
				var card = CardFor(arg0, owner, target, clash);
				return card == null ? 0 : card.Life;
			}
			case AIScriptTokenFuncType.ATTACK:
				// Unlike LIFE, attack goes through the field and defaults to TAG_OWNER.
				return field == null ? 0 : field.GetAttack(arg0 == AIScriptTokenArgType.NONE ? AIScriptTokenArgType.TAG_OWNER : arg0, owner, target, clash);
			case AIScriptTokenFuncType.FACTORIAL:
			{
				// n is clamped to 0..12: 5 gives 120, while 0, 1 or any negative value gives 1.
				int n = Mathf.Clamp((int)ValueAt(args, 0), 0, 12);
				float result = 1f;
				for (int i = 2; i <= n; i++)
				{
					result *= i;
				}
				return result;
			}
			case AIScriptTokenFuncType.POW:
				return Mathf.Pow(ValueAt(args, 0), ValueAt(args, 1));
			case AIScriptTokenFuncType.EVAL_CHANT_COUNT_CHANGE:
			case AIScriptTokenFuncType.EVAL_CHANT_COUNT_CHANGE_ALL:
			{
				if (field == null)
				{
					return 0f;
				}
				// With an id, only countdown amulets with that id are counted; for example 3
				// amulets and a last argument of 2 give 6. Without an id, all CHANT_FIELD
				// countdown amulets on the side are counted.
				int id = IdAt(args);
				return id != 0 ? field.GetInplayCountWithIdDesignation(id, isAlly, c => c.IsCountdownAmulet) * ValueAt(args, args.Length - 1)
					: field.GetInplayCount(AIScriptTokenArgType.CHANT_FIELD, isAlly, c => c.IsCountdownAmulet) * ValueAt(args, args.Length - 1);
			}
			case AIScriptTokenFuncType.IS_ENEMY_CLASS:
				// True when the target is a class card on the other side from the owner.
				return (target != null && target.BaseCard != null && target.BaseCard.IsClass && target.IsAlly != isAlly) ? 1f : 0f;
			case AIScriptTokenFuncType.IS_CLASH_TARGET:
				return clash != null ? 1f : 0f;
			case AIScriptTokenFuncType.COST:
			{
				var card = CardFor(arg0, owner, target, clash);
				return card == null || card.BaseCard == null ? 0 : card.BaseCard.Cost;
			}
			}
			return 0f;
		}

		private static float CountInPlay(IAIField field, Operand[] args, bool isAlly)
		{
			if (field == null)
			{
				return 0f;
			}
			// An id argument takes precedence over an argument type.
			int id = IdAt(args);
			if (id != 0)
			{
				return field.GetInplayCountWithIdDesignation(id, isAlly, null);
			}
			// With no type argument, every in-play card on the side is counted (ALL).
			return field.GetInplayCount(ArgAt(args, 0) == AIScriptTokenArgType.NONE ? AIScriptTokenArgType.ALL : ArgAt(args, 0), isAlly, null);
		}

		private static IAICard CardFor(AIScriptTokenArgType arg, IAICard owner, IAICard target, IAICard clash)
		{
			switch (arg)
			{
			case AIScriptTokenArgType.TAG_TARGET: return target;
			case AIScriptTokenArgType.CLASH_TARGET: return clash;
			// Any other argument, including NONE, selects the owner.
			default: return owner;
			}
		}

		private static AIScriptTokenArgType ArgAt(Operand[] args, int index)
		{
			// Only ARG operands are read as argument kinds, so a plain number in that position
			// yields NONE instead of being cast to an enum value.
			if (index < args.Length && args[index].Type == AIScriptTokenType.ARG)
			{
				return (AIScriptTokenArgType)(int)args[index].Value;
			}
			return AIScriptTokenArgType.NONE;
		}

		private static int IdAt(Operand[] args)
		{
			// Returns the first ID operand, or 0 when there is none; an id of 0 cannot be told
			// apart from no id.
			foreach (var arg in args)
			{
				if (arg.Type == AIScriptTokenType.ID)
				{
					return (int)arg.Value;
				}
			}
			return 0;
		}

		private static float ValueAt(Operand[] args, int index)
		{
			// An index out of range gives 0, which covers args.Length - 1 or - 2 on short argument
			// lists.
			if (index < 0 || index >= args.Length)
			{
				return 0f;
			}
			return args[index].Value;
		}

		private static float EvalVariable(AIScriptTokenVariableType variable, IAICard owner, IAICard target, IAICard clash, IList<int> playPtn, AIParamQuery query)
		{
			// self and opponent follow the owner's side, with a null owner treated as ally; all
			// are null without an AI.
			EnemyAI ai = query == null ? null : query.enemyAI;
			bool isAlly = owner == null || owner.IsAlly;
			BattlePlayerBase self = ai == null ? null : (isAlly ? ai.ALLY : ai.OPPONENT);
			BattlePlayerBase opponent = ai == null ? null : (isAlly ? ai.OPPONENT : ai.ALLY);
			IAIField field = FieldOf(owner, query);
			switch (variable)
			{
			case AIScriptTokenVariableType.NOW_TURN: return self == null ? 0 : self.TurnCount;
			case AIScriptTokenVariableType.COUNTDOWN: return owner == null ? 0 : owner.ChantCount;
			case AIScriptTokenVariableType.SPELLBOOST: return owner == null ? 0 : owner.SpellChargeCount;
			// Free slots are FIELD_MAX minus the cards in play, so 3 cards in play leave FIELD_MAX
			// - 3.
			case AIScriptTokenVariableType.FIELD_SPACE: return self == null ? 0 : BattlePlayerBase.FIELD_MAX - self.InPlayCards.Count;
			case AIScriptTokenVariableType.MEMBER_UNIT_MIN:
			case AIScriptTokenVariableType.MEMBER_UNIT_MAX:
			case AIScriptTokenVariableType.ALLY_UNIT_MIN:
			case AIScriptTokenVariableType.ALLY_UNIT_MAX:
				// The MIN and MAX variants all return the same unit count.
				return field == null ? 0 : field.GetInplayCount(AIScriptTokenArgType.UNIT, isAlly, null);
			case AIScriptTokenVariableType.ALLY_ATTACKABLE_MIN:
				return field == null ? 0 : field.GetInplayCount(AIScriptTokenArgType.UNIT, isAlly, c => c.Attackable);
			case AIScriptTokenVariableType.ALLY_INPLAY_TOTAL: return field == null ? 0 : field.GetInplayCount(AIScriptTokenArgType.ALL, isAlly, null);
			case AIScriptTokenVariableType.ENEMY_INPLAY_TOTAL:
			case AIScriptTokenVariableType.ENEMY_INPLAY_AVERAGE:
				return field == null ? 0 : field.GetInplayCount(AIScriptTokenArgType.ALL, !isAlly, null);
			case AIScriptTokenVariableType.ENEMY_UNIT_MIN:
			case AIScriptTokenVariableType.ENEMY_UNIT_MAX:
				return field == null ? 0 : field.GetInplayCount(AIScriptTokenArgType.UNIT, !isAlly, null);
			case AIScriptTokenVariableType.HAND_COUNT_E: return opponent == null ? 0 : opponent.HandCardList.Count;
			case AIScriptTokenVariableType.PLAYPTN_COUNT: return playPtn == null ? 0 : playPtn.Count;
			case AIScriptTokenVariableType.MEMBER_MAX_ATK: return owner == null ? 0 : owner.Attack;
			case AIScriptTokenVariableType.INPLAY_ATTACK_SUM_TO_LEADER: return field == null ? 0 : field.GetInplayAttackSumToLeader(isAlly);
			case AIScriptTokenVariableType.MEMBER_ATK_SUM:
				return self == null ? 0 : self.InPlayCards.Where(c => c.IsUnit).Sum(c => c.Atk);
			case AIScriptTokenVariableType.ENEMY_ATK_SUM:
				return opponent == null ? 0 : opponent.InPlayCards.Where(c => c.IsUnit).Sum(c => c.Atk);
			case AIScriptTokenVariableType.ATTACK_TARGET_ATK_MAX: return target == null ? 0 : target.Attack;
			case AIScriptTokenVariableType.GRAVE_COUNT: return self == null ? 0 : self.Cemetery;
			case AIScriptTokenVariableType.GRAVE_COUNT_E: return opponent == null ? 0 : opponent.Cemetery;
			case AIScriptTokenVariableType.PLAYED_COUNT: return ai == null ? 0 : ai.PlayedCount;
			case AIScriptTokenVariableType.ALLY_MAX_PP: return self == null ? 0 : self.PpTotal;
			case AIScriptTokenVariableType.ENEMY_MAX_PP: return opponent == null ? 0 : opponent.PpTotal;
			case AIScriptTokenVariableType.REST_PP:
			{
				if (self == null)
				{
					return 0;
				}
				// On the ally side with a play pattern, the pattern's cost from CalcHandPtnCost is
				// taken off: Pp 6 and a cost of 4 leave 2.
				int rest = self.Pp;
				if (playPtn != null && ai != null && isAlly)
				{
					rest -= query.CalcHandPtnCost(playPtn, self.Pp);
				}
				return rest;
			}
			case AIScriptTokenVariableType.ALLY_EP: return self == null ? 0 : self.EvolCount;
			case AIScriptTokenVariableType.ENEMY_EP: return opponent == null ? 0 : opponent.EvolCount;
			case AIScriptTokenVariableType.COST: return owner == null || owner.BaseCard == null ? 0 : owner.BaseCard.Cost;
			case AIScriptTokenVariableType.OWN_ATK: return owner == null || owner.BaseCard == null ? 0 : owner.BaseCard.BaseParameter.Atk;
			case AIScriptTokenVariableType.OWN_EVO_ATK: return owner == null || owner.BaseCard == null ? 0 : owner.BaseCard.BaseParameter.EvoAtk;
			case AIScriptTokenVariableType.OWN_LIFE: return owner == null || owner.BaseCard == null ? 0 : owner.BaseCard.BaseParameter.Life;
			case AIScriptTokenVariableType.OWN_EVO_LIFE: return owner == null || owner.BaseCard == null ? 0 : owner.BaseCard.BaseParameter.EvoLife;
			case AIScriptTokenVariableType.OWN_COST: return owner == null || owner.BaseCard == null ? 0 : owner.BaseCard.BaseParameter.Cost;
			case AIScriptTokenVariableType.COUNTER_LOSS_MAX: return target == null ? 0 : target.Attack;
			// A killer card reports 99 instead of its attack.
			case AIScriptTokenVariableType.KILLER_ATTACK_VALUE: return owner == null ? 0 : (owner.IsKiller ? 99 : owner.Attack);

			case AIScriptTokenVariableType.TARGET_ID: return target == null ? 0 : target.BaseId;
			case AIScriptTokenVariableType.IS_EVO_TURN: return Flag(self != null && self.EvolveWaitTurnCount <= 0);
			case AIScriptTokenVariableType.IS_ABLE_EVO: return Flag(self != null && self.IsEvolve);
			case AIScriptTokenVariableType.IS_F_ADV: return Flag(ai != null && ai.FieldAdvantage > 0f);
			case AIScriptTokenVariableType.IS_F_DISADV: return Flag(ai != null && ai.FieldAdvantage < 0f);
			case AIScriptTokenVariableType.IS_AWAKE: return Flag(self != null && self.PpTotal >= 7);
			case AIScriptTokenVariableType.IS_BERSERK: return Flag(self != null && self.Class.Life <= 10);
			case AIScriptTokenVariableType.IS_TO_BE_BERSERK: return Flag(self != null && self.Class.Life <= 10);
			case AIScriptTokenVariableType.IS_ON_FIELD: return Flag(owner != null && owner.IsOnField);
			case AIScriptTokenVariableType.IS_IN_HAND: return Flag(owner != null && owner.BaseCard != null && owner.BaseCard.IsInHand);
			case AIScriptTokenVariableType.IS_IN_PLAYPTN:
				// playPtn entries are indices into ALLY's hand, whatever the owner's side;
				// out-of-range indices are skipped. A match is found by comparing the hand card's
				// Index with the owner's CardIndex.
				return Flag(owner != null && playPtn != null && ai != null && playPtn.Any(i => i < ai.ALLY.HandCardList.Count && ai.ALLY.HandCardList[i].Index == owner.CardIndex));
			case AIScriptTokenVariableType.IS_OWNER_TURN: return Flag(self != null && self.IsSelfTurn);
			case AIScriptTokenVariableType.IS_ALLY: return Flag(target != null && owner != null && target.IsAlly == owner.IsAlly);
			case AIScriptTokenVariableType.IS_ENEMY: return Flag(target != null && owner != null && target.IsAlly != owner.IsAlly);
			case AIScriptTokenVariableType.IS_ALLY_FIRST: return Flag(ai != null && ai.IsAllyFirst);
			// The target is checked when present, otherwise the owner.
			case AIScriptTokenVariableType.IS_SNEAK: return Flag((target ?? owner) != null && (target ?? owner).IsSneak);
			case AIScriptTokenVariableType.IS_KILLER: return Flag((target ?? owner) != null && (target ?? owner).IsKiller);
			case AIScriptTokenVariableType.IS_MEDUSA: return Flag((target ?? owner) != null && (target ?? owner).IsDestroyWhenAttack);
			case AIScriptTokenVariableType.IS_EVOLVED: return Flag((target ?? owner) != null && (target ?? owner).IsEvolution);
			case AIScriptTokenVariableType.IS_GUARD: return Flag((target ?? owner) != null && (target ?? owner).IsGuard);
			case AIScriptTokenVariableType.IS_PLAYOUT_ATTACKER: return Flag(owner != null && owner.Attackable && !owner.IsCantAttackClass);
			case AIScriptTokenVariableType.IS_TARGET_INPLAY: return Flag(target != null && target.IsOnField);
			case AIScriptTokenVariableType.IS_ENHANCED:
				// Enhanced means current attack or life is above the card's base values.
				return Flag(owner != null && owner.BaseCard != null && (owner.Attack > owner.BaseCard.BaseAtk || owner.Life > owner.BaseCard.BaseMaxLife));
			case AIScriptTokenVariableType.IS_ATTACK_LEADER: return Flag(clash != null && clash.BaseCard != null && clash.BaseCard.IsClass);
			case AIScriptTokenVariableType.IS_FANFARE: return Flag(owner != null && owner.BaseCard != null && owner.BaseCard.IsInHand);
			case AIScriptTokenVariableType.IS_SKILL_REMOVED: return Flag(owner != null && owner.IsSkillLosed);
			case AIScriptTokenVariableType.IS_NECROMANCE: return Flag(field != null && owner != null && field.IsNecromance(owner, target, clash));
			}
			return 0f;
		}

		/// <summary>
		/// Maps a flag to 1 or 0, the same values comparisons produce, so flags combine with OR and
		/// arithmetic.
		/// </summary>
		private static float Flag(bool value)
		{
			return value ? 1f : 0f;
		}
	}
}
