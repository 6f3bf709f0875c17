using System;

/// <summary>
/// Makes the comparison a filter's operator text names; the card value is the left operand.
/// </summary>
public static class SkillCompareFuncCreator
{
	public static Func<int, int, bool> Create(string op)
	{
		switch (op)
		{
			case "=":
			case "==":
				return (a, b) => a == b;
			case "!=":
				return (a, b) => a != b;
			case "<":
				return (a, b) => a < b;
			case "<=":
				return (a, b) => a <= b;
			case ">":
				return (a, b) => a > b;
			case ">=":
				return (a, b) => a >= b;
			default:
				throw new ArgumentException("unknown compare operator: " + op);
		}
	}
}
