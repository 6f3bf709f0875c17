/*
 * Shows a card's cost in hand, switching between the regular cost and a fixed-use cost depending
 * on a callback. The simple variant shows one number on the card's cost label. The fixed-use
 * variant also fills a cost label on the hand parameter panel with whichever value the card does
 * not show. Both play a cost switch effect when the fixed-use state changes, and the null variant
 * ignores every call.
 */
using UnityEngine;
using System;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
public class HandCostViewNull : IHandCostView
{
	public void OnEnter()
	{
	}

	public void OnExit() 
	{
	}

	public void UpdateCost( int cost, int fixedUseCost )
	{
	}

	public void UpdateCostWithoutFixedUse( int cost )
	{
	}

	public void InitAnim()
	{
		return;
	}
}

public abstract class HandCostViewBase : IHandCostView
{
	/// <summary>
	/// The callbacks are read on every UpdateCost, so the display follows the card's state at call
	/// time.
	/// </summary>
	protected Func<bool> _funcIsFixedUseEnable;
	protected Func<bool> _funcIsActionCard;
	protected Wizard.Battle.View.IBattleCardView _view;

	/// <summary>
	/// Holds the fixed-use state seen on the previous update; it starts false, so the first update
	/// with fixed use enabled also plays the switch effect.
	/// </summary>
	protected bool _isPrevFixedUseEnable;

	public HandCostViewBase( Wizard.Battle.View.IBattleCardView view, Func<bool> funcIsFixedUseEnable, Func<bool> funcIsInHandNoDraw )
	{
		_view = view;
        _funcIsFixedUseEnable = funcIsFixedUseEnable;
		_funcIsActionCard = funcIsInHandNoDraw;
    }

	public abstract void OnEnter();

	public abstract void OnExit();

	public abstract void UpdateCost( int cost, int fixedUseCost );

	public abstract void UpdateCostWithoutFixedUse( int cost );

	public abstract void InitAnim();

	protected void CreateCostSwitchEffect()
	{
		// The effect is registered only while the action-card callback returns true, and the same
		// callback is passed to CostSwitchVfx.
		if ( !_funcIsActionCard() )
		{
			return;
		}

		ImmediateVfxMgr.GetInstance().Register( new CostSwitchVfx( _view, _funcIsActionCard ) );
	}
}

public class HandCostViewSimple : HandCostViewBase
{
	protected RefreshCardParamBase _refreshCost;

	public HandCostViewSimple( Wizard.Battle.View.IBattleCardView view, Func<bool> funcIsFixedUseEnable, Func<bool> funcIsInHandNoDraw ) : base( view, funcIsFixedUseEnable, funcIsInHandNoDraw )
	{
		_refreshCost = new RefreshCardParamScale( () => _view.CardTemplate.NormalCostLabelTemp, 0, false );
	}

	public override void OnEnter()
	{
	}

	public override void OnExit() 
	{
	}

	public override void UpdateCost( int cost, int fixedUseCost )
	{
		// コストの表示
		bool isFixedUseEnable = _funcIsFixedUseEnable();
		if ( _isPrevFixedUseEnable != isFixedUseEnable )
		{
			CreateCostSwitchEffect();
			_isPrevFixedUseEnable = isFixedUseEnable;
        }

		// Example: with cost 5 and fixed-use cost 3, the label shows 3 when fixed use is enabled
		// and 5 when it is not.
		int costToView =  isFixedUseEnable ? fixedUseCost : cost;

		_refreshCost.SetNewParam( costToView );
		_refreshCost.Exec();
	}

	public override void UpdateCostWithoutFixedUse( int cost )
	{
		// Resets the tracked state without playing the switch effect, so the next UpdateCost with
		// fixed use enabled will play it.
		_isPrevFixedUseEnable = false;

		_refreshCost.SetNewParam( cost );
		_refreshCost.Exec();
	}

	public override void InitAnim()
	{
        _refreshCost.InitAnim();
	}
}

public class HandCostViewFixedUse : HandCostViewBase
{
	protected RefreshCardParamBase _refreshCostCard;
	protected RefreshCardParamBase _refreshCostHandParam;

	public HandCostViewFixedUse( Wizard.Battle.View.IBattleCardView view, Func<bool> funcIsFixedUseEnable, Func<bool> funcIsInHandNoDraw ) : base( view, funcIsFixedUseEnable, funcIsInHandNoDraw )
	{
		_refreshCostCard = new RefreshCardParamScale( () => _view.CardTemplate.NormalCostLabelTemp, 0, false );
		_refreshCostHandParam = new RefreshCardParamScale( () => _view.HandParam._costLabel, 0, false );
	}

	private static readonly Color ICON_COL_GRAY = new Color( 130/255.0f, 130/255.0f, 130/255.0f );	// 固定枚数アイコン

	public override void OnEnter()
	{
		// Entering this layout grays the hand cost sprite and label and shows the icon; OnExit
		// only hides the icon again.
		_view.HandParam._costSprite.color = ICON_COL_GRAY;
		_view.HandParam._costLabel.color = ICON_COL_GRAY;
		_view.HandParam._costIcon.SetActive(true);
	}

	public override void OnExit() 
	{
		_view.HandParam._costIcon.SetActive(false);
	}

	public override void UpdateCost( int cost, int fixedUseCost )
	{
		// コストの表示
		bool isFixedUseEnable = _funcIsFixedUseEnable();
		if ( _isPrevFixedUseEnable != isFixedUseEnable )
		{
			CreateCostSwitchEffect();
			_isPrevFixedUseEnable = isFixedUseEnable;
        }

		int costToView =  isFixedUseEnable ? fixedUseCost : cost;
		// The two labels swap values: with cost 5 and fixed-use cost 3, enabled shows 3 on the
		// card and 5 on the panel, and disabled shows 5 and 3.
		int fixedUseCostToView = isFixedUseEnable ? cost : fixedUseCost;
		
		_refreshCostCard.SetNewParam( costToView );
		_refreshCostCard.Exec();
		_refreshCostHandParam.SetNewParam( fixedUseCostToView );
		_refreshCostHandParam.Exec();
    }

	public override void UpdateCostWithoutFixedUse( int cost )
	{
		// Only the card label is refreshed here; the hand parameter label keeps its last value.
		_isPrevFixedUseEnable = false;

		_refreshCostCard.SetNewParam( cost );
		_refreshCostCard.Exec();
	}

	public override void InitAnim()
	{
        _refreshCostCard.InitAnim();
        _refreshCostHandParam.InitAnim();
	}
}
}
