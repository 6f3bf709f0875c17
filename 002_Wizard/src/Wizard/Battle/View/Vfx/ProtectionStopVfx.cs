/*
 * Stops the looping protection effect that ProtectionStartVfx puts on a card's wrap object, ending
 * within one Play call.
 */
namespace Wizard.Battle.View.Vfx
{
	public class ProtectionStopVfx : VfxBase
	{
		private BattleCardView _cardView = null;

		public ProtectionStopVfx( BattleCardView cardView )
		{
			_cardView = cardView;
		}

		public override void Play()
		{
			GameMgr.GetIns().GetEffectMgrIns().StopBuff( EffectMgr.EffectType.STT_LOOP_PROTECTION_1, _cardView.CardWrapObject );
			IsEnd = true;
		}
	}
}
