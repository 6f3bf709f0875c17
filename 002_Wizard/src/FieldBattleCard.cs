using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// An amulet; a countdown amulet (chant field) counts down at the start of its side's turns and
/// is destroyed at zero.
/// </summary>
public class FieldBattleCard : BattleCardBase
{
	public FieldBattleCard(BuildInfo buildInfo)
		: base(buildInfo)
	{
		// A countdown amulet's count is written in the life column of the card master.
		ChantCount = IsChantField ? BaseParameter.Life : 0;
	}

	protected override BattleCardView CreateView(BattleCardView.BuildInfo buildInfo, bool isNullView)
	{
		return isNullView ? (BattleCardView)new NullFieldBattleCardView(buildInfo) : new FieldBattleCardView(buildInfo);
	}

	protected override BattleCardBase CreateClone(BuildInfo buildInfo)
	{
		return new FieldBattleCard(buildInfo);
	}
}
