/// <summary>
/// A skill's grant that a card evolves without spending an evolution point (for one tribe, or
/// "ALL").
/// </summary>
public class NotConsumEpModifierInfo
{
	public NotConsumEpModifierInfo(string tribe, BattleCardBase target, SkillBase skill)
	{
		Tribe = tribe;
		Target = target;
		Skill = skill;
	}

	public string Tribe { get; private set; }
	public BattleCardBase Target { get; private set; }
	public SkillBase Skill { get; private set; }

	/// <summary>
	/// Whether the card evolves without spending a point under this grant: a card of the granted
	/// side and tribe.
	/// </summary>
	public bool CheckNotConsumedCard(BattleCardBase card)
	{
		if (card == null || Target == null || card.IsPlayer != Target.IsPlayer)
		{
			return false;
		}
		return Tribe == "ALL" || card.Tribe.ToString() == Tribe;
	}
}
