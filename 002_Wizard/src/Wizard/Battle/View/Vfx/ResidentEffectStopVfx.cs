/*
 * Stops the looping buffer effect that ResidentEffectStartVfx starts on a card's wrap object, as
 * one instant step.
 */
namespace Wizard.Battle.View.Vfx
{	
	/// <summary>
	/// 常時効果エフェクト停止演出
	/// </summary>
	public class ResidentEffectStopVfx : SequentialVfxPlayer
	{
		public ResidentEffectStopVfx( BattleCardView cardView )
		{
			Register( InstantVfx.Create( () => {
				GameMgr.GetIns().GetEffectMgrIns().StopBuff( EffectMgr.EffectType.STT_LOOP_BUFFER_1, cardView.CardWrapObject );
			} ) );
		}
	}
}
