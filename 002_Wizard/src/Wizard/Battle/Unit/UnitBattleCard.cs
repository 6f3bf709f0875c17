/*
 * A follower card: it adds nothing to BattleCardBase except choosing the follower view (or the
 * empty view for cards that are not shown) and cloning into its own type.
 */
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Unit
{
	/// <summary>
	/// A follower.
	/// </summary>
	public class UnitBattleCard : BattleCardBase
	{
		public UnitBattleCard(BuildInfo buildInfo)
			: base(buildInfo)
		{
		}

		protected override BattleCardView CreateView(BattleCardView.BuildInfo buildInfo, bool isNullView)
		{
			return isNullView ? (BattleCardView)new NullBattleCardView(buildInfo) : new UnitBattleCardView(buildInfo);
		}

		protected override BattleCardBase CreateClone(BuildInfo buildInfo)
		{
			return new UnitBattleCard(buildInfo);
		}
	}
}
