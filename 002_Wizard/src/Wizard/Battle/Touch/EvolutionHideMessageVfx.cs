/*
 * Plays a single instant step that hides the player's alert for the NoSelectedEvolutionTarget
 * alert type.
 */
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Resource;

namespace Wizard.Battle.Touch
{
	public class EvolutionHideMessageVfx : SequentialVfxPlayer
    {
		public EvolutionHideMessageVfx(BattleMgrBase battleMgr, IBattleResourceMgr resourceMgr)
		{
			this.Register(InstantVfx.Create(() =>
				battleMgr.BattlePlayer.PlayerBattleView.HideAlertDialogue(PanelMgr.BattleAlertType.NoSelectedEvolutionTarget)));
		}
    }
}
