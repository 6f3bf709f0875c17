using System.Collections.Generic;

/// <summary>
/// What one skill activation produced (the cards it drew).
/// </summary>
public class CalledSkillResultInfo
{
	public BattleCardBase[] drawCards = new BattleCardBase[0];
}
