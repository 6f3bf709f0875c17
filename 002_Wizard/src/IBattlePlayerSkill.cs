using Wizard.Battle.View.Vfx;

/// <summary>
/// A skill that a side registers on itself while it lasts; it also applies to the cards that come
/// into that side's hand later.
/// </summary>
public interface IBattlePlayerSkill
{
	VfxBase StartBattleHandCard(BattleCardBase card);

	VfxBase StopBattleHandCard(BattleCardBase card);
}
