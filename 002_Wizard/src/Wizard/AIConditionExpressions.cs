/*
 * Parses an AI script condition string by splitting it on '&' into sub-expressions, each parsed
 * into an AIPolishConvertedExpression, and evaluates them as a logical AND. The three
 * CheckCondition overloads differ only in the card types they pass on. Each walks the list in
 * order and stops at the first sub-expression that is false. An empty condition string leaves the
 * list null, so every overload then reports true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// AIのスクリプト内の条件式を解析するためのクラス
    /// </summary>
    public class AIConditionExpressions
    {
        /// <summary>
        /// Stays null when the constructor receives an empty string; the CheckCondition overloads
        /// treat a null list and an empty list alike, as no condition.
        /// </summary>
        List<AIPolishConvertedExpression> _exprList = null;

        public AIConditionExpressions(string text)
        {
            if (text == string.Empty)
            {
                return;
            }

            // For example "x&y" gives two parts, and both must hold for a check to pass.
            string[] classTexts = text.Split(new char[] {(char)'&'});

            _exprList = new List<AIPolishConvertedExpression>();

            foreach (string exprText in classTexts)
            {
                AIPolishConvertedExpression e = new AIPolishConvertedExpression(exprText);
                _exprList.Add(e);
            }
        }

        public bool CheckCondition(IList<int> playPtn, AIParamQuery query, IAICard tagOwner, IAICard tagTarget, IAICard clashTarget)
        {
            if (_exprList == null || _exprList.Count <= 0)
            {
                return true;
            }

            foreach (AIPolishConvertedExpression expr in _exprList)
            {
                // The argument order differs from this method's own: owner, target and clash
                // target come before the play pattern and query.
                if (!expr.GetBooleanValue(tagOwner, tagTarget, clashTarget, playPtn, query))
                {
                    return false;
                }
            }

            return true;
        }
        
        public bool CheckCondition(BattleCardBase tagOwner, IList<int> playPtn, AIParamQuery query, BattleCardBase tagTarget = null)
        {
            if (_exprList == null || _exprList.Count <= 0)
            {
                return true;
            }

            foreach (AIPolishConvertedExpression expr in _exprList)
            {
                if (!expr.CheckCondition(tagOwner, playPtn, query, tagTarget))
                {
                    return false;
                }
            }

            return true;
        }

        public bool CheckCondition(AIVirtualCard tagOwner, IList<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            if (_exprList == null || _exprList.Count <= 0)
            {
                return true;
            }

            foreach (AIPolishConvertedExpression expr in _exprList)
            {
                if (!expr.CheckCondition(tagOwner, playPtn, query, tagTarget, clashTarget))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
