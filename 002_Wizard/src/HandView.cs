/*
 * Three HandViewBase variants drive the on-screen hand for each side of a battle, and each
 * supplies its own HandControl and RearrangeHand. The player version plays the base pull-in or
 * pull-out animation alongside a tween of the EP panel and the leader life icon, run together
 * through ParallelVfxPlayer. When the hand is pulled out, it takes the zoomed positions from a
 * saved layout preference. The enemy version adds a shuffle that reorders its card views and snaps
 * them into place, and the null version turns add, remove, rearrange and pull calls into no-ops or
 * NullVfx.
 */
using UnityEngine;
using Cute;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard;

public class PlayerHandView : HandViewBase
{
	/// <summary>
	/// The ordinals index EP_PANEL_ZOOM_POSITION and LIFE_ICON_ZOOM_POSITION, so Fan must stay 0
	/// and Flat must stay 1 to match the array entries.
	/// </summary>
	public enum LeaderUILayout
	{
		Fan,
		Flat,
	}

	private static readonly Vector3 EP_PANEL_REGULAR_POSITION = Global.EP_PANEL_POSITION_PLAYER;
	/// <summary>
	/// Local positions used when the hand is pulled out, where entry 0 is for Fan and entry 1 is
	/// for Flat; for example, Flat puts the panel at (-229, -425, 0).
	/// </summary>
	private static readonly Vector3[] EP_PANEL_ZOOM_POSITION = new Vector3[2]
	{
		new Vector3(-229.0f, -430.0f, 0.0f),
		new Vector3(-229.0f, -425.0f, 0.0f),
	};

	private static readonly Vector3 LIFE_ICON_REGULAR_POSITION = new Vector3(2.0f, 1.7f, 0.0f);
	private static readonly Vector3[] LIFE_ICON_ZOOM_POSITION = new Vector3[2]
	{
		new Vector3(2.0f, 2.2f, 0.0f),
		new Vector3(2.0f, 2.28f, 0.0f),
	};
   
	private readonly GameObject _epPanel;
	private readonly BattleCardView _classBattleCardView;
	private readonly BattleMgrBase _battleMgr;

	private GameObject _lifeIconRoot;

	/// <summary>
	/// Grandparent of the class card's life label, looked up on first access and then cached;
	/// Unity's overloaded null check also triggers a fresh lookup if the cached object has been
	/// destroyed.
	/// </summary>
	private GameObject LifeIconRoot
	{
		get
		{
			if ( _lifeIconRoot == null )
			{
				_lifeIconRoot = _classBattleCardView.CardTemplate.LifeLabelTemp.transform.parent.parent.gameObject;
			}
			return _lifeIconRoot;
		}
	}

	public PlayerHandView( GameObject gameObject, GameObject epPanel, BattleCardView classBattleCardView, BattleMgrBase battleMgr, BattleCamera battleCamera ) : base( gameObject, battleCamera )
	{
		_epPanel = epPanel;
		_classBattleCardView = classBattleCardView;
		_battleMgr = battleMgr;
	}

	protected override void RearrangeHand( float rearrangeTime )
	{
		// During recovery the hand is laid out with zero duration, so the cards jump straight to
		// their slots instead of animating.
		if ( BattleMgrBase.GetIns().IsRecovery )
		{
			rearrangeTime = 0.0f;
		}

		handControl.RearrangeHand( rearrangeTime, battleCardViewList );
	}

	public override VfxBase PullHandIn()
	{
		return ParallelVfxPlayer.Create( base.PullHandIn(), ShiftLeaderUIVfx( EP_PANEL_REGULAR_POSITION, LIFE_ICON_REGULAR_POSITION ) );
	}

	public override VfxBase PullHandOut()
	{
		// A true FIXEDUSE_COST_INFO preference selects Flat (index 1), giving the panel (-229,
		// -425) and the life icon (2, 2.28); otherwise Fan (index 0) gives (-229, -430) and (2,
		// 2.2).
		LeaderUILayout layout = PlayerPrefsWrapper.GetBool (PlayerPrefsWrapper.FIXEDUSE_COST_INFO) ? LeaderUILayout.Flat : LeaderUILayout.Fan;
		return ParallelVfxPlayer.Create( base.PullHandOut(), ShiftLeaderUIVfx( EP_PANEL_ZOOM_POSITION[(int)layout], LIFE_ICON_ZOOM_POSITION[(int)layout] ) );
	}

	private VfxBase ShiftLeaderUIVfx( Vector3 epPanelPosition, Vector3 lifeIconPosition )
	{
		// Once the battle has ended, the leader UI is left where it is.
		if ( _battleMgr.IsBattleEnd ) 
		{
			return NullVfx.GetInstance();
		} 
		else 
		{
			// The tweens start only when the returned vfx is played, not when this method is
			// called; both use local positions, REARRANGE_TIME and ease-out-quad, so they move in
			// step.
			return InstantVfx.Create( () => {
				iTween.MoveTo( _epPanel, iTween.Hash( "position", epPanelPosition, "time", REARRANGE_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutQuad ) );
				iTween.MoveTo( LifeIconRoot, iTween.Hash( "position", lifeIconPosition, "time", REARRANGE_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutQuad ) );
			} );
		}
	}

	protected override HandControl CreateHandControl( GameObject handGameObject, BattleCamera battleCamera )
	{
		return new HandControlPlayer( handGameObject, battleCamera );
	}
}

public class EnemyHandView : HandViewBase
{
	public EnemyHandView( GameObject gameObject, BattleCamera battleCamera ) : base( gameObject, battleCamera )
	{
	}

	protected override void RearrangeHand( float rearrangeTime )
	{
		handControl.RearrangeHand( rearrangeTime, battleCardViewList );
	}

    public override VfxBase ShuffleHand()
    {
        // Admin sessions get no shuffle; otherwise the card view list is reordered in place when
        // the vfx plays and then laid out again with no animation time.
        if (GameMgr.GetIns().IsAdmin)
        {
            return NullVfx.GetInstance();
        }
        else
        {
            return InstantVfx.Create(() =>
            {
                battleCardViewList.FisherYatesShuffle();
                RearrangeHand(0.0f);
            });
        }
    }

	protected override HandControl CreateHandControl( GameObject handGameObject, BattleCamera battleCamera )
	{
		return new HandControlEnemy( handGameObject, battleCamera );
	}
}

/// <summary>
/// In this hand view, card add, remove and rearrange calls return immediately and the pull
/// animations are NullVfx, so code holding a HandViewBase can call it unchanged.
/// </summary>
public class NullHandView : HandViewBase
{
	public NullHandView()
	{
	}

	protected override void RearrangeHand( float rearrangeTime )
	{
	}

	public override void AddCardToView( BattleCardView cardViewToAdd, float deckRearrangeTime )
	{
		return;
	}

	public override void AddCardToViewWithoutRearrange( BattleCardView cardViewToAdd )
	{
		return;
	}

	public override void RemoveCardFromView( BattleCardView cardViewToRemove, float deckRearrangeTime )
	{
		return;
	}

	public override void RemoveCardFromViewWithoutRearrange( BattleCardView cardViewToRemove )
	{
		return;
	}

	public override VfxBase PullHandIn()
	{
		return NullVfx.GetInstance();
	}

	public override VfxBase PullHandOut()
	{
		return NullVfx.GetInstance();
	}

	protected override HandControl CreateHandControl( GameObject handGameObject, BattleCamera battleCamera )
	{
		return new HandControlPlayer( handGameObject, battleCamera );
	}
}
