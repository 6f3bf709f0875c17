/*
 * Answers the AI's questions about single cards and whole boards from tag data. Tags gathers a
 * card's tags of one type, deck data first for the AI's own cards and then the common data; TagsOf
 * parses each card data's rows once into a shared cache. Enabled takes the first tag whose
 * condition holds and Sum adds the arguments of all that hold, and almost every public query is
 * one of these over a tag type. SetUp and SetDeck must run before evaluations that need the style
 * or execute-line query or the deck. Board values combine virtual-card values with leader-life
 * curves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle;

namespace Wizard
{
	/// <summary>
	/// What the AI knows of cards beyond the rules: the tags of its deck's card data (and the
	/// common data for every other card), evaluated with their conditions and arguments, and the
	/// board, hand and leader evaluations built on them. A card without tags gets the plain rule
	/// values (no bonus, rate 1, no skip).
	/// </summary>
	public class AIParamQuery
	{
		/// <summary>The AI this query works for.</summary>
		public EnemyAI enemyAI;

		/// <summary>
		/// Set by SetUp; EvaluateBattlePlayerPair passes it to each virtual card's UpdateValue.
		/// </summary>
		private AIStyleQuery _styleQuery;
		/// <summary>
		/// Set by SetUp; while it is null, CalcExecutedRiskPenalty reports no risk.
		/// </summary>
		private AIExecuteLineQuery _executeLineQuery;
		/// <summary>
		/// Null until SetDeck; while it is null, Tags and GetAttachTags use the common data only.
		/// </summary>
		private AIDeckData _deck;
		/// <summary>
		/// Tags for any card id, on both sides; SetDeck never leaves it null.
		/// </summary>
		private Dictionary<int, AICardData> _commonDic = new Dictionary<int, AICardData>();
		private int _classId;
		/// <summary>
		/// STRONG until SetDeck; IsToBeKilled decides by it.
		/// </summary>
		private AI_LOGIC_LV _logicLv = AI_LOGIC_LV.STRONG;
		private readonly AIScriptParser _parser = new AIScriptParser();
		private readonly AIComplicatedTagParser _tagParser = new AIComplicatedTagParser();
		/// <summary>
		/// Keyed by the card data object itself, so two data objects with the same id are parsed
		/// and cached apart. Entries are never removed.
		/// </summary>
		private readonly Dictionary<AICardData, List<AIPlayTag>> _tagCache = new Dictionary<AICardData, List<AIPlayTag>>();

		public AIParamQuery(EnemyAI ai)
		{
			enemyAI = ai;
		}

		public void SetUp(AIStyleQuery styleQuery, AIExecuteLineQuery executeLineQuery)
		{
			_styleQuery = styleQuery;
			_executeLineQuery = executeLineQuery;
		}

		public void SetDeck(int classID, AI_LOGIC_LV logicLv, AIDeckData deck, Dictionary<int, AICardData> commonDic)
		{
			_classId = classID;
			_logicLv = logicLv;
			_deck = deck;
			// A null dictionary is replaced by an empty one.
			_commonDic = commonDic ?? new Dictionary<int, AICardData>();
		}

		public int GetClassID()
		{
			return _classId;
		}

		public AI_LOGIC_LV GetLogicLv()
		{
			return _logicLv;
		}

		#region Tags

		/// <summary>
		/// The tags of a type of a card: the deck's data of the AI's own cards first, then the
		/// common data.
		/// </summary>
		private IEnumerable<AIPlayTag> Tags(BattleCardBase card, AIPlayTagType type)
		{
			// The sequence is lazy and yields nothing for a null card.
			if (card == null)
			{
				yield break;
			}
			int id = card.BaseParameter.BaseCardId;
			AICardData data;
			// Deck data applies only to cards on the AI's side. Such a card can yield tags from
			// both sources, deck tags first, so Enabled prefers the deck's.
			if (_deck != null && IsAlly(card))
			{
				data = _deck.SearchCardData(id);
				if (data != null)
				{
					foreach (var tag in TagsOf(data))
					{
						if (tag.Type == type)
						{
							yield return tag;
						}
					}
				}
			}
			// The common data is looked up for every card, the opponent's too, by the base card
			// id.
			if (_commonDic != null && _commonDic.TryGetValue(id, out data))
			{
				foreach (var tag in TagsOf(data))
				{
					if (tag.Type == type)
					{
						yield return tag;
					}
				}
			}
		}

		/// <summary>
		/// The tags of a card's data, read from its rows once (rows of unknown types are left out).
		/// </summary>
		private List<AIPlayTag> TagsOf(AICardData data)
		{
			List<AIPlayTag> tags;
			// The lock is held only for the lookup and the store, not while parsing, so two
			// threads can parse the same data at once; the list stored last is kept.
			lock (_tagCache)
			{
				if (_tagCache.TryGetValue(data, out tags))
				{
					return tags;
				}
			}
			tags = new List<AIPlayTag>();
			foreach (var asset in data.TagAssets)
			{
				var tag = new AIPlayTag();
				// Rows whose InitFromTextAsset returns false are dropped, so the cached list can
				// be shorter than TagAssets.
				if (tag.InitFromTextAsset(asset))
				{
					tags.Add(tag);
				}
			}
			lock (_tagCache)
			{
				_tagCache[data] = tags;
			}
			return tags;
		}

		private bool IsAlly(BattleCardBase card)
		{
			// With no AI, or no ALLY player, every card counts as the AI's own, so deck data and
			// the own-side signs apply to all cards.
			return enemyAI == null || enemyAI.ALLY == null || card.IsPlayer == enemyAI.ALLY.IsPlayer;
		}

		/// <summary>
		/// The first tag of a type whose condition holds for the card, or null.
		/// </summary>
		private AIPlayTag Enabled(BattleCardBase card, AIPlayTagType type, IList<int> playPtn, BattleCardBase target = null)
		{
			// Tags are tried in the order Tags yields them; a later tag whose condition also holds
			// is never used.
			foreach (var tag in Tags(card, type))
			{
				if (tag.CheckCondition(_parser, card, playPtn, this, target))
				{
					return tag;
				}
			}
			return null;
		}

		/// <summary>
		/// index picks which argument of each tag is evaluated; GetGraveProspects reads argument 1
		/// of the Grave tags, while GetBreakBonus reads argument 0. With no tags, or none that
		/// hold, the sum is 0.
		/// </summary>
		private float Sum(BattleCardBase card, AIPlayTagType type, IList<int> playPtn, BattleCardBase target = null, int index = 0)
		{
			float sum = 0f;
			foreach (var tag in Tags(card, type))
			{
				if (tag.CheckCondition(_parser, card, playPtn, this, target))
				{
					sum += tag.EvalArg(_parser, card, playPtn, this, target, index);
				}
			}
			return sum;
		}

		private float Arg(AIPlayTag tag, BattleCardBase owner, IList<int> playPtn, BattleCardBase target, int index)
		{
			return tag.EvalArg(_parser, owner, playPtn, this, target, index);
		}

		/// <summary>
		/// Only whether a tag holds is asked; its arguments are never evaluated.
		/// </summary>
		public bool IsEnabledTag(AIPlayTagType type, BattleCardBase owner, BattleCardBase target, IList<int> playPtn)
		{
			return Enabled(owner, type, playPtn, target) != null;
		}

		/// <summary>
		/// The sum of the arguments of the tags of a type whose conditions hold, on cards as the
		/// AI sees them.
		/// </summary>
		public float EvaluateTag(IList<int> playPtn, AIPlayTagType type, IAICard tagOwner, IAICard tagTarget, IAICard clashTarget)
		{
			if (tagOwner == null || tagOwner.BaseCard == null)
			{
				return 0f;
			}
			float sum = 0f;
			// Uses the IAICard forms of CheckCondition and EvaluateArgument. Tags attached to the
			// card at run time come after its own and stack with them.
			foreach (var tag in Tags(tagOwner.BaseCard, type).Concat(tagOwner.AttachedTags.Where(t => t.Type == type)))
			{
				if (tag.CheckCondition(playPtn, this, tagOwner, tagTarget, clashTarget))
				{
					sum += tag.EvaluateArgument(playPtn, this, tagOwner, tagTarget, clashTarget);
				}
			}
			return sum;
		}

		/// <summary>
		/// The tags other cards attach to a card (AttachTag tags of the card with the owner id).
		/// </summary>
		public List<AIPlayTag> GetAttachTags(IAICard card, int ownerId, bool held)
		{
			var list = new List<AIPlayTag>();
			// An owner id of 0 gives an empty list, as does an owner whose data neither source
			// has.
			if (ownerId == 0 || card == null)
			{
				return list;
			}
			AICardData data = null;
			// held picks the deck data first, with the common data only when the deck has none;
			// unlike Tags, no side check is made here.
			if (held && _deck != null)
			{
				data = _deck.SearchCardData(ownerId);
			}
			if (data == null && _commonDic != null)
			{
				_commonDic.TryGetValue(ownerId, out data);
			}
			if (data == null)
			{
				return list;
			}
			foreach (var tag in TagsOf(data).Where(t => t.Type == AIPlayTagType.AttachTag))
			{
				// Only AttachTag tags whose argument is an AIAttachTag with an inner tag count,
				// and the inner tag is what the list gets.
				var attach = tag.ArgumentExpressions as AIAttachTag;
				if (attach != null && attach.Tag != null)
				{
					list.Add(attach.Tag);
				}
			}
			return list;
		}

		/// <summary>
		/// Sets the tag-given flags and amounts of a new virtual card and makes its skill events.
		/// </summary>
		public void InitVirtualCardFromTags(AIVirtualCard card)
		{
			var origin = card.originCard;
			// Conditions see the AI's best play pattern so far, or no pattern when there is no AI.
			IList<int> playPtn = enemyAI != null ? enemyAI.bestPlayPtn : null;
			card.isBreakFirst = IsEnabledTag(AIPlayTagType.BreakFirst, origin, null, playPtn);
			card.isBreakLast = IsEnabledTag(AIPlayTagType.BreakLast, origin, null, playPtn);
			card.isDelayAttack = IsEnabledTag(AIPlayTagType.DelayAttack, origin, null, playPtn);
			card.isEngagePostRecover = IsEnabledTag(AIPlayTagType.EngagePostRecover, origin, null, playPtn);
			card.isDestroyAttackerAtTurnEnd = IsEnabledTag(AIPlayTagType.DestroyAttackerAtTurnEnd, origin, null, playPtn);
			// Argument sums are truncated toward zero: 1.9 gives 1 and -1.9 gives -1.
			card.engagePreBuff = (int)Sum(origin, AIPlayTagType.EngagePreBuff, playPtn);
			card.engagePreDebuff = (int)Sum(origin, AIPlayTagType.EngagePreDebuff, playPtn);
			// Skills can only be made on a field; a card without one gets its flags and amounts
			// only.
			if (card.SelfField != null)
			{
				RegisterVirtualSkills(card);
			}
		}

		/// <summary>
		/// Makes the break and turn-end skills of a virtual card's tags on its field.
		/// </summary>
		public void RegisterVirtualSkills(AIVirtualCard card)
		{
			var origin = card.originCard;
			// Every tag of these types becomes a skill on the card's field; no condition is
			// checked here.
			foreach (var tag in Tags(origin, AIPlayTagType.BreakDestroy))
			{
				_tagParser.CreateAIBreakDestroySkillOnVirtualField(card, tag, _parser, origin, this);
			}
			foreach (var tag in Tags(origin, AIPlayTagType.BreakDamage))
			{
				_tagParser.CreateAIBreakDamageSkillOnVirtualField(card, tag, _parser, origin, this);
			}
			foreach (var tag in Tags(origin, AIPlayTagType.TurnEndDestroy))
			{
				_tagParser.CreateAITurnEndDestroySkillOnVirtualField(card, tag, _parser, origin, this);
			}
			foreach (var tag in Tags(origin, AIPlayTagType.TurnEndBanish))
			{
				_tagParser.CreateAITurnEndBanishSkillOnVirtualField(card, tag, _parser, origin, this);
			}
			foreach (var tag in Tags(origin, AIPlayTagType.TurnEndDamage))
			{
				_tagParser.CreateAITurnEndDamageSkillOnVirtualField(card, tag, _parser, origin, this);
			}
			foreach (var tag in Tags(origin, AIPlayTagType.TurnEndHeal))
			{
				_tagParser.CreateAITurnEndHealSkillOnVirtualField(card, tag, _parser, origin, this);
			}
		}

		public List<EventBuffParam> GetEventBuffParams(AIVirtualCard card)
		{
			var list = new List<EventBuffParam>();
			foreach (var tag in Tags(card.originCard, AIPlayTagType.EventBuff))
			{
				// Only tags whose condition holds give a parameter. Arguments 0 and 1 are cast to
				// script token types, and 2 and 3 are truncated to ints.
				if (!tag.CheckCondition(_parser, card, null, this, null, null))
				{
					continue;
				}
				list.Add(new EventBuffParam(
					(AIScriptTokenArgType)(int)tag.EvalArg(_parser, card, null, this, null, null, 0),
					(AIScriptTokenArgType)(int)tag.EvalArg(_parser, card, null, this, null, null, 1),
					(int)tag.EvalArg(_parser, card, null, this, null, null, 2),
					(int)tag.EvalArg(_parser, card, null, this, null, null, 3)));
			}
			return list;
		}

		#endregion

		#region Evaluation of cards and boards

		public float CalcNormalBattleBonus(BattleCardBase card, IList<int> playPtn)
		{
			return Sum(card, AIPlayTagType.BattleBonus, playPtn);
		}

		/// <summary>
		/// The product of the battle bonus rates of the card's tags (1 without).
		/// </summary>
		public float GetBattleBonusRate(BattleCardBase card, IList<int> playPtn)
		{
			// Rates multiply: two holding tags of 1.5 and 2 give 3, and a rate of 0 cancels all
			// the others.
			float rate = 1f;
			foreach (var tag in Tags(card, AIPlayTagType.BattleBonusRate))
			{
				if (tag.CheckCondition(_parser, card, playPtn, this, null))
				{
					rate *= Arg(tag, card, playPtn, null, 0);
				}
			}
			return rate;
		}

		public float GetBreakBonus(BattleCardBase card)
		{
			return Sum(card, AIPlayTagType.Grave, null);
		}

		public float GetBreakBonus(AIVirtualCard card)
		{
			return GetBreakBonus(card.originCard);
		}

		public float GetPlayBonus(BattleCardBase card, IList<int> handList)
		{
			// The bonus sum is scaled by the product of the PlayBonusRate tags. A bonus of 4 with
			// rates 0.5 and 3 gives 6; with no PlayBonus tags the result stays 0 whatever the
			// rates.
			float bonus = Sum(card, AIPlayTagType.PlayBonus, handList);
			float rate = 1f;
			foreach (var tag in Tags(card, AIPlayTagType.PlayBonusRate))
			{
				if (tag.CheckCondition(_parser, card, handList, this, null))
				{
					rate *= Arg(tag, card, handList, null, 0);
				}
			}
			return bonus * rate;
		}

		public float GetPriorityBonus(BattleCardBase card, IList<int> playPtn)
		{
			return Sum(card, AIPlayTagType.Priority, playPtn);
		}

		public float GetPlayptnBonus(IList<int> handList)
		{
			// Each played card's PlayptnBonus tags are evaluated with the whole play as the
			// pattern.
			return HandCards(handList).Sum(c => Sum(c, AIPlayTagType.PlayptnBonus, handList));
		}

		public float GetEvoBonus(BattleCardBase card, IList<int> handList)
		{
			return Sum(card, AIPlayTagType.EvoBonus, handList);
		}

		public float GetNecroBonus(BattleCardBase card, IList<int> playList)
		{
			return Sum(card, AIPlayTagType.NecroBonus, playList);
		}

		public int GetNecromanceCost(BattleCardBase card)
		{
			// Any Necromance sum above 0 makes IsNecroCard true.
			return (int)Sum(card, AIPlayTagType.Necromance, null);
		}

		public bool IsNecroCard(BattleCardBase card)
		{
			return GetNecromanceCost(card) > 0;
		}

		public int GetGraveProspects(BattleCardBase card, IList<int> playList)
		{
			// A spell starts at 1 and any other card at 0, before argument 1 of the Grave tags is
			// added.
			int grave = card.IsSpell ? 1 : 0;
			return grave + (int)Sum(card, AIPlayTagType.Grave, playList, null, 1);
		}

		public float GetPlayLimit(BattleCardBase card, IList<int> handList)
		{
			var tag = Enabled(card, AIPlayTagType.PlayLimit, handList);
			// With no holding tag the result is float.MinValue, lower than any argument a tag can
			// give.
			return tag == null ? float.MinValue : Arg(tag, card, handList, null, 0);
		}

		public int GetPlaySpaceNeeds(BattleCardBase card, IList<int> handList, bool isNecro)
		{
			// When isNecro is set, a NecroSpaceRequired tag wins. Otherwise, or without one, a
			// SpaceRequired tag decides. Without either, a spell needs 0 spaces and any other card
			// 1.
			if (isNecro)
			{
				var necro = Enabled(card, AIPlayTagType.NecroSpaceRequired, handList);
				if (necro != null)
				{
					return (int)Arg(necro, card, handList, null, 0);
				}
			}
			var tag = Enabled(card, AIPlayTagType.SpaceRequired, handList);
			if (tag != null)
			{
				return (int)Arg(tag, card, handList, null, 0);
			}
			return card.IsSpell ? 0 : 1;
		}

		public int GetFillSpaceSum()
		{
			if (enemyAI == null || enemyAI.ALLY == null)
			{
				return 0;
			}
			// Only the AI's own cards in play count, and each card's sum is truncated before it is
			// added.
			return enemyAI.ALLY.InPlayCards.Sum(c => (int)Sum(c, AIPlayTagType.FillSpace, null));
		}

		public int Get_HandCountBonus(BattleCardBase card)
		{
			return (int)Sum(card, AIPlayTagType.HandPlus, null);
		}

		public int Get_EvoHandCountBonus(BattleCardBase card)
		{
			return (int)Sum(card, AIPlayTagType.EvoHandPlus, null);
		}

		/// <summary>
		/// The life the AI's leader pays to play the card (a negative heal tag).
		/// </summary>
		public int Get_LifePenaltyOnPlay(BattleCardBase card)
		{
			float heal = Sum(card, AIPlayTagType.HealLeader, null);
			// Only a negative HealLeader sum is a cost: -3 gives 3, while +2 gives 0.
			return heal < 0f ? (int)-heal : 0;
		}

		public List<int> GetFanfareOrPlayTokenIds(BattleCardBase card, IList<int> handList)
		{
			var ids = new List<int>();
			foreach (var type in new[] { AIPlayTagType.FanfareToken, AIPlayTagType.PlayToken })
			{
				foreach (var tag in Tags(card, type))
				{
					if (tag.CheckCondition(_parser, card, handList, this, null))
					{
						// A tag with no arguments still reads ID 0 once. Zero ids are dropped but
						// repeats are kept, so a token listed twice counts twice; fanfare tokens
						// come before play tokens.
						for (int i = 0; i < Math.Max(1, tag.ArgCount); i++)
						{
							int id = tag.EvalID(i);
							if (id != 0)
							{
								ids.Add(id);
							}
						}
					}
				}
			}
			return ids;
		}

		public List<int> GetLastwordTokenIds(BattleCardBase card)
		{
			var ids = new List<int>();
			foreach (var tag in Tags(card, AIPlayTagType.AddLastwordToken))
			{
				if (tag.CheckCondition(_parser, card, null, this, null))
				{
					for (int i = 0; i < Math.Max(1, tag.ArgCount); i++)
					{
						int id = tag.EvalID(i);
						if (id != 0)
						{
							ids.Add(id);
						}
					}
				}
			}
			return ids;
		}

		/// <summary>
		/// Value of damage to a leader: more the lower its life falls; a blow that leaves it at
		/// 0 is worth most. Positive when the AI deals it, negative when the AI's leader takes it.
		/// </summary>
		public float EvalLeaderDamage(int damage, int life, bool isAlly)
		{
			// Damage of 0 or less is worth nothing.
			if (damage <= 0)
			{
				return 0f;
			}
			int remain = life - damage;
			float value;
			// A blow that leaves the leader at 0 or below is worth 50 plus the damage: 6 damage to
			// a leader at 4 life gives 56.
			if (remain <= 0)
			{
				value = 50f + damage;
			}
			else
			{
				// The weight rises from 0.4 with 20 or more life left to 1.2 with none. For 5
				// damage to 20 life, 15 remain, the weight is Lerp(0.4, 1.2, 0.25) = 0.6, and the
				// value is 3.
				float weight = Mathf.Lerp(0.4f, 1.2f, 1f - Mathf.Clamp01(remain / 20f));
				value = damage * weight;
			}
			return isAlly ? value : -value;
		}

		/// <summary>
		/// Value of a change of the AI's own leader's life (negative: damage taken).
		/// </summary>
		public float EvalLeaderLifeChange(int change, int defLife)
		{
			int after = defLife + change;
			// The weight runs from 0.3 at 20 or more life after the change up to 1.2 near 0. A
			// change of -5 from 20 leaves 15, giving weight 0.525 and value -2.625. A gain is
			// weighted the same way, so it is worth more at low life.
			float weight = Mathf.Lerp(0.3f, 1.2f, 1f - Mathf.Clamp01(after / 20f));
			if (after <= 0)
			{
				// A change that leaves the leader at 0 or below is -100 whatever its size.
				return -100f;
			}
			return change * weight;
		}

		/// <summary>
		/// A board as the AI values it: its cards against the opponent's, with the leaders'
		/// life; a board where the opponent's leader is down is worth the playout value.
		/// </summary>
		public float EvaluateBattlePlayerPair(BattlePlayerPair pair)
		{
			// A board where the opponent is defeated skips all other evaluation.
			if (pair.Opponent.Class.Life <= 0)
			{
				return 9999f;
			}
			float value = 0f;
			foreach (var card in pair.Self.InPlayCards)
			{
				// Each card is wrapped in a fresh virtual card with no field and valued alone; the
				// AI's cards add and the opponent's subtract.
				value += new AIVirtualCard(card, false, null, this).UpdateValue(this, _styleQuery, null, true);
			}
			foreach (var card in pair.Opponent.InPlayCards)
			{
				value -= new AIVirtualCard(card, false, null, this).UpdateValue(this, _styleQuery, null, true);
			}
			var opponentClass = pair.Opponent.Class;
			// The opponent's lost life is valued as one blow against full life. With max 20 and
			// life 12, the damage is 8 and 12 remain, so the weight is 0.72 and the value 5.76.
			value += EvalLeaderDamage(opponentClass.MaxLife - opponentClass.Life, opponentClass.MaxLife, true);
			var selfClass = pair.Self.Class;
			// The AI's own lost life counts only when its life differs from max. Life 14 of 20
			// gives a change of -6, weight 0.57 and value -3.42.
			if (selfClass.Life != selfClass.MaxLife)
			{
				value += EvalLeaderLifeChange(selfClass.Life - selfClass.MaxLife, selfClass.MaxLife);
			}
			return value;
		}

		public int EvalAttackerTotalAttack(BattlePlayerPair pair)
		{
			// Counts followers on the pair's own side that are not barred from attacking and not
			// summoning sick. It reads the pair, whereas CalcAllyUnitTotalDamage reads the live AI
			// player.
			return pair.Self.InPlayCards.Where(c => c.IsUnit && !c.IsCantAttack && !c.IsSummonDrunkenness).Sum(c => c.Atk);
		}

		/// <summary>
		/// Resources out of the field after a simulation: cards the AI holds beyond the
		/// opponent's, each worth the bonus.
		/// </summary>
		public float CalculateOutFieldResourceBonus(BattlePlayerPair pair, float bonus)
		{
			int diff = pair.Self.HandCardList.Count - pair.Opponent.HandCardList.Count;
			// The difference is clamped to ±3 and halved: 7 cards against 2 gives 5, clamped to 3,
			// which is worth 1.5 times the bonus.
			return Mathf.Clamp(diff, -3, 3) * bonus * 0.5f;
		}

		public float CalcReincarnationValueAfterSimulation(IList<int> playPtn, List<AIVirtualCard> allies, List<AIVirtualCard> enemies)
		{
			float value = 0f;
			foreach (var card in allies)
			{
				// Only the AI's cards are summed, each by its ReincarnationSimulation tags.
				value += Sum(card.originCard, AIPlayTagType.ReincarnationSimulation, playPtn);
			}
			return value;
		}

		public float CalcExecutedRiskPenalty(IList<int> handList)
		{
			if (enemyAI == null || _executeLineQuery == null)
			{
				return 1f;
			}
			try
			{
				// The opponent's next turn is taken as one play point more than now, at most
				// PP_MAX, and the damage comes from GetExecuteDamage for that many points.
				int execute = _executeLineQuery.GetExecuteDamage(Mathf.Min(enemyAI.OPPONENT.PpTotal + 1, BattlePlayerBase.PP_MAX), false);
				int lifeAfter = enemyAI.ALLY.Class.Life - CalcHandPtnLifeCost(handList);
				// The play's life costs are paid first. With life 10, costs of 2 and a damage of
				// 8, the 8 left is at or below the damage, so the result is 0.8 rather than 1.
				return lifeAfter <= execute ? 0.8f : 1f;
			}
			catch (NullReferenceException)
			{
				// A null reference anywhere in the lookup gives 1, the no-risk result.
				return 1f;
			}
		}

		private int CalcHandPtnLifeCost(IList<int> handList)
		{
			return HandCards(handList).Sum(c => Get_LifePenaltyOnPlay(c));
		}

		/// <summary>
		/// The hand the play leaves (cards not played plus those the played cards and the cards in
		/// play draw) in handCount, and a penalty for each card of it beyond the hand limit.
		/// </summary>
		public float CalcHandCardOverflowPenalty(IList<int> handList, float penaltyValue, ref int handCount)
		{
			if (enemyAI == null)
			{
				return 0f;
			}
			// Start from the hand less the cards the play uses, then add the HandPlus tags of the
			// played cards and of every AI card in play. A hand of 8, a play of 2 and one HandPlus
			// of 1 give 7.
			int hand = enemyAI.ALLY.HandCardList.Count - (handList == null ? 0 : handList.Count);
			hand += HandCards(handList).Sum(c => Get_HandCountBonus(c));
			hand += enemyAI.ALLY.InPlayCards.Sum(c => Get_HandCountBonus(c));
			// handCount is written even when there is no penalty, but not when there is no AI.
			handCount = hand;
			// Each card beyond HAND_MAX costs penaltyValue; at or under the limit the penalty is
			// 0.
			return Mathf.Max(0, hand - BattlePlayerBase.HAND_MAX) * penaltyValue;
		}

		public int CalcHandPtnCost(IList<int> handList, int pp)
		{
			// Each card's cost plus its truncated CostBonus sum; indices outside the hand add
			// nothing.
			return HandCards(handList).Sum(c => c.Cost + (int)Sum(c, AIPlayTagType.CostBonus, handList));
		}

		public int CalcHandPtnSpaceCost(IList<int> handList, bool isNecro)
		{
			// The necro space rule applies to a card only when isNecro is set and the card itself
			// has a Necromance cost.
			return HandCards(handList).Sum(c => GetPlaySpaceNeeds(c, handList, isNecro && IsNecroCard(c)));
		}

		/// <summary>
		/// Whether every card of the play can be played now: in hand, allowed, and paid for
		/// together from the play points left.
		/// </summary>
		public bool isHandListPlayable(IList<int> handList)
		{
			if (enemyAI == null)
			{
				return false;
			}
			var hand = enemyAI.ALLY.HandCardList;
			// The indices are checked here because HandCards skips bad ones silently, which would
			// make the cost sum too low.
			if (handList.Any(i => i < 0 || i >= hand.Count))
			{
				return false;
			}
			if (HandCards(handList).Any(c => !c.AreCanPlayConditionsFulfilled))
			{
				return false;
			}
			// All costs are paid together: two 3-cost cards need 6 points.
			return CalcHandPtnCost(handList, enemyAI.ALLY.Pp) <= enemyAI.ALLY.Pp;
		}

		public bool IsPlayPtnHasExculdePlayoutSimulation(IList<int> handList)
		{
			return HandCards(handList).Any(c => IsEnabledTag(AIPlayTagType.ExcludePlayoutSimulation, c, null, handList));
		}

		public float CalcMaxSelectChantCountChangeBonus(int change, List<BattleCardBase> candidates, IList<int> playPtn, ref int dstMaxIndex)
		{
			float max = float.MinValue;
			for (int i = 0; i < candidates.Count; i++)
			{
				var card = candidates[i];
				// Only chant fields score. The change counts as positive on the AI's own field and
				// negative on the opponent's, divided by the chant count (at least 1). A change of
				// -1 on an opponent's field with count 2 gives 0.5.
				float value = card.IsChantField ? change * (IsAlly(card) ? 1f : -1f) / Mathf.Max(1, card.ChantCount) : 0f;
				// The comparison is strict, so the first of equal values keeps the index.
				// Non-chant candidates score 0 and can win when every chant value is negative.
				if (value > max)
				{
					max = value;
					dstMaxIndex = i;
				}
			}
			// An empty list gives 0 and leaves dstMaxIndex as it was.
			return max == float.MinValue ? 0f : max;
		}

		/// <summary>
		/// Total attack of the AI's followers that can still attack this turn.
		/// </summary>
		public int CalcAllyUnitTotalDamage()
		{
			if (enemyAI == null)
			{
				return 0;
			}
			// Attackable decides which cards count, on the live AI player.
			return enemyAI.ALLY.InPlayCards.Where(c => c.Attackable).Sum(c => c.Atk);
		}

		private IEnumerable<BattleCardBase> HandCards(IList<int> handList)
		{
			if (handList == null || enemyAI == null || enemyAI.ALLY == null)
			{
				yield break;
			}
			var hand = enemyAI.ALLY.HandCardList;
			foreach (int index in handList)
			{
				// Indices outside the hand are skipped without notice.
				if (index >= 0 && index < hand.Count)
				{
					yield return hand[index];
				}
			}
		}

		#endregion

		#region Damage evaluations

		/// <summary>
		/// The value of dealing damage to every card in a list: what dies counts fully, what lives
		/// by the damage taken; the opponent's cards count for the AI, its own against it.
		/// </summary>
		public float EvalAllDamage(int damage, List<BattleCardBase> cards, IList<int> playPtn)
		{
			float value = 0f;
			foreach (var card in cards)
			{
				value += EvalDamageTo(card, damage, playPtn);
			}
			return value;
		}

		private float EvalDamageTo(BattleCardBase card, int damage, IList<int> playPtn)
		{
			// A card that is not a unit, or damage of 0 or less, is worth 0.
			if (!card.IsUnit || damage <= 0)
			{
				return 0f;
			}
			// The damage after the card's own reductions, capped at its life.
			int dealt = Math.Min(card.CalculateFinalDamageAmount(damage, true), card.Life);
			// A kill is worth attack plus life plus battle bonus, times the bonus rate, and a
			// survivor is worth half a point per damage. 3 damage to a 2/5 gives 1.5; 5 damage
			// kills it and gives (2 + 5 + bonus) × rate.
			float value = dealt >= card.Life ? (card.Atk + card.Life + CalcNormalBattleBonus(card, playPtn)) * GetBattleBonusRate(card, playPtn) : dealt * 0.5f;
			// Harm to the AI's own cards counts against it.
			return IsAlly(card) ? -value : value;
		}

		/// <summary>
		/// The best value of dealing damage to one card of a range.
		/// </summary>
		public float EvalTargetingDamage(int damage, AIScriptTokenArgType range, bool isAlly, IList<int> playPtn)
		{
			if (enemyAI == null)
			{
				return 0f;
			}
			// range and isAlly together pick the side. An ALLY range seen from the AI, or any
			// other range seen from the opponent, means the AI's own side; every other case means
			// the opponent's.
			var side = (range == AIScriptTokenArgType.ALLY || range == AIScriptTokenArgType.ALLY_FOLLOWER) == isAlly ? enemyAI.ALLY : enemyAI.OPPONENT;
			var cards = side.InPlayCards.Where(c => c.IsUnit).ToList();
			// The single best target wins; own-side harm is negative, so on the AI's side the
			// least harmful hit is picked.
			return cards.Count == 0 ? 0f : cards.Max(c => EvalDamageTo(c, damage, playPtn));
		}

		/// <summary>
		/// The expected value of damage dealt count times to random cards of a list.
		/// </summary>
		public float EvalRandomDamageMultiTimes(int damageAmount, int count, IList<int> playPtn, List<BattleCardBase> cards)
		{
			var units = cards.Where(c => c.IsUnit).ToList();
			if (units.Count == 0 || count <= 0)
			{
				return 0f;
			}
			float value = 0f;
			foreach (var card in units)
			{
				// Each unit takes count over units hits, rounded and at least 1, and its value is
				// scaled by min(count, units) over units. One hit among 4 units gives each a
				// quarter of its one-hit value, which is the average.
				int expectedHits = Mathf.RoundToInt((float)count / units.Count);
				value += EvalDamageTo(card, damageAmount * Mathf.Max(1, expectedHits), playPtn) / units.Count * Mathf.Min(count, units.Count);
			}
			return value;
		}

		/// <summary>
		/// On a virtual field: the expected value of random damage over the targets, and the
		/// targets most likely lost, which the threat evaluation treats as destroyed.
		/// </summary>
		public float EvalRandomDamageMultiTimesVirtualField(int damage, int count, List<AIVirtualCard> targets, ref List<int> worstBreakIndexes)
		{
			worstBreakIndexes = new List<int>();
			var alive = targets.Where(t => !t.IsDead && t.IsUnit).ToList();
			if (alive.Count == 0 || count <= 0)
			{
				return 0f;
			}
			float value = 0f;
			float share = (float)count / alive.Count;
			for (int i = 0; i < targets.Count; i++)
			{
				var target = targets[i];
				if (target.IsDead || !target.IsUnit)
				{
					continue;
				}
				// Every living target takes damage × count / alive, rounded: damage 2, count 3 and
				// two alive give 3 each.
				int expected = Mathf.RoundToInt(damage * share);
				if (target.SimulateDamageAmount(expected, true) >= target.life)
				{
					// Indices point into the full targets list, with dead and non-unit entries
					// included.
					worstBreakIndexes.Add(i);
					// Only targets expected to die add value: the opponent's add, the AI's
					// subtract.
					value += target.IsAlly ? -target.value : target.value;
				}
			}
			return value;
		}

		/// <summary>
		/// The value of damage to selectCount random cards of a list.
		/// </summary>
		public float EvalRandomMultiSelectDamage(List<BattleCardBase> cards, int selectCount, int damage, IList<int> playPtn)
		{
			var units = cards.Where(c => c.IsUnit).ToList();
			if (units.Count == 0)
			{
				return 0f;
			}
			float average = units.Average(c => EvalDamageTo(c, damage, playPtn));
			// The average value per unit times the hits that can land: 3 hits on 2 units count as
			// 2.
			return average * Mathf.Min(selectCount, units.Count);
		}

		/// <summary>
		/// Narrows a list of cards to a range of the script, seen from the side named; the life,
		/// attack and cost ranges keep cards above (INF) or below (SUP) the threshold.
		/// </summary>
		public void FilterTargetedCards(ref List<BattleCardBase> cards, AIScriptTokenArgType range, bool isAlly, int threshold = -1)
		{
			// isAlly sets the viewpoint: ALLY keeps cards on that side and OPPONENT the other
			// side. Comparisons are strict, so a card at the threshold is dropped; with the
			// default -1, LIFE_INF keeps every card with life 0 or more. A range not listed leaves
			// the list as it was.
			switch (range)
			{
			case AIScriptTokenArgType.ALLY:
				cards = cards.Where(c => IsAlly(c) == isAlly).ToList();
				break;
			case AIScriptTokenArgType.ALLY_FOLLOWER:
				cards = cards.Where(c => IsAlly(c) == isAlly && c.IsUnit).ToList();
				break;
			case AIScriptTokenArgType.OPPONENT:
				cards = cards.Where(c => IsAlly(c) != isAlly).ToList();
				break;
			case AIScriptTokenArgType.ENEMY_FOLLOWER:
				cards = cards.Where(c => IsAlly(c) != isAlly && c.IsUnit).ToList();
				break;
			case AIScriptTokenArgType.ENEMY_CLASS:
				cards = cards.Where(c => IsAlly(c) != isAlly && c.IsClass).ToList();
				break;
			case AIScriptTokenArgType.BOTH_FOLLOWER:
			case AIScriptTokenArgType.FOLLOWER:
				cards = cards.Where(c => c.IsUnit).ToList();
				break;
			case AIScriptTokenArgType.AMULET:
				cards = cards.Where(c => c.IsField).ToList();
				break;
			case AIScriptTokenArgType.FIELD:
				cards = cards.Where(c => c.IsField && !c.IsChantField).ToList();
				break;
			case AIScriptTokenArgType.CHANT_FIELD:
				cards = cards.Where(c => c.IsChantField).ToList();
				break;
			case AIScriptTokenArgType.DAMAGED_FOLLOWER:
				cards = cards.Where(c => c.IsUnit && c.Life < c.MaxLife).ToList();
				break;
			case AIScriptTokenArgType.EVOLVED_FOLLOWER:
				cards = cards.Where(c => c.IsUnit && c.IsEvolution).ToList();
				break;
			case AIScriptTokenArgType.LIFE_INF:
				cards = cards.Where(c => c.Life > threshold).ToList();
				break;
			case AIScriptTokenArgType.LIFE_SUP:
				cards = cards.Where(c => c.Life < threshold).ToList();
				break;
			case AIScriptTokenArgType.ATK_INF:
				cards = cards.Where(c => c.Atk > threshold).ToList();
				break;
			case AIScriptTokenArgType.ATK_SUP:
				cards = cards.Where(c => c.Atk < threshold).ToList();
				break;
			case AIScriptTokenArgType.COST_INF:
				cards = cards.Where(c => c.BaseParameter.Cost > threshold).ToList();
				break;
			case AIScriptTokenArgType.COST_SUP:
				cards = cards.Where(c => c.BaseParameter.Cost < threshold).ToList();
				break;
			}
		}

		public float EvalBanishCard(BattleCardBase card, bool isAlly, bool isSelf, IList<int> handList)
		{
			// Attack plus life, times the battle bonus rate, negative for the AI's own cards.
			float value = (card.Atk + card.Life) * GetBattleBonusRate(card, handList);
			return IsAlly(card) ? -value : value;
		}

		public bool IsBanishCard(BattleCardBase card)
		{
			return card.Skills != null && card.Skills.Any(s => IsBanishSkill(s));
		}

		public bool IsBanishSkill(SkillBase skill)
		{
			// Instances of Skill_banish count, subclasses included.
			return skill is Skill_banish;
		}

		#endregion

		#region Battle

		/// <summary>
		/// Whether the attacker may attack the target now, ward included.
		/// </summary>
		public bool IsAttackPossible(BattleCardBase attacker, BattleCardBase target, BattlePlayerBase opponent)
		{
			// The general attack rules come first, and ward can only narrow what they allow.
			if (!OperateMgr.CanAttack(attacker, target))
			{
				return false;
			}
			if (attacker.IsIgnoreGuard)
			{
				return true;
			}
			// A ward card the attacker cannot single out does not bind it. Otherwise, with any
			// ward card present, only a ward target may be attacked.
			bool hasGuard = opponent.InPlayCards.Any(c => c.IsGuard && !c.CantBeFocusedAttack(attacker));
			return !hasGuard || target.IsGuard;
		}

		public bool IsAbleEvoCard(BattleCardBase card)
		{
			if (card == null || !card.IsUnit || !card.IsOnField || card.IsEvolution)
			{
				return false;
			}
			// A NoNormalEvo tag blocks evolution before the side's own rule check.
			if (Tag_BanNormalEvo(card))
			{
				return false;
			}
			return card.SelfBattlePlayer.CanEvolution(card, false);
		}

		public int GetAttackSelfDamage(BattleCardBase attacker)
		{
			return (int)Sum(attacker, AIPlayTagType.AttackDamage, null);
		}

		public int GetEngagePreDamageOnVirtualField(AIVirtualCard attacker, AIVirtualCard target)
		{
			// The target is the tag owner, and the attacker is both the target and the clash
			// target, so this reads the defender's tags.
			return (int)EvaluateTag(null, AIPlayTagType.EngagePreDamage, target, attacker, attacker);
		}

		public bool IsDestroyAttackerAtTurnEndExist(BattlePlayerBase player)
		{
			// Only InPlayCards are checked.
			return player.InPlayCards.Any(c => IsEnabledTag(AIPlayTagType.DestroyAttackerAtTurnEnd, c, null, null));
		}

		/// <summary>
		/// Whether the AI means to destroy enemy tokens it makes appear in the simulation.
		/// </summary>
		public bool IsToBeKilled()
		{
			// Every level but WEAK.
			return _logicLv != AI_LOGIC_LV.WEAK;
		}

		public void ClassifyIntoOtherBattleBonusListsForAlly(BattlePlayerPair pair, out List<BattleCardBase> bonusCards, out List<BattleCardBase> rateCards)
		{
			Classify(pair.Self, out bonusCards, out rateCards);
		}

		public void ClassifyIntoOtherBattleBonusListsForEnemy(BattlePlayerPair pair, out List<BattleCardBase> bonusCards, out List<BattleCardBase> rateCards)
		{
			Classify(pair.Opponent, out bonusCards, out rateCards);
		}

		private void Classify(BattlePlayerBase player, out List<BattleCardBase> bonusCards, out List<BattleCardBase> rateCards)
		{
			// Cards holding a tag of the type, the leader included; conditions are checked only
			// when the registered handlers run.
			bonusCards = player.ClassAndInPlayCardList.Where(c => Tags(c, AIPlayTagType.MemberBattleBonus).Any()).ToList();
			rateCards = player.ClassAndInPlayCardList.Where(c => Tags(c, AIPlayTagType.MemberBattleBonusRate).Any()).ToList();
		}

		public void RegisterOnCalcBattleBonus(AIVirtualCard card, List<BattleCardBase> bonusCards)
		{
			foreach (var owner in bonusCards)
			{
				// A card never takes its own member bonus; each other owner adds one handler,
				// evaluated against the target when called.
				if (owner == card.originCard)
				{
					continue;
				}
				var tagOwner = owner;
				card.OnCalcBattleBonus += (tagTarget, playPtn) => Sum(tagOwner, AIPlayTagType.MemberBattleBonus, playPtn, tagTarget);
			}
		}

		public void RegisterOnCalcBattleBonusRate(AIVirtualCard card, List<BattleCardBase> rateCards)
		{
			foreach (var owner in rateCards)
			{
				if (owner == card.originCard)
				{
					continue;
				}
				var tagOwner = owner;
				card.OnCalcBattleBonusRate += (tagTarget, playPtn) =>
				{
					var tag = Enabled(tagOwner, AIPlayTagType.MemberBattleBonusRate, playPtn, tagTarget);
					// Only the owner's first holding rate tag counts, and 1 without one.
					return tag == null ? 1f : Arg(tag, tagOwner, playPtn, tagTarget, 0);
				};
			}
		}

		public bool IsHoldingOtherBattleBonusTagForOpponent(BattleCardBase card)
		{
			return Tags(card, AIPlayTagType.EnemyBattleBonus).Any();
		}

		public bool IsHoldingOtherBattleBonusRateTagForOpponent(BattleCardBase card)
		{
			return Tags(card, AIPlayTagType.EnemyBattleBonusRate).Any();
		}

		public float GetOtherBattleBonus(BattleCardBase tagOwner, BattleCardBase tagTarget, IList<int> playPtn)
		{
			// Bonuses add up all holding tags, while GetOtherBattleBonusRate uses the first
			// holding tag only.
			return Sum(tagOwner, AIPlayTagType.EnemyBattleBonus, playPtn, tagTarget);
		}

		public float GetOtherBattleBonusRate(BattleCardBase tagOwner, BattleCardBase tagTarget, IList<int> playPtn)
		{
			var tag = Enabled(tagOwner, AIPlayTagType.EnemyBattleBonusRate, playPtn, tagTarget);
			return tag == null ? 1f : Arg(tag, tagOwner, playPtn, tagTarget, 0);
		}

		/// <summary>
		/// A card of the play that deals damage to the AI's own side (DamageToAlly) hits the
		/// field's allies when it resolves.
		/// </summary>
		public void RegisterDamageToAllyToVirtualField(BattleCardBase card, AIVirtualField field, IList<int> playPtn)
		{
			var tag = Enabled(card, AIPlayTagType.DamageToAlly, playPtn);
			if (tag == null)
			{
				return;
			}
			// The first holding tag's first argument is dealt to every follower on the field's
			// ally side.
			int damage = (int)Arg(tag, card, playPtn, null, 0);
			field.ApplyAllDamageToVirtualField(field.allyCards.Where(c => c.IsUnit).ToList(), damage);
		}

		/// <summary>
		/// The last-word tokens of a virtual card appear on its field when it is destroyed.
		/// </summary>
		public void CreateAddLastwordTokenEvent(AIVirtualCard card)
		{
			// Token ids are chosen at registration, with conditions as they hold now, not when the
			// card dies.
			var ids = GetLastwordTokenIds(card.originCard);
			if (ids.Count == 0 || card.SelfField == null)
			{
				return;
			}
			// Every destruction summons each id in order.
			card.OnDestroy += isAfterLeaderAttack =>
			{
				foreach (int id in ids)
				{
					card.SelfField.summonTokenOnVirtualField(id, card, null);
				}
			};
		}

		/// <summary>
		/// A token card as a virtual card on a field, with the tags the summoning card gives it.
		/// </summary>
		public AIVirtualCard processToken(BattleCardBase token, AIVirtualField field, List<AIPlayTag> condList)
		{
			var card = new AIVirtualCard(token, false, field, this);
			// A token with IsQuick may make its full MaxAttackableCount attacks and hit the leader
			// at once; any other token starts with no attacks and may not attack the leader.
			card.attackableCount = token.IsQuick ? token.MaxAttackableCount : 0;
			card.isCantAttackClass = !token.IsQuick;
			if (condList != null)
			{
				// Tags from the summoning card are attached so that EvaluateTag sees them.
				card.AttachedTags.AddRange(condList);
			}
			return card;
		}

		public void UpdateTokenPool()
		{
			if (enemyAI != null && enemyAI.tokenManager != null)
			{
				enemyAI.tokenManager.UpdatePool();
			}
		}

		#endregion

		#region Skill targets

		/// <summary>
		/// The cards a card's play skill can choose on a board.
		/// </summary>
		public List<BattleCardBase> GetSelectSkillTargetCandidates(BattleCardBase card, BattlePlayerPair pair)
		{
			return SelectCandidates(card, pair, false);
		}

		public List<BattleCardBase> GetEvoSelectCandidates(BattleCardBase card, BattlePlayerPair pair)
		{
			return SelectCandidates(card, pair, true);
		}

		private List<BattleCardBase> SelectCandidates(BattleCardBase card, BattlePlayerPair pair, bool isEvolution)
		{
			var result = new List<BattleCardBase>();
			// Selectable cards are read through a read-only view of the board.
			var infoPair = new BattlePlayerReadOnlyInfoPair(pair.Self, pair.Opponent);
			foreach (var skill in OperateMgr.GetSelectTypeSkill(card, isEvolution))
			{
				foreach (var target in skill.GetSelectableCards(infoPair, new SkillConditionCheckerOption()))
				{
					var battleCard = target as BattleCardBase;
					// Entries that are not BattleCardBase are dropped, and duplicates are kept
					// once, in the order first seen.
					if (battleCard != null && !result.Contains(battleCard))
					{
						result.Add(battleCard);
					}
				}
			}
			// IgnoreTarget and Target tags then narrow the union.
			return FilteredCards(result, card).ToList();
		}

		/// <summary>
		/// Candidates less those the card's tags rule out; the targets its tags name when any of
		/// them is among the candidates.
		/// </summary>
		public IEnumerable<BattleCardBase> FilteredCards(IEnumerable<BattleCardBase> candidates, BattleCardBase card)
		{
			var list = candidates.ToList();
			// Ignored cards are removed first, so a Target tag can only pick among those left.
			Tag_IgnoreTarget(card, ref list);
			IEnumerable<BattleCardBase> specified = list;
			Tag_SpecifyTarget(card, ref specified);
			return specified;
		}

		public bool IsOnlyIgnoreTargetExists(BattleCardBase card, IList<int> handList)
		{
			// False without an AI or without IgnoreTarget tags.
			if (enemyAI == null || !Tags(card, AIPlayTagType.IgnoreTarget).Any())
			{
				return false;
			}
			var pair = new BattlePlayerPair(enemyAI.ALLY, enemyAI.OPPONENT);
			// Works on the live board of the AI, not on a simulated one.
			var all = OperateMgr.GetSelectTypeSkill(card, false).SelectMany(s => s.GetSelectableCards(new BattlePlayerReadOnlyInfoPair(pair.Self, pair.Opponent), new SkillConditionCheckerOption())).OfType<BattleCardBase>().ToList();
			if (all.Count == 0)
			{
				return false;
			}
			var rest = all.ToList();
			Tag_IgnoreTarget(card, ref rest);
			// True only when there were candidates and every one was ignored.
			return rest.Count == 0;
		}

		#endregion

		#region Tag_ queries

		/// <summary>
		/// Each of these one-line queries asks whether any tag of its type holds for the card with
		/// no target; those taking playPtn pass it to the conditions.
		/// </summary>
		public bool Tag_MulliganKeep(BattleCardBase card) { return IsEnabledTag(AIPlayTagType.MulliganKeep, card, null, null); }

		public bool Tag_MulliganChange(BattleCardBase card) { return IsEnabledTag(AIPlayTagType.MulliganChange, card, null, null); }

		public bool Tag_BanNormalEvo(BattleCardBase card) { return IsEnabledTag(AIPlayTagType.NoNormalEvo, card, null, null); }

		public bool Tag_BreakLast(BattleCardBase card) { return IsEnabledTag(AIPlayTagType.BreakLast, card, null, null); }

		public bool Tag_BreakBeforePlay(BattleCardBase card) { return IsEnabledTag(AIPlayTagType.BreakBeforePlay, card, null, null); }

		public bool Tag_Syncro(BattleCardBase card) { return IsEnabledTag(AIPlayTagType.MemberPlayBonus, card, null, null); }

		public bool Tag_PlaySkipEnemy(BattleCardBase card) { return IsEnabledTag(AIPlayTagType.PlaySkipEnemy, card, null, null); }

		public bool Tag_DoNotAttack(BattleCardBase card, IList<int> playPtn) { return IsEnabledTag(AIPlayTagType.DoNotAttack, card, null, playPtn); }

		public bool Tag_BreakRandomSelect(BattleCardBase card, IList<int> playPtn) { return IsEnabledTag(AIPlayTagType.BreakRandomSelect, card, null, playPtn); }

		/// <summary>
		/// These two sum arguments instead of testing whether a tag holds.
		/// </summary>
		public float Tag_GetBounceBonus(BattleCardBase card) { return Sum(card, AIPlayTagType.BounceBonus, null); }

		public float Tag_GetSneakCancelPenalty(BattleCardBase card) { return Sum(card, AIPlayTagType.SneakCancelPenalty, null); }

		/// <summary>
		/// PlaySkipWithEvo is checked first and sets isWithEvo; otherwise isWithEvo is left as it
		/// was.
		/// </summary>
		public bool Tag_PlaySkip(BattleCardBase card, IList<int> playPtn, ref bool isWithEvo)
		{
			if (IsEnabledTag(AIPlayTagType.PlaySkipWithEvo, card, null, playPtn))
			{
				isWithEvo = true;
				return true;
			}
			return IsEnabledTag(AIPlayTagType.PlaySkip, card, null, playPtn);
		}

		/// <summary>
		/// The ref value is written only when a tag holds. The same is true of EvalSimulation,
		/// SortBySimulation, ImmediateEvo, EvoSpaceRequired, ForceTargetEvo, BanishLossLimit and
		/// the float OneCostKeep.
		/// </summary>
		public bool Tag_TurnStartAttack(BattleCardBase card, ref float priority)
		{
			var tag = Enabled(card, AIPlayTagType.TurnStartAttack, null);
			if (tag == null)
			{
				return false;
			}
			priority = Arg(tag, card, null, null, 0);
			return true;
		}

		public bool Tag_CandidateSkip(BattleCardBase card, ref BattleCardBase skillTarget)
		{
			// skillTarget is passed as the condition target and never written back.
			return IsEnabledTag(AIPlayTagType.CandidateSkip, card, skillTarget, null);
		}

		public bool Tag_EvalSimulation(BattleCardBase card, ref int arg, IList<int> playPtn)
		{
			var tag = Enabled(card, AIPlayTagType.EvalSimulation, playPtn);
			if (tag == null)
			{
				return false;
			}
			arg = (int)Arg(tag, card, playPtn, null, 0);
			return true;
		}

		public bool Tag_SortBySimulation(BattleCardBase card, IList<int> playPtn, ref AIScriptTokenArgType argType)
		{
			var tag = Enabled(card, AIPlayTagType.SortBySimulation, playPtn);
			if (tag == null)
			{
				return false;
			}
			// The argument is truncated to an int and read as a script token type.
			argType = (AIScriptTokenArgType)(int)Arg(tag, card, playPtn, null, 0);
			return true;
		}

		public bool Tag_ImmediateEvo(BattleCardBase card, ref float quality)
		{
			var tag = Enabled(card, AIPlayTagType.FastEvo, null);
			if (tag == null)
			{
				return false;
			}
			quality = Arg(tag, card, null, null, 0);
			return true;
		}

		public bool Tag_EvoSpaceRequired(BattleCardBase card, ref int space)
		{
			var tag = Enabled(card, AIPlayTagType.EvoSpaceRequired, null);
			if (tag == null)
			{
				return false;
			}
			space = (int)Arg(tag, card, null, null, 0);
			return true;
		}

		public bool Tag_ForceTargetEvo(BattleCardBase card, ref int targetID)
		{
			var tag = Enabled(card, AIPlayTagType.ForceTargetEvo, null);
			if (tag == null)
			{
				return false;
			}
			// The first argument is read as an ID with EvalID, not evaluated as an expression.
			targetID = tag.EvalID(0);
			return true;
		}

		public bool Tag_IsBanishLossLimit(BattleCardBase card, ref float threshold)
		{
			var tag = Enabled(card, AIPlayTagType.BanishLossLimit, null);
			if (tag == null)
			{
				return false;
			}
			threshold = Arg(tag, card, null, null, 0);
			return true;
		}

		public bool Tag_OneCostKeep(BattleCardBase card, IList<int> handList, ref float value)
		{
			var tag = Enabled(card, AIPlayTagType.OneCostKeep, handList);
			if (tag == null)
			{
				return false;
			}
			value = Arg(tag, card, handList, null, 0);
			return true;
		}

		public bool Tag_OneCostKeep(BattleCardBase card, IList<int> handList, ref int value)
		{
			float result = 0f;
			// Unlike the float form, value is always written: 0 when no tag holds, otherwise the
			// argument truncated, so 1.7 gives 1.
			bool has = Tag_OneCostKeep(card, handList, ref result);
			value = (int)result;
			return has;
		}

		public void Tag_AddBaseStats(BattleCardBase card, IList<int> playPtn, out int addAtk, out int addLife)
		{
			addAtk = 0;
			addLife = 0;
			// Every holding tag adds its first argument to attack and its second to life.
			foreach (var tag in Tags(card, AIPlayTagType.AddBaseStats))
			{
				if (tag.CheckCondition(_parser, card, playPtn, this, null))
				{
					addAtk += (int)Arg(tag, card, playPtn, null, 0);
					addLife += (int)Arg(tag, card, playPtn, null, 1);
				}
			}
		}

		/// <summary>
		/// The cards in play whose PlayptnBaseStatsRate tags hold for a played card raise its
		/// attack and life by those rates of its base stats (the played cards are the
		/// simulation's copies).
		/// </summary>
		public void Tag_PlayptnBaseStatsRate(IList<BattleCardBase> inPlay, IList<BattleCardBase> played, IList<int> playPtn)
		{
			if (played == null)
			{
				return;
			}
			foreach (var owner in inPlay)
			{
				foreach (var card in played.Where(c => c.IsUnit))
				{
					var tag = Enabled(owner, AIPlayTagType.PlayptnBaseStatsRate, playPtn, card);
					if (tag == null)
					{
						continue;
					}
					// With one argument the same rate serves attack and life; with two, they are
					// separate.
					float atkRate = Arg(tag, owner, playPtn, card, 0);
					float lifeRate = tag.ArgCount > 1 ? Arg(tag, owner, playPtn, card, 1) : atkRate;
					// Rates apply to base stats and are floored: base 3/4 at 0.5 adds 1/2. Each
					// owner in play adds its own buff.
					int addAtk = (int)Math.Floor(card.BaseParameter.Atk * atkRate);
					int addLife = (int)Math.Floor(card.BaseParameter.Life * lifeRate);
					if (addAtk != 0 || addLife != 0)
					{
						// A buff is added only when it changes something, and the played cards are
						// changed in place.
						card.AddBuff(addAtk, addLife);
					}
				}
			}
		}

		/// <summary>
		/// Damage the AI can be sure to deal to the opponent's leader next turn from its hand
		/// (SetFutureLethal tags).
		/// </summary>
		public int Tag_SetFutureLethal(IList<IAICard> handCards)
		{
			int damage = 0;
			foreach (var card in handCards)
			{
				// Each hand card's SetFutureLethal tags are evaluated with no pattern or target,
				// and each sum is truncated before it is added.
				damage += (int)EvaluateTag(null, AIPlayTagType.SetFutureLethal, card, null, null);
			}
			return damage;
		}

		public void Tag_IgnoreTarget(BattleCardBase card, ref List<BattleCardBase> candidates)
		{
			var tags = Tags(card, AIPlayTagType.IgnoreTarget).ToList();
			if (tags.Count == 0)
			{
				return;
			}
			// A candidate is removed when any IgnoreTarget tag's condition holds with it as the
			// target.
			candidates = candidates.Where(target => !tags.Any(t => t.CheckCondition(_parser, card, null, this, target))).ToList();
		}

		public bool Tag_IgnoreTarget(BattleCardBase card, ref IEnumerable<BattleCardBase> candidates)
		{
			var list = candidates.ToList();
			int before = list.Count;
			Tag_IgnoreTarget(card, ref list);
			candidates = list;
			// True when at least one candidate was removed.
			return list.Count != before;
		}

		public void Tag_SpecifyTarget(BattleCardBase card, ref IEnumerable<BattleCardBase> candidates)
		{
			foreach (var tag in Tags(card, AIPlayTagType.Target))
			{
				if (!tag.CheckCondition(_parser, card, null, this, null))
				{
					continue;
				}
				// The first holding tag that names at least one candidate replaces the list. A tag
				// naming none is passed over, and with no such tag the list stays as it was.
				var specified = _tagParser.ParseSpecifiedCards(card, tag, this, _parser, candidates).ToList();
				if (specified.Count > 0)
				{
					candidates = specified;
					return;
				}
			}
		}

		public ChoiceAndRandomParam Tag_ChoiceAndRandom(BattleCardBase card, IList<int> playPtn)
		{
			var tag = Enabled(card, AIPlayTagType.ChoiceAndRandom, playPtn);
			// Null when no tag holds.
			return tag == null ? null : _tagParser.GetChoiceAndRandomParam(tag, _parser, card, playPtn, this);
		}

		public bool Tag_CantBeAttacked(IAICard card, IAICard attacker, IList<int> playPtn)
		{
			// Blocked when the tags' argument sum is not zero, or when a tag with no arguments has
			// its condition hold.
			return EvaluateTag(playPtn, AIPlayTagType.CantBeAttacked, card, attacker, attacker) != 0f
				|| (card.BaseCard != null && Tags(card.BaseCard, AIPlayTagType.CantBeAttacked).Any(t => t.ArgCount == 0 && t.CheckCondition(playPtn, this, card, attacker, attacker)));
		}

		public void Tag_AttackableClass(AIVirtualField field, IList<int> playPtn)
		{
			foreach (var card in field.AttackerSequence)
			{
				// Lifts the no-leader-attack flag of living attackers whose AttackableClass sum is
				// not zero; this never sets the flag.
				if (card.isCantAttackClass && !card.IsDead && EvaluateTag(playPtn, AIPlayTagType.AttackableClass, card, null, null) != 0f)
				{
					card.isCantAttackClass = false;
				}
			}
		}

		public bool Tag_EngagePreSelfBuff(IAICard attacker, IAICard target, ref int atkIncrease, ref int lifeIncrease, ref bool isPermanent)
		{
			if (attacker == null || attacker.BaseCard == null)
			{
				return false;
			}
			foreach (var tag in Tags(attacker.BaseCard, AIPlayTagType.EngagePreSelfBuff))
			{
				if (tag.CheckCondition(null, this, attacker, target, target))
				{
					atkIncrease = (int)tag.EvaluateArgument(null, this, attacker, target, target, 0);
					lifeIncrease = (int)tag.EvaluateArgument(null, this, attacker, target, target, 1);
					// Only the first holding tag applies, and the ref values are written only
					// then; the third argument marks the buff permanent when it equals PERM.
					isPermanent = (AIScriptTokenArgType)(int)tag.EvaluateArgument(null, this, attacker, target, target, 2) == AIScriptTokenArgType.PERM;
					return true;
				}
			}
			return false;
		}

		public void Tag_ClashBuff(AIVirtualCard card, AIVirtualCard target, IList<int> playPtn)
		{
			foreach (var tag in Tags(card.originCard, AIPlayTagType.ClashBuff))
			{
				if (tag.CheckCondition(_parser, card, playPtn, this, target, target))
				{
					// Every holding tag adds attack, and adds the same life to both life and max
					// life, so the gain is not capped by the old max.
					card.attack += (int)tag.EvalArg(_parser, card, playPtn, this, target, target, 0);
					int life = (int)tag.EvalArg(_parser, card, playPtn, this, target, target, 1);
					card.life += life;
					card.maxLife += life;
				}
			}
		}

		/// <summary>
		/// Clash skills: damage dealt to the clash target before the exchange.
		/// </summary>
		public void tag_ClashSkill(AIVirtualCard card, AIVirtualCard target, IList<int> playPtn)
		{
			foreach (var tag in Tags(card.originCard, AIPlayTagType.ClashSkill))
			{
				if (tag.CheckCondition(_parser, card, playPtn, this, target, target))
				{
					// Each holding tag's first argument is dealt as damage to the target before
					// the exchange.
					target.AddDamage((int)tag.EvalArg(_parser, card, playPtn, this, target, target, 0), true);
				}
			}
		}

		public float Tag_EvalTurnEndRandomDamage(BattleCardBase card, ref List<AIVirtualCard> enemyRemains)
		{
			var tag = Enabled(card, AIPlayTagType.TurnEndRandomDamage, null);
			if (tag == null || enemyRemains.Count == 0)
			{
				return 0f;
			}
			int damage = (int)Arg(tag, card, null, null, 0);
			// One hit of the tag's damage to a random remaining enemy: the value of the enemies it
			// would kill, divided by the number remaining. With 3 remaining and one killable worth
			// 6, the result is 2.
			var killed = enemyRemains.Where(e => e.SimulateDamageAmount(damage, true) >= e.life).ToList();
			return killed.Sum(e => e.value) / enemyRemains.Count;
		}

		/// <summary>
		/// Damage the opponent's cards deal before the AI's followers engage (EngagePreDamage
		/// tags of the opponent's cards).
		/// </summary>
		public int Tag_EngagePreDamage()
		{
			if (enemyAI == null)
			{
				return 0;
			}
			// The opponent's leader and cards in play count, and each card's sum is truncated
			// before it is added.
			return enemyAI.OPPONENT.ClassAndInPlayCardList.Sum(c => (int)Sum(c, AIPlayTagType.EngagePreDamage, null));
		}

		public int Tag_EngagePreDebuff()
		{
			if (enemyAI == null)
			{
				return 0;
			}
			// Same sources and truncation as Tag_EngagePreDamage, for EngagePreDebuff tags.
			return enemyAI.OPPONENT.ClassAndInPlayCardList.Sum(c => (int)Sum(c, AIPlayTagType.EngagePreDebuff, null));
		}

		#endregion
	}
}
