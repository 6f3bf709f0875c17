/*
 * Queues the enemy's played card on screen, mirroring the player's version on the right edge.
 * AddCardToViewVfx builds one sequential effect. It focuses the card, then either marks it queued
 * at once or moves it into the cut-in container and waits for it to reach the queue. The
 * overridden corners and offsets feed placement logic in PlayQueueViewBase.
 */
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class EnemyPlayQueueView : PlayQueueViewBase
{
	public EnemyPlayQueueView( BattleCamera battleCamera )
		: base( battleCamera )
	{
	}

	public override VfxBase AddCardToViewVfx(BattleCardView playedCardView, bool forceCardIntoPlayQueue) {
		// During recovery no animation is built at all, so neither the focus nor the queueing
		// steps run here.
		if (BattleMgrBase.GetIns().IsRecovery) {
			return NullVfx.GetInstance();
		}
		SequentialVfxPlayer vfx = SequentialVfxPlayer.Create();
		vfx.Register(new EnemySummonCardFocusVfx(playedCardView));
		if (IsCardPlayedInstantly(forceCardIntoPlayQueue)) {
			vfx.Register(InstantVfx.Create(delegate { playedCardView.isCardQueuedToBePlayed = true; }));
		} else {
			// The wrap object is hidden while the card is reparented and all its children are set
			// to layer 31, then shown again.
			vfx.Register(InstantVfx.Create(delegate {
				playedCardView.CardWrapObject.SetActive(false);
				playedCardView.Transform.parent = BattleMgrBase.GetIns().m_CutInContainer.transform;
				MotionUtils.SetLayerAll(playedCardView.GameObject, 31);
				playedCardView.CardWrapObject.SetActive(true);
			}));
			// The card is queued only when the sequence reaches this step, after the focus effect,
			// not when this method is called.
			vfx.Register(InstantVfx.Create(delegate { AddCardToQueue(playedCardView); }));
			vfx.Register(WaitUntilCardIsInQueueVfx(playedCardView));
		}
		return vfx;
	}

	protected override BattlePlayerBase BattlePlayerBase
	{
		get { return BattleMgrBase.GetIns().BattleEnemy; }
	}

	protected override float RotationAmount
	{
		get { return 360f; }
	}

	protected override UnityEngine.Vector3 ScreenTopCornerPosition
	{
		get { return new UnityEngine.Vector3( UnityEngine.Screen.width, UnityEngine.Screen.height, 1.35f ); }
	}

	protected override UnityEngine.Vector3 ScreenBottomCornerPosition
	{
		get { return new UnityEngine.Vector3( UnityEngine.Screen.width, 0f, 1.55f ); }
	}

	protected override UnityEngine.Vector3 GetScreenTopCornerOffset( float aspectRatio )
	{
		// Same shape as the player's offset with x mirrored; a multiplier of 1 and an inverse of 0
		// would give y = -200.
		return new UnityEngine.Vector3( -220f, -( 200f * CalculateAspectRatioMultiplier( aspectRatio ) + 50f * CalculateInverseAspectRatioMultiplier( aspectRatio ) ), 0f );
	}

	protected override UnityEngine.Vector3 GetScreenBottomCornerOffset( float aspectRatio )
	{
		return new UnityEngine.Vector3( -140f, 50f * CalculateInverseAspectRatioMultiplier( aspectRatio ) + 50f * CalculateAspectRatioMultiplier( aspectRatio ), 0f );
	}
}
