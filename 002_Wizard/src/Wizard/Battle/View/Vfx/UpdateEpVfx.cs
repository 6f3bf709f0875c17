namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Shows a side's evolution points and the turns left until it may evolve. Ends at once.
	/// </summary>
	public class UpdateEpVfx : VfxBase
	{
		private readonly BattlePlayerViewBase _battleView;
		private readonly int _evolCount;
		private readonly int _evolveWaitTurnCount;

		public UpdateEpVfx(BattlePlayerViewBase battleView, int evolCount, int evolveWaitTurnCount)
		{
			_battleView = battleView;
			_evolCount = evolCount;
			_evolveWaitTurnCount = evolveWaitTurnCount;
		}

		public override void Play()
		{
			base.Play();
			var statusPanel = _battleView.StatusParentPanel == null ? null : _battleView.StatusParentPanel.GetComponent<IStatusPanelControl>();
			if (statusPanel != null)
			{
				statusPanel.SetEp(_evolveWaitTurnCount, _evolCount);
			}
			IsEnd = true;
		}
	}
}
