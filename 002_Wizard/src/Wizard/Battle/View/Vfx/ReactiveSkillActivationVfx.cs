/*
 * Flashes a flag effect at a card's skill icon when a reactive skill is stacked, then waits 0.5 s.
 * During recovery nothing is registered, not even the wait. A card without a template or skill
 * icon still gets the wait.
 */
using Wizard.Battle.Model.BattleCard;

namespace Wizard.Battle.View.Vfx
{	
	/// <summary>
	/// リアクティブ効果がスタックした時の演出
	/// </summary>
	public class ReactiveSkillActivationVfx : SequentialVfxPlayer
	{
		public ReactiveSkillActivationVfx(BattleCardBase ownerCard)
		{
			// リカバリ中は演出無しで、すぐ戻す手間があるので処理は行わない
			if( BattleMgrBase.GetIns().IsRecovery ) {
				return;
			}
			
			if( null != ownerCard.BattleCardView.CardTemplate && null != ownerCard.BattleCardView.CardTemplate.SkillIconTemp ) {
				Register( InstantVfx.Create( () => {
					var pos = ownerCard.BattleCardView.CardTemplate.SkillIconTemp.transform.position;
					GameMgr.GetIns().GetEffectMgrIns().Start( EffectMgr.EffectType.STT_ACT_FLAG_1, pos, ownerCard.BattleCardView.CardTemplate.SkillIconTemp.gameObject );
				} ) );
			}
				
			Register( WaitVfx.Create( 0.5f ) );
		}
	}
}
