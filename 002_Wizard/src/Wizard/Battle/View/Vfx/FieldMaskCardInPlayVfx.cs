namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// The played amulet changes from its hand face to its look on the field: the card face goes
	/// away and the field mesh takes its place. Ends at once.
	/// </summary>
	public class FieldMaskCardInPlayVfx : VfxBase
	{
		private readonly IBattleCardView _cardView;

		public FieldMaskCardInPlayVfx(IBattleCardView cardView)
		{
			_cardView = cardView;
		}

		public override void Play()
		{
			base.Play();
			var template = _cardView.CardTemplate;
			if (template != null && !_cardView.IsNullView)
			{
				_cardView.HideHandCardInfo();
				if (template.CardNormalTemp != null)
				{
					template.CardNormalTemp.gameObject.SetActive(false);
				}
				if (template.FieldNormalMeshTemp != null)
				{
					template.FieldNormalMeshTemp.gameObject.SetActive(true);
				}
			}
			IsEnd = true;
		}
	}
}
