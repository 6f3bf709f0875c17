namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Stops the can't-be-targeted loop on the card. Ends at once.
	/// </summary>
	public class UntouchableStopVfx : VfxBase
	{
		private readonly BattleCardView cardView;

		public UntouchableStopVfx(BattleCardView cardView)
		{
			this.cardView = cardView;
		}

		public override void Play()
		{
			base.Play();
			if (!BattleMgrBase.GetIns().IsRecovery && !cardView.IsNullView)
			{
				GameMgr.GetIns().GetEffectMgrIns().StopBuff(EffectMgr.EffectType.STT_LOOP_UNSELECTED_1, cardView.CardWrapObject);
			}
			IsEnd = true;
		}
	}
}
