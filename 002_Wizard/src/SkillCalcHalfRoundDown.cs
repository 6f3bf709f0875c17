/*
 * Halves the first parameter with integer division, so 7 gives 3.
 */
using System.Collections.Generic;
using System.Linq;

public class SkillCalcHalfRoundDown : ISkillCalcFilter 
{
	public int Filtering(IEnumerable<int> parameters)
	{
		return parameters.First () / 2;
	}
}
