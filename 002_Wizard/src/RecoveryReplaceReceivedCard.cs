using System.Linq;

/// <summary>
/// The received card of a rebuilt (recovered) battle: the copy's card of that index may be in any
/// zone but the field, since the battle was replayed from its log.
/// </summary>
public class RecoveryReplaceReceivedCard : ReplaceReceivedCard
{
	public RecoveryReplaceReceivedCard(BattleMgrBase battleMgr, int index, int cardId, int playCardCost, int addAtk, int addLife, CardBasePrm.ClanType clan, bool setClan)
		: base(battleMgr, index, cardId, playCardCost, addAtk, addLife, clan, setClan)
	{
	}

	protected override BattleCardBase FindOutsideHand(BattlePlayerBase side)
	{
		return side.DeckCardList.FirstOrDefault(c => c.Index == Index)
			?? side.CemeteryList.FirstOrDefault(c => c.Index == Index)
			?? side.BanishList.FirstOrDefault(c => c.Index == Index);
	}

	protected override void RemoveOutsideHand(BattlePlayerBase side, BattleCardBase card)
	{
		side.DeckCardList.Remove(card);
		side.CemeteryList.Remove(card);
		side.BanishList.Remove(card);
	}
}
