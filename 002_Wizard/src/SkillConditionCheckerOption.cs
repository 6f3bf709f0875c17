using System.Collections.Generic;

/// <summary>
/// The event a skill reacts to: the cards it concerns, for the timings, target filters and
/// conditions to read.
/// </summary>
public class SkillConditionCheckerOption
{
	public BattleCardBase PlayedCard;
	public BattleCardBase SummonedCard;
	public BattleCardBase DestroyedCard;
	public BattleCardBase AttackerCard;
	public BattleCardBase AttackTargetCard;
	public BattleCardBase NecromanceCard;
	public List<BattleCardBase> InHandCard;
	public List<BattleCardBase> Discards;
	public List<BattleCardBase> EvolutionCards;
	public List<BattleCardBase> DamageCards;
	public List<BattleCardBase> HealingCards;
	public List<BattleCardBase> SkillDrewCards;

	/// <summary>
	/// How many spell charges the event added.
	/// </summary>
	public int SpellChargeCount;

	public SkillConditionCheckerOption()
	{
	}
}
