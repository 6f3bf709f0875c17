namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Starts the loop of a card that can't be targeted; it stays until UntouchableStopVfx. Ends at
	/// once.
	/// </summary>
	public class UntouchableStartVfx : VfxBase
	{
		private readonly BattleCardView cardView;

		public UntouchableStartVfx(BattleCardView cardView)
		{
			this.cardView = cardView;
		}

		public override void Play()
		{
			base.Play();
			if (!BattleMgrBase.GetIns().IsRecovery && !cardView.IsNullView)
			{
				GameMgr.GetIns().GetEffectMgrIns().StartBuff(EffectMgr.EffectType.STT_LOOP_UNSELECTED_1, cardView.CardWrapObject);
			}
			IsEnd = true;
		}
	}
}
