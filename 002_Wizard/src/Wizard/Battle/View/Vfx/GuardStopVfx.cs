namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Stops the ward (guard) loop on the card. Ends at once.
	/// </summary>
	public class GuardStopVfx : VfxBase
	{
		private readonly BattleCardView cardView;

		public GuardStopVfx(BattleCardView cardView)
		{
			this.cardView = cardView;
		}

		public override void Play()
		{
			base.Play();
			if (!BattleMgrBase.GetIns().IsRecovery && !cardView.IsNullView)
			{
				GameMgr.GetIns().GetEffectMgrIns().StopBuff(EffectMgr.EffectType.STT_LOOP_GUARD_1, cardView.CardWrapObject);
			}
			IsEnd = true;
		}
	}
}
