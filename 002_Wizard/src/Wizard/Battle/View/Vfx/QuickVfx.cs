/*
 * Shows the can-attack effect on a card when it is attackable; otherwise nothing is registered and
 * the sequence plays empty.
 */
using Wizard.Battle.Model;

namespace Wizard.Battle.View.Vfx
{	
	public class QuickVfx : SequentialVfxPlayer
	{
		private readonly BattleCardView m_cardView;

		public QuickVfx( BattleCardView cardView, bool isAttackable, bool isCardUnableToAttackClass )
		{
			m_cardView = cardView;
			
			// カードの準備が完了しましたエフェクトの再生
			if( isAttackable ){
				Register( cardView.BattleCardIconAnimations.CreateShowCanAttackEffect( isCardUnableToAttackClass ) );
			}
		}
	}
}
