namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Shows a side's deck at the given number of cards. Ends at once.
	/// </summary>
	public class DummyDeckChangeCardVfx : VfxBase
	{
		private readonly bool _isPlayer;
		private readonly int _deckCount;

		public DummyDeckChangeCardVfx(bool isPlayer, int deckCount)
		{
			_isPlayer = isPlayer;
			_deckCount = deckCount;
		}

		public override void Play()
		{
			base.Play();
			var battleMgr = BattleMgrBase.GetIns();
			BattlePlayerBase player = _isPlayer ? (BattlePlayerBase)battleMgr.BattlePlayer : battleMgr.BattleEnemy;
			var statusPanel = player.StatusPanelControl;
			if (statusPanel != null)
			{
				statusPanel.SetDeck(_deckCount);
			}
			IsEnd = true;
		}
	}
}
