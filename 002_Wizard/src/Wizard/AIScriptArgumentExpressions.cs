/*
 * Parses an AI script argument list by splitting it on ';' into AIPolishConvertedExpression
 * objects, then evaluates a chosen argument by its position. The constructor hands non-empty text
 * to the virtual InitExpressions, so a subclass can change how the text is split. An empty string
 * leaves the list null. Each accessor guards the index the same way, returning 0 when the list is
 * null or the index is past the end, and otherwise calls the matching method of the parsed
 * expression.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard;

namespace Wizard
{
    /// <summary>
    /// AIのスクリプト内で計算式を含む引数を解析するためのクラス
    /// </summary>
    public class AIScriptArgumentExpressions
    {
        List<AIPolishConvertedExpression> _exprList = null;

        public AIScriptArgumentExpressions(string text)
        {
            if (text == string.Empty)
            {
                return;
            }

            InitExpressions(text);
        }

        /// <summary>
        /// Runs from the base constructor, so an override executes before any subclass constructor
        /// body and cannot rely on values that body sets.
        /// </summary>
        protected virtual void InitExpressions(string text)
        {
            // For example "a;b;c" yields arguments 0, 1 and 2, and a request for index 3 then
            // returns 0.
            string[] classTexts = text.Split(new char[] {(char)';'});

            _exprList = new List<AIPolishConvertedExpression>();

            foreach (string exprText in classTexts)
            {
                AIPolishConvertedExpression e = new AIPolishConvertedExpression(exprText);
                _exprList.Add(e);
            }
        }

        public float EvaluateArgument(int index, IList<int> playPtn, AIParamQuery query, IAICard tagOwner, IAICard tagTarget, IAICard clashTarget)
        {
            if (_exprList == null || index >= _exprList.Count)
            {
                return 0f;
            }

            return _exprList[index].GetFloatValue(tagOwner, tagTarget, clashTarget, playPtn, query);
        }

        public int Count
        {
            get
            {
                return _exprList == null ? 0 : _exprList.Count;
            }
        }

        public int EvalID(int index)
        {
            if (_exprList == null || index >= _exprList.Count)
            {
                return 0;
            }
            return _exprList[index].EvalID();
        }

        public float EvalArg(int index, BattleCardBase tagOwner, IList<int> playPtn, AIParamQuery query, BattleCardBase tagTarget)
        {
            if (_exprList == null || index >= _exprList.Count)
            {
                return 0f;
            }
            return _exprList[index].EvalArg(tagOwner, playPtn, query, tagTarget);
        }

        public float EvalArg(int index, AIVirtualCard tagOwner, IList<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget, AIVirtualCard clashTarget)
        {
            if (_exprList == null || index >= _exprList.Count)
            {
                return 0f;
            }
            return _exprList[index].EvalArg(tagOwner, playPtn, query, tagTarget, clashTarget);
        }
    }
}
