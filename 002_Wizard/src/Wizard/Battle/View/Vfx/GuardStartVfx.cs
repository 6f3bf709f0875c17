namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Shows the ward (guard) mark: the activation flash, then the loop that stays on the card until
	/// GuardStopVfx. Ends at once.
	/// </summary>
	public class GuardStartVfx : VfxBase
	{
		private readonly BattleCardView cardView;

		public GuardStartVfx(BattleCardView cardView)
		{
			this.cardView = cardView;
		}

		public override void Play()
		{
			base.Play();
			if (!BattleMgrBase.GetIns().IsRecovery && !cardView.IsNullView)
			{
				GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.STT_ACT_GUARD_1, cardView.CardWrapObject.transform.position, cardView.CardWrapObject);
				GameMgr.GetIns().GetEffectMgrIns().StartBuff(EffectMgr.EffectType.STT_LOOP_GUARD_1, cardView.CardWrapObject);
			}
			IsEnd = true;
		}
	}
}
