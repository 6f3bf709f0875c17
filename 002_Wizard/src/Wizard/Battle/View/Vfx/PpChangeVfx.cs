/*
 * Sets a player's PP display to the values read when the effect is constructed, not at playback,
 * then waits 0.1 s.
 */
namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// PP量が変わったときのUI演出
	/// </summary>
	public class PpChangeVfx : SequentialVfxPlayer
	{
		public PpChangeVfx( BattlePlayerBase battlePlayer )
		{
			int currentPp = battlePlayer.Pp;
			int maxPp = battlePlayer.PpTotal;
			Register<InstantVfx>( InstantVfx.Create( ()=>{
				battlePlayer.StatusPanelControl.SetPp( currentPp, maxPp );
			}));
			Register<WaitVfx>( WaitVfx.Create( 0.1f ) );
		}
	}
}
