/*
 * Counts the given battle cards by enumerating the whole sequence.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Wizard.Battle;

public class SkillCardCountFilter
{
	public SkillCardCountFilter()
	{
	}
	
	public int Filtering (IEnumerable<IReadOnlyBattleCardInfo> cards)
	{
		return cards.Count();
	}
}
