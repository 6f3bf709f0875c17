/*
 * Stands in for a play queue when there is nothing to show. The base constructor is called without
 * the camera, and adding returns an empty effect. Removing does nothing. Cards always count as
 * played instantly, and every screen position and offset is zero.
 */
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class NullPlayQueueView : PlayQueueViewBase
{
	public NullPlayQueueView( BattleCamera battleCamera )
	{
	}

	public override VfxBase AddCardToViewVfx(BattleCardView playedCardView, bool forceCardIntoPlayQueue) {
		return NullVfx.GetInstance();
	}

	public override void RemoveCardFromView( BattleCardView cardViewToRemove )
	{
	}

	protected override bool IsCardPlayedInstantly( bool forceCardIntoPlayQueue )
	{
		// With this returning true, base logic that checks it never queues a card through this
		// view.
		return true;
	}

	protected override BattlePlayerBase BattlePlayerBase
	{
		get { return BattleMgrBase.GetIns().BattlePlayer; }
	}

	protected override float RotationAmount
	{
		get { return 0f; }
	}

	protected override UnityEngine.Vector3 ScreenTopCornerPosition
	{
		get { return UnityEngine.Vector3.zero; }
	}

	protected override UnityEngine.Vector3 ScreenBottomCornerPosition
	{
		get { return UnityEngine.Vector3.zero; }
	}

	protected override UnityEngine.Vector3 GetScreenTopCornerOffset( float aspectRation )
	{
		return UnityEngine.Vector3.zero;
	}

	protected override UnityEngine.Vector3 GetScreenBottomCornerOffset( float aspectRation )
	{
		return UnityEngine.Vector3.zero;
	}
}
