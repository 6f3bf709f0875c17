using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// One side's hand as shown: the card views in hand order, laid out by the hand control.
/// </summary>
public abstract class HandViewBase
{
	/// <summary>Seconds the hand takes to pull in, zoom out or close a gap.</summary>
	public const float REARRANGE_TIME = 0.3f;

	protected readonly List<BattleCardView> battleCardViewList = new List<BattleCardView>();
	protected readonly HandControl handControl;

	protected HandViewBase(GameObject gameObject, BattleCamera battleCamera)
	{
		handControl = CreateHandControl(gameObject, battleCamera);
	}

	protected HandViewBase() : this(null, null)
	{
	}

	protected abstract HandControl CreateHandControl(GameObject handGameObject, BattleCamera battleCamera);

	protected abstract void RearrangeHand(float rearrangeTime);

	/// <summary>The card views in hand order.</summary>
	public IList<BattleCardView> CardViewList { get { return battleCardViewList.AsReadOnly(); } }

	public HandControl GetHandControl()
	{
		return handControl;
	}

	public virtual void AddCardToView(BattleCardView cardViewToAdd, float deckRearrangeTime)
	{
		AddCardToViewWithoutRearrange(cardViewToAdd);
		RearrangeHand(deckRearrangeTime);
	}

	public virtual void AddCardToViewWithoutRearrange(BattleCardView cardViewToAdd)
	{
		if (cardViewToAdd == null || battleCardViewList.Contains(cardViewToAdd))
		{
			return;
		}
		cardViewToAdd.isHiddenFromHandView = false;
		battleCardViewList.Add(cardViewToAdd);
	}

	public virtual void RemoveCardFromView(BattleCardView cardViewToRemove, float deckRearrangeTime)
	{
		RemoveCardFromViewWithoutRearrange(cardViewToRemove);
		RearrangeHand(deckRearrangeTime);
	}

	public virtual void RemoveCardFromViewWithoutRearrange(BattleCardView cardViewToRemove)
	{
		battleCardViewList.Remove(cardViewToRemove);
	}

	/// <summary>Takes the card out of the layout while it stays in the hand; the others close up.</summary>
	public void HideCardFromView(BattleCardView cardView, float rearrangeTime)
	{
		cardView.isHiddenFromHandView = true;
		RearrangeHand(rearrangeTime);
	}

	/// <summary>Gives a hidden card its slot back.</summary>
	public void UnhideCardFromView(BattleCardView cardView, float rearrangeTime)
	{
		cardView.isHiddenFromHandView = false;
		RearrangeHand(rearrangeTime);
	}

	public void ChangeArrangeType(HandControl.ArrangeType arrangeType)
	{
		handControl.ChangeArrangeType(arrangeType);
		RearrangeHand(0.0f);
	}

	/// <summary>Pulls the hand in to the screen edge.</summary>
	public virtual VfxBase PullHandIn()
	{
		return ChangeHandStateVfx(HandControl.HandState.Hide);
	}

	/// <summary>Zooms the hand out for choosing a card.</summary>
	public virtual VfxBase PullHandOut()
	{
		return ChangeHandStateVfx(HandControl.HandState.Zoom);
	}

	/// <summary>Mixes the shown order of the cards; only the opponent's hand does.</summary>
	public virtual VfxBase ShuffleHand()
	{
		return NullVfx.GetInstance();
	}

	private VfxBase ChangeHandStateVfx(HandControl.HandState state)
	{
		return InstantVfx.Create(() =>
		{
			handControl.SetHandState(state);
			RearrangeHand(REARRANGE_TIME);
		});
	}

	/// <summary>
	/// Turns the faces of the opponent's hand cards down, unless an admin is watching.
	/// </summary>
	public static VfxBase CreateHideCardMeshesVfx(IEnumerable<BattleCardBase> cards)
	{
		return InstantVfx.Create(() =>
		{
			if (GameMgr.GetIns().IsWatchBattle && GameMgr.GetIns().IsAdmin)
			{
				return;
			}
			foreach (var card in cards)
			{
				var view = card.BattleCardView;
				if (view == null || view.IsNullView || view.CardTemplate == null || view.CardTemplate.CardNormalTemp == null)
				{
					continue;
				}
				view.CardTemplate.CardNormalTemp.gameObject.SetActive(false);
			}
		});
	}
}
