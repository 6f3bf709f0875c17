using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View;

/// <summary>
/// One side's cards in play as shown, in slot order.
/// </summary>
public abstract class InPlayViewBase
{
	protected readonly List<BattleCardView> battleCardViewList = new List<BattleCardView>();
	protected readonly InPlayCardControl inPlayCardControl;

	protected InPlayViewBase(GameObject gameObject)
	{
		inPlayCardControl = new InPlayCardControl(gameObject);
	}

	protected InPlayViewBase() : this(null)
	{
	}

	protected abstract void RearrangeInplay(float rearrangeTime);

	/// <summary>The card views in slot order.</summary>
	public IList<BattleCardView> CardViewList { get { return battleCardViewList.AsReadOnly(); } }

	public virtual void AddCardToView(BattleCardView cardViewToAdd, float deckRearrangeTime)
	{
		if (cardViewToAdd != null && !battleCardViewList.Contains(cardViewToAdd))
		{
			battleCardViewList.Add(cardViewToAdd);
		}
		RearrangeInplay(deckRearrangeTime);
	}

	public virtual void AddCardsToView(IEnumerable<BattleCardView> cardViewsToAdd, float deckRearrangeTime)
	{
		foreach (var cardView in cardViewsToAdd)
		{
			if (cardView != null && !battleCardViewList.Contains(cardView))
			{
				battleCardViewList.Add(cardView);
			}
		}
		RearrangeInplay(deckRearrangeTime);
	}

	public virtual void RemoveCardFromView(BattleCardView cardViewToRemove, float deckRearrangeTime)
	{
		if (battleCardViewList.Remove(cardViewToRemove))
		{
			RearrangeInplay(deckRearrangeTime);
		}
	}

	/// <summary>Makes the card a child of the field object, on the field layer.</summary>
	public void AttachCardView(BattleCardView cardView)
	{
		if (inPlayCardControl.Transform == null || cardView.GameObject == null)
		{
			return;
		}
		cardView.Transform.parent = inPlayCardControl.Transform;
		MotionUtils.SetLayerAll(cardView.GameObject, (int)MotionUtils.LayerEnum.DEFAULT);
	}

	/// <summary>Slot of the card, or -1 when it is not in play.</summary>
	public int GetViewIndex(BattleCardView cardView)
	{
		return battleCardViewList.IndexOf(cardView);
	}

	/// <summary>Position of slot index among the cards now in play; world or local to the field.</summary>
	public Vector3 GetPositionInView(int index, bool isWorld)
	{
		return ToWorldIfNeeded(inPlayCardControl.GetSlotPosition(index, battleCardViewList.Count), isWorld);
	}

	/// <summary>Position of the card's slot, or of a new last slot when it is not in play.</summary>
	public Vector3 GetPositionInView(BattleCardView cardView, bool isWorld)
	{
		var index = GetViewIndex(cardView);
		if (index < 0)
		{
			return ToWorldIfNeeded(inPlayCardControl.GetSlotPosition(battleCardViewList.Count, battleCardViewList.Count + 1), isWorld);
		}
		return GetPositionInView(index, isWorld);
	}

	private Vector3 ToWorldIfNeeded(Vector3 local, bool isWorld)
	{
		if (isWorld && inPlayCardControl.Transform != null)
		{
			return inPlayCardControl.Transform.TransformPoint(local);
		}
		return local;
	}

}
