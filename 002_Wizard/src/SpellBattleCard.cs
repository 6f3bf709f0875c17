using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// A spell: its skills run when it is played, then it goes to the cemetery.
/// </summary>
public class SpellBattleCard : BattleCardBase
{
	public SpellBattleCard(BuildInfo buildInfo)
		: base(buildInfo)
	{
	}

	protected override BattleCardView CreateView(BattleCardView.BuildInfo buildInfo, bool isNullView)
	{
		return isNullView ? (BattleCardView)new NullBattleCardView(buildInfo) : new SpellBattleCardView(buildInfo);
	}

	protected override ICardVfxCreator CreateVfxCreator(bool isPlayer, BattleCardView battleCardView, bool isNullView)
	{
		if (isNullView)
		{
			return NullCardVfxCreator.GetInstance();
		}
		return new SpellCardVfxCreator(isPlayer, battleCardView, _buildInfo.resourceMgr, () => IsInHand && IsSelfTurn);
	}

	protected override BattleCardBase CreateClone(BuildInfo buildInfo)
	{
		return new SpellBattleCard(buildInfo);
	}
}
