/*
 * Holds one AI play tag loaded from an AIPlayTagAsset. InitFromTextAsset turns the type word into
 * an AIPlayTagType and parses the argument and condition strings into expression objects. The
 * condition and evaluation methods then pass their card and play-pattern inputs to those
 * expressions, with overloads for IAICard, BattleCardBase and AIVirtualCard. InitFromTextAsset
 * must succeed before any other member is used, because the expression fields start out null.
 */
using System;
using System.Collections.Generic;
using Wizard.Battle;
using Wizard.Battle.Force;
using Wizard.Net;

namespace Wizard
{
    public class AIPlayTag
    {
        string arg;
        string condition;
        int emoteKey = -1;

        public AIPlayTagType Type { get; private set; }

        public string Arg
        {
            get { return arg; }
        }

        public string Condition
        {
            get { return condition; }
        }

        AIScriptArgumentExpressions argExpr;

        public AIScriptArgumentExpressions ArgumentExpressions { get { return argExpr; } }

        AIConditionExpressions condExpr;

        public bool InitFromTextAsset(AIPlayTagAsset asset)
        {
            // An unknown type word yields None, and the method returns false before arg, condition
            // or the expressions are touched.
            Type = AIScriptParser.ConvertWordToTagType(asset.Type);
            if (Type == AIPlayTagType.None)
            {
                return false;
            }
            arg = asset.Arg;
            condition = asset.Condition;

            // Type must be set before this call, because CreateArgument chooses the argument class
            // from it.
            argExpr = CreateArgument(asset.Arg);

            condExpr = new AIConditionExpressions(asset.Condition);
            return true;
        }

        AIScriptArgumentExpressions CreateArgument(string arg)
        {
            // AttachTag tags get the AIAttachTag argument class; every other type uses the plain
            // argument expressions.
            if (Type == AIPlayTagType.AttachTag)
            {
                return new AIAttachTag(arg);
            }
            return new AIScriptArgumentExpressions(arg);
        }

        public bool CheckCondition(IList<int> playPtn, AIParamQuery query, IAICard tagOwner, IAICard tagTarget, IAICard clashTarget)
        {
            return condExpr.CheckCondition(playPtn, query, tagOwner, tagTarget, clashTarget);
        }

        public float EvaluateArgument(IList<int> playPtn, AIParamQuery query,
                                      IAICard tagOwner, IAICard tagTarget, IAICard clashTarget, int index = 0)
        {
            return argExpr.EvaluateArgument(index, playPtn, query, tagOwner, tagTarget, clashTarget);
        }

        public bool CheckCondition(AIScriptParser parser, BattleCardBase tagOwner, IList<int> playPtn, AIParamQuery query, BattleCardBase tagTarget = null)
        {
            return condExpr.CheckCondition(tagOwner, playPtn, query, tagTarget);
        }

        public bool CheckCondition(AIScriptParser parser, AIVirtualCard tagOwner, IList<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            return condExpr.CheckCondition(tagOwner, playPtn, query, tagTarget, clashTarget);
        }

        /// <summary>
        /// index chooses which argument to evaluate, 0 by default; ArgCount gives how many there
        /// are.
        /// </summary>
        public float EvalArg(AIScriptParser parser, BattleCardBase tagOwner, IList<int> playPtn, AIParamQuery query, BattleCardBase tagTarget, int index = 0)
        {

            return argExpr.EvalArg(index, tagOwner, playPtn, query, tagTarget);
        }

        public float EvalArg(AIScriptParser parser, AIVirtualCard tagOwner, IList<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget, AIVirtualCard clashTarget, int index = 0)
        {

            return argExpr.EvalArg(index, tagOwner, playPtn, query, tagTarget, clashTarget);
        }

        public int ArgCount
        {
            get
            {
                return argExpr.Count;
            }
        }

        public int EvalID(int index = 0)
        {
            return argExpr.EvalID(index);
        }

        /// <summary>
        /// emoteKey starts at -1, and any negative value is reported as 0.
        /// </summary>
        public int EvalEmoteKey()
        {
            if (emoteKey < 0){
                return 0;
            }
            return emoteKey;
        }
    }
}
