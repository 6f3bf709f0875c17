/*
 * Reads the text of the AI data: plain numbers, tag type names, and script expressions. Tokenize
 * scans an expression from left to right into tokens. While it scans, it fills in each function
 * token's argument count by tracking how deep the brackets go. ConvertToPolish then puts those
 * tokens into reverse Polish order, so they can be evaluated with a stack. Callers must run
 * Tokenize first and pass its list to ConvertToPolish. Malformed characters or unknown words throw
 * FormatException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Wizard
{
	/// <summary>
	/// Reads the words of the AI data: numbers, tag type names and the tokens of the script
	/// expressions (numbers, operators, function, argument and variable names, and card ids
	/// written as #id).
	/// </summary>
	public class AIScriptParser
	{
		/// <summary>
		/// A blank or unreadable cell reads as 0.
		/// </summary>
		public static int ParseInt(string text)
		{
			// Surrounding spaces are trimmed and the invariant culture is used, so a leading sign
			// is accepted but a thousands separator is not: "1,000" reads as 0.
			int value;
			if (string.IsNullOrEmpty(text) || !int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			{
				return 0;
			}
			return value;
		}

		public static float ParseFloat(string text)
		{
			float value;
			// The invariant culture makes '.' the decimal mark whatever the device culture is, so
			// "1.5" reads as 1.5 everywhere.
			if (string.IsNullOrEmpty(text) || !float.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			{
				return 0f;
			}
			return value;
		}

		/// <summary>
		/// The tag type of a word (its enum name, case ignored); None when it names no tag.
		/// </summary>
		public static AIPlayTagType ConvertWordToTagType(string word)
		{
			AIPlayTagType type;
			// Enum.TryParse also accepts a number such as "99" that names no member, and the
			// IsDefined check turns that into None.
			if (string.IsNullOrEmpty(word) || !Enum.TryParse(word.Trim(), true, out type) || !Enum.IsDefined(typeof(AIPlayTagType), type))
			{
				return AIPlayTagType.None;
			}
			return type;
		}

		/// <summary>
		/// Splits an expression into tokens. Function tokens carry their argument count, counted
		/// from the commas between their brackets.
		/// </summary>
		public static List<AIScriptToken> Tokenize(string text)
		{
			var tokens = new List<AIScriptToken>();
			if (string.IsNullOrEmpty(text))
			{
				return tokens;
			}
			// funcStack holds the token index of each open call, and depthStack holds the bracket
			// depth its own brackets will reach, so commas and ')' can tell whether they belong to
			// that call.
			var funcStack = new Stack<int>();
			var depthStack = new Stack<int>();
			int depth = 0;
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i];
				if (char.IsWhiteSpace(c))
				{
					i++;
					continue;
				}
				// A number may start with a digit or with '.' followed by a digit, so ".5" is a
				// number while a lone '.' falls through to the operator switch.
				if (char.IsDigit(c) || (c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
				{
					int start = i;
					// Digits and dots are taken together and handed to ParseFloat, so a run it
					// cannot read becomes 0.
					while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.'))
					{
						i++;
					}
					tokens.Add(new AIScriptToken(ParseFloat(text.Substring(start, i - start))));
					continue;
				}
				if (c == '#')
				{
					// The '#' is skipped, and the id token keeps only the digit text, as a string:
					// "#1234" gives the id "1234".
					int start = ++i;
					while (i < text.Length && char.IsDigit(text[i]))
					{
						i++;
					}
					tokens.Add(new AIScriptToken(text.Substring(start, i - start)));
					continue;
				}
				if (char.IsLetter(c) || c == '_')
				{
					int start = i;
					while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_'))
					{
						i++;
					}
					// Upper-casing makes "max", "Max" and "MAX" match alike in ConvertWord and in
					// the case-sensitive enum lookups.
					string word = text.Substring(start, i - start).ToUpperInvariant();
					int next = i;
					while (next < text.Length && char.IsWhiteSpace(text[next]))
					{
						next++;
					}
					// Spaces are looked past without being consumed, so "F (x)" still counts as a
					// call.
					bool isCall = next < text.Length && text[next] == '(';
					tokens.Add(ConvertWord(word, isCall, text));
					// Only a function token is tracked; MAX or MIN followed by '(' just opens a
					// plain bracket.
					if (isCall && tokens[tokens.Count - 1].Type == AIScriptTokenType.FUNC)
					{
						funcStack.Push(tokens.Count - 1);
						depthStack.Push(depth + 1);
					}
					continue;
				}
				// i is advanced before the switch, so the two-character operators below read their
				// second character at text[i].
				i++;
				switch (c)
				{
				case '+': tokens.Add(new AIScriptToken(AIScriptTokenType.PLUS)); break;
				case '-': tokens.Add(new AIScriptToken(AIScriptTokenType.MINUS)); break;
				case '*': tokens.Add(new AIScriptToken(AIScriptTokenType.MULTI)); break;
				case '/': tokens.Add(new AIScriptToken(AIScriptTokenType.DIV)); break;
				case '|': tokens.Add(new AIScriptToken(AIScriptTokenType.OR)); break;
				case '(':
					depth++;
					tokens.Add(new AIScriptToken(AIScriptTokenType.LEFT_BLACKET));
					break;
				case ')':
					// For "F(a, b)": F is pushed expecting depth 1, the comma raises its count to
					// 1, and this ')' raises it to 2. For "F()" the token before ')' is '(', so
					// the count is 0.
					if (depthStack.Count > 0 && depthStack.Peek() == depth)
					{
						// The bracket closes a call: empty brackets mean no argument.
						int funcIndex = funcStack.Pop();
						depthStack.Pop();
						var func = tokens[funcIndex];
						bool isEmpty = tokens[tokens.Count - 1].Type == AIScriptTokenType.LEFT_BLACKET;
						tokens[funcIndex] = new AIScriptToken(func.FuncType, isEmpty ? 0 : (int)func.Value + 1);
					}
					depth--;
					tokens.Add(new AIScriptToken(AIScriptTokenType.RIGHT_BLACKET));
					break;
				case ',':
					// Only a comma at the call's own depth counts, so in "F(G(x, y), z)" the inner
					// comma counts for G and the outer one for F.
					if (depthStack.Count > 0 && depthStack.Peek() == depth)
					{
						int funcIndex = funcStack.Peek();
						var func = tokens[funcIndex];
						tokens[funcIndex] = new AIScriptToken(func.FuncType, (int)func.Value + 1);
					}
					tokens.Add(new AIScriptToken(AIScriptTokenType.COMMA));
					break;
				case '>':
				case '<':
					// ">=" and "<=" are read as one token, with the '=' consumed here.
					bool isEqual = i < text.Length && text[i] == '=';
					if (isEqual)
					{
						i++;
					}
					tokens.Add(new AIScriptToken(c == '>' ? (isEqual ? AIScriptTokenType.MORE_EQUAL : AIScriptTokenType.MORE_THAN) : (isEqual ? AIScriptTokenType.LESS_EQUAL : AIScriptTokenType.LESS_THAN)));
					break;
				case '=':
					// A single '=' and a double '==' both give EQUAL.
					if (i < text.Length && text[i] == '=')
					{
						i++;
					}
					tokens.Add(new AIScriptToken(AIScriptTokenType.EQUAL));
					break;
				default:
					throw new FormatException("AI script: unexpected '" + c + "' in " + text);
				}
			}
			return tokens;
		}

		/// <summary>
		/// Words are tried in a fixed order: the MAX, MIN and OR keywords; a function when brackets
		/// follow; a variable; an argument name; and last a function even without brackets. So a
		/// name that is both a function and a variable reads as a variable unless it is called.
		/// </summary>
		private static AIScriptToken ConvertWord(string word, bool isCall, string text)
		{
			if (word == "MAX")
			{
				return new AIScriptToken(AIScriptTokenType.MAX);
			}
			if (word == "MIN")
			{
				return new AIScriptToken(AIScriptTokenType.MIN);
			}
			if (word == "OR")
			{
				return new AIScriptToken(AIScriptTokenType.OR);
			}
			AIScriptTokenFuncType func;
			if (isCall && Enum.TryParse(word, out func) && func != AIScriptTokenFuncType.NONE)
			{
				return new AIScriptToken(func, 0);
			}
			AIScriptTokenVariableType variable;
			if (Enum.TryParse(word, out variable) && variable != AIScriptTokenVariableType.NONE)
			{
				return new AIScriptToken(variable);
			}
			AIScriptTokenArgType arg;
			if (Enum.TryParse(word, out arg))
			{
				return new AIScriptToken(arg);
			}
			if (Enum.TryParse(word, out func) && func != AIScriptTokenFuncType.NONE)
			{
				return new AIScriptToken(func, 0);
			}
			throw new FormatException("AI script: unknown word " + word + " in " + text);
		}

		/// <summary>
		/// Orders the tokens into reverse Polish notation by their priorities; a function goes out
		/// after its arguments, commas and brackets are dropped.
		/// </summary>
		public static List<AIScriptToken> ConvertToPolish(List<AIScriptToken> tokens)
		{
			// Shunting-yard: operands go straight to output, while operators wait on the stack
			// until one of lower or equal priority arrives. For "F(a, b) + 1" the output is a b F
			// 1 +.
			var output = new List<AIScriptToken>();
			var stack = new Stack<AIScriptToken>();
			foreach (var token in tokens)
			{
				switch (token.Type)
				{
				case AIScriptTokenType.NUMERIC:
				case AIScriptTokenType.ARG:
				case AIScriptTokenType.ID:
				case AIScriptTokenType.VARIABLE:
					output.Add(token);
					break;
				case AIScriptTokenType.FUNC:
				case AIScriptTokenType.LEFT_BLACKET:
					stack.Push(token);
					break;
				case AIScriptTokenType.COMMA:
					// A comma flushes the operators of the argument just ended, but leaves the
					// call's '(' in place for the next argument.
					while (stack.Count > 0 && stack.Peek().Type != AIScriptTokenType.LEFT_BLACKET)
					{
						output.Add(stack.Pop());
					}
					break;
				case AIScriptTokenType.RIGHT_BLACKET:
					while (stack.Count > 0 && stack.Peek().Type != AIScriptTokenType.LEFT_BLACKET)
					{
						output.Add(stack.Pop());
					}
					if (stack.Count > 0)
					{
						stack.Pop();
					}
					// A function leaves the stack right after its closing bracket, so it follows
					// all of its arguments.
					if (stack.Count > 0 && stack.Peek().Type == AIScriptTokenType.FUNC)
					{
						output.Add(stack.Pop());
					}
					break;
				default:
					// Because equal priority also pops, operators group from the left: "a - b - c"
					// gives a b - c -. Nothing pops past a bracket or a pending function.
					while (stack.Count > 0 && stack.Peek().Type != AIScriptTokenType.LEFT_BLACKET && stack.Peek().Type != AIScriptTokenType.FUNC && stack.Peek().Priority >= token.Priority)
					{
						output.Add(stack.Pop());
					}
					stack.Push(token);
					break;
				}
			}
			// Whatever is left is flushed, and any unmatched '(' is dropped without error.
			while (stack.Count > 0)
			{
				var token = stack.Pop();
				if (token.Type != AIScriptTokenType.LEFT_BLACKET)
				{
					output.Add(token);
				}
			}
			return output;
		}
	}
}
