namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Shows or hides the cost, attack and life numbers printed on a card (attack and life only
	/// for followers). Ends at once.
	/// </summary>
	public class ShowCardNumberLabelVfx : VfxBase
	{
		private readonly IBattleCardView _cardView;
		private readonly bool _isShow;

		public ShowCardNumberLabelVfx(IBattleCardView cardView, bool isShow)
		{
			_cardView = cardView;
			_isShow = isShow;
		}

		public override void Play()
		{
			base.Play();
			var template = _cardView.CardTemplate;
			if (template != null)
			{
				if (template.NormalCostLabelTemp != null)
				{
					template.NormalCostLabelTemp.gameObject.SetActive(_isShow);
				}
				if (_cardView.CardInfo.IsUnit)
				{
					if (template.NormalAtkLabelTemp != null)
					{
						template.NormalAtkLabelTemp.gameObject.SetActive(_isShow);
					}
					if (template.NormalLifeLabelTemp != null)
					{
						template.NormalLifeLabelTemp.gameObject.SetActive(_isShow);
					}
				}
			}
			IsEnd = true;
		}
	}
}
