using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Puts a received card (by index and card id) into a side's hand in this client's copy of the
/// side: the copy may have drawn other cards than the sender did, so the card is taken from the
/// deck in exchange for a hand card the sender does not hold, or made anew when the copy has no
/// card of that index.
/// </summary>
public class ReplaceReceivedCard
{
	protected readonly BattleMgrBase _battleMgr;

	public int Index { get; private set; }
	public int CardId { get; private set; }
	public int PlayCardCost { get; private set; }
	public int AddAtk { get; private set; }
	public int AddLife { get; private set; }
	public CardBasePrm.ClanType Clan { get; private set; }
	public bool SetClan { get; private set; }

	public ReplaceReceivedCard(BattleMgrBase battleMgr, int index, int cardId, int playCardCost, int addAtk, int addLife, CardBasePrm.ClanType clan, bool setClan)
	{
		_battleMgr = battleMgr;
		Index = index;
		CardId = cardId;
		PlayCardCost = playCardCost;
		AddAtk = addAtk;
		AddLife = addLife;
		Clan = clan;
		SetClan = setClan;
	}

	/// <summary>Where the copy may hold the card instead of the hand.</summary>
	protected virtual BattleCardBase FindOutsideHand(BattlePlayerBase side)
	{
		return side.DeckCardList.FirstOrDefault(c => c.Index == Index);
	}

	/// <summary>Takes the card out of the zone FindOutsideHand found it in.</summary>
	protected virtual void RemoveOutsideHand(BattlePlayerBase side, BattleCardBase card)
	{
		side.DeckCardList.Remove(card);
	}

	/// <summary>
	/// Brings the card into the hand; keepIndexes are the hand cards the sender holds, which stay.
	/// </summary>
	public VfxBase Replace(BattlePlayerBase side, IList<int> keepIndexes)
	{
		if (side.HandCardList.Any(c => c.Index == Index))
		{
			return NullVfx.GetInstance();
		}
		BattleCardBase inCard = FindOutsideHand(side);
		if (inCard != null)
		{
			RemoveOutsideHand(side, inCard);
		}
		else
		{
			inCard = side.CreateCard(CardId, Index);
			_battleMgr.SetupCardEvent(inCard);
		}
		BattleCardBase outCard = side.HandCardList.LastOrDefault(c => c.Index != Index && (keepIndexes == null || !keepIndexes.Contains(c.Index)));
		int position = outCard != null ? side.HandCardList.IndexOf(outCard) : side.HandCardList.Count;
		if (outCard != null)
		{
			side.HandCardList.RemoveAt(position);
			outCard.CurrentPlace = BattleCardBase.Place.Deck;
			side.DeckCardList.Add(outCard);
		}
		inCard.CurrentPlace = BattleCardBase.Place.Hand;
		side.HandCardList.Insert(position, inCard);
		if (side.IsNullView || side.BattleView == null || side.BattleView.HandView == null)
		{
			return NullVfx.GetInstance();
		}
		var handView = side.BattleView.HandView;
		return InstantVfx.Create(() =>
		{
			if (outCard != null)
			{
				handView.RemoveCardFromViewWithoutRearrange(outCard.BattleCardView);
			}
			handView.AddCardToView(inCard.BattleCardView, 0f);
		});
	}
}
