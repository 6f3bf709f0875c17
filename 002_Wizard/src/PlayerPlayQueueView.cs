/*
 * Queues the player's played card on screen, anchored to the left edge. AddCardToViewVfx
 * optionally plays a card-set effect. It then either focuses and marks the card queued at once, or
 * adds it to the queue and waits. Corner positions and mirrored offsets feed placement in
 * PlayQueueViewBase.
 */
using UnityEngine;
using Tellalin.Utility;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class PlayerPlayQueueView : PlayQueueViewBase
{
	public PlayerPlayQueueView( BattleCamera battleCamera )
		: base( battleCamera )
	{
	}

	protected override bool IsCardPlayedInstantly( bool forceCardIntoPlayQueue )
	{
		// A card is played instantly only if the base rule allows it and VfxMgr reports IsEnd;
		// otherwise it goes into the queue.
		return base.IsCardPlayedInstantly( forceCardIntoPlayQueue ) && BattleMgrBase.GetIns().VfxMgr.IsEnd;
	}

	public override VfxBase AddCardToViewVfx(BattleCardView playedCardView, bool forceCardIntoPlayQueue) {
		SequentialVfxPlayer vfx = SequentialVfxPlayer.Create();
		// Recovery skips only the rotation and the effect. Unlike the enemy side, the queue steps
		// below still run.
		if (!BattleMgrBase.GetIns().IsRecovery) {
			vfx.Register(InstantVfx.Create(delegate {
				playedCardView.Transform.rotation = Quaternion.Euler(Global.CARD_BATTLE_ROTATION);
				GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_CARD_SET_1, playedCardView.Transform.position, playedCardView.Transform.rotation);
			}));
		}
		if (IsCardPlayedInstantly(forceCardIntoPlayQueue)) {
			// Tweens on the card are stopped at call time, before any registered step runs.
			iTween.Stop(playedCardView.GameObject);
			vfx.Register(new PlayerSummonCardFocusVfx(playedCardView, RotationAmount, 0.5f));
			vfx.Register(InstantVfx.Create(delegate { playedCardView.isCardQueuedToBePlayed = true; }));
		} else {
			// The card is added to the queue at once here, while the enemy side defers this to a
			// step in the effect.
			AddCardToQueue(playedCardView);
			vfx.Register(WaitUntilCardIsInQueueVfx(playedCardView));
		}
		return vfx;
	}

	protected override BattlePlayerBase BattlePlayerBase
	{
		get { return BattleMgrBase.GetIns().BattlePlayer; }
	}

	protected override float RotationAmount
	{
		// The enemy side uses +360, so the two sides spin in opposite directions.
		get { return -360f; }
	}

	protected override Vector3 ScreenTopCornerPosition
	{
		get { return new Vector3(0f, Screen.height, 1.35f); }
	}

	protected override Vector3 ScreenBottomCornerPosition
	{
		get { return new Vector3(0f, 0f, 1.55f); }
	}

	protected override Vector3 GetScreenTopCornerOffset( float aspectRatio )
	{
		return new Vector3( 220f, -( 200f * CalculateAspectRatioMultiplier( aspectRatio ) + 50f * CalculateInverseAspectRatioMultiplier( aspectRatio ) ), 0f );
	}

	protected override Vector3 GetScreenBottomCornerOffset( float aspectRatio )
	{
		return new Vector3( 140f, 50f * CalculateInverseAspectRatioMultiplier( aspectRatio ) + 50f * CalculateAspectRatioMultiplier( aspectRatio ), 0f );
	}
}
