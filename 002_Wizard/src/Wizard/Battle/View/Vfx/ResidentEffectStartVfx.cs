/*
 * Starts the looping buffer effect on a card's wrap object as one instant step, with no wait.
 */
namespace Wizard.Battle.View.Vfx
{	
	/// <summary>
	/// 常時効果エフェクト開始演出
	/// </summary>
	public class ResidentEffectStartVfx : SequentialVfxPlayer
	{
		public ResidentEffectStartVfx( BattleCardView cardView )
		{
			Register( InstantVfx.Create( () => {
				GameMgr.GetIns().GetEffectMgrIns().StartBuff( EffectMgr.EffectType.STT_LOOP_BUFFER_1, cardView.CardWrapObject );
			} ) );
		}
	}
}
