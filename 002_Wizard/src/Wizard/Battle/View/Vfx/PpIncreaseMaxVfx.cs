/*
 * Plays the max PP increase animation on the status panel from oldMaxPp to newMaxPp, then waits
 * 0.1 s.
 */
namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// 最大pp量が増えたときのUI演出
	/// </summary>
	public class PpIncreaseMaxVfx : SequentialVfxPlayer
	{
		public PpIncreaseMaxVfx( BattlePlayerBase battlePlayerBase, int oldMaxPp, int newMaxPp )
		{
			Register<InstantVfx>( InstantVfx.Create( () => {
				battlePlayerBase.StatusPanelControl.PlayIncreaseMaxPpAnimation( oldMaxPp, newMaxPp );
			}));
			Register<WaitVfx>( WaitVfx.Create( 0.1f ) );
		}
	}
}
