using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class PlayerInplayView : InPlayViewBase
{
	public PlayerInplayView( UnityEngine.GameObject gameObject )
		: base( gameObject )
	{
	}

	protected override void RearrangeInplay( float rearrangeTime )
	{
		// A rearrange time of zero during recovery makes the cards snap into place instead of
		// animating.
		if ( BattleMgrBase.GetIns().IsRecovery ) {
			rearrangeTime = 0f;
		}
		this.inPlayCardControl.RearrangePlayerInplay( rearrangeTime, this.battleCardViewList );
	}
}

public class EnemyInplayView : InPlayViewBase
{
	public EnemyInplayView( UnityEngine.GameObject gameObject )
		: base( gameObject )
	{
	}

	protected override void RearrangeInplay( float rearrangeTime )
	{
		// Unlike the player side, recovery does not shorten the time here.
		this.inPlayCardControl.RearrangePlayerInplay( rearrangeTime, this.battleCardViewList );
	}
}

public class NullInPlayView : InPlayViewBase
{
	public NullInPlayView()
	{
	}

	/// <summary>
	/// Changing the parameter has no effect, so this view never rearranges anything.
	/// </summary>
	protected override void RearrangeInplay( float rearrangeTime )
	{
		if ( BattleMgrBase.GetIns().IsRecovery ) {
			rearrangeTime = 0f;
		}
	}

	public override void RemoveCardFromView( Wizard.Battle.View.BattleCardView cardViewToRemove, float deckRearrangeTime )
	{
	}
}
