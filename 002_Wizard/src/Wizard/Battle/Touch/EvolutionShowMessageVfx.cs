/*
 * Builds a parallel effect that, on the player's own turn, marks each in-play unit with no attacks
 * left as finished attacking, and shows the NoSelectedEvolutionTarget alert.
 */
using Wizard.Battle.View.Vfx;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.Touch
{
	public class EvolutionShowMessageVfx : ParallelVfxPlayer
    {
		public EvolutionShowMessageVfx(BattleMgrBase battleMgr)
		{
			var cards = battleMgr.BattlePlayer.InPlayCards.ToList();
			for (int i = 0; i < cards.Count(); i++)
			{
				// The turn is checked here while the effect is built, so off-turn no unit is
				// marked.
				if (battleMgr.BattlePlayer.IsSelfTurn && cards[i].IsUnit && cards[i].AttackableCount <= 0)
				{
					this.Register(cards[i].BattleCardView.ShowAttackFinished());
				}
			}
			
			// The turn is checked again when this step plays, so the alert is skipped if the turn
			// has passed by then.
			this.Register(InstantVfx.Create(() =>
			{
				if (battleMgr.BattlePlayer.IsSelfTurn)
					battleMgr.BattlePlayer.PlayerBattleView.ShowAlert(PanelMgr.BattleAlertType.NoSelectedEvolutionTarget, false, null);
			}));
		}
    }
}
