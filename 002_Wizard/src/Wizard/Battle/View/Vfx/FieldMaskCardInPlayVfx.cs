namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// The played amulet changes from its hand face to its look on the field, as a follower's does:
	/// the card face goes away and the field mesh takes its place. Ends at once.
	/// </summary>
	public class FieldMaskCardInPlayVfx : NormalUnitMaskCardInPlayVfx
	{
		public FieldMaskCardInPlayVfx(IBattleCardView cardView)
			: base(cardView)
		{
		}
	}
}
