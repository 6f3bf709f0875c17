/*
 * Reads AIPlayTag arguments for the AI scripts and turns them into target lists, play bonuses,
 * discard counts and virtual-field skill objects. Each argument is evaluated through tag.EvalArg
 * with the parser, the owning card and the param query. The float result is then cast to an int,
 * an AIScriptTokenArgType or a count, so fractional values are truncated. Argument positions are
 * fixed per method: index 0 holds a card ID or a type or timing selector, and later indices carry
 * targets, amounts or bonuses. ChoiceAndRandomParam and EventBuffParam are read-only holders for
 * such argument sets.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Wizard
{
    public class AIComplicatedTagParser
    {
        // セレクトスキル可能な対象のテスト
        public IEnumerable<BattleCardBase> ParseSpecifiedCards(BattleCardBase tagOwner, AIPlayTag tag, AIParamQuery query, AIScriptParser parser, IEnumerable<BattleCardBase> candidates)
        {
            // A nonzero EvalID(0) means the tag names a specific base card ID, which takes
            // priority over reading argument 0 as a selector type.
            int idTemp	 	 			  	  = tag.EvalID(0);
            IEnumerable<BattleCardBase> ret = new List<BattleCardBase>();

            // カードIDが直接指定されていたら、それが選択可能かを調べる
            if (idTemp != 0) {
                // If no candidate has that ID, the error is logged and the empty list is returned;
                // otherwise the result is a deferred Where query over candidates, evaluated only
                // when the caller enumerates it.
                bool anyTarget = candidates.Any (card => card.BaseParameter.BaseCardId == idTemp);
                if (anyTarget) {
                    ret = candidates.Where(card => card.BaseParameter.BaseCardId == idTemp);
                } else {
                    query.enemyAI.AILog( "Error!!", "選択不可のユニットがターゲットとして指定されています", Cute.DebugManager.LOG_LEVEL.HIGH );
                }
            	return ret;
			}

            // 引数での指定で絞る
			AIScriptTokenArgType selectKindType = (AIScriptTokenArgType)(int)tag.EvalArg(parser, tagOwner, null, query, tagOwner , 0);
            switch (selectKindType) {
            case AIScriptTokenArgType.ALLY_CLASS:
                // The class card is matched by reference among the candidates; if it is not among
                // them, the error is logged and the empty list is kept.
                if (candidates.Any (card => card == query.enemyAI.ALLY.Class)) {
                    ret = candidates.Where(card => card == query.enemyAI.ALLY.Class);
                } else {
                    query.enemyAI.AILog( "Error!!", "選択不可のユニットがターゲットとして指定されています", Cute.DebugManager.LOG_LEVEL.HIGH );
                }
                break;
            case AIScriptTokenArgType.ENEMY_CLASS:
                if (candidates.Any (card => card == query.enemyAI.OPPONENT.Class)) {
                    ret = candidates.Where(card => card == query.enemyAI.OPPONENT.Class);
                } else {
                    query.enemyAI.AILog( "Error!!", "選択不可のユニットがターゲットとして指定されています", Cute.DebugManager.LOG_LEVEL.HIGH );
                }
                break;
            default:
                break;
            }

            return ret;
        }

        // 特定の対象へのプレイの評価を行う
        public float EvalAllyPlayBonus(BattleCardBase tagOwner, BattleCardBase tagTarget, IList<int> playPtn, AIPlayTag tag, AIParamQuery query, AIScriptParser parser)
        {
            float ret 		= 0.0f;
            bool isTarget 	= false;
            // Exactly two arguments are expected: argument 0 picks the target and argument 1 is
            // the bonus. Any other count yields 0 without evaluating either argument.
            if (tag.ArgCount != 2) {
                return 0.0f;
            }

            // カードIDが直接指定されていたら、それをチェック
            int idTemp = tag.EvalID(0);
            // A direct card ID wins over the type selector; with an ID set, only a target with
            // that base card ID matches.
            if (idTemp != 0) {
                if (tagTarget.BaseParameter.BaseCardId == idTemp) { isTarget = true; }
            } else {
                AIScriptTokenArgType targetType = (AIScriptTokenArgType)(int)tag.EvalArg(parser, tagOwner, playPtn, query, tagTarget , 0);
                switch (targetType) {
                // Example: a tag of (UNIT, 3) adds 3 for a unit target and 0 for a spell; selector
                // types not listed here leave isTarget false.
                case AIScriptTokenArgType.ALL:              isTarget = true;                                break;
                case AIScriptTokenArgType.UNIT:             isTarget = tagTarget.IsUnit;                    break;
                case AIScriptTokenArgType.SPELL:            isTarget = tagTarget.IsSpell;                   break;
                case AIScriptTokenArgType.ALL_SPELLBOOST:   isTarget = tagTarget.HasSpellCharge;            break;
                case AIScriptTokenArgType.FIELD:            isTarget = tagTarget.IsField;                   break;
                case AIScriptTokenArgType.CHANT_FIELD:      isTarget = tagTarget.IsChantField;              break;
                case AIScriptTokenArgType.LEGION:           isTarget = (tagTarget.Tribe == CardBasePrm.TribeType.LEGION);           break;
                case AIScriptTokenArgType.LORD:             isTarget = (tagTarget.Tribe == CardBasePrm.TribeType.LORD);             break;
                case AIScriptTokenArgType.WHITE_RITUAL:     isTarget = (tagTarget.Tribe == CardBasePrm.TribeType.WHITE_RITUAL);     break;
                // ROYAL_FOLLOWER and DRAGON_FOLLOWER require both a unit and the matching clan, so
                // a spell of that clan does not match.
                case AIScriptTokenArgType.ROYAL_FOLLOWER:   isTarget = (tagTarget.IsUnit && tagTarget.Clan == CardBasePrm.ClanType.ROYAL); break;
                case AIScriptTokenArgType.DRAGON_FOLLOWER:  isTarget = (tagTarget.IsUnit && tagTarget.Clan == CardBasePrm.ClanType.DRAGON); break;
                default:
                    break;
                }
            }
            if (isTarget) {
                // The bonus argument is evaluated only for a matching target, and that target and
                // playPtn are passed in, so its value may depend on them.
                ret += tag.EvalArg(parser, tagOwner, playPtn, query, tagTarget, 1); 
            }

            return ret;
        }

        // 特定の対象へのプレイの評価を行う
        public float EvalEnemyPlayBonus(BattleCardBase tagOwner, BattleCardBase tagTarget, IList<int> playPtn, AIPlayTag tag, AIParamQuery query, AIScriptParser parser)
        {
            // Unlike the ally version, the argument count is not checked here, and only the UNIT,
            // SPELL and FIELD selectors are recognised.
            float ret 		= 0.0f;
            bool isTarget 	= false;

            // カードIDが直接指定されていたら、それをチェック
            int idTemp = tag.EvalID(0);
            if (idTemp != 0) {
                if (tagTarget.BaseParameter.BaseCardId == idTemp) { isTarget = true; }
            } else {
                AIScriptTokenArgType targetType = (AIScriptTokenArgType)(int)tag.EvalArg(parser, tagOwner, playPtn, query, tagTarget , 0);
                switch (targetType) {
                case AIScriptTokenArgType.UNIT:    isTarget = tagTarget.IsUnit;                     break;
                case AIScriptTokenArgType.SPELL:   isTarget = tagTarget.IsSpell;                    break;
                // For this check FIELD matches both IsField and IsChantField cards, whereas the
                // ally version splits them into FIELD and CHANT_FIELD.
                case AIScriptTokenArgType.FIELD:   isTarget = (tagTarget.IsField || tagTarget.IsChantField);        break;
                default:
                    break;
                }
            }
            if (isTarget) {
                ret += tag.EvalArg(parser, tagOwner, playPtn, query, tagTarget , 1); 
            }

            return ret;
        }

        // 捨てタグ取得
        public int GetDiscardCount(BattleCardBase tagOwner, AIPlayTag discardTag, List<AIScriptTokenArgType> timingsRequired, AIParamQuery query, AIScriptParser parser)
        {
            int discargeTimingArgIndex 	    = 0;
            int discardCountArgIndex        = 1;
            int 	ret	   				    = 0;
            // Any tag that is not a Discard tag yields 0 before its arguments are evaluated.
            if (discardTag.Type != AIPlayTagType.Discard) {
                return 0;
            }
            AIScriptTokenArgType timing 	= (AIScriptTokenArgType)(int)discardTag.EvalArg(parser, tagOwner, null, query, tagOwner , discargeTimingArgIndex);

            // 捨てのタイミング合ってるかどうか
            if (timingsRequired.Any(arg => (int) arg == (int)timing)) {
                ret	= (int)discardTag.EvalArg(parser, tagOwner, null, query, tagOwner , discardCountArgIndex);
                return ret;
            }
            return 0;
        }

        // 破壊スキルの作成
        public AISkillBase CreateAIBreakDestroySkillOnVirtualField(AIVirtualCard baseCard, AIPlayTag tag, AIScriptParser parser, BattleCardBase tagOwner, AIParamQuery query)
        {
		    int timingArgIndex				= 0;
		    int targetArgIndex				= 1;
            // Timing and target come from arguments 0 and 1 and are handed, together with the
            // virtual card, to the new skill object.
            AIScriptTokenArgType timing 	= (AIScriptTokenArgType)(int)GetAIScriptTokenArgValueWithIndexDesignation(tag, timingArgIndex, parser, tagOwner, query);
            AIScriptTokenArgType target = (AIScriptTokenArgType)(int)GetAIScriptTokenArgValueWithIndexDesignation(tag, targetArgIndex, parser, tagOwner, query);

            return new AIBreakDestroySkill(timing, baseCard, target);
        }

        // ダメージスキルの作成
        public AISkillBase CreateAIBreakDamageSkillOnVirtualField(AIVirtualCard baseCard, AIPlayTag tag, AIScriptParser parser, BattleCardBase tagOwner, AIParamQuery query)
        {
		    int timingArgIndex		= 0;
		    int targetArgIndex		= 1;
		    int damageArgIndex		= 2;
            AIScriptTokenArgType timing = (AIScriptTokenArgType)(int)GetAIScriptTokenArgValueWithIndexDesignation(tag, timingArgIndex, parser, tagOwner, query);
            AIScriptTokenArgType target = (AIScriptTokenArgType)(int)GetAIScriptTokenArgValueWithIndexDesignation(tag, targetArgIndex, parser, tagOwner, query);
            // The damage in argument 2 is truncated to int before the skill is built.
            int damage                  = (int)GetAIScriptTokenArgValueWithIndexDesignation(tag, damageArgIndex, parser, tagOwner, query);
            return new AIBreakDamageSkill(timing, baseCard, target, damage);
        }

        // 破壊スキルの作成
        public AISkillBase CreateAITurnEndDestroySkillOnVirtualField(AIVirtualCard baseCard, AIPlayTag tag, AIScriptParser parser, BattleCardBase tagOwner, AIParamQuery query)
        {
		    int timingArgIndex				= 0;
		    int targetArgIndex				= 1;
            AIScriptTokenArgType timing 	= (AIScriptTokenArgType)(int)GetAIScriptTokenArgValueWithIndexDesignation(tag, timingArgIndex, parser, tagOwner, query);
            AIScriptTokenArgType target = (AIScriptTokenArgType)(int)GetAIScriptTokenArgValueWithIndexDesignation(tag, targetArgIndex, parser, tagOwner, query);

            return new AITurnEndDestroySkill(timing, baseCard, target);
        }

        // 消滅スキルの作成
        public AISkillBase CreateAITurnEndBanishSkillOnVirtualField(AIVirtualCard baseCard, AIPlayTag tag, AIScriptParser parser, BattleCardBase tagOwner, AIParamQuery query)
        {
		    int timingArgIndex				= 0;
		    int targetArgIndex				= 1;
            AIScriptTokenArgType timing 	= (AIScriptTokenArgType)(int)GetAIScriptTokenArgValueWithIndexDesignation(tag, timingArgIndex, parser, tagOwner, query);
            AIScriptTokenArgType target 	= (AIScriptTokenArgType)(int)GetAIScriptTokenArgValueWithIndexDesignation(tag, targetArgIndex, parser, tagOwner, query);

            return new AITurnEndBanishSkill(timing, baseCard, target);
        }

        // ダメージスキルの作成
        public AISkillBase CreateAITurnEndDamageSkillOnVirtualField(AIVirtualCard baseCard, AIPlayTag tag, AIScriptParser parser, BattleCardBase tagOwner, AIParamQuery query)
        {
		    int timingArgIndex				= 0;
		    int targetArgIndex				= 1;
		    int damageArgIndex				= 2;
		    int hpRequireArgIndex			= 3;
            AIScriptTokenArgType timing 	= (AIScriptTokenArgType)(int)GetAIScriptTokenArgValueWithIndexDesignation(tag, timingArgIndex, parser, tagOwner, query);
            AIScriptTokenArgType target 	= (AIScriptTokenArgType)(int)GetAIScriptTokenArgValueWithIndexDesignation(tag, targetArgIndex, parser, tagOwner, query);
            int damage                  = (int)GetAIScriptTokenArgValueWithIndexDesignation(tag, damageArgIndex, parser, tagOwner, query);
            // Argument 3 is read as the HP requirement and truncated in the same way as the
            // damage, then passed alongside it.
            int hpRequire               = (int)GetAIScriptTokenArgValueWithIndexDesignation(tag, hpRequireArgIndex, parser, tagOwner, query);

            return new AITurnEndDamageSkill(timing, baseCard, target, damage, hpRequire);
        }

        // 回復スキルの作成
        public AISkillBase CreateAITurnEndHealSkillOnVirtualField(AIVirtualCard baseCard, AIPlayTag tag, AIScriptParser parser, BattleCardBase tagOwner, AIParamQuery query)
        {
		    int timingArgIndex				= 0;
		    int targetArgIndex				= 1;
		    int healArgIndex				= 2;

            AIScriptTokenArgType timing 	= (AIScriptTokenArgType)(int)GetAIScriptTokenArgValueWithIndexDesignation(tag, timingArgIndex, parser, tagOwner, query);
            AIScriptTokenArgType target 	= (AIScriptTokenArgType)(int)GetAIScriptTokenArgValueWithIndexDesignation(tag, targetArgIndex, parser, tagOwner, query);
            // The heal amount comes from argument 2 and is truncated to int.
            int heal                  		= (int)GetAIScriptTokenArgValueWithIndexDesignation(tag, healArgIndex, parser, tagOwner, query);

            return new AITurnEndHealSkill(timing, baseCard, target, heal);
        }

        // 引数検索
        public float GetAIScriptTokenArgValueWithIndexDesignation(AIPlayTag tag, int argIndex, AIScriptParser parser, BattleCardBase tagOwner, AIParamQuery query)
        {
			// Evaluates with no play pattern and with tagOwner as the target, so arguments read
			// through here cannot depend on a separately chosen target.
			return tag.EvalArg(parser, tagOwner, null, query, tagOwner , argIndex);
        }

        // 複数ブラン読み取り
        public ChoiceAndRandomParam GetChoiceAndRandomParam(AIPlayTag choiceAndRandomTag, AIScriptParser parser, BattleCardBase card, IList<int> playPtn, AIParamQuery query)
        {
            // A new ChoiceAndRandomParam is built on each call, and all four of its arguments are
            // evaluated at construction.
            return new ChoiceAndRandomParam(choiceAndRandomTag, parser, card, playPtn, query);
        }
    }

    // ランダムとチョイスの行動パラメータ
    public class ChoiceAndRandomParam
    {
        public ChoiceAndRandomParam(AIPlayTag choiceAndRandomTag, AIScriptParser parser, BattleCardBase card, IList<int> playPtn, AIParamQuery query)
        {
            // Arguments 0 to 3 are, in order, the select skill, the select target range, the
            // random skill and the random target range, each evaluated with a null target.
            SelectSkill             =   (AIScriptTokenArgType)(int)choiceAndRandomTag.EvalArg(parser, card, playPtn, query, null , 0);
            SelectTargetRange     =   (AIScriptTokenArgType)(int)choiceAndRandomTag.EvalArg(parser, card , playPtn, query, null , 1);		
            RandomSkill           =   (AIScriptTokenArgType)(int)choiceAndRandomTag.EvalArg(parser, card , playPtn, query, null , 2);			
            RandomTargetRange     =   (AIScriptTokenArgType)(int)choiceAndRandomTag.EvalArg(parser, card , playPtn, query, null , 3);	
        }

        public AIScriptTokenArgType SelectSkill {
            get; private set;
        }
        public AIScriptTokenArgType SelectTargetRange {
            get; private set;
        }
        public AIScriptTokenArgType RandomSkill {
            get; private set;
        }
        public AIScriptTokenArgType RandomTargetRange {
            get; private set;
        }
    }

    /// <summary>
    /// Holder for a buff event: target and timing selectors plus attack and life amounts, all set
    /// only through the constructor.
    /// </summary>
    public class EventBuffParam
    {
        public EventBuffParam(AIScriptTokenArgType target, AIScriptTokenArgType timming, int atkBuff, int lifeBuff)
        {
            Target = target;
            Timming = timming;
            AtkBuff = atkBuff;
            LifeBuff = lifeBuff;
        }

        public AIScriptTokenArgType Target
        {
            get; private set;
        }
        public AIScriptTokenArgType Timming
        {
            get; private set;
        }
        public int AtkBuff
        {
            get; private set;
        }
        public int LifeBuff
        {
            get; private set;
        }
    }
}
