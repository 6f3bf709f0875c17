using System.Collections.Generic;

/// <summary>
/// Turns option values into one number.
/// </summary>
public interface ISkillCalcFilter
{
	int Filtering(IEnumerable<int> parameters);
}
